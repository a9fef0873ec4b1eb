namespace Ixranix
{
	/// <summary>
	/// The choices the histogram tab lists in the toolbar's chart index box. The redraw parses the
	/// chosen text as a ChartDisplayRangeMode, so the names are the same and in the same order.
	/// </summary>
	public enum TestColumns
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
