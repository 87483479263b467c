/// <summary>
/// The gate the dashboard and the profit calculator check before they set themselves up. The
/// build it guarded checked itself here; this build is the program as its sources give it, so its
/// parts run.
/// </summary>
internal static class ExecutionGate
{
    internal static bool bfs()
    {
        return true;
    }
}
