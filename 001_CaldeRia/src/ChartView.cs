using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using CaldeRia.Infrastructure.Contracts.Miner;

/// <summary>
/// The dashboard's chart: one speed line per miner and, on the second axis, one temperature line
/// per device. A redraw marks each miner (gth), fills its lines (gtj, gtl) and ends with the
/// miner list (gtn), which drops the lines of miners gone.
/// </summary>
internal sealed class ChartView : Chart
{
    private readonly HashSet<int> seenMiners = new HashSet<int>();

    public ChartView()
    {
        BackColor = Color.White;
    }

    /// <summary> Shows or hides the chart. </summary>
    public void gtg(bool enabled)
    {
        Visible = enabled;
    }

    /// <summary> Starts the redraw of a miner: its lines are emptied and the miner is kept. </summary>
    public void gth(int minerId)
    {
        seenMiners.Add(minerId);
        string prefix = minerId + "/";
        foreach (Series series in Series)
        {
            if (series.Name == minerId.ToString() || series.Name.StartsWith(prefix))
                series.Points.Clear();
        }
    }

    /// <summary> Whether the chart is shown, so its interval links are too. </summary>
    public bool gti()
    {
        return Visible;
    }

    /// <summary> The speed line of the miner. </summary>
    public Series gtj(MinerBase miner)
    {
        return GetSeries(miner.ID.ToString(), miner.GetDescription(), AxisType.Primary);
    }

    /// <summary> The temperature line of one device of the miner. </summary>
    public Series gtl(MinerBase miner, string device)
    {
        return GetSeries(miner.ID + "/" + device, miner.GetDescription() + " " + device, AxisType.Secondary);
    }

    /// <summary> Ends a redraw: the lines of miners not in the list are dropped. </summary>
    public void gtn(List<MinerBase> miners)
    {
        var ids = new HashSet<string>();
        foreach (MinerBase miner in miners)
        {
            if (seenMiners.Contains(miner.ID))
                ids.Add(miner.ID.ToString());
        }
        for (int i = Series.Count - 1; i >= 0; i--)
        {
            string minerId = Series[i].Name.Split('/')[0];
            if (!ids.Contains(minerId))
                Series.RemoveAt(i);
        }
        seenMiners.Clear();
        if (IsHandleCreated) BeginInvoke((System.Action)Invalidate);
    }

    /// <summary> A speed in kH/s as charted: in MH/s, or as given for the algorithm counted in the other unit. </summary>
    public double gto(bool alternateUnit, double speed)
    {
        return alternateUnit ? speed : speed / 1000d;
    }

    private Series GetSeries(string name, string legend, AxisType axis)
    {
        Series series = Series.FindByName(name);
        if (series == null)
        {
            series = new Series(name) { ChartType = SeriesChartType.Line, LegendText = legend, YAxisType = axis };
            Series.Add(series);
        }
        return series;
    }
}
