/*
 * Defines five int-backed constants: Auto is 0, then TopLeft through TopRight take 1 to 4.
 */
namespace Ixranix
{
	public enum MapCoordOriginPos
	{
		Auto,
		TopLeft,
		BottomLeft,
		BottmoRight,
		TopRight
	}
}
