/*
 * Holds the settings, statistics and data series that feed a chart, and fits the axis ranges to
 * those series. A ChartDataGroup carries chart-wide titles, limits and axis bounds plus a list of
 * ChartData series. Its two update methods fold every series' display bounds into the group's axis
 * fields. They then pass the merged range to Datalet.RegularAxisRuler, whose result array supplies
 * the final max, min, step and step count. ChartType decides which axis is primary: Y for box and
 * run charts, X for histogram-style and XY charts, with the secondary Y pass used only by Histo.
 * Histo is a separate container of object-typed statistics, box-plot lists, group factors and
 * DataTables, whose only methods append rows and factors.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Ixranix
{
    /// <summary>
    /// Series drawn on one chart; ChartType steers the range updates, and XAxisType decides which
    /// series collections Dispose clears.
    /// </summary>
    public class ChartDataGroup : IDisposable
    {
        public ChartTypes ChartType = ChartTypes.Histo;
        public ChartAxisDataType XAxisType = ChartAxisDataType.Continuous;
        public ChartAxisDataType YAxisType = ChartAxisDataType.Discrete;

        public string Title = "";
        public string Unit = "";
        public string TitleY = "";
        public string UnitY = "";

        public float? LLM, HLM;
        /// <summary>
        /// Axis bounds are nullable: null means no bound has been found yet, and the update methods
        /// merge into whatever values these already hold.
        /// </summary>
        public float? YMax, YMin; public int? YStepCount;
        public float? YStep, XMax, XMin; public int? XStepCount;
        public float? XStep;

        /// <summary>
        /// Must be non-null before either update method runs, since both iterate it directly.
        /// </summary>
        public List<ChartData> GroupDataSet;

        /// <summary>
        /// Clears and drops each series' collections for the current x-axis kind: RawDataList and
        /// OutlierDataList for Continuous, DiscreteDataDict for Discrete. RawDataDict is left as
        /// is, and any other XAxisType leaves every series untouched.
        /// </summary>
        public void Dispose()
        {
            if (GroupDataSet != null && GroupDataSet.Count > 0)
            {
                foreach (ChartData cd in GroupDataSet)
                {
                    if (XAxisType == ChartAxisDataType.Continuous)
                    {
                        // The Count check skips empty lists, so an empty list stays non-null and
                        // only populated lists are cleared and set to null.
                        if (cd.RawDataList != null && cd.RawDataList.Count > 0)
                        {
                            cd.RawDataList.Clear();
                            cd.RawDataList = null;
                        }
                        if (cd.OutlierDataList != null && cd.OutlierDataList.Count > 0)
                        {
                            cd.OutlierDataList.Clear();
                            cd.OutlierDataList = null;
                        }
                    }
                    else if (XAxisType == ChartAxisDataType.Discrete)
                    {
                        if (cd.DiscreteDataDict != null && cd.DiscreteDataDict.Count > 0)
                        {
                            cd.DiscreteDataDict.Clear();
                            cd.DiscreteDataDict = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges every series' PrimaryDisplayMin and PrimaryDisplayMax into the primary axis for
        /// this chart type, widens a zero-width range, then snaps it to ruler values. The merge
        /// starts from the current fields, so bounds left over from an earlier call stay in the
        /// result unless reset to null first; a leftover YMax of 100 with series maxima 40 and 60
        /// still gives 100.
        /// </summary>
        public void UpdatePrimaryAxisMinMax(ChartDisplayRangeMode displayRange, int step_count)
        {
            foreach (var data in GroupDataSet)
            {
                // Box, run and box-plot charts put the values on Y.
                if (ChartType == ChartTypes.BoxAndHisto
                    || ChartType == ChartTypes.RunChart
                    || ChartType == ChartTypes.BoxPlot)
                {
                    // A null YMax compares false, so the negation adopts the first series' bound.
                    // A series whose PrimaryDisplayMax is null is skipped.
                    if (data.PrimaryDisplayMax != null && !(YMax > data.PrimaryDisplayMax)) YMax = data.PrimaryDisplayMax;
                    // Same rule for the lower bound: a null YMin takes the series value, and a
                    // null series minimum is skipped.
                    if (data.PrimaryDisplayMin != null && !(YMin < data.PrimaryDisplayMin)) YMin = data.PrimaryDisplayMin;

                    // A zero-width range is widened by 10% each way, with the factors swapped for
                    // negatives so min stays below max: 5 gives 4.5 to 5.5, and -5 gives -5.5 to
                    // -4.5. A value of 0 stays 0 to 0 because scaling leaves it unchanged. The
                    // check runs after each series, so later series compare against the widened
                    // bounds.
                    if (YMin == YMax && YMin != null)
                    {
                        float _y1 = YMin.Value;
                        if (_y1 >= 0)
                        {
                            YMax = (float)(_y1 * 1.1);
                            YMin = (float)(_y1 * 0.9);
                        }
                        else
                        {
                            YMin = (float)(_y1 * 1.1);
                            YMax = (float)(_y1 * 0.9);
                        }
                    }
                }
                else if (ChartType == ChartTypes.Histo || ChartType == ChartTypes.Histo_Horiz ||
                    ChartType == ChartTypes.Probability
                    || ChartType == ChartTypes.XY_Plot)
                {
                    if (data.PrimaryDisplayMax != null && !(XMax > data.PrimaryDisplayMax)) XMax = data.PrimaryDisplayMax;
                    if (data.PrimaryDisplayMin != null && !(XMin < data.PrimaryDisplayMin)) XMin = data.PrimaryDisplayMin;

                    if (XMin == XMax && XMin != null)
                    {
                        float _x1 = XMin.Value;
                        if (_x1 >= 0)
                        {
                            XMax = (float)(_x1 * 1.1);
                            XMin = (float)(_x1 * 0.9);
                        }
                        else
                        {
                            XMin = (float)(_x1 * 1.1);
                            XMax = (float)(_x1 * 0.9);
                        }
                    }
                }
            }

            // The ruler pass runs once, after all series are merged; its result array is read as
            // index 0 max, 1 min, 2 step and 3 step count.
            if (ChartType == ChartTypes.BoxAndHisto
                    || ChartType == ChartTypes.RunChart
                    || ChartType == ChartTypes.BoxPlot)
            {
                // Always ten divisions here. YMin and YMax must both be non-null, because the
                // explicit cast of a null float? throws InvalidOperationException, so at least one
                // series must supply each bound.
                double[] result = Datalet.RegularAxisRuler((double)YMin, (double)YMax, 10);
                YMin = (float)result[1];
                YMax = (float)result[0];
                YStep = (float)result[2];
                YStepCount = (int)result[3];
            }
            else if (ChartType == ChartTypes.Histo || ChartType == ChartTypes.Histo_Horiz ||
                     ChartType == ChartTypes.Probability)
            {
                // Only Histo takes the caller's step_count as the division count; Histo_Horiz and
                // Probability use 10.
                int fd = 10;
                if (ChartType == ChartTypes.Histo) fd = step_count;
                // When a bound is still null, the ruler is skipped and the X step fields keep
                // their previous values.
                if (XMin != null && XMax != null)
                {
                    double[] result = Datalet.RegularAxisRuler((double)XMin, (double)XMax, fd);
                    XMin = (float)result[1];
                    XMax = (float)result[0];
                    XStep = (float)result[2];
                    XStepCount = (int)result[3];
                }
            }        
        }

        /// <summary>
        /// Merges SecondaryDisplayMin and SecondaryDisplayMax into YMin and YMax, only when the
        /// chart is a Histo; for other chart types every field is left unchanged.
        /// </summary>
        public void UpdateSecondryAxisMinMax(ChartDisplayRangeMode displayRange)
        {
            foreach (var data in GroupDataSet)
            {
                if (ChartType == ChartTypes.Histo)
                {
                    // A null series value is not skipped here: comparing with null is false, so
                    // the negation is true and the bound becomes null. For example, YMax 7
                    // followed by a series maximum of null gives null, and a later series with 3
                    // then sets it to 3, so series order matters.
                    if (!(YMax > data.SecondaryDisplayMax)) YMax = data.SecondaryDisplayMax;
                    if (!(YMin < data.SecondaryDisplayMin)) YMin = data.SecondaryDisplayMin;
                }
            }

            if (ChartType == ChartTypes.Histo)
            {
                // If either bound ends up null, the ruler is skipped and the Y step fields keep
                // their previous values.
                if (YMin != null && YMax != null)
                {
                    double[] result = Datalet.RegularAxisRuler((double)YMin, (double)YMax, 10);
                    YMin = (float)result[1];
                    // A negative ruler minimum is clamped to 0, so -2 becomes 0; YStep and
                    // YStepCount are still taken from the same ruler result.
                    if (YMin < 0)
                        YMin = 0;
                    YMax = (float)result[0];
                    YStep = (float)result[2];
                    YStepCount = (int)result[3];
                }
            }
        }
    }

    /// <summary>
    /// One series' statistics, display bounds and data. The four display bounds are what
    /// ChartDataGroup merges: a null primary bound is skipped there, while a null secondary bound
    /// overwrites the group's Y bound.
    /// </summary>
    public class ChartData
    {
        public string Title = "";
        public int? Total, Pass, Fail;
        public float? Yield;
        public float? Mean, Stdev, Min, Max, Median, Cp, CPK;
        public float? PrimaryDisplayMin, PrimaryDisplayMax, SecondaryDisplayMin, SecondaryDisplayMax;

        /// <summary>
        /// Cleared and set to null by ChartDataGroup.Dispose when the group's x axis is Continuous
        /// and the list is non-empty.
        /// </summary>
        public List<float> RawDataList, OutlierDataList;

        /// <summary>
        /// Not touched by ChartDataGroup.Dispose.
        /// </summary>
        public Dictionary<float, float> RawDataDict;

        public float? Q1, Q3, UTail, LTail;

        /// <summary>
        /// Cleared and set to null by ChartDataGroup.Dispose when the group's x axis is Discrete
        /// and the dictionary is non-empty.
        /// </summary>
        public Dictionary<string, float> DiscreteDataDict;
    }

    /// <summary>
    /// Setters store values exactly as given; nothing here validates, converts or relates one value
    /// to another.
    /// </summary>
    public class Histo
    {
        private string _Title = "";
        private string _Unit = "";
        private string _TitleY = "";
        private string _UnitX = "";
        private string _TitleX = "";
        /// <summary>
        /// Typed as object, so any boxed value or null can be stored, and readers must cast or
        /// convert it themselves.
        /// </summary>
        private object _Mean = null;
        private object _Stdev = null;
        private object _Min = null;
        private object _Max = null;
        private object _LLM = null;
        private object _HLM = null;
        private object _CPK = null;

        private object _LLM2 = null;
        private object _HLM2 = null;
        private object _Min2 = null;
        private object _Max2 = null;

        private object _Median = null;
        private object _Q1 = null;
        private object _Q3 = null;
        private object _BoxPlot_UTail = null;
        private object _BoxPlot_LTail = null;

        /// <summary>
        /// Null until assigned through NewMedian, NewQ1, NewQ3, NewUTail and NewLTail.
        /// </summary>
        private List<float?> _boxplot_Median = null;
        private List<float?> _boxplot_Q1 = null;
        private List<float?> _boxplot_Q3 = null;
        private List<float?> _boxplot_UTail = null;
        private List<float?> _boxplot_LTail = null;

        /// <summary>
        /// Starts as an empty list so AddGroupFactor works without setup. After GroupFactorList is
        /// replaced, appends go to the new list, and setting it to null makes AddGroupFactor throw.
        /// </summary>
        private List<string> _grp_factor = new List<string>();

        /// <summary>
        /// Null until assigned through HistoData, which AddRow requires.
        /// </summary>
        private DataTable _HistoDT = null;
        private DataTable _OutlierDT = null;
        private DataSet _GroupDS = null;

        public List<float?> NewMedian { get => _boxplot_Median; set => _boxplot_Median = value; }
        public List<float?> NewQ1 { get => _boxplot_Q1; set => _boxplot_Q1 = value; }
        public List<float?> NewQ3 { get => _boxplot_Q3; set => _boxplot_Q3 = value; }
        public List<float?> NewUTail { get => _boxplot_UTail; set => _boxplot_UTail = value; }
        public List<float?> NewLTail { get => _boxplot_LTail; set => _boxplot_LTail = value; }

        public List<string> GroupFactorList
        {
            get
            {
                return _grp_factor;
            }
            set
            {
                _grp_factor = value;
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }

            set
            {
                _Title = value;
            }
        }

        public string Unit
        {
            get
            {
                return _Unit;
            }

            set
            {
                _Unit = value;
            }
        }

        public string TitleY
        {
            get
            {
                return _TitleY;
            }

            set
            {
                _TitleY = value;
            }
        }

        public string UnitX
        {
            get
            {
                return _UnitX;
            }

            set
            {
                _UnitX = value;
            }
        }

        public string TitleX
        {
            get
            {
                return _TitleX;
            }

            set
            {
                _TitleX = value;
            }
        }

        public object Mean
        {
            get
            {
                return _Mean;
            }

            set
            {
                _Mean = value;
            }
        }

        public object Stdev
        {
            get
            {
                return _Stdev;
            }

            set
            {
                _Stdev = value;
            }
        }

        public object Min
        {
            get
            {
                return _Min;
            }

            set
            {
                _Min = value;
            }
        }

        public object Max
        {
            get
            {
                return _Max;
            }

            set
            {
                _Max = value;
            }
        }

        public object LLM
        {
            get
            {
                return _LLM;
            }

            set
            {
                _LLM = value;
            }
        }

        public object HLM
        {
            get
            {
                return _HLM;
            }

            set
            {
                _HLM = value;
            }
        }

        public object LLM2
        {
            get
            {
                return _LLM2;
            }

            set
            {
                _LLM2 = value;
            }
        }

        public object HLM2
        {
            get
            {
                return _HLM2;
            }

            set
            {
                _HLM2 = value;
            }
        }

        public object Min2
        {
            get
            {
                return _Min2;
            }

            set
            {
                _Min2 = value;
            }
        }

        public object Max2
        {
            get
            {
                return _Max2;
            }

            set
            {
                _Max2 = value;
            }
        }

        public object CPK
        {
            get
            {
                return _CPK;
            }

            set
            {
                _CPK = value;
            }
        }

        public object Median
        {
            get
            {
                return _Median;
            }

            set
            {
                _Median = value;
            }
        }

        public object Q1
        {
            get
            {
                return _Q1;
            }

            set
            {
                _Q1 = value;
            }
        }

        public object Q3
        {
            get
            {
                return _Q3;
            }

            set
            {
                _Q3 = value;
            }
        }

        public object BoxPlot_UTail
        {
            get
            {
                return _BoxPlot_UTail;
            }

            set
            {
                _BoxPlot_UTail = value;
            }
        }

        public object BoxPlot_LTail
        {
            get
            {
                return _BoxPlot_LTail;
            }

            set
            {
                _BoxPlot_LTail = value;
            }
        }

        public DataTable HistoData
        {
            get
            {
                return  _HistoDT;
            }

            set
            {
                _HistoDT = value;
            }
        }

        public DataTable OutData
        {
            get
            {
                return _OutlierDT;
            }

            set
            {
                _OutlierDT = value;
            }
        }

        public DataSet GroupData
        {
            get
            {
                return _GroupDS;
            }

            set
            {
                _GroupDS = value;
            }
        }

        /// <summary>
        /// Appends to the HistoData table, which must be assigned first or the call throws
        /// NullReferenceException. DataRowCollection.Add throws ArgumentException if the row
        /// already belongs to a table, so the row is normally created by HistoData.NewRow() so that
        /// its columns match.
        /// </summary>
        public void AddRow(DataRow RowData)
        {
            _HistoDT.Rows.Add(RowData);
        }

        /// <summary>
        /// Appends without a duplicate check, so repeated factors are kept in the order added.
        /// </summary>
        public void AddGroupFactor(string grp)
        {
            _grp_factor.Add(grp);
        }
    }
}
