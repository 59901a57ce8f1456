/// <summary>
/// Onboarding progress steps, from None through to CompletedOnBoarding.
/// </summary>
public enum OnBoardingStep
{
	None,
	NewPlayer,
	NicknameSet,
	CompletedFirstMatch,
	WaitingAVisitToStore,
	CompletedOnBoarding
}
