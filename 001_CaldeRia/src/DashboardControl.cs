/*
 * Shows a mining dashboard: a summary header with per-group or per-coin stats, an optional speed
 * chart, and a panel of tiles. Callbacks passed in during Load each call HandleDataChanged, which
 * redraws the chart at once and, when auto refresh is on, sets refreshPending. A background thread
 * checks that flag about every three seconds. When it is set, the thread builds a
 * DashboardPresentation and hands a DashboardUpdate to kdu so ApplyPresentation fills the labels
 * and tiles. Interval, view mode and chart settings live in PersistentConfig, so each link click
 * writes the setting and then redraws from it.
 */
using CaldeRia.Components;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Dashboard;
using CaldeRia.Entities.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using DevComponents.DotNetBar;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CaldeRia.App.Shared.MiningUi.Presentation;

internal sealed class DashboardControl : UserControl
{
	/// <summary>
	/// Set by RequestRefresh and cleared by RefreshLoop, so several changes between two checks
	/// collapse into one presentation build.
	/// </summary>
	private bool refreshPending;

	/// <summary>
	/// Both stats texts are kept after ApplyPresentation so the coin and group links can swap
	/// groupStatsLabel's text without rebuilding the presentation.
	/// </summary>
	private string groupStatsText = string.Empty;

	private string coinStatsText = string.Empty;

	/// <summary>
	/// When false, data changes still redraw the chart but no longer queue a summary refresh.
	/// </summary>
	private bool autoRefresh = true;

	private IContainer components;

	private LabelX titleLabel;

	private PanelEx summaryPanel;

	private LabelX summaryLabel;

	private LabelX logoLabel;

	private PanelEx chartPanel;

	private LabelX groupStatsLabel;

	private LabelX hourIntervalLink;

	private LabelX fiveMinuteIntervalLink;

	private LabelX groupViewLink;

	private LabelX coinViewLink;

	private LabelX dayIntervalLink;

	private PanelEx tilePanel;

	private PanelEx statusTile;

	private PanelEx statusTileHeader;

	private PanelEx minerTile;

	private PanelEx minerTileHeader;

	private PanelEx valueTile;

	private PanelEx valueTileHeader;

	private PanelEx groupStatsTile;

	private PanelEx groupStatsTileHeader;

	private PanelEx coinStatsTile;

	private PanelEx coinStatsTileHeader;

	private PanelEx profitTile;

	private PanelEx profitTileHeader;

	private ChartView chartView;

	/// <summary>
	/// Static, so chart redraws and chart visibility changes are serialized across every
	/// DashboardControl instance, not just this one.
	/// </summary>
	private static object syncRoot = new object();

	public DashboardControl()
	{
		InitializeComponent();
	}

	private void DashboardControl_Load(object sender, EventArgs e)
	{
		// Everything below, including the refresh thread, runs only when bfs returns true;
		// otherwise the control keeps its initial layout with tiles and links hidden.
		if (ExecutionGate.bfs())
		{
			CaldeRia.Components.AppContext.jya().jyr().kfj((object source, EventArgs args) => HandleDataChanged());
			CaldeRia.Components.AppContext.jya().jyt().kfj((object source, EventArgs args) => HandleDataChanged());
			CaldeRia.Components.AppContext.jya().kan().kiw((object source, int value) => HandleDataChanged());
			CaldeRia.Components.AppContext.jya().kan().kiy((object source, int value) => HandleDataChanged());
			CaldeRia.Components.AppContext.jya().kbf().efj((object source, int value) => HandleDataChanged());
			// Links and layout are set before the first HandleDataChanged so the initial chart
			// draw sees the configured interval and visibility. That call also sets
			// refreshPending, so the thread started next builds a presentation on its first pass.
			UpdateIntervalLinks();
			UpdateViewLinks();
			UpdateChartVisibility();
			HandleDataChanged();
			UpdateDashboardMode();
			// As a background thread it does not keep the process alive at exit.
			new Thread(RefreshLoop)
			{
				Name = StringLookup.cxm(-1533205652),
				IsBackground = true
			}.Start();
			CaldeRia.Components.AppContext.jya().kbx().ewc(OnSpeedHistoryUpdated);
			// A config change only re-runs the chart visibility check; the other settings are read
			// again on the next refresh, redraw or click.
			PersistentConfig<ConfigData>.Changed += delegate(object source, EventArgs args)
			{
				UpdateChartVisibility();
			};
		}
	}

	/// <summary>
	/// Polls until IsShuttingDown. tick starts at 2 so the first pass checks the flag at once.
	/// After that the counter goes 0, 1, 2 across one-second sleeps, so the flag is checked on
	/// passes 1, 4, 7 and so on, about every three seconds.
	/// </summary>
	private void RefreshLoop()
	{
		int tick = 2;
		while (!CaldeRia.Components.AppContext.jya().jyd().IsShuttingDown)
		{
			try
			{
				if (tick == 2)
				{
					tick = 0;
					if (refreshPending)
					{
						DashboardUpdate update = new DashboardUpdate();
						update.owner = this;
						// The flag is cleared before the build, so a change that arrives while the
						// presentation is being built sets it again and earns another pass.
						refreshPending = false;
						update.presentation = new DashboardPresentation(null);
						// The presentation rides in a DashboardUpdate so kdu receives a
						// parameterless Action that calls ApplyPresentation.
						CaldeRia.Components.AppContext.jya().kdu(new System.Action(update.ApplyToOwner));
					}
				}
				else
				{
					tick++;
				}
			}
			catch (Exception exception)
			{
				// Exceptions are logged and the loop keeps running until shutdown.
				Logger.LogException(exception, true, null);
			}
			CaldeRia.Components.AppContext.jya().jyd().SleepSecondsObserveShutdown(1);
		}
	}

	private void OnSpeedHistoryUpdated(object sender, EventArgs e)
	{
		// BeginInvoke queues the redraw on the thread that owns this control's handle and returns
		// without waiting.
		BeginInvoke(new MethodInvoker(delegate
		{
			UpdateChart();
		}));
	}

