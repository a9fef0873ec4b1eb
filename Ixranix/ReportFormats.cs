/*
 * Defines two int-backed constants, PDF as 0 and Word as 1, so PDF is the default.
 */
namespace Ixranix
{
	public enum ReportFormats
	{
		PDF,
		Word
	}
}
