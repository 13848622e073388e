/*
 * Checks every symbol from ISymbolService: its name must not be reserved or flagged as a register,
 * and register-type symbols must refer to a known symbol or a built-in register. REGN and REG
 * symbols are also wrapped in a temporary Operand and passed to IRegisterService.ValidateRegister,
 * so they go through the same register checks as operands.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class SymbolValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var symbolService = provider.GetService<ISymbolService>();
            foreach (var sym in symbolService.Items)
            {

                ValidateSymbol(ec, provider, sym);

            }
        }

        /// <summary>
        /// Public so that a single symbol can be checked alone. The two name checks report E_QC_210
        /// independently, so a reserved name that is also flagged as a register yields two
        /// identical errors.
        /// </summary>
        public void ValidateSymbol(IErrorCollect ec, IServiceProvider provider, QCodeSymbol sym)
        {
            var symbolService = provider.GetService<ISymbolService>();
            if (QCodeReservedNames.Exists(sym.Name))
            {
                ec.Add(sym.Location, QCodeErrorId.E_QC_210, sym.Name);
            }
            if (sym.Check_IS_REGISTER)
            {
                ec.Add(sym.Location, QCodeErrorId.E_QC_210, sym.Name);
            }

            switch (sym.Type)
            {
                // COND and REGS also reach checkSymRegister, but only REGN and REG are
                // validated there as register operands.
                case SymbolType.REGS:
                case SymbolType.REGN:
                case SymbolType.REG:
                case SymbolType.COND:
                    checkSymRegister(ec, provider, sym);
                    break;
            }
        }



        private void checkSymRegister(IErrorCollect ec, IServiceProvider provider, QCodeSymbol sym)
        {
            var symbolService = provider.GetService<ISymbolService>();
            // RegisterValue may name another symbol or a built-in register; failing both gives
            // E_QC_502 carrying the unresolved value, and the register checks below still run for
            // REGN and REG.
            if (!symbolService.Exists(sym.RegisterValue) && !BuiltinRegisterNameChecker.CheckIsRegister(sym.RegisterValue))
            {
                ec.Add(sym.Location, QCodeErrorId.E_QC_502, sym.RegisterValue);
            }
            var registerValidator = provider.GetService<IRegisterService>();

            if (sym.Type == SymbolType.REGN || sym.Type == SymbolType.REG)
            {
                var operand = createTempOperand(sym);
                registerValidator.ValidateRegister(provider, operand);
            }
        }

        /// <summary>
        /// Both register types build the same Operand from RegisterValue, copying type and location
        /// so that errors from ValidateRegister point at the symbol; any other type throws
        /// ArgumentException.
        /// </summary>
        private Operand createTempOperand(QCodeSymbol sym)
        {
            switch (sym.Type)
            {
                case SymbolType.REGN:
                    return new Operand(sym.RegisterValue)
                    {
                        Type = sym.Type,
                        Location = sym.Location,
                    };
                case SymbolType.REG:
                    return new Operand(sym.RegisterValue)
                    {
                        Type = sym.Type,
                        Location = sym.Location,
                    };
                default:
                    throw new ArgumentException("not register type symbol");
            }
        }
    }
}
