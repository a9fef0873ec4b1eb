/*
 * Defines two int-backed constants, Continuous as 0 and Discrete as 1, so Continuous is the
 * default.
 */
namespace Ixranix
{
	public enum ChartAxisDataType
	{
		Continuous,
		Discrete
	}
}
