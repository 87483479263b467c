/*
 * Manages the algorithm entries held in the shared miner settings and adds a lookup by algorithm
 * name on top of the base collection. The constructor loads the stored list, runs a one-time
 * migration that removes or flags three named algorithms, and then loads the list again so the
 * collection holds the migrated contents. When UpdateOriginalList is called, it writes the list
 * and next identifier back into the configuration and rebuilds the lookup. FastGetByString checks
 * that lookup first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Entities;
namespace CaldeRia.App.Shared.CollectionManagers
{
  public class AlgorithmCollectionManager : CollectionManager<AlgorithmInfo>, IAlgorithmCM
  {
    /// <summary>
    /// Keyed by each entry's Algorithm string. In this class it is only ever replaced as a whole in
    /// UpdateOriginalList, never edited in place.
    /// </summary>
    private IDictionary<string, AlgorithmInfo> filterNameToAlgorithmInfo = new Dictionary<string, AlgorithmInfo>();

    public AlgorithmCollectionManager()
    : base(CollectionManager<AlgorithmInfo>.configData.CollectionNextIdentifier.AlgorithmId)
    {
      InitCollection(CollectionManager<AlgorithmInfo>.configData.MinerSettings.AlgorithmList);
      // Must run between the two loads because it edits the configuration list directly, and the
      // second InitCollection is then given the edited list.
      AddNewAlgorithmsToExistingUsers();
      InitCollection((CollectionManager<AlgorithmInfo>.configData).MinerSettings.AlgorithmList);
    }


    protected override void UpdateOriginalList(List<AlgorithmInfo> originalList, int currentHighestId)
    {
      CollectionManager<AlgorithmInfo>.configData.MinerSettings.AlgorithmList = originalList;
      CollectionManager<AlgorithmInfo>.configData.CollectionNextIdentifier.AlgorithmId = currentHighestId;

      // Built in a local and assigned at the end, so the field never holds a half-filled map.
      // Entries with a null or empty Algorithm are skipped, and when two entries share a name the
      // later one in the list wins.
      var filterNameToAlgorithmInfo = new Dictionary<string, AlgorithmInfo>();
      foreach (var algorithmInfo in originalList)
      {
        if (!String.IsNullOrEmpty(algorithmInfo.Algorithm))
        {
          filterNameToAlgorithmInfo[algorithmInfo.Algorithm] = algorithmInfo;
        }
      }
      this.filterNameToAlgorithmInfo = filterNameToAlgorithmInfo;
    }

    public override AlgorithmInfo FastGetByString(string algorithm)
    {
      var algorithmName = algorithm;
      // Null, empty and the literal "unknown" always return null, even if an entry carries that
      // name.
      if (string.IsNullOrEmpty(algorithmName) || algorithmName == "unknown")
      {
        return null;
      }


      AlgorithmInfo ret;
      if (filterNameToAlgorithmInfo.TryGetValue(algorithmName, out ret))
      {
        return ret;
      }

      // Linear search over GetAll when the map has no such key. List.Find returns null when
      // nothing matches.
      return GetAll().Find(filtering => filtering.Algorithm == algorithmName);
    }

    private void AddNewAlgorithmsToExistingUsers()
    {
      var skunk = CollectionManager<AlgorithmInfo>.configData.MinerSettings.AlgorithmList.Find(match => match.Algorithm == "SkunkV2");
      // Runs only when SkunkV2 exists and is not user-defined; X16Rv2 and minepi are handled
      // only when present.
      if (skunk != null && !skunk.IsUserDefined)
      {
        var x16RV2 = CollectionManager<AlgorithmInfo>.configData.MinerSettings.AlgorithmList.Find(match => match.Algorithm == "X16Rv2");
        var pHI = CollectionManager<AlgorithmInfo>.configData.MinerSettings.AlgorithmList.Find(match => match.Algorithm == "minepi");

        // An entry whose Name still equals its Algorithm is removed, while one given another Name
        // is kept and flagged user-defined. For example, Algorithm "SkunkV2" with Name "My Skunk"
        // stays and gets IsUserDefined = true.
        if (skunk.Name == "SkunkV2")
        {
          CollectionManager<AlgorithmInfo>.configData.MinerSettings.AlgorithmList.Remove(skunk);
        }
        else
        {
          skunk.IsUserDefined = true;
        }

        // The null-conditional keeps a missing entry out of both branches, so a null entry is
        // neither removed nor flagged.
        if (x16RV2?.Name == "X16Rv2")
        {
          CollectionManager<AlgorithmInfo>.configData.MinerSettings.AlgorithmList.Remove(x16RV2);
        }
        else if (x16RV2 != null)
        {
          x16RV2.IsUserDefined = true;
        }

        if (pHI?.Name == "minepi")
        {
          CollectionManager<AlgorithmInfo>.configData.MinerSettings.AlgorithmList.Remove(pHI);
        }
        else if (pHI != null)
        {
          pHI.IsUserDefined = true;
        }
      }
    }



    public List<AlgorithmInfo> GetUserDefined()
    {
      return GetAll().Where(algorithmInfo => algorithmInfo.IsUserDefined).ToList();
    }

    public List<AlgorithmInfo> GetWorkingUserDefined()
    {
      // Same filter as GetUserDefined but over the working list. Both return a new list.
      return GetCurrentWorkingList().Where(algorithmInfo => algorithmInfo.IsUserDefined).ToList();
    }

    public override void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
    {
      idMappings.AlgorithmList.Add(oldId, newId);
    }
  }
}
