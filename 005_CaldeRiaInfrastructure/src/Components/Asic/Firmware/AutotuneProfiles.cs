/*
 * Turns a JSON object of named autotune profiles into AutotuneInfo entries, computing each entry's
 * power with AutotuneProfile.GetPower for the given hardware.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Status;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Components.Asic.Firmware
{
  public class AutotuneProfiles
  {
    public AutotuneProfiles()
    {
    }

    public List<AutotuneInfo> Load(KnownHardware hardware, string content)
    {
      var infoList = new List<AutotuneInfo>();

      try
      {
        var entities = JsonConvert.DeserializeObject<Dictionary<string, AutotuneProfile>>(content);

        if (entities != null)
        {
          foreach (KeyValuePair<string, AutotuneProfile> item in entities)
          {
            // Power is rounded to the nearest int by Convert.ToInt32; Hashrate is multiplied by
            // 1e9, so 14 becomes 14,000,000,000.
            var info = new AutotuneInfo
                       {
                         Power = Convert.ToInt32(item.Value.GetPower(hardware)),
                         Hashrate = item.Value.Hashrate * 1000D * 1000D * 1000D,
                         Name = item.Key
                       };

            infoList.Add(info);
          }
        }
      }
      catch (Exception e)
      {
        // Any failure, including bad JSON, is logged, and the entries added so far are returned
        // instead of an exception.
        Logger.LogException(e, true, null, false, true);
      }

      return infoList;
    }
  }
}
