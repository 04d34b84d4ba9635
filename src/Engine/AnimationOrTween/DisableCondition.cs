namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the animation once it finishes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction: negative disables after reverse, positive after forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
