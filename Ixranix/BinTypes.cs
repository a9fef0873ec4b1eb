/*
 * Defines two int-backed constants, HBin as 0 and SBin as 1; a field left at its default holds
 * HBin.
 */
namespace Ixranix
{
	public enum BinTypes
	{
		HBin,
		SBin
	}
}
