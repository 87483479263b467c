using System.Windows.Forms;

/// <summary>
/// Main Form Class
/// </summary>
public sealed class ProgressForm : Form
{
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Constructor
    /// </summary>
    public ProgressForm()
    {
        // The window has a marquee bar and no close button. It only shows activity, and
        // Program.OnShutdown closes it.
        InitializeComponent();
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Init controls - progress bar
    /// </summary>
    private void InitializeComponent()
    {
        this.progressBar1 = new System.Windows.Forms.ProgressBar();
        this.SuspendLayout();
        // 
        // progressBar1
        // 
        this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.progressBar1.Location = new System.Drawing.Point(12, 12);
        this.progressBar1.Name = StringLoader.LoadString(310030111);
        this.progressBar1.Size = new System.Drawing.Size(304, 23);
        this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        this.progressBar1.TabIndex = 0;
        this.progressBar1.Value = 100;
        // 
        // ProgressForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(328, 45);
        this.ControlBox = false;
        this.Controls.Add(this.progressBar1);
        this.DoubleBuffered = true;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.Name = StringLoader.LoadString(310030081);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = StringLoader.LoadString(310030131);
        this.TopMost = true;
        this.ResumeLayout(false);

    }

    private System.Windows.Forms.ProgressBar progressBar1;
}