	/// <summary>
	/// Turning auto refresh back on queues a refresh at once, so the summary catches up on changes
	/// skipped while it was off.
	/// </summary>
	public void SetAutoRefresh(bool enabled)
	{
		autoRefresh = enabled;
		if (enabled)
		{
			RequestRefresh();
		}
	}

	private void HandleDataChanged()
	{
		// The chart redraws on every change regardless of autoRefresh; only the summary refresh is
		// gated.
		UpdateChart();
		if (autoRefresh)
		{
			RequestRefresh();
		}
	}

	private void RequestRefresh()
	{
		refreshPending = true;
	}

	/// <summary>
	/// Fills the header labels and all tiles from one presentation. For each top group and each top
	/// coin it formats the same values twice: rowFormat builds the header label text and
	/// tileRowFormat builds the tile text. The view links become visible from the first call on.
	/// </summary>
	private void ApplyPresentation(DashboardPresentation presentation)
	{
		titleLabel.Text = StringLookup.cxm(-1533205666) + presentation.RunningCount;
		string primaryValue = presentation.GetProfitPerDay();
		string secondaryValue = presentation.GetProfitPerMonth();
		string summaryText = StringLookup.cxm(-1533205708) + presentation.GpuCount + StringLookup.cxm(-1533205728) + presentation.PgaCount + StringLookup.cxm(-1533205714) + presentation.AsicCount + StringLookup.cxm(-1533205729) + presentation.TotalCount + StringLookup.cxm(-1533205767) + primaryValue + StringLookup.cxm(-1533205833) + secondaryValue + StringLookup.cxm(-1533205900);
		summaryLabel.Text = summaryText;
		string rowFormat = StringLookup.cxm(-1533205909);
		string tileRowFormat = StringLookup.cxm(-1533207131);
		string groupTileText = string.Empty;
		string coinTileText = string.Empty;
		// Reset here and rebuilt by appending, so an empty TopAlgs list leaves an empty string.
		groupStatsText = string.Empty;
		foreach (DashboardGroupStats groupStats in presentation.TopAlgs)
		{
			groupStatsText += string.Format(rowFormat, new object[]
			{
				string.Empty,
				groupStats.CoinAlgorithm,
				groupStats.RunningMiners,
				groupStats.HashRate5s,
				groupStats.HashRateAvg,
				groupStats.RevenuePerDayBtc,
				groupStats.Temperature,
				StringLookup.cxm(-1533207310),
				StringLookup.cxm(-1533207328)
			});
			groupTileText += string.Format(tileRowFormat, new object[]
			{
				string.Empty,
				groupStats.CoinAlgorithm,
				groupStats.RunningMiners,
				groupStats.HashRate5s,
				groupStats.HashRateAvg,
				groupStats.RevenuePerDayBtc,
				groupStats.Temperature,
				StringLookup.cxm(-1533207310),
				StringLookup.cxm(-1533207318)
			});
		}
		coinStatsText = string.Empty;
		foreach (DashboardGroupStats coinStats in presentation.TopCoins)
		{
			// Coin may be null; the null-conditional then yields null, which concatenates and
			// formats as empty text.
			coinStatsText += string.Format(rowFormat, new object[]
			{
				StringLookup.cxm(-1533207340) + coinStats.Coin?.ShortName + StringLookup.cxm(-1533207353),
				coinStats.Coin?.ShortName,
				coinStats.RunningMiners,
				coinStats.HashRate5s,
				coinStats.HashRateAvg,
				coinStats.RevenuePerDayBtc,
				coinStats.Temperature,
				StringLookup.cxm(-1533207408),
				StringLookup.cxm(-1533207394)
			});
			coinTileText += string.Format(tileRowFormat, new object[]
			{
				StringLookup.cxm(-1533207416) + coinStats.Coin?.ShortName + StringLookup.cxm(-1533207469),
				coinStats.Coin?.ShortName,
				coinStats.RunningMiners,
				coinStats.HashRate5s,
				coinStats.HashRateAvg,
				coinStats.RevenuePerDayBtc,
				coinStats.Temperature,
				StringLookup.cxm(-1533207408),
				StringLookup.cxm(-1533207515)
			});
		}
		if (!groupViewLink.Visible)
		{
			groupViewLink.Visible = true;
		}
		if (!coinViewLink.Visible)
		{
			coinViewLink.Visible = true;
		}
		UpdateGroupStatsText();
		// One font size is shared by the miner and status tiles.
		int tileFontSize = GetTileFontSize(presentation);
		minerTile.Text = string.Format(LocalizedResources.LoadText04(), new object[]
		{
			presentation.RunningCount,
			presentation.TotalCount,
			tileFontSize
		});
		statusTile.Text = string.Format(LocalizedResources.LoadText02(), new object[]
		{
			presentation.GpuCount,
			presentation.PgaCount,
			presentation.AsicCount,
			tileFontSize
		});
		// Long profit strings shrink the tile font. A per-day value of 10 characters, such as
		// 0.00123456, is over the limit of 9 and gives 22 instead of 28.
		int profitFontSize = 28;
		if (primaryValue.Length > 9 || secondaryValue.Length > 11)
		{
			profitFontSize = 22;
		}
		profitTile.Text = string.Format(LocalizedResources.LoadText05(), new object[]
		{
			primaryValue,
			secondaryValue,
			profitFontSize
		});
		valueTile.Text = string.Format(LocalizedResources.LoadText03(), new object[]
		{
			presentation.GetExchangeRate()
		});
		coinStatsTile.Text = coinTileText;
		groupStatsTile.Text = groupTileText;
	}

	/// <summary>
	/// Returns 36 while TotalCount, GpuCount, PgaCount and AsicCount are all at most 9999; any one
	/// of them at 10000 or more drops the size to 28.
	/// </summary>
	private int GetTileFontSize(DashboardPresentation presentation)
	{
		int maxValue = 9999;
		if (presentation.TotalCount <= maxValue && presentation.GpuCount <= maxValue && presentation.PgaCount <= maxValue && presentation.AsicCount <= maxValue)
		{
			return 36;
		}
		return 28;
	}

	/// <summary>
	/// Chooses which cached stats text to show from IsCoinView; it does not rebuild either text.
	/// </summary>
	private void UpdateGroupStatsText()
	{
		if (PersistentConfig<ConfigData>.Data.ChartSettings.IsCoinView)
		{
			groupStatsLabel.Text = coinStatsText;
			return;
		}
		groupStatsLabel.Text = groupStatsText;
	}

