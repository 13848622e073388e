/*
 * Defines a variant of the base option table that differs from it only in the instruction clock
 * output entry.
 */
using Quaneno.BelnoRen.Core.Feeling;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
  class FM8PE513CM_ConfigCollection : FM8PE513_ConfigCollection
  {
    internal FM8PE513CM_ConfigCollection()
    {
      // Runs after the base constructor, so the indexer replaces the base entry built with 0, 11
      // rather than adding a second one.
      this[ConfigTypes.Internal_InstructionClockOutput] = new Option<OscoutTypes>(
        1, 9, 1, OscoutTypes.OSCO,
        new Dictionary<byte, OscoutTypes>() {
          { 0, OscoutTypes.OSCO },
          { 1, OscoutTypes.IOB4 },
        }
      );
    }
  }
}
