/*
 * Holds the five numbers of one box plot (median, first and third quartile, upper and lower tail)
 * as plain floats exposed through read-write properties.
 */
namespace FanG
{
    using System.ComponentModel;

    /// <summary>
    /// ExpandableObjectConverter lets a property grid show these five values as child rows when an
    /// instance is held by another object, such as in the array kept by StatisticalAttribute.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BoxPlotAttribute
    {
        private float median;
        private float q1;
        private float q3;
        private float uTail;
        private float lTail;

        public BoxPlotAttribute()
        {
            this.median = 0f;
            this.q1 = 0f;
            this.q3 = 0f;
            this.uTail = 0f;
            this.lTail = 0f;
        }

        /// <summary>
        /// Fields are zeroed first and then set through the properties; no ordering is checked, so
        /// a Q1 above Q3 or a tail inside the box is stored as given.
        /// </summary>
        public BoxPlotAttribute(float Median, float Q1, float Q3, float UTail, float LTail)
        {
            this.median = 0f;
            this.q1 = 0f;
            this.q3 = 0f;
            this.uTail = 0f;
            this.lTail = 0f;
            this.Median = Median;
            this.Q1 = Q1;
            this.Q3 = Q3;
            this.UTail = UTail;
            this.LTail = LTail;
        }

        public float LTail
        {
            get
            {
                return this.lTail;
            }
            set
            {
                this.lTail = value;
            }
        }

        public float Median
        {
            get
            {
                return this.median;
            }
            set
            {
                this.median = value;
            }
        }

        public float Q1
        {
            get
            {
                return this.q1;
            }
            set
            {
                this.q1 = value;
            }
        }

        public float Q3
        {
            get
            {
                return this.q3;
            }
            set
            {
                this.q3 = value;
            }
        }

        public float UTail
        {
            get
            {
                return this.uTail;
            }
            set
            {
                this.uTail = value;
            }
        }
    }
}
