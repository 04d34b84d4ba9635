namespace AnimationOrTween
{
	/// <summary>
	/// Direction determines whether a tween should play forward or in reverse.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign carries direction: negative plays backward, positive forward, zero toggles.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
