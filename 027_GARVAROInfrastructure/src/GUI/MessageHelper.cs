/*
 * Static wrappers around DotNetBar MessageBoxEx that use the shared AppName as the caption of
 * every box, plus a ComboItem subclass that carries an extended description and an optional image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace GARVARO.Infrastructure.GUI
{
    public class MessageHelper
    {
        /// <summary>
        /// Static and shared by every caller in the process; it stays null until assigned.
        /// </summary>
        private static string _appName;

        public MessageHelper()
        {
        }

        public static string AppName
        {
            get { return _appName; }
            set { _appName = value; }
        }

        /// <summary>
        /// Forces any message to be shown in the middle of screen
        /// </summary>
        public static void ForceCenterScreen()
        {
            // Sets a static MessageBoxEx setting, so it affects every box shown afterwards, not
            // just the next one.
            MessageBoxEx.OwnerStartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Show error message box
        /// </summary>
        /// <param name="msg">Message text</param>
        /// <param name="owner">Form that should be blocked until the message is shown. May be null</param>
        public static void ShowError(string msg, Form owner = null)
        {
            MessageBoxEx.Show(owner, msg, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowInfo(string msg, Form owner = null)
        {
            MessageBoxEx.Show(owner, msg, AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Walks to the innermost exception and shows it, followed by the exception that directly
        /// wraps it. Example: A wraps B wraps C gives C, a separator, then B, and B's text repeats
        /// C. Any exception thrown while building or showing the box is caught and ignored.
        /// </summary>
        public static void ShowInnerException(Exception e)
        {
            try
            {
                Exception outer = null;
                while (e.InnerException != null)
                {
                    outer = e;
                    e = e.InnerException;
                }


                var text = e.ToString();
                if (outer != null)
                    text += "\r\n==================================================================================\r\n" + outer;

                MessageBoxEx.Show(text, AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception)
            {
            }
        }

        public static DialogResult ShowQuestion(string msg, bool defaultYes = true, Form owner = null)
        {
            // defaultYes selects Button1 (Yes) as the default; false selects Button2 (No).
            return MessageBoxEx.Show(owner, msg, AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
        }
    }

    public class SuperComboItem<T> : ComboItem<T>
    {
        public SuperComboItem(string description, string extendedDescription, T value) : base(description, value, null)
        {
            ExtendedDescription = extendedDescription;
        }

        public SuperComboItem(string description, string extendedDescription, T value, Image img) : base(description, value, null)
        {
            ExtendedDescription = extendedDescription;
            // The image is assigned after the base constructor, which receives null in that slot.
            Image = img;
        }

        public string ExtendedDescription { get; set; }
    }
}
