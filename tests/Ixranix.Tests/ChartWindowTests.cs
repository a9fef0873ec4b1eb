using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Garmevio.Models;
using MathNet.Numerics.Distributions;
using Xunit;

namespace Ixranix.Tests
{
    /// <summary>
    /// The interactive chart window: Form1's statistics per group that
    /// OpenChartWindow hands to Garmevio.MainWindow, and what the window computes with them outside
    /// WPF. The window and its nChart derive from WPF classes that Mono cannot load, so their own
    /// methods cannot run here. BuildTestStatistics reads the test row by hidden column names
    /// (Form1.WaferMapMenu.cs:362), so the statistics holder is made here as it makes it, and the raw rows
    /// are laid out as BuildGroupStatistics and MTR2VirtualValue name them: the test's DMTID name,
    /// the group column, the value in the column of that name.
    /// </summary>
    public class ChartWindowTests
    {
        private static TestStatisticalClass Test(float? lo, float? hi) => new TestStatisticalClass
        {
            TEST_NUM = 100, TEST_NAM = "VDD", LO_LIMIT = lo, HI_LIMIT = hi, StatisticalGroups = new Dictionary<string, StatisticalClass>()
        };

        /// <summary>BuildGroupStatistics by "SITE#" for test DMTID0 over rows (test, site, value).</summary>
        private static Dictionary<string, List<float?>> Groups(TestStatisticalClass test, params (int Test, int Site, float Value)[] rows)
        {
            var raw = new DataTable("RAW");
            raw.Columns.Add("DMTID");
            raw.Columns.Add("SITE#", typeof(int));
            raw.Columns.Add("DMTID0", typeof(float));
            raw.Columns.Add("DMTID1", typeof(float));
            foreach (var r in rows)
                raw.Rows.Add("DMTID" + r.Test, r.Site, r.Test == 0 ? (object)r.Value : DBNull.Value, r.Test == 1 ? (object)r.Value : DBNull.Value);
            Form1.DataStore = new Datalet { ResultDataTables = new DataSet() };
            Form1.DataStore.ResultDataTables.Tables.Add(raw);
            Form1.CurrentRawTableIndex = 0;
            Form1.CurrentRawdataTable = raw;
            object form = FormatterServices.GetUninitializedObject(typeof(Form1));
            GC.SuppressFinalize(form);
            return (Dictionary<string, List<float?>>)Priv.Call(form, "BuildGroupStatistics", "SITE#", "DMTID0", test);
        }

        // Sites 1 and 2 measure test 0 in this order; test 1's rows (one on site 3) stay out.
        private static readonly (int, int, float)[] Run = { (0, 1, 3f), (1, 1, 99f), (0, 2, 6f), (0, 1, 1f), (0, 1, 4f), (0, 2, 8f), (0, 1, 2f), (1, 3, 50f) };

        /// <summary>Exec Min Max Median Mean Stdev Cpk, as the window's title lines show them.</summary>
        private static string Stats(StatisticalClass s) =>
            FormattableString.Invariant($"{s.Exec} {s.Min} {s.Max} {s.Median} {s.Mean} {s.Stdev:0.#####} {s.Cpk:0.####}");

        [Fact]
        public void HistogramGroupsAndTheirStatistics()
        {
            // The histogram bins each group's values and titles it with mean, stdev and Cpk.
            TestStatisticalClass test = Test(0f, 10f);
            Dictionary<string, List<float?>> data = Groups(test, Run);
            Assert.Equal(new[] { "1", "2", "3" }, data.Keys);
            Assert.Equal(data.Keys, test.StatisticalGroups.Keys);
            // Site 1: 1..4, sample stdev sqrt(5/3); Cpk low side 2.5 / (3 * 1.29099).
            Assert.Equal("4 1 4 3 2.5 1.29099 0.6455", Stats(test.StatisticalGroups["1"]));
            // Site 2: 6, 8; Cpk high side (10 - 7) / (3 * 1.41421).
            Assert.Equal("2 6 8 8 7 1.41421 0.7071", Stats(test.StatisticalGroups["2"]));
            // Site 3 has no value of this test: an empty series and no statistics.
            Assert.Empty(data["3"]);
            Assert.Equal("      ", Stats(test.StatisticalGroups["3"]));
        }

        [Fact]
        public void XBarRSeriesKeepTheRunOrder()
        {
            // The XBar-R chart plots sample index against value, X up to the longest group.
            TestStatisticalClass test = Test(null, null);
            Dictionary<string, List<float?>> data = Groups(test, Run);
            Assert.Equal(new float?[] { 3f, 1f, 4f, 2f }, data["1"]);
            Assert.Equal(new float?[] { 6f, 8f }, data["2"]);
            Assert.Equal(4u, test.StatisticalGroups.Values.Max(s => s.Exec));
            // The mean is kept to 2 decimals from 1 up, and the rounded mean feeds the stdev:
            // 12.3 and 12.3912 give 12.35 and sqrt(0.05² + 0.0412²) = 0.06479, not 0.06449.
            Groups(test, (0, 1, 12.3f), (0, 1, 12.3912f));
            Assert.Equal("2 12.3 12.3912 12.3912 12.35 0.06479 ", Stats(test.StatisticalGroups["1"]));
        }

