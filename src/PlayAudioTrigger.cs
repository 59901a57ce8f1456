/*
 * Plays the attached audio once when something enters the trigger, and rearms after contact ends.
 */
using UnityEngine;

public class PlayAudioTrigger : MonoBehaviour 
  {

  private bool played = false;
  private bool stillIn = false;
  private bool verifyNext = false;
  private float verificationTimer = 0f;

  void OnTriggerStay(Collider p_collider)
  {
    stillIn = true;
    verificationTimer = 0f;
  }

  void Update()
  {
    if (stillIn)
    {
      if (!played)
      {
        audio.Play();
        played = true;
      }

      verificationTimer += Time.deltaTime;
      // Stay events reset the timer; 0.1 s without one counts as leaving, which clears played on
      // the next frame.
      if (verificationTimer > 0.1f)
      {
        verificationTimer = 0f;
        stillIn = false;
      }
    }
    else
    {
      played = false;
    }
  }

}
