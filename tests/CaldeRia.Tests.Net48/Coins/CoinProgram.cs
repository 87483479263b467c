using System;
using System.Collections.Generic;
using System.IO;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Coins;
using CaldeRia.App.Shared.Coins.CoinStatServices;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.OnlineServices;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using GARVARO.Infrastructure;

namespace CaldeRia.Tests.Coins
{
    /// <summary>
    /// Starts the desktop program's services in a temporary data folder, with the coin services
    /// the start registers for coins, coin stats and balances (added here where it does not yet).
    /// </summary>
    internal static class CoinProgram
    {
        public static void Run(Action<string> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "coins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ObjectContainer.Reset();
            try
            {
                Components.AppContext.Start(new StorageManager(dir, dir));
                ObjectContainer.AddSingleton<ISoftwareModelManager>(new SoftwareModelManager(dir), false);
                ObjectContainer.AddSingleton<IAlgorithmManager>(new AlgorithmManager(), false);
                ObjectContainer.AddSingleton(new CoinAdjustments(), false);
                ObjectContainer.AddSingleton<ICoinSettingsProvider>(new CoinSettingsProvider(), false);
                ObjectContainer.AddSingleton<IOnlineServiceSource>(new OnlineServiceSource(new List<IOnlineServiceAdapter>()), false);
                ObjectContainer.AddSingleton<IExchangeCM>(new ExchangeCollectionManager(), false);
                if (ObjectContainer.Get<ICoinStatSource>() == null)
                    ObjectContainer.AddSingleton<ICoinStatSource>(new CoinStatSource());
                test(dir);
            }
            finally
            {
                ObjectContainer.Get<IApplContext>()?.Exit();
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        public static ConfigData Config => ObjectContainer.Get<ConfigData>();
    }
}