        [Fact]
        public void BoxplotMedianAndSmallGroups()
        {
            // The box plot's median is sorted[n / 2], the upper of two middles, as the statistics'.
            TestStatisticalClass test = Test(0f, 10f);
            Groups(test, (0, 1, 5f), (0, 1, 1f), (0, 1, 7f), (0, 1, 3f), (0, 2, 4f));
            Assert.Equal(5f, test.StatisticalGroups["1"].Median);
            // One value: no spread (0 / 0), so no Cpk.
            Assert.Equal("1 4 4 4 4 NaN ", Stats(test.StatisticalGroups["2"]));
        }

        [Fact]
        public void CumulativeQuantilesOfAGroup()
        {
            // The probability plot sorts its own copy of a group and puts value z at the normal
            // quantile of (z + 0.5) / n, on an axis whose ends DrawAxes asks for at ±4.26.
            TestStatisticalClass test = Test(0f, 10f);
            List<float> values = Groups(test, Run)["1"].Select(v => v.Value).OrderBy(v => v).ToList();
            var normal = new Normal();
            double[] z = values.Select((v, i) => normal.InverseCumulativeDistribution((i + 0.5) / values.Count)).ToArray();
            Assert.Equal(new float[] { 1, 2, 3, 4 }, values);
            Assert.Equal(new[] { -1.1503, -0.3186, 0.3186, 1.1503 }, z.Select(q => Math.Round(q, 4)));
            // ±4.26 passes the 0.9999 and 0.0001 quantiles, so the axis runs 0.00001 to 0.99999.
            Assert.True(4.26 > normal.InverseCumulativeDistribution(0.9999) && -4.26 < normal.InverseCumulativeDistribution(0.0001));
            Assert.Equal(4.2649, Math.Round(normal.InverseCumulativeDistribution(0.99999), 4));
        }

        [Fact]
        public void DisplayRangeInputsWithOneOrNoLimit()
        {
            // Spec x2 / x4 take the limits, or with one limit the group means, or with none the
            // means and stdevs; Min-Max takes the group extremes. Cpk follows the limits there are.
            (int, int, float)[] rows = { (0, 1, 1f), (0, 1, 2f), (0, 1, 3f) };
            TestStatisticalClass low = Test(0f, null), high = Test(null, 4f), none = Test(null, null);
            Groups(low, rows);
            Groups(high, rows);
            Groups(none, rows);
            Assert.Equal("3 1 3 2 2 1 0.6667", Stats(low.StatisticalGroups["1"]));
            Assert.Equal("3 1 3 2 2 1 0.6667", Stats(high.StatisticalGroups["1"]));
            Assert.Equal("3 1 3 2 2 1 ", Stats(none.StatisticalGroups["1"]));
            // No spread: stdev 0 and no Cpk even with both limits.
            TestStatisticalClass flat = Test(0f, 10f);
            Groups(flat, (0, 1, 5f), (0, 1, 5f));
            Assert.Equal("2 5 5 5 5 0 ", Stats(flat.StatisticalGroups["1"]));
        }

        [Fact]
        public void WindowEntriesNeedWpfAndTheDialogsGroupsFindNoGroup()
        {
            using (var w = new LoadedWindow())
            {
                // The four entries (test list, pages, chart type, range, refresh and Y range live
                // in the window) show their tab, then OpenChartWindow cannot be compiled by Mono.
                foreach (var (handler, tab) in new[] { ("OnDistributionChartClick", 6), ("OnTrendChartClick", 7), ("OnHistogramChartClick", 9), ("OnBoxChartClick", 10) })
                {
                    Assert.Contains("PresentationFramework", Assert.ThrowsAny<Exception>(() => w.Click(handler)).Message);
                    Assert.Equal(tab, w.Get<TabControl>("MainTabs").SelectedIndex);
                }
                // The group names the filter dialog offers, and the site and bin names
                // BuildGroupStatistics branches on, are none that GetGroupValues lists.
                TestStatisticalClass test = Test(0f, 10f);
                foreach (string group in new[] { "LotID", "SiteNum", PropertyDictionary.SDF_Title_Name_SiteNum, PropertyDictionary.SDF_Title_Name_HBN })
                    Assert.Empty((IDictionary)w.Call("BuildGroupStatistics", group, "DMTID0", test));
                Assert.Empty(test.StatisticalGroups);
                // A test id past the test table gives no statistics holder.
                Assert.Null(w.Call("BuildTestStatistics", Form1.CurrentTestInfoTable.Rows.Count));
            }
        }
    }
}
