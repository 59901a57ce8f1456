namespace AnimationOrTween
{
	/// <summary>
	/// Reverse is -1 and Forward is 1, so default(Direction) is Toggle.
	/// </summary>
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward
	}

	/// <summary>
	/// Numbered to line up with Direction: -1 reverse, 1 forward.
	/// </summary>
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}

	/// <summary>
	/// The event that makes a button play its animation.
	/// </summary>
	public enum Trigger
	{
		OnClick
	}
}
