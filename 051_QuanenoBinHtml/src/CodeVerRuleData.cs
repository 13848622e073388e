/*
 * Holds coder rule values as public fields. Vdd has no initialiser, while the output voltage and
 * halt-mode current start at None.
 */
using Quaneno.Bin.Core.Options;


namespace Quaneno.Bin.Html
{
    /// <summary>
    /// Coder運算規則
    /// </summary>
    public sealed class CodeVerRuleData
    {
        public VoltageType Vdd;

        public VoltageType VOut = VoltageType.None;

        public CurrentType HaltModeCurrent = CurrentType.None;

        public IRSelectedCode? NY9US_IR_SelectedCode;
    }
}
