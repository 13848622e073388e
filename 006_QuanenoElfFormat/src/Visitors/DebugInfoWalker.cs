/*
 * Default depth-first walk over decoded DWARF debug info for the visitor pattern. The section
 * visits each compilation unit, each unit visits its top-level dies, and each die visits its
 * children. Every step goes through Accept, so a subclass's overrides are reached at every level.
 * Subclasses override the Visit methods they need and call the base to keep descending.
 */
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.DwarfFormat.Dies;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.ElfFormat.Visitors {
    public abstract class DebugInfoWalker : IDebugInfoVisitor {
        #region Methods

        public virtual object VisitCompilationUnit(CompilationUnit unit) {
            for (int i = 0; i < unit.Count; i++) {
                unit[i].Accept(this);
            }
            return null;
        }

        /// <summary>
        /// Returns the last child's result, or null for a die with no children.
        /// </summary>
        public virtual object VisitDie(Die die) {
            if (die.HasChild) {
                object retVal = null;
                foreach (var child in die.Child) {
                    retVal = child.Accept(this);
                }
                return retVal;
            }
            return null;
        }

        public virtual object VisitSection(DebugInfo section) {
            foreach (var unit in section.CompilationUnits) {
                unit.Accept(this);
            }
            return null;
        }

        /// <summary>
        /// Returns false with 0 both when the attribute is missing and when it is not a
        /// DataDieAttr, so callers cannot tell those cases apart.
        /// </summary>
        protected static bool TryGetIntDieAttr(Die die, DwarfAttrName name, out int value) {
            if (!die.TryGetValue(name, out IDieAttr attr)) {
                value = 0;
                return false;
            }

            if (attr is DataDieAttr numAttr) {
                value = numAttr.Data;
                return true;
            }
            value = 0;
            return false;
        }

        /// <summary>
        /// Returns false with null when the attribute is missing or is not a StringDieAttr.
        /// </summary>
        protected static bool TryGetStrDieAttr(Die die, DwarfAttrName name, out string value) {
            if (!die.TryGetValue(name, out IDieAttr attr)) {
                value = null;
                return false;
            }

            if (attr is StringDieAttr strAttr) {
                value = strAttr.Value;
                return true;
            }
            value = null;
            return false;
        }

        #endregion Methods
    }
}
