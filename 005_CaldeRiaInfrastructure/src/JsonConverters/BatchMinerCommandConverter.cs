/*
 * Deserializes JSON into the concrete BatchMinerCommand subclass named by the object's
 * "commandType" property. ReadJson buffers the object, maps the discriminator to a new empty
 * command of the matching class, and lets the serializer populate it from the buffered JSON.
 * Unlike the AMF and message converters, an unrecognised or missing type yields null after an
 * error is logged, not a fallback instance. Writing uses default serialization because CanWrite is
 * false.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.JsonConverters
{
    /// <summary>
    /// JSON converter to serialize batch commands in the proper class
    /// Needed since BatchMinerCommand is a base class, and we need to convert to its decendants appropriately
    /// </summary>
    public class BatchMinerCommandConverter : JsonConverter
    {
        /// <summary>
        /// We can only handle BatchMinerCommand and its decendants
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            // Covers BatchMinerCommand itself and all its subclasses, so lists or properties
            // declared with the base type are routed here.
            return typeof(BatchMinerCommand).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// The declared objectType is ignored; only the discriminator in the JSON decides the
        /// command class.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            BatchMinerCommand minerCommand;

            // Buffering the whole object lets commandType be read first, wherever it appears among
            // the properties.
            JObject jObject = JObject.Load(reader);
            // The property lookup is exact and case-sensitive. If the property is absent, type
            // stays null and no case below matches it.
            var type = jObject["commandType"]?.ToObject<BatchMinerCommandType>();
            // Several command classes do not share their enum member's name. For example,
            // AntminerChipTuning creates BatchAsicTuningCommand and AmcPool creates
            // BatchClassicPoolCommand, so check this table rather than the names when adding or
            // changing a command type.
            switch (type)
            {
                case BatchMinerCommandType.Ssh:
                    minerCommand = new BatchSshCommand();
                    break;
                case BatchMinerCommandType.DefaultPools:
                    minerCommand = new BatchDefaultPoolsCommand();
                    break;
                case BatchMinerCommandType.ApiAccess:
                    minerCommand = new BatchApiAccessCommand();
                    break;
                case BatchMinerCommandType.SetProperties:
                    minerCommand = new BatchSetPropertiesCommand();
                    break;
                case BatchMinerCommandType.AntminerDiagnostics:
                    minerCommand = new BatchAntminerDiagnosticsCommand();
                    break;
                case BatchMinerCommandType.UpdateFirmware:
                    minerCommand = new BatchUpdateFirmwareCommand();
                    break;
                case BatchMinerCommandType.RebootWeb:
                    minerCommand = new BatchRebootWebCommand();
                    break;
                case BatchMinerCommandType.ChangeWebPassword:
                    minerCommand = new BatchChangeWebPasswordCommand();
                    break;
                case BatchMinerCommandType.AntminerCustomWeb:
                    minerCommand = new BatchAntminerCustomWebCommand();
                    break;
                case BatchMinerCommandType.CgminerConfig:
                    minerCommand = new BatchCgminerConfigCommand();
                    break;
                case BatchMinerCommandType.AmfBackup:
                    minerCommand = new BatchAmfBackupCommand();
                    break;
                case BatchMinerCommandType.AmfRestore:
                    minerCommand = new BatchAmfRestoreCommand();
                    break;
                case BatchMinerCommandType.AmfProperty:
                    minerCommand = new BatchAmfPropertyCommand();
                    break;
                case BatchMinerCommandType.AntminerKernelLog:
                    minerCommand = new BatchAntminerKernelLogCommand();
                    break;
                case BatchMinerCommandType.AntminerChipTuning:
                    minerCommand = new BatchAsicTuningCommand();
                    break;
                case BatchMinerCommandType.AntminerRestore:
                    minerCommand = new BatchAntminerTuningCommand();
                    break;
                case BatchMinerCommandType.CustomConfig:
                    minerCommand = new BatchAntminerCustomConfigCommand();
                    break;
                case BatchMinerCommandType.AntminerNetwork:
                    minerCommand = new BatchAntminerNetworkCommand();
                    break;
                case BatchMinerCommandType.SshRequestFile:
                    minerCommand = new BatchSshRequestFile();
                    break;
                case BatchMinerCommandType.AmcPool:
                    minerCommand = new BatchClassicPoolCommand();
                    break;
                case BatchMinerCommandType.AmcMiner:
                    minerCommand = new BatchClassicMinerCommand();
                    break;
                case BatchMinerCommandType.WhatsminerConfigure:
                    minerCommand = new BatchWhatsminerConfigureCommand();
                    break;
                case BatchMinerCommandType.ProfitSwitch:
                    minerCommand = new BatchProfitSwitchCommand();
                    break;
                // Reached for a null type or any enum value without a case. The error is logged
                // with the value, which interpolates as empty for null. Null is then returned
                // without populating anything, so whoever receives this command gets a null entry.
                default:
                    Logger.LogError($"Unknown BatchMinerCommand type: {type}");
                    return null;
            }
            // A new reader over the buffered JObject feeds Populate, since the original reader is
            // already past the object. The command's members, including nested ones handled by
            // other converters, are filled from it.
            serializer.Populate(jObject.CreateReader(), minerCommand);
            return minerCommand;
        }

        /// <summary>
        /// CanWrite false keeps the serializer from calling WriteJson, so commands are written with
        /// default serialization.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
