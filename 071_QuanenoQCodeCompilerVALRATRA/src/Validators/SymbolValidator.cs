/*
 * Checks every declared symbol for name clashes and checks the register reference of each indirect
 * symbol. A name is compared with reserved names, with the program's registers ignoring case, and
 * with the symbol's own register flag. Each clash adds its own conflict error, so one symbol can
 * get up to three. Indirect symbols then have their register value looked up and are validated as
 * a temporary operand through the operand service.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal class SymbolValidator : INy7Validator
    {
        #region INy7Validator Members

        public void Validate(IErrorCollect ec, Model.QCodeProgram prog)
        {
            foreach (var kv in prog.Symbols)
            {
                ValidateSymbol(ec, prog, kv.Value);
            }
        }
        public void ValidateSymbol(IErrorCollect ec, Model.QCodeProgram prog, QCodeSymbol sym)
        {
            if (QCodeReservedNames.Exists(sym.Name))
            {
                ec.Add(sym.Location, QCodeErrorId.RCC_SYMBOL_NAME_CONFLICT, sym.Name);
            }
            foreach (var reg in prog.Registers)
            {
                // Names that differ only in case clash. The break keeps this test to one error
                // however many registers match.
                if (string.Compare(reg.Name, sym.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    ec.Add(sym.Location, QCodeErrorId.RCC_SYMBOL_NAME_CONFLICT, sym.Name);
                    break;
                }
            }
            if (sym.Check_IS_REGISTER)
            {
                ec.Add(sym.Location, QCodeErrorId.RCC_SYMBOL_NAME_CONFLICT, sym.Name);
            }
            switch (sym.Type)
            {
                case SymbolType.SymbolLabelIndirect:
                case SymbolType.SymbolLabelIndirect2:
                case SymbolType.SymbolIndirect:
                case SymbolType.SymbolIndirect2:
                    checkSymRegister(ec, prog.Context.ServiceProvider, sym);
                    break;
            }
        }
        private void checkSymRegister(IErrorCollect ec, IServiceProvider provider, QCodeSymbol sym)
        {
            var symSvc = provider.GetService<ISymbolService>();
            // The register value must name a declared symbol or, failing that, a built-in
            // register. It is reported as undeclared only when both lookups fail.
            if (!symSvc.Exists(sym.RegisterValue))
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(sym.RegisterValue))
                {
                    ec.Add(sym.Location, QCodeErrorId.RCC_UNDECLARED_SYMBOL, sym.RegisterValue);
                }
            }
            // The operand check runs whether or not the lookup above reported an error.
            var opSvc = provider.GetService<IOperandService>();
            var temp = createTempOperand(sym);
            opSvc.validateOperand(ec, temp);
        }
        /// <summary>
        /// Handles the indirect symbol types, including the two "2" variants that ValidateSymbol
        /// routes to checkSymRegister; any other type ends in the ArgumentException.
        /// </summary>
        private Operand createTempOperand(QCodeSymbol sym)
        {
            switch (sym.Type)
            {
                case SymbolType.SymbolIndirect:
                case SymbolType.SymbolLabelIndirect:
                case SymbolType.SymbolIndirect2:
                case SymbolType.SymbolLabelIndirect2:
                    return new Operand(sym.RegisterValue)
                    {
                        Type = sym.Type,
                        Location = sym.Location
                    };
                default:
                    throw new ArgumentException("not register type symbol");
            }
        }
        #endregion
    }
}
