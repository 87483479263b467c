// Stand-in for the DevComponents DotNetBar input controls the program uses, on plain Windows Forms controls.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.AdvTree;

namespace DevComponents.DotNetBar.Controls
{
    /// <summary> A drop-down list whose items are ComboItems showing their text. </summary>
    public class ComboBoxEx : ComboBox
    {
        public ComboBoxEx()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }

    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();

        public bool PreventEnterBeep { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (PreventEnterBeep && e.KeyChar == '\r') e.Handled = true;
            base.OnKeyPress(e);
        }
    }

    public class ProgressBarX : ProgressBar
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        public eProgressItemType ProgressType
        {
            get { return eProgressItemType.Marquee; }
            set { base.Style = ProgressBarStyle.Marquee; }
        }

        public new eDotNetBarStyle Style { get; set; }
    }

    /// <summary> A drop-down that shows a tree of nodes; picking a node selects it and closes the list. </summary>
    public class ComboTree : Control
    {
        private readonly Button _button = new Button { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolStripDropDown _dropDown = new ToolStripDropDown { AutoSize = false };

        public ComboTree()
        {
            AdvTree = new AdvTree.AdvTree { BorderStyle = BorderStyle.None, Size = new Size(200, 150) };
            _dropDown.Items.Add(new ToolStripControlHost(AdvTree) { AutoSize = false, Size = AdvTree.Size, Margin = Padding.Empty, Padding = Padding.Empty });
            _dropDown.Size = AdvTree.Size;
            _dropDown.Closed += (s, e) => PopupClose?.Invoke(this, EventArgs.Empty);
            _button.Click += (s, e) => ShowPopup();
            AdvTree.NodeMouseClick += (s, e) =>
            {
                if (((Node)e.Node).Selectable)
                {
                    SelectedNode = (Node)e.Node;
                    _dropDown.Close();
                }
            };
            Controls.Add(_button);
            Size = new Size(200, 21);
        }

        public AdvTree.AdvTree AdvTree { get; }

        public NodeCollection Nodes
        {
            get { return AdvTree.Nodes; }
        }

        public Node SelectedNode
        {
            get { return AdvTree.SelectedNode; }
            set
            {
                AdvTree.SelectedNode = value;
                _button.Text = value?.Text ?? string.Empty;
            }
        }

        public event EventHandler PopupOpen;

        public event EventHandler PopupClose;

        private void ShowPopup()
        {
            PopupOpen?.Invoke(this, EventArgs.Empty);
            AdvTree.Width = Math.Max(Width, AdvTree.Width);
            _dropDown.Show(this, new Point(0, Height));
        }
    }
}

namespace DevComponents.Editors
{
    public class ComboItem
    {
        public string Text { get; set; }

        public Image Image { get; set; }

        public object Tag { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
