using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// The sentences of a project, in table order.
    /// </summary>
    public class ActionCollection : List<SubActionCollection>
    {
    }

    /// <summary>
    /// One sentence: its steps in play order, and whether it starts again after the last one.
    /// </summary>
    public class SubActionCollection : List<Action>
    {
        public bool Loop { get; set; }
    }

    /// <summary>
    /// The action modes a project uses; each mode takes its kernel routine into the build.
    /// </summary>
    public class ActionModeCollection : List<ActionMode>
    {
    }
}
