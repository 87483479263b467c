using System;
using System.Drawing;
using System.Windows.Forms;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer;

namespace CaldeRia.GUI.Dialogs
{
    /// <summary>
    /// The sign-in of client mode, shown before the main window: a user account of the server (its
    /// API key is the password). A refused sign-in shows the reason and asks again; one that succeeds
    /// reads the server's configuration and keeps the user name for the next start.
    /// </summary>
    internal class SignInDialog : Form
    {
        private readonly IDistributedClient client;
        private readonly TextBox usernameBox = new TextBox { Left = 90, Top = 12, Width = 190 };
        private readonly TextBox passwordBox = new TextBox { Left = 90, Top = 40, Width = 190, UseSystemPasswordChar = true };
        private readonly Label resultLabel = new Label { Left = 12, Top = 70, Width = 268, ForeColor = Color.Red };

        public SignInDialog(IDistributedClient client)
        {
            this.client = client;
            Text = Application.ProductName;
            Icon = SystemIcons.Application;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(292, 128);
            usernameBox.Text = AMClient.Data.LastUsername;
            var okButton = new Button { Text = "OK", Left = 124, Top = 94 };
            okButton.Click += (s, e) => SignIn();
            var cancelButton = new Button { Text = "Cancel", Left = 205, Top = 94, DialogResult = DialogResult.Cancel };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { new Label { Text = "User name", Left = 12, Top = 15, Width = 75 }, usernameBox,
                new Label { Text = "Password", Left = 12, Top = 43, Width = 75 }, passwordBox, resultLabel, okButton, cancelButton });
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            (usernameBox.TextLength > 0 ? passwordBox : usernameBox).Focus();
        }

        private void SignIn()
        {
            var result = client.ConnectService(usernameBox.Text, passwordBox.Text, null).Result.AuthResult;
            if (result == UserAuthResult.Success && !client.GetConfig().Result)
                result = UserAuthResult.Failure;
            if (result == UserAuthResult.Success)
            {
                AMClient.Data.LastUsername = usernameBox.Text;
                AMClient.Save();
                DialogResult = DialogResult.OK;
                return;
            }
            resultLabel.Text = "Sign-in refused: " + result;
            passwordBox.Clear();
            passwordBox.Focus();
        }
    }
}
