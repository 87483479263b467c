/*
 * Client-side coin services that forward update requests to the server as an "Update" command
 * message. They also re-raise every application settings change as both Updated and SourceChanged.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using BriraRex.IntelliCom.Messaging;
using GARVARO.Infrastructure;
using System;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.ClientServer.Client
{
  public sealed class ClientCoinServicesCS : ICoinServicesCS
  {
    public event EventHandler Updated;

    public event EventHandler SourceChanged;

    private readonly IntelliComDistributedClient client;
    public ClientCoinServicesCS(IntelliComDistributedClient client)
    {
      this.client = client;
      // IApplContext must already be registered in the object container. This class never removes
      // the handler, so the context keeps the instance alive.
      ObjectContainer.Get<IApplContext>().SettingsChanged += ClientCoinServicesCS_SettingsChanged;
    }

    private void ClientCoinServicesCS_SettingsChanged(object sender, EventArgs e)
    {
      // Both events fire for any settings change, with Updated raised first.
      Updated?.Invoke(this, EventArgs.Empty);
      SourceChanged?.Invoke(this, EventArgs.Empty);
    }

    public Task UpdateAsync()
    {
      return this.client.SendMessageAsync(Message.CreateCommand("Update"));
    }
  }
}
