/*
 * A dialog that shows the release notes for a newer version and, when confirmed, downloads the
 * matching release file into the local data folder. The constructor fills the labels and the notes
 * box from the release data. The confirm click picks a file from the release's file list and
 * starts an asynchronous download. The download callback stores the outcome through
 * SetDownloadSucceeded and then closes the dialog, so callers read GetDownloadSucceeded after the
 * dialog has closed.
 */
#region Using Directives

using CaldeRia.Components;

using DevComponents.DotNetBar;

using GARVARO.Infrastructure;
using GARVARO.Infrastructure.GUI;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;

using System;
using System.Windows.Forms;

#endregion

namespace CaldeRia.GUI.Dialogs {

  internal sealed class ConfirmUpdateDialog : Office2007Form {

    #region Constructors

    public ConfirmUpdateDialog( ReleaseData releaseData = null ) {

      _releaseManager = new ReleaseManager();

      this.InitializeComponent();


      titleLabel.Text = ProductHelper.ConvertText( titleLabel.Text );
      footerLabel.Text = ProductHelper.ConvertText( footerLabel.Text );

      _releaseData = releaseData;

      String info = String.Empty;

      // With no release data, or empty notes, the notes box stays empty.
      if ( !String.IsNullOrEmpty( releaseData?.Info ) ) {

        // Paragraph tags become line breaks, so "<p>A</p><p>B</p>" is shown as "A\rB\r".
        info = releaseData.Info.Replace( "<p>", "" ).Replace( "</p>", "\r" );

      }

      versionLabel.Text = "You are running version " + RuntimeHelper.GetVersionString() + ", while the newest version is " + VersionHelper.GetVersionDisplay( releaseData?.Version ) + ".";
      _txtInfo.Text = info;
      // Places the caret at the start of the read-only notes box.
      _txtInfo.SelectionStart = 0;

    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns false unless a download callback reported success, so cancelling leaves it false.
    /// </summary>
    public Boolean GetDownloadSucceeded() {

      return _confirm;
    }

    public void SetDownloadSucceeded( Boolean confirm ) {

      _confirm = confirm;
    }

    #endregion

    void downloadButton_Click( Object sender, EventArgs e ) {

      // Both buttons stay disabled from here on, so a second download cannot be started while one
      // runs.
      downloadButton.Enabled = false;
      cancelButton.Enabled = false;
      _progressBarX1.Visible = true;
      versionLabel.Visible = false;

      // Matching lowercases both sides, so "Setup.EXE" in a URL matches a target name of
      // "setup.exe"; the first matching entry wins.
      var file = _releaseData?.FileList.Find( id => id.URL.ToLower().Contains( ProductHelper.GetTargetFileName().ToLower() ) );

      if ( file != null ) {

        var filePath = System.IO.Path.Combine( ObjectContainer.Get<IStorageManager>().GetLocalDataPath(), ProductHelper.GetTargetFileName() );

        Logger.LogMessage( "Downloading update from " + file.URL + " to " + filePath );

        // Any file left from an earlier attempt is removed before the download starts.
        IOHelper.SafeRemoveFile( filePath );

        // The callback runs on success and on failure alike, and closes the dialog in both cases.
        WebHelper.SafeDownloadFileAsync( file.URL, filePath, available => { SetDownloadSucceeded( available ); if ( !available ) { MessageHelper.ShowError( "There was a problem downloading program update. Please contact the support." ); } this.Close(); }, true );

      }

    }

    void ConfirmUpdateDialog_Load( Object sender, EventArgs e ) {

      downloadButton.Focus();

    }

    #region Overridden Methods

    protected override void Dispose( Boolean disposing ) {

      if ( disposing && ( this.components != null ) ) {

        this.components.Dispose();

      }

      base.Dispose( disposing );

    }

    #endregion

    #region Private Methods

    #region Private Methods: Initialization

    void InitializeComponent() {

      this.titleLabel = new DevComponents.DotNetBar.LabelX();
      this._txtInfo = new DevComponents.DotNetBar.Controls.TextBoxX();
      this._panelEx1 = new DevComponents.DotNetBar.PanelEx();
      this._lblInfoZ = new DevComponents.DotNetBar.LabelX();
      this.downloadButton = new DevComponents.DotNetBar.ButtonX();
      this.cancelButton = new DevComponents.DotNetBar.ButtonX();
      this.footerLabel = new DevComponents.DotNetBar.LabelX();
      this.versionLabel = new DevComponents.DotNetBar.LabelX();
      this.iconLabel = new DevComponents.DotNetBar.LabelX();
      this._progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
      this._panelEx1.SuspendLayout();
      this.SuspendLayout();

      // 
      // titleLabel
      // 
      this.titleLabel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                | System.Windows.Forms.AnchorStyles.Right ) ) );

