using System;
using System.ComponentModel;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    /// <summary>
    /// Commands run before start, before stop and after stop; each Use flag decides whether its
    /// command applies.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class BatchCommands
    {
        #region Constructors

        public BatchCommands()
        {
        }

        #endregion

        #region Properties

        [DefaultValue(false)]
        [ProtoMember(1)]
        public bool UseBeforeStart { get; set; }

        [DefaultValue("")]
        [ProtoMember(2)]
        public string ExecuteBeforeStart { get; set; }

        [DefaultValue(false)]
        [ProtoMember(3)]
        public bool UseBeforeStop { get; set; }

        [DefaultValue("")]
        [ProtoMember(4)]
        public string ExecuteBeforeStop { get; set; }

        [DefaultValue(false)]
        [ProtoMember(5)]
        public bool UseAfterStop { get; set; }

        [DefaultValue("")]
        [ProtoMember(6)]
        public string ExecuteAfterStop { get; set; }

        [DefaultValue(false)]
        [ProtoMember(7)]
        public bool ExecuteAsAdmin { get; set; }


        #endregion

        #region Methods

        /// <summary>
        /// Clones the settings
        /// </summary>
        public BatchCommands Clone()
        {
            BatchCommands bc = new BatchCommands()
            {
                UseBeforeStart = this.UseBeforeStart,
                ExecuteBeforeStart = this.ExecuteBeforeStart,
                UseBeforeStop = this.UseBeforeStop,
                ExecuteBeforeStop = this.ExecuteBeforeStop,
                UseAfterStop = this.UseAfterStop,
                ExecuteAfterStop = this.ExecuteAfterStop,
                ExecuteAsAdmin = this.ExecuteAsAdmin
            };

            return bc;
        }

        /// <summary>
        /// Returns the effective batch commands using a base and override set of commands
        /// </summary>
        public static BatchCommands GetEffectiveBatchCommands(
            BatchCommands baseCommands, BatchCommands overrideCommands)
        {
            //  Clone the base settings
            BatchCommands effectiveCommands = baseCommands.Clone();

            if (overrideCommands != null)
            {
                //  Override any settings set in the override commands
                if (overrideCommands.UseBeforeStart)
                {
                    effectiveCommands.UseBeforeStart = true;
                    effectiveCommands.ExecuteBeforeStart = overrideCommands.ExecuteBeforeStart;
                }

                if (overrideCommands.UseBeforeStop)
                {
                    effectiveCommands.UseBeforeStop = true;
                    effectiveCommands.ExecuteBeforeStop = overrideCommands.ExecuteBeforeStop;
                }
                if (overrideCommands.UseAfterStop)
                {
                    effectiveCommands.UseAfterStop = true;
                    effectiveCommands.ExecuteAfterStop = overrideCommands.ExecuteAfterStop;
                }

                // ExecuteAsAdmin follows the override only when it supplies at least one command,
                // so an override with no commands cannot change how base commands run.
                if (overrideCommands.UseBeforeStart ||
                    overrideCommands.UseBeforeStop ||
                    overrideCommands.UseAfterStop)
                {
                    effectiveCommands.ExecuteAsAdmin = overrideCommands.ExecuteAsAdmin;
                }
            }

            return effectiveCommands;
        }

        #endregion
    }
}
