/*
 * Wraps an optional Rebex.ILogWriter and tags every message with a fixed object type and id.
 * Messages are filtered against the wrapped writer's level, which is Off when there is no writer.
 * PrefixedWriter instances share their holder and route through its private WriteMessage and
 * WriteData with their own type, id, optional prefix and Info-to-Debug downgrade. They read
 * holder.tnflv on each call, so replacing the writer affects all of them. A HiddenDataScope sets
 * hideData so that data writes at Debug or lower log only a byte count. Only one such scope may be
 * active at a time.
 */
using System;

namespace bbttu
{
  internal class ObjectLogWriter : bbmki, Rebex.ILogWriter, uafvt
  {
    private readonly System.Type objectType;
    private readonly int objectId;

    private Rebex.ILogWriter logWriter;
    private bool hideData;
    private bool dataVisible;

    /// <summary>
    /// The writer can be replaced after construction; derived PrefixedWriters follow the change.
    /// </summary>
    public Rebex.ILogWriter tnflv { get { return logWriter; } set { logWriter = value; } }


    public System.Type rxbrm { get { return objectType; } }

    public int ywdpe { get { return objectId; } }


    /// <summary>
    /// The shared instance has no writer, so its Level is Off and every write is dropped.
    /// </summary>
    public static uafvt okbvs { get { return empty; } }

    public bool lmbqc { get { return hideData; } }

    public bool gyouu { get { return dataVisible; } set { dataVisible = value; } }


    public Rebex.LogLevel Level
    {
      get
      {
        // Reading tnflv once into a local keeps the null check and the use on the same writer.
        var writer = tnflv;
        if ( null != writer )
          return writer.Level;
        else
          return Rebex.LogLevel.Off;
      }
    }

    Rebex.LogLevel Rebex.ILogWriter.Level
    {
      get { return this.Level; }
      // The level always follows the wrapped writer; PrefixedWriter's setter forwards here and
      // therefore also throws.
      set { throw new System.InvalidOperationException( "Unable to change log level." ); }
    }

    private ObjectLogWriter()
    {
    }

    public ObjectLogWriter( System.Type objectType, int? objectId, Rebex.ILogWriter logger = null )
    {
      this.tnflv = logger;
      this.objectType = objectType;
      // A null id is stored as 0.
      this.objectId = objectId ?? 0;
    }

    public void vwqwj( Rebex.LogLevel level, string area, string message )
    {
      WriteMessage( level, null, null, area, message );
    }

    /// <summary>
    /// The passed type and id are ignored; null makes WriteMessage use this object's own type and
    /// id.
    /// </summary>
    void Rebex.ILogWriter.Write( Rebex.LogLevel level, System.Type type, int id, string area, string message )
    {
      WriteMessage( level, null, null, area, message );
    }

    public void galsu( Rebex.LogLevel level, string area, string message, byte[] data, int offset, int length )
    {
      WriteData( level, null, null, area, message, data, offset, length );
    }

    void Rebex.ILogWriter.Write( Rebex.LogLevel level, System.Type type, int id, string area, string message, byte[] data, int offset, int length )
    {
      WriteData( level, null, null, area, message, data, offset, length );
    }

    /// <summary>
    /// Writes textual message to a logger.
    /// </summary>
    private void WriteMessage( Rebex.LogLevel level, System.Type type, int? id, string area, string message )
    {
      var writer = tnflv;
      // Writes only when a writer exists and its level is at or below the message level; the
      // caller's type and id override the stored ones when given.
      if ( null != writer && writer.Level <= level )
        writer.Write( level, type ?? objectType, id ?? objectId, area, message );
    }

    /// <summary>
    /// Writes textual message with binary data to a logger.
    /// </summary>
    private void WriteData( Rebex.LogLevel level, System.Type type, int? id, string area, string message, byte[] data, int offset, int length )
    {
      var writer = tnflv;
      if ( writer == null || writer.Level > level )
        return;
      // While hiding, Debug and lower levels get the trimmed message and the length through the
      // "{0} ({1} hidden bytes)." pattern, without the bytes; higher levels still log the data.
      if ( hideData && level <= Rebex.LogLevel.Debug )
      {
        message = lvfcm.rrtbw( "{0} ({1} hidden bytes).", message.TrimEnd(), length );
        writer.Write( level, type ?? objectType, id ?? objectId, area, message );
      }
      else
        writer.Write( level, type ?? objectType, id ?? objectId, area, message, data, offset, length );
    }

    public System.IDisposable glpjp( bool hide )
    {
      // Hiding starts only when hide is true and gyouu is false; otherwise a default czzlg is
      // returned and hideData stays unchanged.
      return hide && !gyouu ? new HiddenDataScope( this ) : (System.IDisposable) default( czzlg );
    }

