namespace CaldeRia
{
    /// <summary>
    /// Texts of the rule triggers' descriptions. Their resource is not in the sources; these are
    /// the plain texts the keys name.
    /// </summary>
    internal static class Lang
    {
        internal static string active => "Active";

        internal static string idle => "Idle";

        internal static string An_interface_occurs_when_it_is_linked_to_a_program => "Miner interface connected";

        internal static string Pop_up_notification_is_Acknowledged_or_Cleared => "Pop-up notification is acknowledged or cleared";
    }
}
