/*
 * A tray-resident form that owns a NotifyIcon and a DotNetBar ButtonItem popup menu. A derived
 * form calls Init to store the icon and menu, force the window handle, hook the icon's MouseDown
 * and show the form. The isRunning constructor keeps the window 1x1 and far above the screen, and
 * on Shown hides it again unless the menu is open. A right-click on the icon shows and activates
 * the form and pops the menu near the cursor, and a click while the menu is open collapses it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using GARVARO.Infrastructure.GUI.Entities;

namespace GARVARO.Infrastructure.GUI.Forms
{
    /// <summary>
    /// Form that sits in the system tray and needs to have context menu but doesn't need to have a taskbar button
    /// </summary>
    public class AppContextBaseForm : Form
    {
        public AppContextBaseForm()
        {
            InitializeComponent();
        }

        public AppContextBaseForm(bool isRunning)
        {
            if (isRunning)
            {
                HandleCreated += (e, x) => { Logger.LogMessage("Set form handle created"); };

                Load += (e, x) =>
                            {
                                // Load runs before the form is first painted, so the window
                                // appears off the top edge and only one pixel in size.
                                Top = -2400;
                                Width = 1;
                                Height = 1;
                            };

                // CheckAndHideIcon returns early until Init has stored both the icon and the menu.
                Shown += (e, x) => { CheckAndHideIcon(); };
            }
        }

        /// <summary>
        /// Raised on a left mouse-down on the tray icon, before an open menu is collapsed.
        /// </summary>
        public event EventHandler IconLeftMouseClicked;

        /// <summary>
        /// Attaches the tray icon and its context menu to this form.
        /// </summary>
        /// <param name="notifyIcon"></param>
        /// <param name="contextMenu"></param>
        /// <param name="alwaysHideIcon"></param>
        protected void Init(NotifyIcon notifyIcon, ButtonItem contextMenu, bool alwaysHideIcon = false)
        {
            // form handle must be created outside of load, so we access it forcefully on program start
            var handle = Handle;
            // The icon and menu fields are assigned only here, and TrayIcon_OnMouseDown is
            // subscribed after them, so the handler never sees a null menu.
            _niIcon = notifyIcon;

            _cmContextMenu = contextMenu;
            _alwaysHideIcon = alwaysHideIcon;
            
            notifyIcon.MouseDown += TrayIcon_OnMouseDown;

            // Blocks the calling thread for 100 ms before showing the form, and for 300 ms
            // afterwards.
            System.Threading.Thread.Sleep(100);

            base.Show();
            Logger.LogMessage("main form handle has been created");

            System.Threading.Thread.Sleep(300);
        }

        private void TrayIcon_OnMouseDown(object sender, MouseEventArgs args)
        {
            if (args.Button == MouseButtons.Left)
            {
                if (IconLeftMouseClicked != null)
                    IconLeftMouseClicked(sender, args);

                if (_cmContextMenu.Expanded)
                {
                    _cmContextMenu.Expanded = false;
                }
            }
            else if (args.Button == MouseButtons.Right)
            {
                // A right-click while the menu is open only closes it, so right-clicks alternate
                // between opening and closing.
                if (_cmContextMenu.Expanded)
                {
                    _cmContextMenu.Expanded = false;
                    return;
                }

                Visible = true;
                Activate();
                var p = Control.MousePosition;
                // The menu opens at the cursor, shifted 16 pixels to the left.
                _cmContextMenu.Popup(p.X - 16, p.Y);
            }
        }

        private void CheckAndHideIcon()
        {
            if (_cmContextMenu == null || _niIcon == null) return;

            Logger.LogMessage("Trying to hide my tray icon");

            // Despite the log text, this method only ever makes the icon visible. It does so when
            // the icon is hidden and hiding was not requested through Init. What it hides is the
            // form.
            if (!_niIcon.Visible && !_alwaysHideIcon)
            {
                PlaceHoldIcon();
            }

            if (Visible)
            {
                // The form is left visible while the menu is expanded.
                if (!_cmContextMenu.Expanded)
                    Visible = false;
            }
        }

        private void PlaceHoldIcon()
        {
            Logger.LogMessage("Showing emptyIcon that may have been hidden by our command");
            _niIcon.Visible = true;
            Logger.LogMessage("hopefully Application icon visibility -> normal :" + _niIcon.Visible);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
            Text = "AppContextBaseForm";
        }

        #region ivars       
        private ButtonItem _cmContextMenu;
        private NotifyIcon _niIcon;
        private bool _alwaysHideIcon;
        private IContainer components;
        #endregion


    }
}