    /// <summary>
    /// Get new logger with the same writer.
    /// </summary>
    public Rebex.ILogWriter tigxn()
    {
      return new PrefixedWriter( this, objectType, objectId, null, false );
    }

    /// <summary>
    /// Get new logger with the same writer under different name.
    /// </summary>
    public Rebex.ILogWriter euhbd( System.Type type, int? id )
    {
      return new PrefixedWriter( this, type ?? objectType, id ?? objectId, null, false );
    }

    /// <summary>
    /// Get new logger with the same writer under modified name.
    /// </summary>
    /// <param name="prefix">
    /// Prefix at the beginning of any log message (for backward compatibility)
    /// </param>
    public Rebex.ILogWriter bjlnq( string prefix )
    {
      return new PrefixedWriter( this, objectType, objectId, prefix, false );
    }

    /// <summary>
    /// Get new logger with the same writer and
    /// having only information messages instead of debug message.
    /// </summary>
    public Rebex.ILogWriter cvzjq()
    {
      // The only factory that passes infoToDebug = true.
      return new PrefixedWriter( this, objectType, objectId, null, true );
    }

    /// <summary>
    /// Get new object-specific logger with the same writer under new name.
    /// </summary>
    public bbmki kmwle( System.Type type, int? id )
    {
      // Same wrapper as euhbd, but typed as bbmki.
      return new PrefixedWriter( this, type ?? objectType, id ?? objectId, null, false );
    }

    private static readonly ObjectLogWriter empty = new ObjectLogWriter();

    /// <summary>
    /// Implements logical scope for activities without binary data.
    /// </summary>
    private class HiddenDataScope : System.IDisposable
    {
      private readonly ObjectLogWriter owner;

      public HiddenDataScope( ObjectLogWriter owner )
      {
        // Nested scopes throw; Dispose clears the flag unconditionally, so disposing twice just
        // leaves hiding off.
        if ( owner.hideData )
          throw new System.InvalidOperationException( "Multiple data hiding is not supported." );
        this.owner = owner;
        this.owner.hideData = true;
      }

      public void Dispose()
      {
        this.owner.hideData = false;
      }
    }

    /// <summary>
    /// Wraps one logger with additional prefix or name.
    /// </summary>
    private class PrefixedWriter : bbmki, Rebex.ILogWriter, uafvt
    {
      private readonly ObjectLogWriter holder;
      private readonly System.Type type;
      private readonly int id;
      private readonly string prefix;
      /// <summary>
      /// When set, Info messages are downgraded to Debug before filtering.
      /// </summary>
      private readonly bool infoToDebug;

      public PrefixedWriter( ObjectLogWriter holder, System.Type type, int id, string prefix, bool infoToDebug )
      {
        this.holder = holder;
        this.type = type;
        this.id = id;
        this.prefix = prefix;
        this.infoToDebug = infoToDebug;
      }

      public Rebex.LogLevel Level
      {
        get { return this.holder.Level; }
      }

      Rebex.LogLevel Rebex.ILogWriter.Level
      {
        get { return this.holder.Level; }
        // Forwards to the holder's explicit setter, which always throws.
        set { ( (Rebex.ILogWriter) this.holder ).Level = value; }
      }

      public void vwqwj( Rebex.LogLevel level, string area, string message )
      {
        if ( Adjust( ref level, ref message ) )
          holder.WriteMessage( level, type, id, area, message );
      }

      /// <summary>
      /// The passed objectType and objectId are ignored; this wrapper's own type and id are used.
      /// </summary>
      void Rebex.ILogWriter.Write( Rebex.LogLevel level, System.Type objectType, int objectId, string area, string message )
      {
        this.vwqwj( level, area, message );
      }

      public void galsu( Rebex.LogLevel level, string area, string message, byte[] data, int offset, int length )
      {
        if ( Adjust( ref level, ref message ) )
          holder.WriteData( level, type, id, area, message, data, offset, length );
      }

      void Rebex.ILogWriter.Write( Rebex.LogLevel level, System.Type objectType, int objectId, string area, string message, byte[] data, int offset, int length )
      {
        galsu( level, area, message, data, offset, length );
      }

      private bool Adjust( ref Rebex.LogLevel level, ref string message )
      {
        // Only Info is adjusted. With the writer at Info and infoToDebug set, an Info message
        // becomes Debug; since Info > Debug, it is dropped.
        switch ( level )
        {
          case Rebex.LogLevel.Info:
            if ( infoToDebug )
              level = Rebex.LogLevel.Debug;
            break;
        }
        if ( holder.Level > level )
          return false;
        // The prefix is prepended only after the filter passes, so dropped messages cost no
        // concatenation.
        if ( null != prefix )
          message = prefix + message;
        return true;
      }
    }
  }
}
