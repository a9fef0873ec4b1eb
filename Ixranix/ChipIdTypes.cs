/*
 * Defines two int-backed constants, DTR as 0 and FTR_VECT_NAM as 1, so DTR is the default.
 */
namespace Ixranix
{
	public enum ChipIdTypes
	{
		DTR,
		FTR_VECT_NAM
	}
}
