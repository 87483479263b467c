using System;
using System.Windows.Forms;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.GUI;
using GARVARO.Infrastructure;

namespace CaldeRia
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var context = Components.AppContext.Start(StorageManager.CreateDefault());
            // A client goes on once signed in to its server; Cancel ends the program.
            if (!context.SignIn())
            {
                context.Exit();
                return;
            }
            using (var trayForm = new TrayForm())
            using (var mainForm = new MainForm())
            {
                context.MainForm = mainForm;
                context.StartManagers();
                trayForm.IconLeftMouseClicked += (s, e) => mainForm.RestoreFromTray();
                trayForm.ShowTrayIcon(mainForm.Icon);
                if (Array.IndexOf(args, Constants.CommandArgs.Minimized) >= 0 || PersistentConfig<ConfigData>.Data.AlwaysStartMinimized)
                    mainForm.WindowState = FormWindowState.Minimized;
                Application.Run(mainForm);
            }
            context.Exit();
        }
    }
}
