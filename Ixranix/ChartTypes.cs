/*
 * Defines twelve int-backed constants numbered 0 to 11 in declared order, from Histo to
 * HistogramLot.
 */
namespace Ixranix
{
	public enum ChartTypes
	{
		Histo,
		RunChart,
		BoxPlot,
		XY_Plot,
		Probability,
		Pareto,
		BoxAndHisto,
		Histo_Horiz,
		HistogramUnit,
		ScatterUnit,
		BoxPlotLot,
		HistogramLot
	}
}
