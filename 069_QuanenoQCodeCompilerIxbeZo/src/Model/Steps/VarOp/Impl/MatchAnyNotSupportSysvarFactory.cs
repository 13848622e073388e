/*
 * Catches assignments that use a system variable outside a fixed list of names. CreateInstance
 * also does the matching: it returns a ReportErrorOnLocation for the first such operand, checking
 * the left side before the right, or null if there is none. Supports only tests that result. This
 * instance itself emits no code and reports nothing.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// When an assignment uses a system variable that is not supported by IxbeZo.
    /// This can report an error.
    /// </summary>
    class MatchAnyNotSupportSysvarFactory : IOperandCommand, INY4plusOperandCommand
    {
        readonly Regex supportedSysvarRe;

        public MatchAnyNotSupportSysvarFactory()
        {
            // The pattern is anchored and case-sensitive. For example, m_ch5_vol, v_ch12_vol, vol,
            // mixctrl, random, randoml, randomh and exp3_p1 pass, while VOL and m_ch123_vol fail;
            // the dot in p.m matches any one character.
            this.supportedSysvarRe = new Regex("^(m_ch\\d\\d?_vol|v_ch\\d\\d?_vol|p.m|vol|mixctrl|random[lh]?|exp\\d+_p\\d+)$");
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            return null;
        }

        public void CollectInformation(IServiceProvider provider) { }


        public IOperandCommand CreateInstance(IExpression target)
        {
            if (target is AssignExpression)
            {
                var assign = target as AssignExpression;
                if (assign.Lhs is SingleVariableExpression)
                {
                    var sve = (assign.Lhs as SingleVariableExpression);
                    if (sve.Op.Type == SymbolType.SystemVariable && !SysvarSupportByIxbeZo(sve.Op.RegisterValue))
                    {
                        // Returning here skips the check on the Rhs once the Lhs fails, so only
                        // one error comes from each assignment.
                        return new ReportErrorOnLocation(sve.Op.Location);
                    }
                }

                if (assign.Rhs is SingleVariableExpression)
                {
                    var sve = (assign.Rhs as SingleVariableExpression);
                    if (sve.Op.Type == SymbolType.SystemVariable && !SysvarSupportByIxbeZo(sve.Op.RegisterValue))
                    {
                        return new ReportErrorOnLocation(sve.Op.Location);
                    }
                }
            }

            return null;
        }

        public bool Supports(IExpression target)
        {
            return CreateInstance(target) != null;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }

        bool SysvarSupportByIxbeZo(string name)
        {
            return supportedSysvarRe.IsMatch(name);
        }
    }
}
