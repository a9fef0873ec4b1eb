namespace Ixranix
{
	/// <summary>
	/// How an STDF file is finished (Datalet.ReportModeValue, finalwriteStdfFile). Zero has no
	/// name: the constructors set default(ReportMode).
	/// </summary>
	public enum ReportMode
	{
		Information = 1,
		NoInformation,
		Ended,
		FromGraph
	}
}
