namespace Ballistic.Signals.Onboarding
{
	/// <summary>
	/// Payload of OnOnboardingUpdated. It carries nothing: listeners read the onboarding state themselves.
	/// </summary>
	internal struct OnOnboardingUpdatedData
	{
	}
}
