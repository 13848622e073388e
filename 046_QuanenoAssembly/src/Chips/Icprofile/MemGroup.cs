/*
 * A named register map that holds Sfr entries in load order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Chips.Icprofile
{
  internal class MemGroup
  {
    public MemGroup()
    {
      Sfr = new List<Sfr>();
    }

    public string Name { get; set; }

    public List<Sfr> Sfr { get; set; }

    /// <summary>
    /// Equality ignores Name and compares the Sfr lists element by element in order, so the same
    /// registers in a different order are unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
      MemGroup that;
      if (obj is MemGroup)
      {
        that = obj as MemGroup;
      }
      else
        return false;
      
      if (Sfr.Count != that.Sfr.Count)
        return false;
      for (int i = 0; i < Sfr.Count; i++)
      {
        if (!Sfr[i].Equals(that.Sfr[i]))
          return false;
      }
      return true;
    }

    public void Add(Sfr sfr)
    {
      Sfr.Add(sfr);
    }
  }
}
