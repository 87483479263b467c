/*
 * Logging helpers on uafvt that compare log.Level with the requested level first. Formatting, the
 * message factory and the exception text are therefore skipped when the message would be filtered
 * out.
 */
namespace bbttu
{
  internal static class LogExtensions
  {
    public static bool dwyfi( this uafvt log, Rebex.LogLevel level )
    {
      return log.Level <= level;
    }

    public static void otmma( this uafvt log, Rebex.LogLevel level, string area, string format, params object[] args )
    {
      if ( log.Level <= level )
        log.vwqwj( level, area, lvfcm.rrtbw( format, args ) );
    }

    /// <summary>
    /// The factory is invoked only when the level passes, so building a costly message is avoided
    /// otherwise.
    /// </summary>
    public static void ykjof( this uafvt log, Rebex.LogLevel level, string area, System.Func<string> messageFactory )
    {
      if ( log.Level <= level )
        log.vwqwj( level, area, messageFactory() );
    }

    public static void hzcwy( this uafvt log, Rebex.LogLevel level, string area, string message, jaimz<byte> data )
    {
      if ( log.Level <= level )
        log.galsu( level, area, message, data.lnuqj, data.mlcbp, data.ozxfu );
    }

    public static void zdbwj( this uafvt log, Rebex.LogLevel level, string area, string message, System.Exception error )
    {
      // The message and the exception are joined through the "{0} {1}" pattern.
      if ( log.Level <= level )
        log.vwqwj( level, area, lvfcm.rrtbw( "{0} {1}", message, error ) );
    }
  }
}