	/// <summary>
	/// With the chart disabled, the summary fills the control. With it enabled, the summary docks
	/// at the top and takes its height from the stats label. With the initial layout, 55 top plus
	/// 90 height plus 3 gives 148, so the 150 floor wins.
	/// </summary>
	private void UpdateChartVisibility()
	{
		lock (DashboardControl.syncRoot)
		{
			if (!PersistentConfig<ConfigData>.Data.ChartSettings.Enabled)
			{
				chartView.gtg(false);
				chartPanel.Visible = false;
				summaryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			}
			else
			{
				chartView.gtg(true);
				chartPanel.Visible = true;
				summaryPanel.Dock = System.Windows.Forms.DockStyle.Top;
				summaryPanel.Height = Math.Max(150, groupStatsLabel.Top + groupStatsLabel.Height + 3);
			}
		}
	}

	/// <summary>
	/// Returns early during shutdown, in PerformanceMode, or when the chart is disabled. Otherwise
	/// it calls gth with each miner's ID from ioc and fetches samples for miners until MaxMiners of
	/// them have returned non-null. It thins those samples by interval, adds one point per sample
	/// to the miner's series, and finally calls gtn with the full list.
	/// </summary>
	private void UpdateChart()
	{
		if (CaldeRia.Components.AppContext.jya().jyd().IsShuttingDown || PersistentConfig<ConfigData>.Data.PerformanceMode)
		{
			return;
		}
		lock (DashboardControl.syncRoot)
		{
			if (!PersistentConfig<ConfigData>.Data.ChartSettings.Enabled)
			{
				return;
			}
			try
			{
				List<MinerBase> miners = CaldeRia.Components.AppContext.jya().jyn().ioc(CaldeRia.Components.AppContext.jya().kan().kja(), null);
				int chartedMiners = 0;
				HashSet<string> chartedDevices = new HashSet<string>();
				foreach (MinerBase miner in miners)
				{
					this.chartView.gth(((CaldeRia.Infrastructure.Contracts.Configurable<MinerBase>)miner).ID);
					// Passed to gto with each speed; true only when LastKnownAlgorithm equals the
					// looked-up string.
					bool useAlternateUnit = miner.LastKnownAlgorithm == StringLookup.cxm(-1533202352);
					List<SpeedSample> samples = null;
					// chartedMiners grows only for miners whose samples are non-null, so miners
					// with no history do not use up the MaxMiners allowance.
					if (chartedMiners < PersistentConfig<ConfigData>.Data.ChartSettings.MaxMiners)
					{
						int intervalMinutes = PersistentConfig<ConfigData>.Data.ChartSettings.ChartIntervalMinutes;
						// The hour view asks for 61 minutes rather than 60 before thinning.
						if (intervalMinutes == 60)
						{
							intervalMinutes = 61;
						}
						samples = CaldeRia.Components.AppContext.jya().kbx().ewi(((CaldeRia.Infrastructure.Contracts.Configurable<MinerBase>)miner).ID, intervalMinutes);
						if (samples != null && PersistentConfig<ConfigData>.Data.ChartSettings.ChartIntervalMinutes == 60)
						{
							List<SpeedSample> hourSamples = new List<SpeedSample>();
							// Walks from the newest index down to 1 and keeps multiples of 12,
							// inserting at the front so the list stays oldest first. For 61
							// samples (indices 0 to 60) it keeps 12, 24, 36, 48 and 60; index 0 is
							// never reached.
							for (int i = samples.Count - 1; i > 0; i--)
							{
								if (i % 12 == 0)
								{
									hourSamples.Insert(0, samples[i]);
								}
							}
							samples = hourSamples;
						}
						else if (samples != null && PersistentConfig<ConfigData>.Data.ChartSettings.ChartIntervalMinutes == 1440)
						{
							List<SpeedSample> daySamples = new List<SpeedSample>();
							for (int j = samples.Count - 1; j > 0; j--)
							{
								// Keeps the last sample plus every multiple of 288. For 600
								// samples it keeps 288, 576 and 599, in that order.
								if (j == samples.Count - 1 || j % 288 == 0)
								{
									daySamples.Insert(0, samples[j]);
								}
							}
							samples = daySamples;
						}
						if (samples != null)
						{
							chartedMiners++;
							// The interval links are shown only when gti returns true; nothing in
							// this method hides them again.
							if (this.chartView.gti())
							{
								this.fiveMinuteIntervalLink.Visible = true;
								this.hourIntervalLink.Visible = true;
								this.dayIntervalLink.Visible = true;
							}
							System.Windows.Forms.DataVisualization.Charting.Series series = this.chartView.gtj(miner);
							// Iterates over a copy of the samples list rather than the list
							// itself.
							foreach (SpeedSample sample in new List<SpeedSample>(samples))
							{
								series.Points.AddY(this.chartView.gto(useAlternateUnit, sample.Speed));
								// chartedDevices spans all miners in this pass, so MaxDevices caps
								// device series across the whole chart. The key joins
								// miner.ToString() with the device key, so equal device names on
								// different miners stay distinct.
								if (PersistentConfig<ConfigData>.Data.ChartSettings.IncludeDeviceTemp && chartedDevices.Count < PersistentConfig<ConfigData>.Data.ChartSettings.MaxDevices)
								{
									foreach (KeyValuePair<string, double> deviceTemp in sample.DeviceTemp)
									{
										string deviceKey = miner.ToString() + StringLookup.cxm(-1533196888) + deviceTemp.Key;
										// A device already in the set is always drawn again, so
										// its series keeps a point for every sample. A new device
										// is added only while the count is below MaxDevices, so
										// the set holds at most MaxDevices entries; the outer
										// check then stops further samples from being examined.
										if (chartedDevices.Count < PersistentConfig<ConfigData>.Data.ChartSettings.MaxDevices || chartedDevices.Contains(deviceKey))
										{
											this.chartView.gtl(miner, deviceTemp.Key).Points.AddY(deviceTemp.Value);
											chartedDevices.Add(deviceKey);
										}
									}
								}
							}
						}
					}
				}
				this.chartView.gtn(miners);
			}
			catch (Exception exception)
			{
				// A failure is logged with a message and gtn is not called for this pass; the lock
				// statement still releases the lock.
				Logger.LogException(exception, true, StringLookup.cxm(-1533207505));
			}
		}
	}

