/*
 * A one- or two-field text editor shown as a standalone dialog. Display builds the page from a
 * GenericEditSetup and the starting texts, runs it through DialogBase.InitStandAlone with the
 * setup's parent form, and copies both boxes and the OK outcome into a GenericEditResult. When the
 * setup has no second label, the second row is hidden and the page is shortened.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using GARVARO.Infrastructure.GUI.Entities;

namespace GARVARO.Infrastructure.GUI.Dialogs
{
    public class GenericEditPage : DialogPage
    {
        private IContainer components;
        internal LabelX lx_title;
        private TextBoxX tb_first;
        private LabelX lx_first;
        private TextBoxX tb_second;
        private LabelX lx_second;

        public GenericEditPage(GenericEditSetup editSetup, string textFirst, string textSecond)
        {
            InitializeComponent();

            Text = editSetup.Caption;
            lx_title.Text = editSetup.Title;
            lx_first.Text = editSetup.LabelFirst;
            tb_first.Text = textFirst;
            
            if (string.IsNullOrEmpty(editSetup.LabelSecond))
            {
                lx_second.Visible = false;
                tb_second.Visible = false;
                // The page then ends 12 pixels below the first box: 39 + 20 + 12 = 71 instead of
                // the designed 95.
                Height = tb_first.Top + tb_first.Height + 12;
            }
            else
            {
                lx_second.Text = editSetup.LabelSecond;
                tb_second.Text = textSecond;
            }
        }

        public static GenericEditResult Display(GenericEditSetup editSetup, string textFirst, string textSecond = null)
        {
            var page = new GenericEditPage(editSetup, textFirst, textSecond);
            var result = new GenericEditResult();
            
            result.DialogResultOk = DialogBase.InitStandAlone(editSetup.ParentForm, page, false, true, true) == DialogResult.OK;
            // The texts are read after the dialog closes, whether or not it closed with OK, so
            // callers must check DialogResultOk before using them.
            result.TextFirst = page.Text1;
            result.TextSecond = page.Text2;
            return result;
        }

        public string Text1
        {
            get { return tb_first.Text; }
        }
        public string Text2
        {
            // When the second row is hidden, this box was never filled from textSecond, so it
            // returns the box's default text.
            get { return tb_second.Text; }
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
            lx_title = new LabelX();
            tb_first = new TextBoxX();
            lx_first = new LabelX();
            tb_second = new TextBoxX();
            lx_second = new LabelX();
            SuspendLayout();
            // 
            // lx_title
            // 
            lx_title.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lx_title.BackColor = Color.FromArgb(240, 242, 248);
            lx_title.BackgroundStyle.CornerType = eCornerType.Square;
            lx_title.Font = new Font(lx_title.Font.FontFamily, 9f, FontStyle.Bold);
            lx_title.ForeColor = Color.DarkSlateGray;
            lx_title.Location = new Point(0, 8);
            lx_title.Margin = new Padding(3, 8, 3, 3);
            lx_title.Name = "lx_title";
            lx_title.PaddingLeft = 6;
            lx_title.Size = new Size(458, 22);
            lx_title.TabIndex = 53;
            lx_title.Text = "";
            // 
            // tb_first
            // 
            tb_first.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tb_first.Border.Class = "TextBoxBorder";
            tb_first.Border.CornerType = eCornerType.Square;
            tb_first.Location = new Point(145, 39);
            tb_first.Name = "tb_first";
            tb_first.PreventEnterBeep = true;
            tb_first.Size = new Size(295, 20);
            tb_first.TabIndex = 52;
            // 
            // lx_first
            // 
            lx_first.BackgroundStyle.CornerType = eCornerType.Square;
            lx_first.Location = new Point(16, 36);
            lx_first.Name = "lx_first";
            lx_first.Size = new Size(123, 23);
            lx_first.TabIndex = 51;
            lx_first.Text = "";
            // 
            // tb_second
            // 
            tb_second.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tb_second.Border.Class = "TextBoxBorder";
            tb_second.Border.CornerType = eCornerType.Square;
            tb_second.Location = new Point(145, 65);
            tb_second.Name = "tb_second";
            tb_second.PreventEnterBeep = true;
            tb_second.Size = new Size(295, 20);
            tb_second.TabIndex = 55;
            // 
            // lx_second
            // 
            lx_second.BackgroundStyle.CornerType = eCornerType.Square;
            lx_second.Location = new Point(16, 62);
            lx_second.Name = "lx_second";
            lx_second.Size = new Size(123, 23);
            lx_second.TabIndex = 54;
            lx_second.Text = "";
            // 
            // GenericEditPage
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tb_second);
            Controls.Add(lx_second);
            Controls.Add(lx_title);
            Controls.Add(tb_first);
            Controls.Add(lx_first);
            Name = "GenericEditPage";
            Size = new Size(458, 95);
            ResumeLayout(false);
        }
    }

}
