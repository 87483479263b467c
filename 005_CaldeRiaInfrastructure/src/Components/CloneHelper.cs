/*
 * Static helpers that make one list mirror another, either by ID-matched copying of configurable
 * entities, by cloning each element, or by copying values.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure.Collection;

namespace CaldeRia.Infrastructure.Components
{
  public class CloneHelper
  {
    public CloneHelper()
    {
    }

    /// <summary>
    /// Copy entities from other list
    /// </summary>
    public static void CopyFromCloneList<T>(List<T> fromList, List<T> toList) where T : IConfigurable<T>
    {
      if (fromList == null)
        return;

      fromList.ForEach(a =>
      {
        T thisObject = a;

        if (thisObject != null)
        {
          // Matching is by ID; if toList holds duplicate IDs, only the first match is updated.
          IConfigurable<T> robject = toList.Find(b => b.ID == thisObject.ID);

          if (robject == null)
          {
            // New entries need a public parameterless constructor for Activator.CreateInstance.
            var newObject = Activator.CreateInstance<T>();
            newObject.CopyFromClone(thisObject);
            toList.Add(newObject);
          }
          else
            robject.CopyFromClone(thisObject);
        }
      });

      // Removal runs after the copy loop, dropping target entries whose ID no longer appears in
      // fromList.
      toList.RemoveAll(a => fromList.Find(b => b.ID == a.ID) == null);
    }

    /// <summary>
    /// Copy basic setting from other list
    /// </summary>
    public static void CopyFromBasicList<T>(List<T> fromList, List<T> toList) where T : class, ICloneable
    {
      // The same-list check matters because Clear would otherwise empty the source before anything
      // is copied.
      if (fromList == null || toList == null || fromList == toList)
        return;

      toList.Clear();
      fromList.ForEach(a => toList.Add(a.Clone() as T));
    }

    public static void CopyFromPrimitiveList<T>(List<T> fromList, List<T> toList) where T : struct
    {
      if (fromList == null || toList == null || fromList == toList)
        return;

      toList.Clear();
      fromList.ForEach(a => toList.Add(a));
    }
  }
}
