/*
 * Defines nine int-backed constants numbered 0 to 8 in declared order, so Auto (0) is the default
 * value.
 */
namespace Ixranix
{
	public enum ChartDisplayRangeMode
	{
		Auto,
		MinToMax,
		Spec1,
		Spec2,
		Spec4,
		Spec6,
		Spec10,
		Sigma8,
		Sigma12
	}
}
