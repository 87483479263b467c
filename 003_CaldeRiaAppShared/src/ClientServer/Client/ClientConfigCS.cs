/*
 * Client-side config saver that sends each kind of configuration change to the server through the
 * registered IDistributedClient and maps the returned status code to a SaveResult via
 * SaveResultMapper. Unless forced, full config and miner saves first check CanCommit from
 * ConfigSaver. They then stamp the audit record and force flag on the shared configData and send
 * it. Only a successful full config save also calls SaveLocal. Single items either go into the
 * collection manager's transaction or go straight to the server as XML. The auditUser parameters
 * are never read in this class.
 */
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Config;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.DtoMappers;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Dtos.ClientServices;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.ResourceAccess.Data.Audit;
using BriraRex.IntelliCom.Messaging;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.ClientServer.Client
{
  public sealed class ClientConfigCS : ConfigSaver, IConfigCS
  {
    /// <summary>
    /// The client is resolved when the instance is created, so IDistributedClient must be
    /// registered before construction.
    /// </summary>
    private readonly IDistributedClient client = ObjectContainer.Get<IDistributedClient>();

    public ClientConfigCS()
      : base(new ConfigDataDto())
    {
    }

    public async Task<SaveResult> SaveAsync(AuditRecord auditRecord, AuditUser auditUser, bool force)
    {
      if (!force && !CanCommit()) return SaveResult.ConflictError;

      this.configData.AuditRecord = auditRecord;
      this.configData.ForceSave = force;
      var statusCode = await client.UpdateConfig(this.configData).ConfigureAwait(false);
      if (statusCode == StatusCode.Ok)
      {
        // The data is saved locally only after the server answers Ok, so a rejected save is never
        // written locally.
        SaveLocal();
      }
      return SaveResultMapper.ToSaveResult(statusCode);
    }

    public async Task<SaveResult> SaveItemAsync<T>(T obj, ICollectionManager<T> collectionManager, bool injectToTransaction, AuditRecord auditRecord, AuditUser auditUser, bool objectMustExist = false)
      where T : class, IConfigurable<T>
    {
      // When the item must exist but the collection no longer has its ID, nothing is sent and the
      // call still reports Ok.
      if (objectMustExist && collectionManager.GetById(obj.ID) == null) return SaveResult.Ok;

      if (injectToTransaction)
      {
        // On the transactional path the item is only injected and Ok is returned, with no server
        // call made here.
        collectionManager.InjectItemToTransaction(obj);
      }
      else
      {
        var type = typeof(T);
        var item = new UpdateItemDto
        {
          AuditRecord = AuditDtoMapper.Create(auditRecord),
          Type = type.Name,
          Data = XmlHelper.SerializeToString(type, obj, false, false)
        };
        var statusCode = await client.UpdateItem(item).ConfigureAwait(false);
        if (statusCode == StatusCode.Ok)
        {
          // item.Data is read again after UpdateItem. Whatever it holds is deserialized and copied
          // into obj before the collection saves it.
          if (!string.IsNullOrEmpty(item.Data))
          {
            T data = XmlHelper.DeserializeFromString<T>(item.Data);
            if (data != null)
            {
              obj.CopyFromClone(data);
            }
          }
          collectionManager.SaveItem(obj);
        }
        return SaveResultMapper.ToSaveResult(statusCode);
      }

      return SaveResult.Ok;
    }

    public async Task<SaveResult> SaveCoinAsync(CoinBase coin, ICoinStore coinStore, AuditUser auditUser)
    {
      var statusCode = await client.UpdateCoin(coin).ConfigureAwait(false);
      return SaveResultMapper.ToSaveResult(statusCode);
    }

    public async Task<SaveResult> SaveMinerAsync(AuditRecord auditRecord, AuditUser auditUser, bool force)
    {
      if (!force && !CanCommit()) return SaveResult.ConflictError;

      this.configData.AuditRecord = auditRecord;
      this.configData.ForceSave = force;
      var statusCode = await client.UpdateMiner(ConfigMinerDtoMapper.Create(this.configData)).ConfigureAwait(false);
      return SaveResultMapper.ToSaveResult(statusCode);
    }

    public async Task<SaveResult> SaveMinerSortOrderAsync(SortOrderDto sortOrder)
    {
      var statusCode = await client.UpdateMinerSortOrder(sortOrder).ConfigureAwait(false);
      return SaveResultMapper.ToSaveResult(statusCode);
    }

    public async Task<SaveResult> DefinePoolCoinAsync(string url, CoinBase coin, AuditUser auditUser)
    {
      var statusCode = await client.UpdatePoolCoin(new DefinePoolCoinDto { PoolUrl = url, Coin = new CoinRef(coin) }).ConfigureAwait(false);
      return SaveResultMapper.ToSaveResult(statusCode);
    }
  }
}
