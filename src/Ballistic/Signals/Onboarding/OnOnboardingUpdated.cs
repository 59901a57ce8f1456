/*
 * Static dispatch channel carrying OnOnboardingUpdatedData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Onboarding
{
	class OnOnboardingUpdated : Ballistic.Signalling.Signal< OnOnboardingUpdatedData >
	{
	}
}
