/*
 * Groups a show flag and a box-plot switch with an array of BoxPlotAttribute entries, each of
 * which expands in a property grid.
 */
namespace FanG
{
    using System.ComponentModel;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class StatisticalAttribute
    {
        private bool show;
        private bool showBoxPlots;
        private BoxPlotAttribute[] boxPlots;

        /// <summary>
        /// BoxPlots starts as an empty array rather than null, so code can loop over it before any
        /// plots are assigned; both flags start false.
        /// </summary>
        public StatisticalAttribute()
        {
            this.show = false;
            this.showBoxPlots = false;
            this.boxPlots = new BoxPlotAttribute[0];
        }

        public StatisticalAttribute(bool Show)
        {
            this.show = false;
            this.showBoxPlots = false;
            this.boxPlots = new BoxPlotAttribute[0];
            this.Show = Show;
        }

        public BoxPlotAttribute[] BoxPlots
        {
            get
            {
                return this.boxPlots;
            }
            // The setter stores whatever array is given, including null, and keeps the caller's
            // reference, so later changes to that array show through here.
            set
            {
                this.boxPlots = value;
            }
        }

        public bool Show
        {
            get
            {
                return this.show;
            }
            set
            {
                this.show = value;
            }
        }

        public bool ShowBoxPlots
        {
            get
            {
                return this.showBoxPlots;
            }
            set
            {
                this.showBoxPlots = value;
            }
        }
    }
}
