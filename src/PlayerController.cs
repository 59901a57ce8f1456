/*
 * Holds the player's state flags and last measured velocity, shared with other scripts through the
 * static instance set in Awake, and plays footstep sounds. Each frame Footsteps counts down a
 * timer. Once it has run out while moving, not crouching and not jumping, a downward ray finds the
 * floor, the first FootstepsLibrary entry with a matching tag supplies a random clip, and the
 * timer restarts with the sprint or normal interval.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;

    public float normalStepInterval;
    public float sprintStepInterval;

    [HideInInspector]
    public Animation animatedComponent;

    public bool isAiming;
    public bool isDead;
    public bool isSprinting;
    public bool isJumping;
    public bool isMoving;
    public bool isGrounded;
    public bool isShooting;
    public bool isReloading;
    public bool isCrouching;

    [HideInInspector]
    public Vector3 movementVector;

    private float _stepTimer;
    private RaycastHit _footStepHit;

    void Awake()
    {
        instance = this;
        animatedComponent = GetComponentInChildren<Animation>();
    }

    // Update is called once per frame
    void Update()
    {
        Footsteps();
    }

    private void Footsteps()
    {
        if (_stepTimer > 0.0f)
        {
            _stepTimer -= Time.deltaTime;
        }
        else
        {
            if (isMoving && !isCrouching && !isJumping)
            {
                // Only Shootable colliders count as floor; the ray starts 1 unit above the origin
                // and reaches 0.2 below it. On a miss the timer stays expired and the check
                // repeats next frame.
                LayerMask mask = 1 << LayerMask.NameToLayer("Shootable");

                if (Physics.Raycast(transform.position + Vector3.up, -Vector3.up, out _footStepHit, 1.2f, mask))
                {
                    FootstepsLibrary.FootstepResources playerFootsteps = null;
                    foreach (FootstepsLibrary.FootstepResources f in FootstepsLibrary.instance.footstepResources)
                    {
                        if (f.floorTag == _footStepHit.transform.tag)
                        {
                            playerFootsteps = f;
                            break;
                        }
                    }

                    if (playerFootsteps != null)
                    {
                        audio.PlayOneShot(playerFootsteps.soundList[Random.Range(0, playerFootsteps.soundList.Count)], 0.5f);
                    }

                    // The timer restarts whenever the floor ray hits, even when no entry matches
                    // the tag and nothing plays.
                    _stepTimer = isSprinting ? sprintStepInterval : normalStepInterval;
                }
            }
        }
    }
}
