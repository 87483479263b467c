// Stand-in for the DevComponents DotNetBar controls the program uses, on plain Windows Forms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eCornerType { Square }

    public enum eBackgroundImagePosition { TopLeft }

    public enum eStyle { Metro }

    public enum eDotNetBarStyle { StyleManagerControlled, VS2005 }

    public enum eColorSchemePart { PanelBorder, PanelBackground, PanelBackground2, PanelText }

    public enum eBorderType { None, SingleLine }

    [Flags]
    public enum eBorderSide { None = 0, Top = 4, Bottom = 8 }

    public enum eButtonColor { Office2007WithBackground }

    public enum eProgressItemType { Marquee }

    public static class StyleManager
    {
        public static eStyle Style { get; set; }
    }

    /// <summary> A colour given directly or by its part of the colour scheme. </summary>
    public class ColorEx
    {
        public Color Color { get; set; } = Color.Empty;

        public eColorSchemePart ColorSchemePart { get; set; }

        internal Color Resolve(Color schemeColor)
        {
            return Color.IsEmpty ? schemeColor : Color;
        }
    }

    /// <summary> How a control paints its background, border and text. </summary>
    public class ElementStyle
    {
        public eCornerType CornerType { get; set; }
        public string Class { get; set; }
        public StringAlignment Alignment { get; set; }
        public ColorEx BackColor1 { get; } = new ColorEx();
        public ColorEx BackColor2 { get; } = new ColorEx();
        public ColorEx BorderColor { get; } = new ColorEx();
        public ColorEx ForeColor { get; } = new ColorEx();
        public int GradientAngle { get; set; }
        public eBorderType Border { get; set; }
        public eBorderSide BorderSide { get; set; } = eBorderSide.Top | eBorderSide.Bottom;
        public int BorderWidth { get; set; } = 1;
        public Image BackgroundImage { get; set; }
        public eBackgroundImagePosition BackgroundImagePosition { get; set; }
    }

    public class Office2007Form : Form
    {
        public bool EnableGlass { get; set; }
    }

    public class Office2007RibbonForm : Form
    {
    }

    public class MarkupLinkClickEventArgs : EventArgs
    {
        public MarkupLinkClickEventArgs(string href)
        {
            HRef = href;
        }

        public string HRef { get; }
    }

    public delegate void MarkupLinkClickEventHandler(object sender, MarkupLinkClickEventArgs e);

    /// <summary> A label whose text may hold markup: tags are not shown, and a click on text with a link reports the link. </summary>
    public class LabelX : Label
    {
        private static readonly Regex Tag = new Regex("<[^>]*>");
        private static readonly Regex Link = new Regex("<a[^>]*href=\"([^\"]*)\"", RegexOptions.IgnoreCase);

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        public StringAlignment TextLineAlignment { get; set; } = StringAlignment.Center;

        public event MarkupLinkClickEventHandler MarkupLinkClick;

        public int PaddingLeft
        {
            get { return Padding.Left; }
            set { Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var bounds = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, bounds.Left, bounds.Top + (bounds.Height - Image.Height) / 2);
                bounds = new Rectangle(bounds.Left + Image.Width + 2, bounds.Top, Math.Max(0, bounds.Width - Image.Width - 2), bounds.Height);
            }
            var flags = TextFormatFlags.WordBreak | (TextLineAlignment == StringAlignment.Near ? TextFormatFlags.Top
                : TextLineAlignment == StringAlignment.Far ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter);
            string text = System.Net.WebUtility.HtmlDecode(Tag.Replace(Text ?? string.Empty, string.Empty));
            TextRenderer.DrawText(e.Graphics, text, Font, bounds, ForeColor, flags);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Match link = Link.Match(Text ?? string.Empty);
            if (link.Success) MarkupLinkClick?.Invoke(this, new MarkupLinkClickEventArgs(link.Groups[1].Value));
        }
    }

    /// <summary> A panel painted from its Style: background colour or image and border. </summary>
    public class PanelEx : Panel
    {
        public PanelEx()
        {
            DoubleBuffered = true;
        }

        public ElementStyle Style { get; } = new ElementStyle();
        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color DisabledBackColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(Style.BackColor1.Resolve(BackColor)))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            if (Style.BackgroundImage != null) e.Graphics.DrawImage(Style.BackgroundImage, 0, 0);
            if (!string.IsNullOrEmpty(Text))
            {
                // The text below the docked header, markup tags left out.
                int top = 0;
                foreach (Control child in Controls) if (child.Dock == DockStyle.Top) top = Math.Max(top, child.Bottom);
                string text = System.Net.WebUtility.HtmlDecode(Regex.Replace(Text, "<[^>]*>", string.Empty));
                TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(0, top, Width, Height - top), Style.ForeColor.Resolve(ForeColor),
                    TextFormatFlags.WordBreak | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (Style.Border != eBorderType.None && Style.BorderWidth > 0)
            {
                using (var pen = new Pen(Style.BorderColor.Resolve(SystemColors.ControlDark), Style.BorderWidth))
                {
                    if ((Style.BorderSide & eBorderSide.Top) != 0) e.Graphics.DrawLine(pen, 0, 0, Width, 0);
                    if ((Style.BorderSide & eBorderSide.Bottom) != 0) e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                }
            }
            base.OnPaint(e);
        }
    }

    public class ButtonX : Button
    {
        public bool AntiAlias { get; set; }
        public eButtonColor ColorTable { get; set; }
        public bool FocusCuesEnabled { get; set; }

        protected override bool ShowFocusCues
        {
            get { return FocusCuesEnabled && base.ShowFocusCues; }
        }
    }

    /// <summary> A menu item used as a pop-up menu. </summary>
    public class ButtonItem : Component
    {
        private readonly ContextMenuStrip _menu = new ContextMenuStrip();

        public bool Expanded
        {
            get { return _menu.Visible; }
            set { if (!value) _menu.Close(); }
        }

        /// <summary> Shows the menu at the screen point. </summary>
        public void Popup(int x, int y)
        {
            _menu.Show(new Point(x, y));
        }
    }

    public static class MessageBoxEx
    {
        /// <summary> CenterScreen shows the boxes without an owner, so they centre on the screen. </summary>
        public static FormStartPosition OwnerStartPosition { get; set; } = FormStartPosition.CenterParent;

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            if (owner == null || OwnerStartPosition == FormStartPosition.CenterScreen)
                return MessageBox.Show(text, caption, buttons, icon, defaultButton);
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }
}
