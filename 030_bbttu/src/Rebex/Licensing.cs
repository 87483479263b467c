/*
 * Keeps the library's license keys in two places: a single-key property and a thread-safe
 * collection. Each installed key is passed to bbttu.evvaa.notyt, and each removed or cleared key
 * is passed to ccndr. Both places share one lock, the collection's internal list, so changes to
 * the single key and to the collection never overlap. Adding a key that notyt rejects throws,
 * while setting Key ignores notyt's result.
 */
namespace Rebex
{
  public static class Licensing
  {
    private static string key;

    /// <summary>
    /// Gets or sets license key for Rebex Components.
    /// </summary>
    public static string Key
    {
      get
      {
        // Locks the same list that KeyCollection locks, so reads of the key are ordered with every
        // collection change.
        lock ( keys.SyncRoot )
          return key;
      }
      set
      {
        lock ( keys.SyncRoot )
        {
          // An ordinal-equal value, including null after null, returns early, so assigning the
          // same key again calls neither notyt nor ccndr.
          if ( string.Equals( key, value, System.StringComparison.Ordinal ) )
            return;
          // The raw value is stored as given; only the copy passed on is trimmed, e.g. "ABC==" is
          // passed as "ABC".
          key = value;
          if ( null != value )
          {
            value = value.Trim( new char[] { '=' } ).Trim();
            // A value such as "==" or "= =" trims to empty and is then handled like null.
            if ( 0 == value.Length )
              value = null;
          }
          // Both branches pass string.Empty as the first argument, while collection entries pass
          // the key itself.
          if ( null != value )
            bbttu.evvaa.notyt( string.Empty, value );
          else
            bbttu.evvaa.ccndr( string.Empty );
        }
      }
    }


    /// <summary>
    /// Gets collection of installed license keys. You can <see cref="System.Collections.Generic.ICollection{T}.Add"/> to insert new keys.
    /// </summary>
    public static System.Collections.Generic.ICollection<string> Keys
    {
      // Returns the live shared collection, not a copy.
      get { return keys; }
    }

    private static readonly KeyCollection keys = new KeyCollection();

    private class KeyCollection :
      System.Collections.Generic.ICollection<string>,
      System.Collections.Generic.IEnumerable<string>,
      System.Collections.IEnumerable
    {
      private readonly System.Collections.Generic.List<string> items;

      public KeyCollection()
      {
        items = new System.Collections.Generic.List<string>();
      }

      /// <summary>
      /// Exposes the list itself so that Licensing.Key can lock on the same object.
      /// </summary>
      public object SyncRoot { get { return items; } }

      public int Count
      {
        get { lock ( items ) return items.Count; }
      }

      public bool IsReadOnly
      {
        get { return false; }
      }

      public void Add( string item )
      {
        lock ( items )
        {
          // The key is passed as both arguments; a non-null result aborts with its message before
          // storing, so rejected keys never enter the list. Duplicates are checked again and
          // stored again.
          var error = bbttu.evvaa.notyt( item, item );
          if ( null != error )
            throw new System.InvalidOperationException( error.Message );
          items.Add( item );
        }
      }

      public void Clear()
      {
        lock ( items )
        {
          // Each stored key is passed to ccndr before the list is emptied.
          foreach ( var item in items )
            bbttu.evvaa.ccndr( item );
          items.Clear();
        }
      }

      public bool Contains( string item )
      {
        lock ( items )
          return items.Contains( item );
      }

      public void CopyTo( string[] array, int arrayIndex )
      {
        lock ( items )
          items.CopyTo( array, arrayIndex );
      }

      public System.Collections.Generic.IEnumerator<string> GetEnumerator()
      {
        // Enumerates a snapshot copy, so callers iterate outside the lock and later changes do not
        // disturb the enumeration.
        lock ( items )
          return new System.Collections.Generic.List<string>( items ).GetEnumerator();
      }
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

      public bool Remove( string item )
      {
        lock ( items )
        {
          // ccndr runs even for a key that is not in the list; the return value reports only
          // whether the list held it.
          bbttu.evvaa.ccndr( item );
          return items.Remove( item );
        }
      }
    }
  }
}
