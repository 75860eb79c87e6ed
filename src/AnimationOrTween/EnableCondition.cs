/*
 * Choices for handling a disabled target before play; the zero default does nothing.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2
	}
}
