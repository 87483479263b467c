/*
 * An Office2007Form base that records the last normal-state size and location, and the last
 * non-minimized window state, in public Valid* fields. OnResize and OnLocationChanged update these
 * fields, so they can be stored and later passed back to LoadSize. It also works out a working
 * area for the form's screen, shrunk by a padding given at construction and cached after first
 * use. That area is used to classify a location as snapped to a corner and to move the form to a
 * corner or to a clamped custom point.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using GARVARO.Infrastructure.GUI.Entities;

namespace GARVARO.Infrastructure.GUI.Forms
{
    public class FormBase : Office2007Form
    {
        /// <summary>
        /// Never reset in this class, so the area computed on the first call is reused for the life
        /// of the form.
        /// </summary>
        private Rectangle? _workingArea;
        /// <summary>
        /// Zero padding when the parameterless constructor is used.
        /// </summary>
        private readonly Padding _workingAreaPadding;
        private string _helpTopic;
        private IContainer components;

        public Size ValidSize;
        public Point ValidLocation;
        public FormWindowState ValidWindowState;

        public FormBase()
        {            
            InitializeComponent();            
        }

        public FormBase(Padding workingAreaPadding)
        {
            InitializeComponent();
            _workingAreaPadding = workingAreaPadding;
            
        }

        protected Rectangle GetScreenWorkingArea()
        {
            if (!_workingArea.HasValue)
            {
                var area = Screen.GetWorkingArea(this);
                // Example: a 0,0 1920x1040 working area with 10 pixels of padding on every side
                // becomes 10,10 1900x1020.
                area.Offset(_workingAreaPadding.Left, _workingAreaPadding.Top);
                area.Size = new Size(area.Width - _workingAreaPadding.Horizontal, area.Height - _workingAreaPadding.Vertical);
                _workingArea = area;
            }
            return _workingArea.Value;
        }

        private void OnStyleManagerStyleChanged(object sender, EventArgs e)
        {
            EnableGlass = !(StyleManager.Style == eStyle.Metro);
        }

        // Only use this to load stored window params
        // On first launch, make sure location is (-1;-1) so the window will center itself on screen
        public void LoadSize(Size size, Point location, FormWindowState windowState)
        {
            Size = size;

            // Both coordinates must be negative and the state must be Normal. A stored (-1,-1)
            // with Maximized takes the manual branch instead.
            if (location.X < 0 && location.Y < 0 && windowState == FormWindowState.Normal)
            {
                // In this case, center the form;
                StartPosition = FormStartPosition.CenterScreen;
            }
            else
            {
                StartPosition = FormStartPosition.Manual;
                // WindowState is applied before Location.
                WindowState = windowState;
                Location = location;
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // Only a normal-state position is recorded, so maximizing or minimizing does not
            // overwrite the position to be restored.
            if (WindowState == FormWindowState.Normal)
                ValidLocation = Location;

            base.OnLocationChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
                ValidSize = Size;
            // ValidWindowState therefore only ever holds Normal or Maximized.
            if (WindowState != FormWindowState.Minimized)
                ValidWindowState = WindowState;

            base.OnResize(e);
        }

        public string HelpTopic
        {
            get { return _helpTopic; }
            set { _helpTopic = value; }
        }


        /// <summary>
        /// Tests the corners in the order TopLeft, TopRight, BottomLeft, BottomRight; each edge
        /// must be within 20 pixels and the first match wins. Example: in a 0,0 1920x1040 area, a
        /// 400x300 form at (1515,745) misses the first three. The fourth gives |1515+400-1920| = 5
        /// and |745+300-1040| = 5, so it returns BottomRight.
        /// </summary>
        protected LocationType CheckLocationType(Point location)
        {
            var result = LocationType.Custom;

            if (Math.Abs(location.X - GetScreenWorkingArea().Left) < 20)
            {
                if (Math.Abs(location.Y - GetScreenWorkingArea().Top) < 20)
                {
                    result = LocationType.TopLeft;
                    return result;
                }
            }
            if (Math.Abs(location.X + Width - GetScreenWorkingArea().Right) < 20)
            {
                if (Math.Abs(location.Y - GetScreenWorkingArea().Top) < 20)
                {
                    result = LocationType.TopRight;
                    return result;
                }
            }
            if (Math.Abs(location.X - GetScreenWorkingArea().Left) < 20)
            {
                if (Math.Abs(location.Y + Height - GetScreenWorkingArea().Bottom) < 20)
                {
                    result = LocationType.BottomLeft;
                    return result;
                }
            }
            if (Math.Abs(location.X + Width - GetScreenWorkingArea().Right) < 20)
            {
                if (Math.Abs(location.Y + Height - GetScreenWorkingArea().Bottom) < 20)
                {
                    result = LocationType.BottomRight;
                }
            }

            return result;
        }

        /// <summary>
        /// Corner types ignore customLocation. Custom moves the point inside the left, top and
        /// bottom edges, checking bottom last, so a form taller than the area ends flush with the
        /// bottom.
        /// </summary>
        protected void ApplyLocationType(LocationType type, Point customLocation)
        {
            if (type == LocationType.TopLeft)
            {
                Location = GetScreenWorkingArea().Location;
                return;
            }
            if (type == LocationType.TopRight)
            {
                Location = new Point(GetScreenWorkingArea().Right - Width, GetScreenWorkingArea().Top);
                return;
            }
            if (type == LocationType.BottomLeft)
            {
                Location = new Point(GetScreenWorkingArea().Left, GetScreenWorkingArea().Bottom - Height);
                return;
            }
            if (type == LocationType.BottomRight)
            {
                Location = new Point(GetScreenWorkingArea().Right - Width, GetScreenWorkingArea().Bottom - Height);
                return;
            }

            Location = customLocation;
            if (Location.X < GetScreenWorkingArea().Left)
                Location = new Point(GetScreenWorkingArea().Left, Location.Y);

            if (Location.Y < GetScreenWorkingArea().Top)
                Location = new Point(Location.X, GetScreenWorkingArea().Top);

            if (Location.Y + Height > GetScreenWorkingArea().Bottom)
                Location = new Point(Location.X, GetScreenWorkingArea().Bottom - Height);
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
            Text = "FormBase";
        }
    }
}
