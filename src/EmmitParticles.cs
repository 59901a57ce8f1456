/*
 * Pressing E spawns a copy of particlePrefab at each object tagged particle, using that object's
 * position and rotation.
 */
using UnityEngine;

public class EmmitParticles : MonoBehaviour
{
    public GameObject [] particlesList;

    public GameObject particlePrefab;

    private void Start()
    {
        // The tagged list is gathered only once, so objects tagged later are not included.
        particlesList = GameObject.FindGameObjectsWithTag("particle");
    }

    private void Update()
    {
        if(Input.GetKeyDown (KeyCode.E))
        {
            foreach(GameObject tmpObj in particlesList)
            {

                Instantiate(particlePrefab, tmpObj.transform.position, tmpObj.transform.rotation);
            }
        }
    }
}
