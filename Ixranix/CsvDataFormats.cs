/*
 * Defines three int-backed constants: General 0, SemiTest 1 and Calrera 2, so General is the
 * default.
 */
namespace Ixranix
{
	public enum CsvDataFormats
	{
		General,
		SemiTest,
		Calrera
	}
}
