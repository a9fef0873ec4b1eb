/*
 * Defines two int-backed constants, Standalone as 0 and Floating as 1, so Standalone is the
 * default.
 */
namespace Ixranix
{
	public enum LicenseTypes
	{
		Standalone,
		Floating
	}
}
