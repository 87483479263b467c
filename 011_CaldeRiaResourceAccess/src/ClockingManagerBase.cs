/*
 * Turns a single or group clocking profile into per-GPU commands and hands them to the subclass's
 * abstract setter. Every public entry point first stores the passed configuration in a shared
 * field that the rest of the work reads, and subclasses see it through GetClockingConf. Applying a
 * profile reads the current GPU snapshot from the abstract getter and skips GPUs outside the
 * optional selection. Group mappings are resolved to profile IDs, and each template command is
 * cloned per GPU, keeping only types that the GPU reports. Last, unforced fan commands are dropped
 * when the configuration says to ignore fan changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Clocking;
using GARVARO.Infrastructure;

namespace CaldeRia.ResourceAccess
{
    public abstract class ClockingManagerBase<T> : Singleton<T>, IClockingManager where T:class
    {
        /// <summary>
        /// Holds the configuration of the most recent public call; it starts as a default instance,
        /// so GetClockingConf returns an object even before any call, but each entry point replaces
        /// it.
        /// </summary>
        private ClockingConfiguration _clockingConfiguration = new ClockingConfiguration();

        protected ClockingManagerBase()
        {
        }

        /// <summary>
        /// Returns the current snapshot of GPUs and the parameter types each one supports; a null
        /// result makes both profile paths log a warning and return false.
        /// </summary>
        protected abstract AbSystem GetClockingSettings();
        /// <summary>
        /// Applies the final command list and reports success; within this class it is reached only
        /// with a non-empty list, because PerformCommandListApplication returns true for an empty
        /// one.
        /// </summary>
        protected abstract bool SetClockingSettings(List<AbCommand> commandList);



        #region Private Methods

        private void SetClockingConfiguration(ClockingConfiguration clockingProperties)
        {
            _clockingConfiguration = clockingProperties;
        }

        protected ClockingConfiguration GetClockingConf()
        {
            return _clockingConfiguration;
        }


        private bool PerformCommandListApplication(List<AbCommand> commandList)
        {
            if (_clockingConfiguration.IgnoreFanChanges)
            {
                // Removes in place, so the caller's list changes too; commands with Force set
                // survive even when fan changes are ignored. Example: [unforced FanSpeed, forced
                // FanMode] becomes [forced FanMode].
                commandList.RemoveAll
                (
                    p => !p.Force &&
                        (
                        p.Type == AbSettingsType.FanMode ||
                        p.Type == AbSettingsType.FanSpeed ||
                        p.Type == AbSettingsType.TargetFanPercent ||
                        p.Type == AbSettingsType.MaximumFanPercent ||
                        p.Type == AbSettingsType.MinimumFanPercent
                        )
                    );
            }

            // An empty list counts as success without calling the setter, so a profile whose
            // commands were all filtered out still returns true.
            return commandList.Count > 0 ? SetClockingSettings(commandList) : true;
        }

        private bool IsGpuSelectedForApply(List<int> selectedGpuList, int gpuId)
        {
            // "?.Count > 0" is false for both a null and an empty list, so no selection means
            // every GPU. Example: null or [] gives true, while [1, 3] with gpuId 2 gives false.
            return !(selectedGpuList?.Count > 0) || selectedGpuList.Contains(gpuId);
        }

        #endregion Private Methods

        #region Interface IClockingManager implementation

        public AbSystem GetClockingSettings(ClockingConfiguration clockingProperties)
        {
            // The configuration is stored before reading so that the subclass getter can consult
            // it.
            SetClockingConfiguration(clockingProperties);
            return GetClockingSettings();
        }

        public bool SetClockingSettings(
            List<AbCommand> commandList, 
            ClockingConfiguration clockingProperties
        )
        {
            SetClockingConfiguration(clockingProperties);
            return PerformCommandListApplication(commandList);
        }

        public bool SetClockingSettingsOnMiner(
            IClockingProfile profile,
            ClockingConfiguration clockingProperties,
            List<int> selectedGpuList,
            bool performReset,
            bool canMatchMultipleMappings
        )
        {
            // The group path later looks up profiles by ID in this stored configuration, so it
            // must be set before dispatching.
            SetClockingConfiguration(clockingProperties);

            // Any profile type other than Single goes down the group path, with the profile cast
            // by "as" to the matching class.
            if (profile.Type == ClockingProfileType.Single)
            {
                return ApplySingleProfile
                (
                    (profile as ClockingProfile).CommandList, 
                    selectedGpuList, 
                    performReset
                );
            }
            else
            {
                return ApplyGroupProfile
                (
                    profile as ClockingGroup, 
                    selectedGpuList, 
                    performReset, 
                    canMatchMultipleMappings
                );
            }
        }
        #endregion Interface IClockingManager implementation

        /// <summary>
        /// Builds one command list covering every selected GPU and applies it in a single call; the
        /// result stays false on a null snapshot or on any exception.
        /// </summary>
        protected virtual bool ApplySingleProfile(List<AbCommand> commandList, List<int> selectedGpuList, bool performReset)
        {
            List<AbCommand> commandListToApply;
            AbCommand command;

            var commandListApplyingResult = false;
            Logger.LogMessage($"Applying single clocking profile started...");
            try
            {
                commandListToApply = new List<AbCommand>();
                // The snapshot, not the caller, decides which GPUs exist and which parameter types
                // each one accepts.
                AbSystem clockingSettings = GetClockingSettings();
                if (clockingSettings != null)
                {
                    foreach (var gpu in clockingSettings.GpuList)
                    {
                        if (IsGpuSelectedForApply(selectedGpuList, gpu.ID))
                        {
                            // A reset ignores commandList and emits one RestoreSettings command
                            // per selected GPU.
                            if (performReset)
                            {
                                command = new AbCommand();
                                command.GpuId = gpu.ID;
                                command.Type = AbSettingsType.RestoreSettings;
                                commandListToApply.Add(command);
                            }
                            else
                            {
                                foreach (var commandTemplate in commandList)
                                {
                                    // The clone gets this GPU's ID and is kept only if the GPU
                                    // lists a parameter of the same type. Example: three templates
                                    // on a GPU reporting two of those types yield two commands for
                                    // that GPU.
                                    var commandItem = commandTemplate.Clone() as AbCommand;
                                    commandItem.GpuId = gpu.ID;
                                    if (gpu.ParameterList.Find(p => p.Type == commandItem.Type) != null)
                                    {
                                        commandListToApply.Add(commandItem);
                                    }
                                }
                            }
                        }
                    }

                    Logger.LogMessage($"Applying clocking profile, AbCommand list contains " + commandListToApply.Count.ToString());
                    commandListApplyingResult = PerformCommandListApplication(commandListToApply);
                }
                else
                {
                    Logger.LogWarning($"Can't apply single clocking profile, failed to get the clocking settings");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller sees only the false result.
                Logger.LogException(ex);
            }

            Logger.LogMessage($"Applying single clocking profile is FINISHED");
            return commandListApplyingResult;
        }

        protected virtual bool ApplyGroupProfile
        (
            ClockingGroup group,
            List<int> selectedGpuList,
            bool performReset,
            bool canMatchMultipleMappings
        )
        {
            // GetDescription runs before the try block, so an exception here reaches the caller
            // instead of being logged.
            Logger.LogMessage($"Applying clocking profile \"Group\", description: " + group.GetDescription());
            var commandListApplyingResult = false;

            try
            {
                List<AbCommand> commandListToApply = new List<AbCommand>();
                AbSystem clockingSettings = GetClockingSettings();
                if (clockingSettings != null)
                {
                    Logger.LogMessage("Applying clocking profile \"Group\", AbSystem obtained, applying AbGpu list");

                    // This loop and the GPU loop after it only write to the log; matching happens
                    // in the loop over GpuList below.
                    foreach (var mapping in group.MappingList)
                    {
                        if (mapping.Expression != null)
                        {
                            Logger.LogMessage
                            (
                                $"Applying clocking profile \"Group\", mapping type: "
                                + mapping.MappingType.ToString()
                                + ", expression: "
                                + mapping.Expression
                                + ", clocking profile id: "
                                + mapping.ClockingProfileId.ToString()
                            );
                        }
                        else
                        {
                            Logger.LogMessage
                            (
                                $"Applying clocking profile \"Group\", one of the mapping expressions is null (skipped)"
                            );
                        }
                    }

                    Logger.LogMessage
                    (
                        $"Applying clocking profile \"Group\", enumerating the GPU list:"
                    );

                    foreach (var gpu in clockingSettings.GpuList)
                    {
                        Logger.LogMessage
                        (
                            "GPU ID: "
                            + gpu.ID.ToString()
                            + ", gpu name: "
                            + gpu.Name
                            + ", sub-vendor name: "
                            + gpu.SubvendorName
                            + ", PCI Bus ID: "
                            + gpu.PciBusId.ToString()
                        );
                    }

                    foreach (AbGpu gpu in clockingSettings.GpuList)
                    {
                        if (!IsGpuSelectedForApply(selectedGpuList, gpu.ID))
                        {
                            continue;
                        }

                        // Matching mappings come back in the group's list order, which decides
                        // which one wins when only one is allowed.
                        var foundMappingList = FindMapping(group, gpu);
                        if (foundMappingList.Count > 0)
                        {
                            foreach (var mapping in foundMappingList)
                            {
                                Logger.LogMessage
                                (
                                    $"Applying clocking profile \"Group\", found clocking mapping for gpuID "
                                    + gpu.ID.ToString()
                                    + ", gpu name: "
                                    + gpu.Name
                                    + ", mapping type: "
                                    + mapping.MappingType.ToString()
                                    + ", expression: "
                                    + mapping.Expression
                                    + "."
                                );

                                // The profile is looked up by ID in the configuration stored for
                                // this call; a null ClockingProfileList gives null, and the
                                // mapping is then only logged.
                                ClockingProfile profile = GetClockingConf().ClockingProfileList?.Find
                                (
                                    p => p.ID == mapping.ClockingProfileId
                                );

                                if (profile != null)
                                {
                                    // With a reset, each matching mapping whose profile exists
                                    // adds one RestoreSettings command for this GPU.
                                    if (performReset)
                                    {
                                        AbCommand command = new AbCommand();
                                        command.GpuId = gpu.ID;
                                        command.Type = AbSettingsType.RestoreSettings;
                                        commandListToApply.Add(command);
                                    }
                                    else
                                    {
                                        foreach (var commandTemplate in profile.CommandList)
                                        {
                                            // Same cloning and parameter-type filter as the
                                            // single-profile path, applied to the mapped profile's
                                            // templates.
                                            var commandItem = commandTemplate.Clone() as AbCommand;
                                            commandItem.GpuId = gpu.ID;
                                            if (gpu.ParameterList.Find(p => p.Type == commandItem.Type) != null) 
                                            {
                                                commandListToApply.Add(commandItem);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Logger.LogMessage($"Can't find clocking profile by id: " + mapping.ClockingProfileId.ToString());
                                }

                                // The break follows the first matched mapping even if its profile
                                // was missing, so a later mapping is then never tried. When
                                // multiple matches are allowed, commands from every matching
                                // mapping are appended in order.
                                if (!canMatchMultipleMappings)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Logger.LogMessage
                            (
                                    $"Applying clocking profile \"Group\", clocking mapping is NOT found for gpuID "
                                    + gpu.ID.ToString()
                                    + ", gpu name: "
                                    + gpu.Name
                            );
                        }
                    }
                    Logger.LogMessage
                    (
                        $"Applying clocking profile, AbCommand list contains "
                        + commandListToApply.Count.ToString()
                    );

                    // All GPUs' commands go to the setter together, after the fan filter.
                    commandListApplyingResult = PerformCommandListApplication(commandListToApply);
                }
                else
                {
                    Logger.LogWarning($"Can't apply group clocking profile, failed to get the clocking settings");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            Logger.LogMessage($"Applying clocking profile \"Group\"  is FINISHED");
            return commandListApplyingResult;
        }

        /// <summary>
        /// Tests each mapping of the group against one GPU and returns every match in list order;
        /// mappings with a null expression are skipped.
        /// </summary>
        protected virtual List<ClockingMapping> FindMapping(ClockingGroup group, AbGpu gpu)
        {
            List<ClockingMapping> result = new List<ClockingMapping>();

            foreach (var mapping in group.MappingList)
            {
                if (mapping.Expression != null)
                {
                    ClockingMapping foundMapping = null;
                    // Lower-casing here and in the comparisons makes matching case-insensitive.
                    // RemoveEmptyEntries drops only zero-length pieces, so a whitespace-only token
                    // survives and is trimmed to empty later. Example: "1, 3" gives ["1", " 3"].
                    string[] expressionTokens = mapping.Expression.ToLower().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    if (mapping.MappingType == ClockingMappingType.NvidiaIndex) // NVidia index, GPU index
                    {
                        // Compares the tokens with the GPU's ID as text.
                        foundMapping = CheckClockingMappingByStringExpression
                        (
                            mapping,
                            expressionTokens,
                            gpu.ID.ToString()
                        );
                    }
                    else
                        if (mapping.MappingType == ClockingMappingType.BusID)   // Pci Bus Id
                    {
                        // Compares the tokens with the PCI bus ID in its ToString form.
                        foundMapping = CheckClockingMappingByStringExpression
                        
                        (
                            mapping,
                            expressionTokens,
                            gpu.PciBusId.ToString()
                        );
                    }
                    else
                        if (mapping.MappingType == ClockingMappingType.SubVendorName // SubVendorName
                            && !string.IsNullOrEmpty(gpu.SubvendorName)) 
                    {
                        // Reached only when the GPU has a sub-vendor name; an empty one leaves
                        // this mapping unmatched, and the same holds for the two name-based types
                        // below.
                        foundMapping = CheckClockingMappingByStringExpression
                        (
                            mapping,
                            expressionTokens,
                            gpu.SubvendorName
                        );
                    }
                    else
                        if (mapping.MappingType == ClockingMappingType.GpuModel // "GpuModel" exact match
                            && !string.IsNullOrEmpty(gpu.Name)) 
                    {
                        // Needs the whole GPU name to equal one token, ignoring case.
                        foundMapping = CheckClockingMappingByStringExpression
                        (
                            mapping,
                            expressionTokens,
                            gpu.Name
                        );
                    }
                    else
                        if (mapping.MappingType == ClockingMappingType.AnyTokenFound // "AnyTokenFound"
                            && !string.IsNullOrEmpty(gpu.Name))
                    {
                        // Matches when any trimmed token is a substring of the lowered GPU name.
                        // Example: token "x 200" matches name "Model X 200 Pro". A whitespace-only
                        // token trims to empty and so matches every name.
                        foreach (var token in expressionTokens)
                        {
                            if (gpu.Name.ToLower().Contains(token.Trim()))
                            {
                                foundMapping = mapping;
                                break;
                            }
                        }
                    }

                    // Each mapping is added at most once; a mapping type outside these cases adds
                    // nothing.
                    if (foundMapping != null)
                    {
                        result.Add(foundMapping);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the mapping on the first token that equals the lowered value after trimming,
        /// else null. Example: tokens ["1", " 3"] with value "3" match on the second token; value
        /// "13" matches none, since the comparison is exact.
        /// </summary>
        private ClockingMapping CheckClockingMappingByStringExpression
        (
            ClockingMapping mapping,
            string[] expressionTokens,
            string expressionValue
        )
        {
            ClockingMapping foundMapping = null;
            foreach (string token in expressionTokens)
            {
                if (expressionValue.ToLower() == token.Trim())
                {
                    foundMapping = mapping;
                    break;
                }
            }

            return foundMapping;
        }


    }
}
