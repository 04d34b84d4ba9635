namespace AnimationOrTween
{
	/// <summary>
	/// What to do if the target game object happens to be disabled?
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Zero is the enum default, so an unset field does nothing.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
