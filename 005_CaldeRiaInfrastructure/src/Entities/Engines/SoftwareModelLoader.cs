/*
 * Holds serializable definition and release types and a singleton loader that picks a
 * SoftwareModel from JSON. The loader tries a file in the application folder, then one under the
 * config path, then an embedded resource, keeping only valid models newer than
 * CurrentSoftwareVersion. A chosen model is stored, its engine list is handed to
 * EngineInfoManager, and LoadSoftwareModel is raised. Init must run first to set the config path;
 * Reload rescans starting from version zero.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Algorithm;
using CaldeRia.Infrastructure.Contracts.Enums;
using CaldeRia.Infrastructure.Managers;
using CaldeRia.Infrastructure.Utils;
using CaldeRia.Localization;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Entities.Engines
{
    /// <summary>
    /// The ProtoMember numbers are the wire tags; changing or reusing one breaks reading data
    /// written with the old numbering.
    /// </summary>
    [ProtoContract]
    public class SoftwareDefinition
    {
        /// <summary>
        ///     Current software version
        /// </summary>
        [ProtoMember(1)]
        public string Version { get; set; }

        /// <summary>
        ///     Minimal application version to run this software definition 
        /// </summary>
        [ProtoMember(2)]
        public string RequiresVersion { get; set; }

        [ProtoMember(3)]
        public DateTime Updated { get; set; }

        [ProtoMember(4)]
        public List<EngineInfo> EngineList { get; set; }

        public SoftwareDefinition()
        {
            EngineList = new List<EngineInfo>();
        }

        /// <summary>
        /// Copies the scalar fields and fills a new EngineList through
        /// CloneHelper.CopyFromBasicList, so the clone never shares the original list object.
        /// </summary>
        public SoftwareDefinition Clone()
        {
            var definition = new SoftwareDefinition();
            definition.Version = this.Version;
            definition.RequiresVersion = this.RequiresVersion;
            definition.Updated = this.Updated;
            definition.EngineList = new List<EngineInfo>();
            CloneHelper.CopyFromBasicList(this.EngineList, definition.EngineList);
            return definition;
        }

        /// <summary>
        /// True only when EngineList is set, the definition is newer than existingDefinitionVersion
        /// if one is given, VersionHelper reports Version as newer than programVersion, and
        /// VersionHelper does not report RequiresVersion as newer than programVersion.
        /// </summary>
        public bool CanUpgrade(Version programVersion, string existingDefinitionVersion = null)
        {
            bool isNewer = true;
            if (!string.IsNullOrEmpty(existingDefinitionVersion))
            {
                // new Version throws on a string it cannot parse, so a malformed existing version
                // makes the call fail rather than return false.
                isNewer = VersionHelper.CompareVersion(new Version(existingDefinitionVersion), Version) == VersionState.SecondIsNewer;
            }
            return EngineList != null && isNewer &&
                   VersionHelper.CompareVersion(programVersion, Version) == VersionState.SecondIsNewer &&
                   VersionHelper.CompareVersion(programVersion, RequiresVersion) != VersionState.SecondIsNewer;
        }
    }

    [DataContract, ProtoContract]
    public sealed class SoftwareDefinitionItemUpdate
    {
        [DataMember, ProtoMember(1)]
        public SoftwareDefinitionRelease SoftwareDefinitionRelease { get; set; }
        [DataMember, ProtoMember(2)]
        public List<SystemItemUpdate> SystemItemUpdates { get; set; }
    }

    [DataContract, ProtoContract]
    public class SoftwareDefinitionRelease
    {
        [DataMember, ProtoMember(1)]
        public int Version { get; set; }
        [DataMember, ProtoMember(2)]
        public string RequiresVersion { get; set; }

        [DataMember, ProtoMember(3)]
        public string Url { get; set; }
    }

    /// <summary>
    ///     Serializable Software Definition made for old software updater. After remote domain upgrade, just use Software Definition. Fully compatible with AMP files. (Only needs additional Url).
    /// </summary>
    public class SoftwareModel
    {
        public int Version { get; set; }
        public string RequiresVersion { get; set; }

        public List<EngineInfoDefinition> Software { get; set; }
        public List<AlgorithmDefinition> Algorithm { get; set; }

        public bool IsValid()
        {
            // Both lists must be non-empty; a null list counts as empty.
            return Software?.Count > 0 && Algorithm?.Count > 0;
        }
        /// <summary>
        /// Both operators share the same null handling: a null left side makes either return false,
        /// and a null right side makes either return true. So a non-null model on the left compares
        /// both greater than and less than a missing one.
        /// </summary>
        public static bool operator > (SoftwareModel a, SoftwareModel b)
        {
            if (a == null)
                return false;
            if (b == null)
                return true;
            return a.Version > b.Version;
        }

        public static bool operator <(SoftwareModel a, SoftwareModel b)
        {
            if (a == null)
                return false;
            if (b == null)
                return true;
            return a.Version < b.Version;
        }
    }

    /// <summary>
    ///     Loads software definition  
    /// </summary>
    public class SoftwareModelLoader : Singleton<SoftwareModelLoader>, ISoftwareModelManager
    {
        public int CurrentSoftwareVersion { get; set; }

        /// <summary>
        /// The definition loaded last, in its file's order.
        /// </summary>
        public SoftwareModel Software { get; private set; }

        public string ConfigPath { get; private set; }

        /// <summary>
        /// Guards only the check-and-set of ConfigPath in Init; the load itself runs outside the
        /// lock.
        /// </summary>
        private readonly object _loadSoftwareLock = new object();

        private void SetConfigPath(string path)
        {
            ConfigPath = path;
        }
        
        public event EventHandler<SoftwareModel> LoadSoftwareModel;

        public SoftwareModel Init(string path)
        {
            lock (_loadSoftwareLock)
            {
                // Once ConfigPath is non-empty, later calls return null without loading.
                if (!string.IsNullOrEmpty(ConfigPath))
                    return null;
                SetConfigPath(path);
            }
            return LoadModel();
        }

        public void Reload()
        {
            // Resetting to zero lets LoadSoftware accept the same or an older definition again;
            // without it, only a strictly higher Version passes.
            CurrentSoftwareVersion = 0;
            LoadModel();
        }

        private SoftwareModel LoadSoftware(string jsonString)
        {
            var definition = JsonConvert.DeserializeObject<SoftwareModel>(jsonString);
            // Rejects models at or below CurrentSoftwareVersion, so after a load with Version 5 a
            // file still at 5 yields null.
            if (definition != null &&
                definition.Version > CurrentSoftwareVersion && 
                definition.IsValid())
                return definition;
            return null;
        }

        public SoftwareModel LoadSoftwareFromFile(string file)
        {
            if (File.Exists(file))
            {
                // Read and parse errors are not caught here; LoadDefinition catches them
                // separately for each source.
                return LoadSoftware(File.ReadAllText(file));
            }
            return null;
        }

        private SoftwareModel LoadModel()
        {
            var definition = LoadDefinition();
            if (definition != null)
            {
                // Version and Software are updated before the engine list goes to
                // EngineInfoManager and before the event fires, so handlers see the new state.
                // When the definition is null, nothing changes and no event fires.
                CurrentSoftwareVersion = definition.Version;
                Software = definition;
                Singleton<EngineInfoFactory>.Instance.EngineInfoManager.LoadEngineInfo(definition.Software);
                OnNewSoftwareModelLoaded(definition);
            }
            
            return definition;
        }

        private SoftwareModel LoadDefinition()
        {
            string path;
            string definitionDesc = null;
            string filePath = null;
            SoftwareModel definition = null;
            //try default path
            try
            {
                // A valid model in the application folder is returned at once, skipping the config
                // path and embedded checks.
                filePath = Path.Combine(IOHelper.GetApplicationPathWithoutFilename(), CaldeRia.Infrastructure.OldGlobalConfiguration.Current.SoftwareDefinitionFile);
                definition = this.LoadSoftwareFromFile(filePath);
                if (definition != null)
                {
                    Logger.LogMessage(string.Format(OldStrings.MinerEngineManager_LoadEngineInfo_Loaded_Definition_File_V___0__, definition.Version, filePath));
                    return definition;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, OldStrings.MinerEngineManager_LoadEngineInfo_Failed_to_load_miners_from_file + filePath);
            }


            if (!string.IsNullOrEmpty(ConfigPath))
            {
                //try new config version path
                try
                {
                    // A model found here is kept but may still be replaced by the embedded one.
                    filePath = Path.Combine(this.ConfigPath, OldGlobalConfiguration.Current.SoftwareDefinitionFile);
                    definition = this.LoadSoftwareFromFile(filePath);
                    if (definition != null)
                    {
                        definitionDesc = filePath;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, $"{OldStrings.MinerEngineManager_LoadEngineInfo_Failed_to_load_miners_from_file}{filePath}");
                }
            }

            //try embedded file in program
            try
            {
                // The embedded copy wins when the config path gave nothing or when its Version is
                // higher; for example, config 5 against embedded 7 picks the embedded copy.
                var embedded = AssemblyHelper.LoadTextResource(typeof(EngineInfoManager), OldGlobalConfiguration.Current.SoftwareDefinitionFile);
                var embeddedDefinition = LoadSoftware(embedded);
                if (embeddedDefinition != null && embeddedDefinition > definition)
                {
                    definition = embeddedDefinition;
                    definitionDesc = "embedded";
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Failed to use embedded file from program.");
            }

            if (definition != null)
            {
                Logger.LogMessage(string.Format(OldStrings.MinerEngineManager_LoadEngineInfo_Loaded_Definition_File_V___0__, definition.Version, definitionDesc));
            }
            else
            {
                Logger.LogWarning("Important software definitions not found.");
            }

            return definition;
        }

        private void OnNewSoftwareModelLoaded(SoftwareModel e)
        {
            // Handlers run synchronously on the loading thread, after EngineInfoManager already
            // has the new engines.
            LoadSoftwareModel?.Invoke(this, e);
        }
    }
}
