// Stand-in for the Windows Forms chart control (System.Windows.Forms.DataVisualization), whose Mono
// build throws NotImplementedException: the line series the dashboard fills, drawn on a plain control.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Line }

    public enum AxisType { Primary, Secondary }

    public class DataPoint
    {
        public double YValue { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        public int AddY(double yValue)
        {
            Add(new DataPoint { YValue = yValue });
            return Count - 1;
        }
    }

    public class Series
    {
        public Series(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string LegendText { get; set; }
        public SeriesChartType ChartType { get; set; }
        /// <summary> Secondary series are scaled on their own, against the right edge. </summary>
        public AxisType YAxisType { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class SeriesCollection : List<Series>
    {
        public Series FindByName(string name)
        {
            return Find(s => s.Name == name);
        }
    }

    /// <summary> Draws each series as a line across the width, primary and secondary each scaled to its own maximum. </summary>
    public class Chart : Control
    {
        private static readonly Color[] Palette = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Firebrick, Color.MediumPurple, Color.Sienna, Color.DeepPink, Color.Gray };

        public Chart()
        {
            DoubleBuffered = true;
        }

        public SeriesCollection Series { get; } = new SeriesCollection();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var legendHeight = Font.Height + 4;
            var area = new Rectangle(30, 10, Math.Max(1, Width - 60), Math.Max(1, Height - 20 - legendHeight));
            e.Graphics.DrawRectangle(Pens.LightGray, area);
            double primaryMax = Max(AxisType.Primary), secondaryMax = Max(AxisType.Secondary);
            int legendX = area.Left;
            for (int i = 0; i < Series.Count; i++)
            {
                Series series = Series[i];
                Color color = Palette[i % Palette.Length];
                double max = series.YAxisType == AxisType.Secondary ? secondaryMax : primaryMax;
                if (series.Points.Count > 1 && max > 0)
                {
                    PointF[] points = series.Points.Select((p, n) => new PointF(
                        area.Left + area.Width * n / (float)(series.Points.Count - 1),
                        area.Bottom - (float)(area.Height * p.YValue / max))).ToArray();
                    using (var pen = new Pen(color, 2))
                        e.Graphics.DrawLines(pen, points);
                }
                string legend = series.LegendText ?? series.Name;
                using (var brush = new SolidBrush(color))
                    e.Graphics.DrawString(legend, Font, brush, legendX, area.Bottom + 4);
                legendX += (int)e.Graphics.MeasureString(legend, Font).Width + 12;
            }
        }

        private double Max(AxisType axis)
        {
            var values = Series.Where(s => s.YAxisType == axis).SelectMany(s => s.Points).Select(p => p.YValue).ToList();
            return values.Count == 0 ? 0 : values.Max();
        }
    }
}
