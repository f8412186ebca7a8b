/*
 * Per-element comparison outcomes, with ElementOK equal to zero.
 */
namespace QuataTro.Util.Compare
{
	public enum CompareState
	{
		ElementOK = 0,
		NewElement,
		RemovedElement,
		ChangedElement,
		IgnoreElement,
		FlagElement
	}
}
