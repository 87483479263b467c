namespace CaldeRia.Infrastructure.Cloud.CommandModels
{
    /// <summary>
    /// Groups commands by the kind of target they act on. None (0) is the default.
    /// </summary>
    public enum WebCommandTypeClassification
    {
        None = 0,
        Miner,
        MinerPool,
        PoolConfig,
        Notification,
        Host,
        MinerConfig,
        MinerTag,
        Rule,
        MinerGroup
    }

    /// <summary>
    /// Members are numbered by position from None = 0. Inserting or reordering a member shifts
    /// every later value and breaks any command stored or sent as a number, so new members go at
    /// the end.
    /// </summary>
    public enum WebCommandType
    {
        None = 0,
        NotificationsAcknowledgeAll,
        NotificationsClearAll,
        NotificationsAcknowledge,
        NotificationsClear,
        MinerReboot,
        MinerStop,
        MinerRestart,
        MinerStart,
        MinerAddPool,
        MinerChangePool,
        MinerSaveDefaultPools,
        MinerApplyTemplate,
        MinerManualAction,
        PoolRemove,
        PoolDisable,
        PoolEnable,
        PoolPrioritize,
        SinglePoolUpdate,
        SinglePoolRemove,
        GroupPoolUpdate,
        GroupPoolRemove,
        HostUpdate,
        HostRemove,
        ManagedMinerUpdate,
        ManagedMinerRemove,
        ExternalMinerUpdate,
        ExternalMinerRemove,
        MinerTagUpdate,
        MinerTagRemove,
        MinerMove,
        EnableConnection,
        DisableConnection,
        MinerSetDefaultPools,
        MinerLedFlashOn,
        MinerLedFlashOff,
        MinerPause,
        MinerResume,
        RuleEnable,
        RuleDisable,
        Asic,
        MinerDefaultPools,
        MinerGroupUpdate,
        MinerGroupRemove
    }
}