      // 
      // 
      // 
      this.titleLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.titleLabel.Location = new System.Drawing.Point( 61, 4 );
      this.titleLabel.Name = "_lblInfoX";
      this.titleLabel.Size = new System.Drawing.Size( 554, 20 );
      this.titleLabel.TabIndex = 11;
      this.titleLabel.Text = "There is a new version of miner software released:";
      this.titleLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;

      // 
      // _txtInfo
      // 
      this._txtInfo.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                | System.Windows.Forms.AnchorStyles.Left )
                | System.Windows.Forms.AnchorStyles.Right ) ) );
      this._txtInfo.BackColor = System.Drawing.Color.White;

      // 
      // 
      // 
      this._txtInfo.Border.Class = "TextBoxBorder";
      this._txtInfo.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this._txtInfo.Location = new System.Drawing.Point( 61, 66 );
      this._txtInfo.Multiline = true;
      this._txtInfo.Name = "_txtInfo";
      this._txtInfo.ReadOnly = true;
      this._txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this._txtInfo.Size = new System.Drawing.Size( 575, 250 );
      this._txtInfo.TabIndex = 1;

      // 
      // _panelEx1
      // 
      this._panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
      this._panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this._panelEx1.Controls.Add( this._lblInfoZ );
      this._panelEx1.Controls.Add( this.downloadButton );
      this._panelEx1.Controls.Add( this.cancelButton );
      this._panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
      this._panelEx1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this._panelEx1.Location = new System.Drawing.Point( 0, 349 );
      this._panelEx1.Name = "_panelEx1";
      this._panelEx1.Size = new System.Drawing.Size( 663, 37 );
      this._panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
      this._panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
      this._panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
      this._panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
      this._panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
      this._panelEx1.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
      this._panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
      this._panelEx1.Style.GradientAngle = 90;
      this._panelEx1.TabIndex = 9;

      // 
      // _lblInfoZ
      // 
      this._lblInfoZ.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this._lblInfoZ.Location = new System.Drawing.Point( 7, 7 );
      this._lblInfoZ.Name = "_lblInfoZ";
      this._lblInfoZ.Size = new System.Drawing.Size( 21, 23 );
      this._lblInfoZ.TabIndex = 72;

      // 
      // downloadButton
      // 
      this.downloadButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this.downloadButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.downloadButton.AntiAlias = true;
      this.downloadButton.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
      this.downloadButton.FocusCuesEnabled = false;
      this.downloadButton.Location = new System.Drawing.Point( 252, 7 );
      this.downloadButton.Name = "_btnConfirm";
      this.downloadButton.Size = new System.Drawing.Size( 75, 23 );
      this.downloadButton.TabIndex = 0;
      this.downloadButton.Text = "&Confirm";
      this.downloadButton.Click += new System.EventHandler( this.downloadButton_Click );

      // 
      // cancelButton
      // 
      this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.cancelButton.AntiAlias = true;
      this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
      this.cancelButton.FocusCuesEnabled = false;
      this.cancelButton.Location = new System.Drawing.Point( 336, 7 );
      this.cancelButton.Name = "_btnCancel";
      this.cancelButton.Size = new System.Drawing.Size( 75, 23 );
      this.cancelButton.TabIndex = 1;
      this.cancelButton.Text = "&Cancel";
      this.cancelButton.Click += new System.EventHandler( ( sender, e ) => this.Close() );

      // 
      // footerLabel
      // 
      this.footerLabel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                | System.Windows.Forms.AnchorStyles.Right ) ) );

      // 
      // 
      // 
      this.footerLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.footerLabel.Location = new System.Drawing.Point( 61, 322 );
      this.footerLabel.Name = "_lblInfo";
      this.footerLabel.Size = new System.Drawing.Size( 554, 21 );
      this.footerLabel.TabIndex = 8;
      this.footerLabel.Text = "Do you want to download updated client version?";
      this.footerLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;

      // 
      // versionLabel
      // 
      this.versionLabel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                | System.Windows.Forms.AnchorStyles.Right ) ) );

      // 
      // 
      // 
      this.versionLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.versionLabel.Location = new System.Drawing.Point( 61, 29 );
      this.versionLabel.Name = "_lblInfoY";
      this.versionLabel.Size = new System.Drawing.Size( 554, 31 );
      this.versionLabel.TabIndex = 7;
      this.versionLabel.Text = "labelX1";
      this.versionLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;

      // 
      // iconLabel
      // 
      // 
      // 
      // 
      this.iconLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.iconLabel.Image = LocalizedResources.LoadImage68();
      this.iconLabel.Location = new System.Drawing.Point( 5, 3 );
      this.iconLabel.Name = "_lblInfoV";
      this.iconLabel.Size = new System.Drawing.Size( 50, 50 );
      this.iconLabel.TabIndex = 12;
      this.iconLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;

      // 
      // _progressBarX1
      // 
      this._progressBarX1.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                | System.Windows.Forms.AnchorStyles.Right ) ) );

      // 
      // 
      // 
      this._progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this._progressBarX1.Location = new System.Drawing.Point( 61, 322 );
      this._progressBarX1.Name = "_progressBarX1";
      this._progressBarX1.ProgressType = DevComponents.DotNetBar.eProgressItemType.Marquee;
      this._progressBarX1.Size = new System.Drawing.Size( 575, 23 );
      this._progressBarX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
      this._progressBarX1.TabIndex = 0;
      this._progressBarX1.Visible = false;

      // 
      // ConfirmUpdateDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size( 663, 386 );
      this.Controls.Add( this._progressBarX1 );
      this.Controls.Add( this.iconLabel );
      this.Controls.Add( this.titleLabel );
      this.Controls.Add( this._txtInfo );
      this.Controls.Add( this._panelEx1 );
      this.Controls.Add( this.footerLabel );
      this.Controls.Add( this.versionLabel );
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ConfirmUpdateDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Miner program update is available";
      this.Load += new System.EventHandler( this.ConfirmUpdateDialog_Load );
      this._panelEx1.ResumeLayout( false );
      this.ResumeLayout( false );

    }

    #endregion Private Methods: Initialization

    internal DevComponents.DotNetBar.LabelX titleLabel;
    DevComponents.DotNetBar.Controls.TextBoxX _txtInfo;
    DevComponents.DotNetBar.PanelEx _panelEx1;
    DevComponents.DotNetBar.LabelX _lblInfoZ;
    internal DevComponents.DotNetBar.ButtonX downloadButton;
    internal DevComponents.DotNetBar.ButtonX cancelButton;
    internal DevComponents.DotNetBar.LabelX footerLabel;
    internal DevComponents.DotNetBar.LabelX versionLabel;
    internal DevComponents.DotNetBar.LabelX iconLabel;

    private DevComponents.DotNetBar.Controls.ProgressBarX _progressBarX1;

    #endregion

    #region Private Members

    System.ComponentModel.IContainer components;
    ReleaseData _releaseData;
    /// <summary>
    /// Holds the download outcome and is written only through SetDownloadSucceeded.
    /// </summary>
    private Boolean _confirm;
    private ReleaseManager _releaseManager;

    #endregion
  }

}