	/// <summary>
	/// Three states: 1440, 60, and every other value, which includes the 5 set by the five-minute
	/// link.
	/// </summary>
	private void UpdateIntervalLinks()
	{
		if (PersistentConfig<ConfigData>.Data.ChartSettings.ChartIntervalMinutes == 1440)
		{
			fiveMinuteIntervalLink.Text = StringLookup.cxm(-1533207541);
			hourIntervalLink.Text = StringLookup.cxm(-1533206557);
			dayIntervalLink.Text = StringLookup.cxm(-1533206565);
			return;
		}
		if (PersistentConfig<ConfigData>.Data.ChartSettings.ChartIntervalMinutes == 60)
		{
			fiveMinuteIntervalLink.Text = StringLookup.cxm(-1533207541);
			hourIntervalLink.Text = StringLookup.cxm(-1533206582);
			dayIntervalLink.Text = StringLookup.cxm(-1533206598);
			return;
		}
		fiveMinuteIntervalLink.Text = StringLookup.cxm(-1533206635);
		hourIntervalLink.Text = StringLookup.cxm(-1533206557);
		dayIntervalLink.Text = StringLookup.cxm(-1533206598);
	}

	/// <summary>
	/// Writes the setting first, since UpdateIntervalLinks and UpdateChart both read it from
	/// config.
	/// </summary>
	private void HourIntervalLink_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
	{
		PersistentConfig<ConfigData>.Data.ChartSettings.ChartIntervalMinutes = 60;
		UpdateIntervalLinks();
		UpdateChart();
	}

	/// <summary>
	/// The text of both view links depends only on IsCoinView.
	/// </summary>
	private void UpdateViewLinks()
	{
		if (!PersistentConfig<ConfigData>.Data.ChartSettings.IsCoinView)
		{
			coinViewLink.Text = StringLookup.cxm(-1533206651);
			groupViewLink.Text = StringLookup.cxm(-1533206658);
			return;
		}
		else
		{
			coinViewLink.Text = StringLookup.cxm(-1533206698);
			groupViewLink.Text = StringLookup.cxm(-1533206709);
		}
	}

	/// <summary>
	/// Persists the group view and swaps in the cached group text; the chart is not redrawn.
	/// </summary>
	private void GroupViewLink_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
	{
		PersistentConfig<ConfigData>.Data.ChartSettings.IsCoinView = false;
		UpdateViewLinks();
		UpdateGroupStatsText();
	}

	private void CoinViewLink_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
	{
		PersistentConfig<ConfigData>.Data.ChartSettings.IsCoinView = true;
		UpdateViewLinks();
		UpdateGroupStatsText();
	}

