using System;
using System.Drawing;
using System.Windows.Forms;
using CaldeRia.App.Shared.Settings;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.GUI.Forms;

namespace CaldeRia.GUI
{
    /// <summary>
    /// The program's main window; it opens where it was closed, with the size and state kept in
    /// the GUI settings.
    /// </summary>
    internal class MainForm : RibbonFormBase
    {
        public MainForm()
        {
            Text = Application.ProductName;
            Icon = SystemIcons.Application;
            var gui = PersistentConfig<ConfigData>.Data.GuiSettings;
            LoadSize(gui.MainFormSize, gui.MainFormPosition, gui.MainFormWindowState);
            Controls.Add(new DashboardControl { Dock = DockStyle.Fill });
        }

        public void RestoreFromTray()
        {
            Show();
            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            Activate();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            var gui = PersistentConfig<ConfigData>.Data.GuiSettings;
            gui.MainFormSize = ValidSize.IsEmpty ? Size : ValidSize;
            gui.MainFormPosition = ValidLocation;
            gui.MainFormWindowState = ValidWindowState;
            base.OnFormClosing(e);
        }
    }
}
