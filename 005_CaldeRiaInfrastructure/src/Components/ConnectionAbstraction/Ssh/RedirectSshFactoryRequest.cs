/*
 * Routes SSH use for a miner through Cloud Connect instead of a direct connection. The factory
 * ignores the server login and hands out a manager bound to its miner. That manager's
 * ConnectPrompt returns a connection already marked successful. The connection's script forwards
 * each command to the ICloudConnector as a CcSshRequest and returns the connector's reply.
 */
using CaldeRia.Infrastructure.Components.CloudConnect;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh
{
  public class RedirectSshFactoryRequest : ISshManagerFactory
  {
    private MinerBase _miner;

    public RedirectSshFactoryRequest(MinerBase miner)
    {
      _miner = miner;
    }

    public ISshManager Create(ServerLogin serverLogin)
    {
      // serverLogin is unused; the target is always the miner given to the constructor.
      return new SshManagerRedirect(_miner);
    }

    private class SshRedirectConnection : ISshConnection
    {
      public ResultCode Result { get; set; }

      public ISshScript SshScript { get; set; }

      public bool IsSuccess {
        get
        {
          // Success is taken only from Result, which ConnectPrompt sets to Success.
          return Result == ResultCode.Success;
        }
      }
    }

    private class SshRedirectScript : ISshScript
    {
      private MinerBase _miner;

      public SshRedirectScript(MinerBase miner)
      {
        _miner = miner;
      }

      public string ExecuteAndRead(string command, bool readResponse = true)
      {
        var ccSshRequest = new CcSshRequest
                           {
                             Command = command,
                             ReadResponse = readResponse
                           };

        // The connector is resolved from ObjectContainer on every call, so it must be registered
        // before any command runs.
        var cloudConnector = ObjectContainer.Get<ICloudConnector>();

        // readResponse is sent both inside the request and as a separate argument to Send.
        var result = cloudConnector.Send(_miner, ccSshRequest, CcRequestType.SshRequest, readResponse);

        return result;
      }

      public void Send(string data)
      {

      }

      public void SendCtrlC()
      {

      }

      public void SendData(byte[] data)
      {

      }
    }

    private class SshManagerRedirect : ISshManager
    {
      private MinerBase _miner;

      public SshManagerRedirect(MinerBase miner)
      {
        _miner = miner;
      }

      public ISshConnection ConnectPrompt(bool prepareForProgramming = false)
      {
        // No network work happens here, and prepareForProgramming is ignored.
        var result = new SshRedirectConnection
                     {
                       SshScript = new SshRedirectScript(_miner),
                       Result = ResultCode.Success
                     };

        return result;
      }

      public void Disconnect()
      {
      }

      public string GetHostLog(string ip)
      {
        return null;
      }

      public void SetTimeout(int timeoutMs)
      {
      }
    }
  }


}