	/// <summary>
	/// Minimal hides the whole tile panel; any other mode shows it.
	/// </summary>
	internal void UpdateDashboardMode()
	{
		if (PersistentConfig<ConfigData>.Data.AppearanceSettings.DashboardMode == DashboardMode.Minimal)
		{
			this.tilePanel.Visible = false;
			return;
		}
		this.tilePanel.Visible = true;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the layout: the summary panel docked at the top, the chart panel filling the rest,
	/// and the tile panel sized over the whole control. The tile panel and all link labels start
	/// hidden. Load is hooked here so DashboardControl_Load runs when the control first loads.
	/// </summary>
	private void InitializeComponent()
	{
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DashboardControl));
		this.titleLabel = new LabelX();
		this.summaryPanel = new PanelEx();
		this.groupViewLink = new LabelX();
		this.coinViewLink = new LabelX();
		this.groupStatsLabel = new LabelX();
		this.summaryLabel = new LabelX();
		this.logoLabel = new LabelX();
		this.chartPanel = new PanelEx();
		this.dayIntervalLink = new LabelX();
		this.hourIntervalLink = new LabelX();
		this.fiveMinuteIntervalLink = new LabelX();
		this.chartView = new ChartView();
		this.tilePanel = new PanelEx();
		this.groupStatsTile = new PanelEx();
		this.groupStatsTileHeader = new PanelEx();
		this.coinStatsTile = new PanelEx();
		this.coinStatsTileHeader = new PanelEx();
		this.profitTile = new PanelEx();
		this.profitTileHeader = new PanelEx();
		this.valueTile = new PanelEx();
		this.valueTileHeader = new PanelEx();
		this.statusTile = new PanelEx();
		this.statusTileHeader = new PanelEx();
		this.minerTile = new PanelEx();
		this.minerTileHeader = new PanelEx();
		this.summaryPanel.SuspendLayout();
		this.chartPanel.SuspendLayout();
		this.tilePanel.SuspendLayout();
		this.groupStatsTile.SuspendLayout();
		this.coinStatsTile.SuspendLayout();
		this.profitTile.SuspendLayout();
		this.valueTile.SuspendLayout();
		this.statusTile.SuspendLayout();
		this.minerTile.SuspendLayout();
		base.SuspendLayout();
		this.titleLabel.BackgroundStyle.CornerType = eCornerType.Square;
		this.titleLabel.Font = new Font(StringLookup.cxm(-1533204420), 16f);
		this.titleLabel.ForeColor = Color.FromArgb(15, 57, 129);
		this.titleLabel.Location = new Point(139, 9);
		this.titleLabel.Name = StringLookup.cxm(-1533198118);
		this.titleLabel.Size = new Size(217, 27);
		this.titleLabel.TabIndex = 2;
		this.titleLabel.Text = StringLookup.cxm(-1533206741);
		this.titleLabel.TextLineAlignment = StringAlignment.Near;
		this.summaryPanel.CanvasColor = SystemColors.Control;
		this.summaryPanel.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.summaryPanel.Controls.Add(this.groupViewLink);
		this.summaryPanel.Controls.Add(this.coinViewLink);
		this.summaryPanel.Controls.Add(this.groupStatsLabel);
		this.summaryPanel.Controls.Add(this.summaryLabel);
		this.summaryPanel.Controls.Add(this.titleLabel);
		this.summaryPanel.Controls.Add(this.logoLabel);
		this.summaryPanel.DisabledBackColor = Color.Empty;
		this.summaryPanel.Dock = System.Windows.Forms.DockStyle.Top;
		this.summaryPanel.Location = new Point(0, 0);
		this.summaryPanel.Name = StringLookup.cxm(-1533206784);
		this.summaryPanel.Size = new Size(787, 150);
		this.summaryPanel.Style.Alignment = StringAlignment.Center;
		this.summaryPanel.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
		this.summaryPanel.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
		this.summaryPanel.Style.BackgroundImage = LocalizedResources.LoadImage17();
		this.summaryPanel.Style.Border = eBorderType.SingleLine;
		this.summaryPanel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.summaryPanel.Style.BorderSide = eBorderSide.Bottom;
		this.summaryPanel.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
		this.summaryPanel.Style.GradientAngle = 90;
		this.summaryPanel.TabIndex = 2;
		this.groupViewLink.BackColor = Color.Transparent;
		this.groupViewLink.BackgroundStyle.CornerType = eCornerType.Square;
		this.groupViewLink.Location = new Point(400, 35);
		this.groupViewLink.Name = StringLookup.cxm(-1533206769);
		this.groupViewLink.Size = new Size(57, 21);
		this.groupViewLink.TabIndex = 9;
		this.groupViewLink.Text = StringLookup.cxm(-1533206709);
		this.groupViewLink.Visible = false;
		this.groupViewLink.MarkupLinkClick += this.GroupViewLink_MarkupLinkClick;
		this.coinViewLink.BackColor = Color.Transparent;
		this.coinViewLink.BackgroundStyle.CornerType = eCornerType.Square;
		this.coinViewLink.Location = new Point(362, 35);
		this.coinViewLink.Name = StringLookup.cxm(-1533206815);
		this.coinViewLink.Size = new Size(35, 21);
		this.coinViewLink.TabIndex = 8;
		this.coinViewLink.Text = StringLookup.cxm(-1533206651);
		this.coinViewLink.Visible = false;
		this.coinViewLink.MarkupLinkClick += this.CoinViewLink_MarkupLinkClick;
		this.groupStatsLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.groupStatsLabel.BackColor = Color.Transparent;
		this.groupStatsLabel.BackgroundStyle.CornerType = eCornerType.Square;
		this.groupStatsLabel.ForeColor = Color.FromArgb(15, 57, 129);
		this.groupStatsLabel.Location = new Point(362, 55);
		this.groupStatsLabel.Name = StringLookup.cxm(-1533206830);
		this.groupStatsLabel.Size = new Size(422, 90);
		this.groupStatsLabel.TabIndex = 4;
		this.groupStatsLabel.TextLineAlignment = StringAlignment.Near;
		this.summaryLabel.BackgroundStyle.CornerType = eCornerType.Square;
		this.summaryLabel.ForeColor = Color.FromArgb(15, 57, 129);
		this.summaryLabel.Location = new Point(139, 39);
		this.summaryLabel.Name = StringLookup.cxm(-1533191489);
		this.summaryLabel.Size = new Size(217, 70);
		this.summaryLabel.TabIndex = 3;
		this.summaryLabel.TextLineAlignment = StringAlignment.Near;
		this.logoLabel.BackgroundStyle.CornerType = eCornerType.Square;
		this.logoLabel.Image = LocalizedResources.LoadImage93();
		this.logoLabel.Location = new Point(3, 6);
		this.logoLabel.Name = StringLookup.cxm(-1533206845);
		this.logoLabel.Size = new Size(130, 130);
		this.logoLabel.TabIndex = 1;
		this.chartPanel.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.chartPanel.Controls.Add(this.dayIntervalLink);
		this.chartPanel.Controls.Add(this.hourIntervalLink);
		this.chartPanel.Controls.Add(this.fiveMinuteIntervalLink);
		this.chartPanel.Controls.Add(this.chartView);
		this.chartPanel.DisabledBackColor = Color.Empty;
		this.chartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.chartPanel.Location = new Point(0, 150);
		this.chartPanel.Name = StringLookup.cxm(-1533206864);
		this.chartPanel.Size = new Size(787, 521);
		this.chartPanel.Style.Alignment = StringAlignment.Center;
		this.chartPanel.Style.BackColor1.Color = Color.White;
		this.chartPanel.Style.BackColor2.Color = Color.White;
		this.chartPanel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.chartPanel.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
		this.chartPanel.Style.GradientAngle = 90;
		this.chartPanel.TabIndex = 4;
		this.dayIntervalLink.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.dayIntervalLink.BackColor = Color.FromArgb(243, 223, 193);
		this.dayIntervalLink.BackgroundStyle.CornerType = eCornerType.Square;
		this.dayIntervalLink.Location = new Point(761, 0);
		this.dayIntervalLink.Name = StringLookup.cxm(-1533206879);
		this.dayIntervalLink.Size = new Size(18, 21);
		this.dayIntervalLink.TabIndex = 8;
		this.dayIntervalLink.Text = StringLookup.cxm(-1533206598);
		this.dayIntervalLink.Visible = false;
		this.dayIntervalLink.MarkupLinkClick += delegate(object sender, MarkupLinkClickEventArgs e)
		{
			PersistentConfig<ConfigData>.Data.ChartSettings.ChartIntervalMinutes = 1440;
			this.UpdateIntervalLinks();
			this.UpdateChart();
		};
		this.hourIntervalLink.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.hourIntervalLink.BackColor = Color.FromArgb(243, 223, 193);
		this.hourIntervalLink.BackgroundStyle.CornerType = eCornerType.Square;
		this.hourIntervalLink.Location = new Point(741, 0);
		this.hourIntervalLink.Name = StringLookup.cxm(-1533206868);
		this.hourIntervalLink.Size = new Size(18, 21);
		this.hourIntervalLink.TabIndex = 7;
		this.hourIntervalLink.Text = StringLookup.cxm(-1533206557);
		this.hourIntervalLink.Visible = false;
		this.hourIntervalLink.MarkupLinkClick += this.HourIntervalLink_MarkupLinkClick;
		this.fiveMinuteIntervalLink.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.fiveMinuteIntervalLink.BackColor = Color.FromArgb(243, 223, 193);
		this.fiveMinuteIntervalLink.BackgroundStyle.CornerType = eCornerType.Square;
		this.fiveMinuteIntervalLink.Location = new Point(719, 0);
		this.fiveMinuteIntervalLink.Name = StringLookup.cxm(-1533206883);
		this.fiveMinuteIntervalLink.Size = new Size(18, 21);
		this.fiveMinuteIntervalLink.TabIndex = 6;
		this.fiveMinuteIntervalLink.Text = StringLookup.cxm(-1533207541);
		this.fiveMinuteIntervalLink.Visible = false;
		this.fiveMinuteIntervalLink.MarkupLinkClick += delegate(object sender, MarkupLinkClickEventArgs e)
		{
			PersistentConfig<ConfigData>.Data.ChartSettings.ChartIntervalMinutes = 5;
			this.UpdateIntervalLinks();
			this.UpdateChart();
		};
		this.chartView.Dock = System.Windows.Forms.DockStyle.Fill;
		this.chartView.Location = new Point(0, 0);
		this.chartView.Name = StringLookup.cxm(-1533206901);
		this.chartView.Size = new Size(787, 521);
		this.chartView.TabIndex = 9;
		this.tilePanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.tilePanel.CanvasColor = SystemColors.Control;
		this.tilePanel.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.tilePanel.Controls.Add(this.groupStatsTile);
		this.tilePanel.Controls.Add(this.coinStatsTile);
		this.tilePanel.Controls.Add(this.profitTile);
		this.tilePanel.Controls.Add(this.valueTile);
		this.tilePanel.Controls.Add(this.statusTile);
		this.tilePanel.Controls.Add(this.minerTile);
		this.tilePanel.DisabledBackColor = Color.Empty;
		this.tilePanel.Font = new Font(StringLookup.cxm(-1533192301), 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.tilePanel.Location = new Point(0, 0);
		this.tilePanel.Name = StringLookup.cxm(-1533206916);
		this.tilePanel.Size = new Size(787, 676);
		this.tilePanel.Style.Alignment = StringAlignment.Center;
		this.tilePanel.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
		this.tilePanel.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
		this.tilePanel.Style.BackgroundImage = LocalizedResources.LoadImage33();
		this.tilePanel.Style.Border = eBorderType.SingleLine;
		this.tilePanel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.tilePanel.Style.ForeColor.Color = Color.White;
		this.tilePanel.Style.GradientAngle = 90;
		this.tilePanel.TabIndex = 5;
		this.tilePanel.Visible = false;
		this.groupStatsTile.Anchor = System.Windows.Forms.AnchorStyles.Top;
		this.groupStatsTile.CanvasColor = SystemColors.Control;
		this.groupStatsTile.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.groupStatsTile.Controls.Add(this.groupStatsTileHeader);
		this.groupStatsTile.DisabledBackColor = Color.Empty;
		this.groupStatsTile.Font = new Font(StringLookup.cxm(-1533192301), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.groupStatsTile.Location = new Point(3, 506);
		this.groupStatsTile.Name = StringLookup.cxm(-1533206929);
		this.groupStatsTile.Padding = new System.Windows.Forms.Padding(1);
		this.groupStatsTile.Size = new Size(781, 165);
		this.groupStatsTile.Style.Alignment = StringAlignment.Center;
		this.groupStatsTile.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.groupStatsTile.Style.BackColor2.Color = Color.FromArgb(8, 19, 39);
		this.groupStatsTile.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.groupStatsTile.Style.ForeColor.Color = Color.WhiteSmoke;
		this.groupStatsTile.Style.GradientAngle = 90;
		this.groupStatsTile.TabIndex = 25;
		this.groupStatsTile.Text = StringLookup.cxm(-1533206973);
		this.groupStatsTileHeader.CanvasColor = SystemColors.Control;
		this.groupStatsTileHeader.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.groupStatsTileHeader.DisabledBackColor = Color.Empty;
		this.groupStatsTileHeader.Dock = System.Windows.Forms.DockStyle.Top;
		this.groupStatsTileHeader.Font = new Font(StringLookup.cxm(-1533192301), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.groupStatsTileHeader.Location = new Point(1, 1);
		this.groupStatsTileHeader.Name = StringLookup.cxm(-1533206963);
		this.groupStatsTileHeader.Size = new Size(779, 29);
		this.groupStatsTileHeader.Style.Alignment = StringAlignment.Center;
		this.groupStatsTileHeader.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.groupStatsTileHeader.Style.BackColor2.Color = Color.FromArgb(22, 42, 69);
		this.groupStatsTileHeader.Style.Border = eBorderType.SingleLine;
		this.groupStatsTileHeader.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.groupStatsTileHeader.Style.BorderSide = eBorderSide.None;
		this.groupStatsTileHeader.Style.BorderWidth = 0;
		this.groupStatsTileHeader.Style.ForeColor.Color = Color.FromArgb(187, 215, 234);
		this.groupStatsTileHeader.Style.GradientAngle = 90;
		this.groupStatsTileHeader.TabIndex = 0;
		this.groupStatsTileHeader.Text = StringLookup.cxm(-1533206979);
		this.coinStatsTile.Anchor = System.Windows.Forms.AnchorStyles.Top;
		this.coinStatsTile.CanvasColor = SystemColors.Control;
		this.coinStatsTile.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.coinStatsTile.Controls.Add(this.coinStatsTileHeader);
		this.coinStatsTile.DisabledBackColor = Color.Empty;
		this.coinStatsTile.Font = new Font(StringLookup.cxm(-1533192301), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.coinStatsTile.Location = new Point(4, 331);
		this.coinStatsTile.Name = StringLookup.cxm(-1533206996);
		this.coinStatsTile.Padding = new System.Windows.Forms.Padding(1);
		this.coinStatsTile.Size = new Size(781, 155);
		this.coinStatsTile.Style.Alignment = StringAlignment.Center;
		this.coinStatsTile.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.coinStatsTile.Style.BackColor2.Color = Color.FromArgb(8, 19, 39);
		this.coinStatsTile.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.coinStatsTile.Style.ForeColor.Color = Color.WhiteSmoke;
		this.coinStatsTile.Style.GradientAngle = 90;
		this.coinStatsTile.TabIndex = 24;
		this.coinStatsTile.Text = StringLookup.cxm(-1533206973);
		this.coinStatsTileHeader.CanvasColor = SystemColors.Control;
		this.coinStatsTileHeader.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.coinStatsTileHeader.DisabledBackColor = Color.Empty;
		this.coinStatsTileHeader.Dock = System.Windows.Forms.DockStyle.Top;
		this.coinStatsTileHeader.Font = new Font(StringLookup.cxm(-1533192301), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.coinStatsTileHeader.Location = new Point(1, 1);
		this.coinStatsTileHeader.Name = StringLookup.cxm(-1533207011);
		this.coinStatsTileHeader.Size = new Size(779, 29);
		this.coinStatsTileHeader.Style.Alignment = StringAlignment.Center;
		this.coinStatsTileHeader.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.coinStatsTileHeader.Style.BackColor2.Color = Color.FromArgb(22, 42, 69);
		this.coinStatsTileHeader.Style.Border = eBorderType.SingleLine;
		this.coinStatsTileHeader.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.coinStatsTileHeader.Style.BorderSide = eBorderSide.None;
		this.coinStatsTileHeader.Style.BorderWidth = 0;
		this.coinStatsTileHeader.Style.ForeColor.Color = Color.FromArgb(187, 215, 234);
		this.coinStatsTileHeader.Style.GradientAngle = 90;
		this.coinStatsTileHeader.TabIndex = 0;
		this.coinStatsTileHeader.Text = StringLookup.cxm(-1533200506);
		this.profitTile.Anchor = System.Windows.Forms.AnchorStyles.Top;
		this.profitTile.CanvasColor = SystemColors.Control;
		this.profitTile.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.profitTile.Controls.Add(this.profitTileHeader);
		this.profitTile.DisabledBackColor = Color.Empty;
		this.profitTile.Font = new Font(StringLookup.cxm(-1533192301), 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.profitTile.Location = new Point(329, 173);
		this.profitTile.Name = StringLookup.cxm(-1533207030);
		this.profitTile.Padding = new System.Windows.Forms.Padding(1);
		this.profitTile.Size = new Size(456, 140);
		this.profitTile.Style.Alignment = StringAlignment.Center;
		this.profitTile.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.profitTile.Style.BackColor2.Color = Color.FromArgb(8, 19, 39);
		this.profitTile.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.profitTile.Style.ForeColor.Color = Color.WhiteSmoke;
		this.profitTile.Style.GradientAngle = 90;
		this.profitTile.TabIndex = 23;
		this.profitTile.Text = componentResourceManager.GetString(StringLookup.cxm(-1533208067));
		this.profitTileHeader.CanvasColor = SystemColors.Control;
		this.profitTileHeader.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.profitTileHeader.DisabledBackColor = Color.Empty;
		this.profitTileHeader.Dock = System.Windows.Forms.DockStyle.Top;
		this.profitTileHeader.Font = new Font(StringLookup.cxm(-1533192301), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.profitTileHeader.Location = new Point(1, 1);
		this.profitTileHeader.Name = StringLookup.cxm(-1533208109);
		this.profitTileHeader.Size = new Size(454, 29);
		this.profitTileHeader.Style.Alignment = StringAlignment.Center;
		this.profitTileHeader.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.profitTileHeader.Style.BackColor2.Color = Color.FromArgb(22, 42, 69);
		this.profitTileHeader.Style.Border = eBorderType.SingleLine;
		this.profitTileHeader.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.profitTileHeader.Style.BorderSide = eBorderSide.None;
		this.profitTileHeader.Style.BorderWidth = 0;
		this.profitTileHeader.Style.ForeColor.Color = Color.FromArgb(187, 215, 234);
		this.profitTileHeader.Style.GradientAngle = 90;
		this.profitTileHeader.TabIndex = 0;
		this.profitTileHeader.Text = StringLookup.cxm(-1533203863);
		this.valueTile.Anchor = System.Windows.Forms.AnchorStyles.Top;
		this.valueTile.CanvasColor = SystemColors.Control;
		this.valueTile.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.valueTile.Controls.Add(this.valueTileHeader);
		this.valueTile.DisabledBackColor = Color.Empty;
		this.valueTile.Font = new Font(StringLookup.cxm(-1533192301), 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.valueTile.Location = new Point(3, 173);
		this.valueTile.Name = StringLookup.cxm(-1533208128);
		this.valueTile.Padding = new System.Windows.Forms.Padding(1);
		this.valueTile.Size = new Size(310, 140);
		this.valueTile.Style.Alignment = StringAlignment.Center;
		this.valueTile.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.valueTile.Style.BackColor2.Color = Color.FromArgb(8, 19, 39);
		this.valueTile.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.valueTile.Style.ForeColor.Color = Color.WhiteSmoke;
		this.valueTile.Style.GradientAngle = 90;
		this.valueTile.TabIndex = 22;
		this.valueTile.Text = StringLookup.cxm(-1533208142);
		this.valueTileHeader.CanvasColor = SystemColors.Control;
		this.valueTileHeader.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.valueTileHeader.DisabledBackColor = Color.Empty;
		this.valueTileHeader.Dock = System.Windows.Forms.DockStyle.Top;
		this.valueTileHeader.Font = new Font(StringLookup.cxm(-1533192301), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.valueTileHeader.Location = new Point(1, 1);
		this.valueTileHeader.Name = StringLookup.cxm(-1533208304);
		this.valueTileHeader.Size = new Size(308, 29);
		this.valueTileHeader.Style.Alignment = StringAlignment.Center;
		this.valueTileHeader.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.valueTileHeader.Style.BackColor2.Color = Color.FromArgb(22, 42, 69);
		this.valueTileHeader.Style.Border = eBorderType.SingleLine;
		this.valueTileHeader.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.valueTileHeader.Style.BorderSide = eBorderSide.None;
		this.valueTileHeader.Style.BorderWidth = 0;
		this.valueTileHeader.Style.ForeColor.Color = Color.FromArgb(187, 215, 234);
		this.valueTileHeader.Style.GradientAngle = 90;
		this.valueTileHeader.TabIndex = 0;
		this.valueTileHeader.Text = StringLookup.cxm(-1533208319);
		this.statusTile.Anchor = System.Windows.Forms.AnchorStyles.Top;
		this.statusTile.CanvasColor = SystemColors.Control;
		this.statusTile.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.statusTile.Controls.Add(this.statusTileHeader);
		this.statusTile.DisabledBackColor = Color.Empty;
		this.statusTile.Font = new Font(StringLookup.cxm(-1533192301), 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.statusTile.Location = new Point(329, 16);
		this.statusTile.Name = StringLookup.cxm(-1533208331);
		this.statusTile.Padding = new System.Windows.Forms.Padding(1);
		this.statusTile.Size = new Size(456, 140);
		this.statusTile.Style.Alignment = StringAlignment.Center;
		this.statusTile.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.statusTile.Style.BackColor2.Color = Color.FromArgb(8, 19, 39);
		this.statusTile.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.statusTile.Style.ForeColor.Color = Color.WhiteSmoke;
		this.statusTile.Style.GradientAngle = 90;
		this.statusTile.TabIndex = 21;
		this.statusTile.Text = componentResourceManager.GetString(StringLookup.cxm(-1533208348));
		this.statusTileHeader.CanvasColor = SystemColors.Control;
		this.statusTileHeader.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.statusTileHeader.DisabledBackColor = Color.Empty;
		this.statusTileHeader.Dock = System.Windows.Forms.DockStyle.Top;
		this.statusTileHeader.Font = new Font(StringLookup.cxm(-1533192301), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.statusTileHeader.Location = new Point(1, 1);
		this.statusTileHeader.Name = StringLookup.cxm(-1533208358);
		this.statusTileHeader.Size = new Size(454, 29);
		this.statusTileHeader.Style.Alignment = StringAlignment.Center;
		this.statusTileHeader.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.statusTileHeader.Style.BackColor2.Color = Color.FromArgb(22, 42, 69);
		this.statusTileHeader.Style.Border = eBorderType.SingleLine;
		this.statusTileHeader.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.statusTileHeader.Style.BorderSide = eBorderSide.None;
		this.statusTileHeader.Style.BorderWidth = 0;
		this.statusTileHeader.Style.ForeColor.Color = Color.FromArgb(187, 215, 234);
		this.statusTileHeader.Style.GradientAngle = 90;
		this.statusTileHeader.TabIndex = 0;
		this.statusTileHeader.Text = StringLookup.cxm(-1533208373);
		this.minerTile.Anchor = System.Windows.Forms.AnchorStyles.Top;
		this.minerTile.CanvasColor = SystemColors.Control;
		this.minerTile.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.minerTile.Controls.Add(this.minerTileHeader);
		this.minerTile.DisabledBackColor = Color.Empty;
		this.minerTile.Font = new Font(StringLookup.cxm(-1533192301), 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.minerTile.Location = new Point(3, 16);
		this.minerTile.Name = StringLookup.cxm(-1533208386);
		this.minerTile.Padding = new System.Windows.Forms.Padding(1);
		this.minerTile.Size = new Size(310, 140);
		this.minerTile.Style.Alignment = StringAlignment.Center;
		this.minerTile.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.minerTile.Style.BackColor2.Color = Color.FromArgb(8, 19, 39);
		this.minerTile.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.minerTile.Style.ForeColor.Color = Color.WhiteSmoke;
		this.minerTile.Style.GradientAngle = 90;
		this.minerTile.TabIndex = 20;
		this.minerTile.Text = componentResourceManager.GetString(StringLookup.cxm(-1533208402));
		this.minerTileHeader.CanvasColor = SystemColors.Control;
		this.minerTileHeader.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
		this.minerTileHeader.DisabledBackColor = Color.Empty;
		this.minerTileHeader.Dock = System.Windows.Forms.DockStyle.Top;
		this.minerTileHeader.Font = new Font(StringLookup.cxm(-1533192301), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.minerTileHeader.Location = new Point(1, 1);
		this.minerTileHeader.Name = StringLookup.cxm(-1533208443);
		this.minerTileHeader.Size = new Size(308, 29);
		this.minerTileHeader.Style.Alignment = StringAlignment.Center;
		this.minerTileHeader.Style.BackColor1.Color = Color.FromArgb(22, 42, 69);
		this.minerTileHeader.Style.BackColor2.Color = Color.FromArgb(22, 42, 69);
		this.minerTileHeader.Style.Border = eBorderType.SingleLine;
		this.minerTileHeader.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
		this.minerTileHeader.Style.BorderSide = eBorderSide.None;
		this.minerTileHeader.Style.BorderWidth = 0;
		this.minerTileHeader.Style.ForeColor.Color = Color.FromArgb(187, 215, 234);
		this.minerTileHeader.Style.GradientAngle = 90;
		this.minerTileHeader.TabIndex = 0;
		this.minerTileHeader.Text = StringLookup.cxm(-1533208462);
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.tilePanel);
		base.Controls.Add(this.chartPanel);
		base.Controls.Add(this.summaryPanel);
		base.DoubleBuffered = true;
		base.Name = StringLookup.cxm(-1533208479);
		base.Size = new Size(787, 671);
		base.Load += new EventHandler(this.DashboardControl_Load);
		this.summaryPanel.ResumeLayout(false);
		this.chartPanel.ResumeLayout(false);
		this.tilePanel.ResumeLayout(false);
		this.groupStatsTile.ResumeLayout(false);
		this.coinStatsTile.ResumeLayout(false);
		this.profitTile.ResumeLayout(false);
		this.valueTile.ResumeLayout(false);
		this.statusTile.ResumeLayout(false);
		this.minerTile.ResumeLayout(false);
		base.ResumeLayout(false);
	}

	/// <summary>
	/// Holds a presentation and its owner so the refresh thread can pass ApplyPresentation to kdu
	/// as a plain Action.
	/// </summary>
	private sealed class DashboardUpdate
	{
		public DashboardPresentation presentation;

		public DashboardControl owner;

		internal void ApplyToOwner()
		{
			this.owner.ApplyPresentation(this.presentation);
		}
	}
}
