// Part of the chart stand-in (see Chart.cs): the chart's elements, their collections and enums,
// with the members the profiler uses.
using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum ChartDashStyle { NotSet, DashDot, Solid }
    public enum SeriesChartType { Line, FastPoint, StepLine }
    public enum ChartValueType { Auto, Double }
    public enum MarkerStyle { None, Circle }
    public enum IntervalAutoMode { FixedCount, VariableCount }
    public enum LegendItemOrder { Auto, SameAsSeriesOrder }
    public enum DateTimeIntervalType { Auto, Milliseconds }
    public enum ChartColorPalette { None, Berry }
    public enum Docking { Top, Bottom }
    public enum GradientStyle { None, LeftRight }

    public class ToolTipEventArgs : EventArgs { }

    public abstract class ChartNamedElement
    {
        internal Chart Chart;
        public string Name { get; set; }

        protected void Invalidate()
        {
            if (Chart != null)
                Chart.Invalidate();
        }
    }

    /// <summary>
    /// Elements by index or name; a change repaints the chart.
    /// </summary>
    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        private readonly Chart mChart;

        internal ChartNamedElementCollection(Chart chart) { mChart = chart; }

        public T this[string name]
        {
            get
            {
                foreach (T item in this)
                    if (item.Name == name)
                        return item;
                throw new ArgumentException("No chart element named " + name);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            item.Chart = mChart;
            base.InsertItem(index, item);
            mChart.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            mChart.Invalidate();
        }
    }

    public class SeriesCollection : ChartNamedElementCollection<Series>
    {
        internal SeriesCollection(Chart chart) : base(chart) { }

        public Series Add(string name)
        {
            Series s = new Series(name);
            Add(s);
            return s;
        }
    }

    public class ElementPosition
    {
        public float X { get; internal set; }
        public float Y { get; internal set; }
        public float Width { get; internal set; }
        public float Height { get; internal set; }
        public float Right { get { return X + Width; } }
        public float Bottom { get { return Y + Height; } }

        internal void Set(RectangleF inner, RectangleF outer)
        {
            X = (inner.X - outer.X) * 100 / outer.Width;
            Y = (inner.Y - outer.Y) * 100 / outer.Height;
            Width = inner.Width * 100 / outer.Width;
            Height = inner.Height * 100 / outer.Height;
        }
    }

    public class ChartArea : ChartNamedElement
    {
        public ChartArea() : this("") { }

        public ChartArea(string name)
        {
            Name = name;
            AxisX = new Axis(true);
            AxisY = new Axis(false);
            CursorX = new Cursor(this, AxisX);
            CursorY = new Cursor(this, AxisY);
            Position = new ElementPosition();
            InnerPlotPosition = new ElementPosition();
        }

        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Cursor CursorX { get; private set; }
        public Cursor CursorY { get; private set; }
        public int BorderWidth { get; set; }
        /// <summary>In percent of the chart.</summary>
        public ElementPosition Position { get; private set; }
        /// <summary>In percent of the area.</summary>
        public ElementPosition InnerPlotPosition { get; private set; }

        internal new void Invalidate() { base.Invalidate(); }
    }

    public class LabelStyle
    {
        public string Format { get; set; }
    }

    public class Grid
    {
        public Grid() { LineColor = Color.Black; }
        public Color LineColor { get; set; }
    }

    public class CustomLabel
    {
        internal double Position;
        public string Text { get; set; }
    }

    public class StripLine
    {
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public double StripWidth { get; set; }
        public Color BackColor { get; set; }
        public Color BackSecondaryColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public Color ForeColor { get; set; }
    }

    /// <summary>
    /// A linear axis from Minimum to Maximum, mapped onto the plot rectangle of the last paint.
    /// </summary>
    public class Axis
    {
        internal readonly bool IsX;
        internal RectangleF Plot;

        internal Axis(bool isX)
        {
            IsX = isX;
            Minimum = Maximum = double.NaN;
            LineWidth = 1;
            Title = "";
            LabelStyle = new LabelStyle();
            MajorGrid = new Grid();
            StripLines = new Collection<StripLine>();
            CustomLabels = new Collection<CustomLabel>();
        }

        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Interval { get; set; }
        public bool IsLogarithmic { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public int LineWidth { get; set; }
        public string Title { get; set; }
        public LabelStyle LabelStyle { get; private set; }
        public Grid MajorGrid { get; private set; }
        public Collection<StripLine> StripLines { get; private set; }
        /// <summary>
        /// Filled with the axis labels before each paint, when the chart raises Customize.
        /// </summary>
        public Collection<CustomLabel> CustomLabels { get; private set; }

        public double ValueToPixelPosition(double value)
        {
            double f = (value - Minimum) / (Maximum - Minimum);
            return IsX ? Plot.Left + f * Plot.Width : Plot.Bottom - f * Plot.Height;
        }

        public double PixelPositionToValue(double position)
        {
            double f = IsX ? (position - Plot.Left) / Plot.Width : (Plot.Bottom - position) / Plot.Height;
            return Minimum + f * (Maximum - Minimum);
        }
    }

    /// <summary>
    /// A line across the plot at Position, set from a pixel position by the program.
    /// </summary>
    public class Cursor
    {
        private readonly ChartArea mArea;
        private readonly Axis mAxis;

        internal Cursor(ChartArea area, Axis axis)
        {
            mArea = area;
            mAxis = axis;
            Position = double.NaN;
            LineWidth = 1;
            LineColor = Color.Red;
            LineDashStyle = ChartDashStyle.Solid;
        }

        public double Position { get; set; }
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public int LineWidth { get; set; }
        public ChartDashStyle LineDashStyle { get; set; }
        public Color LineColor { get; set; }
        public Color SelectionColor { get; set; }

        public void SetCursorPixelPosition(PointF point, bool roundToBoundary)
        {
            Position = mAxis.PixelPositionToValue(mAxis.IsX ? point.X : point.Y);
            mArea.Invalidate();
        }
    }

    public class DataPoint
    {
        public DataPoint() : this(0, 0) { }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public Color Color { get; set; }
        public Color MarkerColor { get; set; }
        public int BorderWidth { get; set; }
        public Color BackImageTransparentColor { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series mSeries;

        internal DataPointCollection(Series series) { mSeries = series; }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            mSeries.Changed();
        }
    }

    public class Series : ChartNamedElement
    {
        public Series() : this("") { }

        public Series(string name)
        {
            Name = name;
            ChartType = SeriesChartType.Line;
            Points = new DataPointCollection(this);
        }

        public SeriesChartType ChartType { get; set; }
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public Color MarkerColor { get; set; }
        public Color MarkerBorderColor { get; set; }
        public int MarkerBorderWidth { get; set; }
        public Color BorderColor { get; set; }
        public Color LabelBackColor { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public DataPointCollection Points { get; private set; }

        internal void Changed() { Invalidate(); }
    }

    public class Legend : ChartNamedElement
    {
        public LegendItemOrder LegendItemOrder { get; set; }
    }

    public class Title : ChartNamedElement
    {
        private string mText = "";
        private bool mVisible;

        public Title()
        {
            Visible = true;
            Font = new Font("Microsoft Sans Serif", 8F);
            Alignment = ContentAlignment.MiddleCenter;
        }

        public string Text
        {
            get { return mText; }
            set { mText = value; Invalidate(); }
        }

        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; Invalidate(); }
        }

        public Docking Docking { get; set; }
        public ContentAlignment Alignment { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Font Font { get; set; }
    }
}
