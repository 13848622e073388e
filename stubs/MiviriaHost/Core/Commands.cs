// Stand-in for the IDE host (not in this project): the command base of the add-ins, the codons that
// name them in menus and tool bars, the add-in tree that holds the codons by path, and conditions.
using System;
using System.Collections.Generic;

namespace Miviria.Core
{
    /// <summary>
    /// A command of an add-in: the host sets the owner (the pad or view it was started from) and
    /// calls Run.
    /// </summary>
    public abstract class AbstractCommand
    {
        public virtual object Owner { get; set; }

        public abstract void Run();
    }

    /// <summary>
    /// A command started from a menu, a context menu or a tool bar button.
    /// </summary>
    public abstract class AbstractMenuCommand : AbstractCommand
    {
    }

    /// <summary>
    /// One entry of the add-in tree: a menu item or tool bar button (Name "MenuItem"), a sub menu
    /// builder (Name "Builder") or a separator (Name "Separator"), with the class it creates.
    /// </summary>
    public sealed class Codon
    {
        public Codon(string name, string id, string label, Type commandClass)
        {
            Name = name;
            Id = id;
            Label = label;
            Class = commandClass;
        }

        public string Name { get; private set; }

        public string Id { get; private set; }

        public string Label { get; private set; }

        public Type Class { get; private set; }
    }

    /// <summary>
    /// The codons of the host's menus and tool bars, by path (e.g.
    /// "/SharpDevelop/Pads/BreakPointsPad/ContextMenu"), in the order they were added.
    /// </summary>
    public static class AddInTree
    {
        private static readonly Dictionary<string, List<Codon>> Codons = new Dictionary<string, List<Codon>>();

        public static void AddCodon(string path, Codon codon)
        {
            List<Codon> list;
            if (!Codons.TryGetValue(path, out list))
            {
                list = new List<Codon>();
                Codons.Add(path, list);
            }
            list.Add(codon);
        }

        public static IList<Codon> GetCodons(string path)
        {
            List<Codon> list;
            return Codons.TryGetValue(path, out list) ? list.AsReadOnly() : (IList<Codon>)new Codon[0];
        }
    }

    /// <summary>
    /// A named condition of the add-in tree, evaluated by an IConditionEvaluator.
    /// </summary>
    public class Condition
    {
        public Condition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public interface IConditionEvaluator
    {
        bool IsValid(object caller, Condition condition);
    }
}
