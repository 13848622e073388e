/*
 * Replaces selected identifiers in output-state statements with a level that depends on the pin.
 * For each value, IOutputStateRemoveSetting decides whether to replace it, based on its position
 * and text. IPinBusyLowSetting then chooses between "0" and "1" for that position. Two settings
 * are defined here: one for the identifier Q and one for identifiers containing A and digits.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Quaneno.QCode.Syntax.Transform.details;
using System;

namespace Quaneno.QCode.Syntax.Transform.details {
    class OutputStateTransform : SyntaxTransformRule {

        IOutputStateRemoveSetting setting;
        IPinBusyLowSetting pinBusyLow;

        public OutputStateTransform(IOutputStateRemoveSetting setting, IPinBusyLowSetting pinBusyLow)
            : base() {
            this.setting = setting;
            this.pinBusyLow = pinBusyLow;
        }

        public override void EnterOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context) {
            foreach (var stmt in context.output_state_stmt())
                ModifyState(stmt);
        }

        void ModifyState(QCodeParser.Output_state_stmtContext context) {
            var values = context.output_state_value();
            // The position counts every value in the statement, numeric ones included, so i
            // matches the pin order, not the count of identifiers.
            int i = 0;
            foreach(var value in values) {
                if(value.ID() != null && setting.NeedRemove(i, value.ID().GetText())) {
                    // Pins reported as busy-low get "0", and all others get "1".
                    var replacement = pinBusyLow.IsPinBusyLow(i) ? "0" : "1";
                    Rewriter.Replace(value.ID().Symbol, replacement);
                }
                i++;
            }
        }
        
    }

    /// <summary>
    /// Selects only values equal to Q, ignoring case; the pin index does not matter.
    /// </summary>
    class OutputStateRemoveQioSetting : IOutputStateRemoveSetting {
        public bool NeedRemove(int pinIndex, string value) {
            return value.Equals("Q", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Selects values that the pattern matches; the pin index is ignored here too.
    /// </summary>
    class OutputStateRemoveVioSetting : IOutputStateRemoveSetting {
        public bool NeedRemove(int pinIndex, string value) {
            return re.IsMatch(value);
        }

        /// <summary>
        /// The pattern is not anchored, so besides "A3" it also matches a value such as "XA12".
        /// </summary>
        System.Text.RegularExpressions.Regex re =
            new System.Text.RegularExpressions.Regex(@"A\d+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

    }
}
