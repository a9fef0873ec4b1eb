/*
 * Declares the option sets for chart filter settings: which tests a view applies to, axes, chart
 * kinds and display ranges.
 */
using System.Runtime.CompilerServices;

namespace Garmevio.Models
{
    public enum ApplyViewTypes { ToTestsWithSame_TestNum, ToTestsWithSame_TestName, ToTestsWithSame_TestLimits }

    public enum AxisTypes { XAxis, YAxis, Y2Axis }

    public enum ChartTypes { Histo, Boxp, Scatter, Cumulative, HistoBox }

    public enum DisplayRanges { Auto, MinToMax, Spec2, Spec4, Sigma8, Sigma12, UserDefine }
}
