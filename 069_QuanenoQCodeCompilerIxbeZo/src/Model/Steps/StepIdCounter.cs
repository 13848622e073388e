using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Gives ids counting up from 1, one counter for each key type, so the labels one kind of
    /// step makes never collide with each other.
    /// </summary>
    static class StepIdCounter
    {
        static readonly Dictionary<Type, int> currentIds = new Dictionary<Type, int>();

        internal static int GetNextId(Type key)
        {
            lock (currentIds)
            {
                int id;
                currentIds.TryGetValue(key, out id);
                currentIds[key] = ++id;
                return id;
            }
        }
    }
}
