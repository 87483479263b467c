using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using GARVARO.Infrastructure.Utils;

namespace GARVARO.Infrastructure.GUI.Dialogs
{
    /// <summary>
    /// Dialog window hosting a page under a header with its title, with OK and Cancel buttons; it
    /// calls the page's OnInit, OnShow, OnValidation, OnSave, OnLeave and OnClose in turn.
    /// </summary>
    public class DialogBase : Office2007Form
    {
        private readonly DialogPage _page;

        private DialogBase(DialogPage page, bool showHelpButton, bool showCancelButton, bool showHeader)
        {
            _page = page;
            page.DialogBase = this;
            Size pageSize = page.Size;

            Text = page.Text;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            var ok = new Button { Text = "OK", Size = new Size(80, 25), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            var cancel = new Button { Text = "Cancel", Size = new Size(80, 25), Anchor = AnchorStyles.Top | AnchorStyles.Right, DialogResult = DialogResult.Cancel, Visible = showCancelButton };
            ok.Location = new Point(pageSize.Width - (showCancelButton ? 180 : 92), 8);
            cancel.Location = new Point(pageSize.Width - 92, 8);
            ok.Click += OnOkClick;
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            page.Dock = DockStyle.Fill;
            Controls.Add(page);
            Controls.Add(buttons);
            int height = pageSize.Height + buttons.Height;
            if (showHeader)
            {
                var header = new LabelX { Dock = DockStyle.Top, Height = 28, PaddingLeft = 8, Font = new Font(Font, FontStyle.Bold), Text = page.Text };
                Controls.Add(header);
                height += header.Height;
                if (!string.IsNullOrEmpty(page.ExtraHeaderText))
                {
                    var extra = new LabelX { Dock = DockStyle.Top, Height = 20, PaddingLeft = 8, Text = page.ExtraHeaderText };
                    extra.MarkupLinkClick += (s, e) => page.OnExtraHeaderClick(e.HRef);
                    Controls.Add(extra);
                    height += extra.Height;
                }
            }
            ClientSize = new Size(pageSize.Width, height);

            HelpButton = showHelpButton && !string.IsNullOrEmpty(page.HelpTopic);
            HelpButtonClicked += (s, e) => LaunchHelper.SafeStart(page.HelpTopic);
            Shown += (s, e) => page.OnShow();
            FormClosed += (s, e) => page.OnClose();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            if (!_page.OnValidation()) return;
            _page.OnSave();
            _page.OnLeave();
            DialogResult = DialogResult.OK;
        }

        /// <summary> Shows the page alone in a modal dialog; a page that aborts in OnInit is not shown and gives Cancel. </summary>
        public static DialogResult InitStandAlone(Form owner, DialogPage page, bool showHelpButton, bool showCancelButton, bool showHeader)
        {
            using (var dialog = new DialogBase(page, showHelpButton, showCancelButton, showHeader))
            {
                page.OnInit();
                if (page.AbortStandaloneDialog)
                {
                    page.OnClose();
                    return DialogResult.Cancel;
                }
                return dialog.ShowDialog(owner);
            }
        }
    }
}
