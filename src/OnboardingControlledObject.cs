/*
 * Keeps Target active while at least one listed custom onboarding step is incomplete, and hides it
 * once all are done. The check runs in Awake and again on every onboarding-updated signal. The
 * listener is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

using Ballistic.Signalling;
using Ballistic.Signals.Onboarding;

public class OnboardingControlledObject : MonoBehaviour 
{
    [Header("Object will only be activated if any of these steps aren't completed.")]
    public List<string> CustomStepNames;
	
	public GameObject Target;
	
	void Awake()
	{
		Signal<OnOnboardingUpdatedData>.AddListener(HandleOnOnboardingUpdated);
		
		UpdateState();
	}
	
	void OnDestroy()
	{
		Signal<OnOnboardingUpdatedData>.RemoveListener(HandleOnOnboardingUpdated);
	}
	
	void HandleOnOnboardingUpdated(OnOnboardingUpdatedData p_data)
	{
		UpdateState();
	}

    internal void UpdateState()
    {
        // A null list leaves Target as it is. An empty list hides Target, because no step is
        // incomplete.
        if(CustomStepNames == null)
        {
            return;
        }

        var shouldStayActive = false;

        foreach (var stepName in CustomStepNames)
        {
            bool hasCompletedStep = QCApplication.Instance.OnBoarding.HasCompletedCustomStep(stepName);

            if (!hasCompletedStep)
            {
                shouldStayActive = true;
                break;
            }
        }
        
        Target.SetActive(shouldStayActive);
        
    }
}
