/*
 * On enable, stays active only while SeasonManager reports an active event.
 */
using UnityEngine;

public class EventDependentActivation : MonoBehaviour
{

    void OnEnable()
    {
        gameObject.SetActive(SeasonManager.Instance.EventActive());
    }
}
