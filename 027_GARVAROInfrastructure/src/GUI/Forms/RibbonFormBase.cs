/*
 * The ribbon-form version of FormBase's window tracking. ValidSize and ValidLocation hold the last
 * normal-state size and location, and ValidWindowState holds the last non-minimized state.
 * LoadSize restores stored values, or centers the form when the location is negative.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace GARVARO.Infrastructure.GUI.Forms
{
    public class RibbonFormBase : Office2007RibbonForm
    {
        /// <summary>
        /// Protected here, so only derived forms read the size and location; ValidWindowState is
        /// public.
        /// </summary>
        protected Size ValidSize;
        protected Point ValidLocation;
        public FormWindowState ValidWindowState;

        public RibbonFormBase()
        {
        }

        // Only use this to load stored window params
        // On first launch, make sure location is (-1;-1) so the window will center itself on screen
        protected void LoadSize(Size size, Point location, FormWindowState windowState)
        {
            Size = size;

            // A first-launch value of (-1,-1) with Normal centers the form; any other combination
            // places it manually.
            if (location.X < 0 && location.Y < 0 && windowState == FormWindowState.Normal)
            {
                // In this case, center the form;
                StartPosition = FormStartPosition.CenterScreen;
            }
            else
            {
                StartPosition = FormStartPosition.Manual;
                WindowState = windowState;
                Location = location;
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
                ValidLocation = Location;

            base.OnLocationChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
                ValidSize = Size;
            if (WindowState != FormWindowState.Minimized)
                ValidWindowState = WindowState;

            base.OnResize(e);
        }
    }
}
