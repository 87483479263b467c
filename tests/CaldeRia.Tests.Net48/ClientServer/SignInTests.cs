using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.App.Shared.ClientServer;
using CaldeRia.App.Shared.CollectionManagers;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.ClientServer
{
    public class SignInTests
    {
        private static readonly Type FormType = Type.GetType("System.Windows.Forms.Form, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");

        private static readonly PropertyInfo Text = FormType.Assembly.GetType("System.Windows.Forms.Control").GetProperty("Text");

        private static object Field(object dialog, string name) => dialog.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);

        /// <summary> On the dialog's thread: types the user name and password, presses OK and gives the dialog's answer. </summary>
        private static string SignIn(object dialog, string user, string password)
        {
            string answer = null;
            FormType.GetMethod("Invoke", new[] { typeof(Delegate) }).Invoke(dialog, new object[] { (Action)(() =>
            {
                Text.SetValue(Field(dialog, "usernameBox"), user);
                Text.SetValue(Field(dialog, "passwordBox"), password);
                object ok = FormType.GetProperty("AcceptButton").GetValue(dialog);
                ok.GetType().GetMethod("PerformClick").Invoke(ok, null);
                answer = (string)Text.GetValue(Field(dialog, "resultLabel"));
            }) });
            return answer;
        }

        [Fact]
        public void TheStartsSignInRefusesAWrongPasswordAndAsksAgain_ThenReadsWhatTheGroupSeesKeepsTheUserAndSendsChanges()
        {
            // The operators see Rig B alone and may change it.
            string config = ClientServerTests.ServerConfig.Replace("<Set>Specify</Set>", "<SecureFeatures><MinerConfig>true</MinerConfig></SecureFeatures><Set>Specify</Set>");
            ClientServerTests.WithServerAndClient((client, dir) =>
            {
                AMClient.Data.LastUsername = "alice";
                var signedIn = Task.Run(() => Components.AppContext.Current.SignIn());
                object dialog = null;
                for (int i = 0; i < 100 && dialog == null; i++, Thread.Sleep(100))
                    dialog = ((IEnumerable)FormType.Assembly.GetType("System.Windows.Forms.Application").GetProperty("OpenForms").GetValue(null)).Cast<object>().FirstOrDefault(f => f.GetType().Name == "SignInDialog");
                Assert.Equal("alice", Text.GetValue(Field(dialog, "usernameBox")));
                Assert.Equal("Sign-in refused: InvalidPassword", SignIn(dialog, "bob", "wrong"));
                Assert.False(signedIn.IsCompleted);
                SignIn(dialog, "bob", "key-b");
                Assert.True(signedIn.Wait(10000) && signedIn.Result);

                var miners = ObjectContainer.Get<IExternalMinerCM>();
                var miner = Assert.Single(miners.GetAll()).Clone();
                Assert.Equal("Rig B", miner.Description);
                Assert.Equal("bob", AMClient.LoadConfig(AMClient.FullFilename).Config.LastUsername);
                miner.Description = "Rig B2";
                Assert.Equal(SaveResult.Ok, ConfigSaver.Create().SaveItemAsync(miner, miners, false, null, null).Result);
                Assert.Equal(new[] { "Rig A", "Rig B2" }, ClientServerTests.ServerFile(dir).MinerSettings.ExternalMinerList.Select(m => m.Description));
            }, config);
        }
    }
}
