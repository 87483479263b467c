using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using GARVARO.Infrastructure.GUI.Forms;

namespace CaldeRia.GUI
{
    /// <summary>
    /// The program's tray icon, on the tray form of the GUI library; a left click on the icon
    /// brings the main window back.
    /// </summary>
    internal class TrayForm : AppContextBaseForm
    {
        private readonly NotifyIcon notifyIcon = new NotifyIcon();
        private readonly ButtonItem contextMenu = new ButtonItem();

        public TrayForm() : base(true)
        {
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
        }

        public void ShowTrayIcon(Icon icon)
        {
            notifyIcon.Icon = icon;
            notifyIcon.Text = Application.ProductName;
            notifyIcon.Visible = true;
            Init(notifyIcon, contextMenu);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                notifyIcon.Visible = false;
                notifyIcon.Dispose();
                contextMenu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
