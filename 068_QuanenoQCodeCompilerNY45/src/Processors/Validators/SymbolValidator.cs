/*
 * Checks each symbol the program declares. Its name must not be reserved, must not match a program
 * register name, and the symbol must not carry the Check_IS_REGISTER mark. Memory and
 * user-register symbols must also point at a known symbol or a built-in register. User-register
 * symbols are additionally passed to IOperandService as a temporary operand.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    internal class SymbolValidator : INy45Validator
    {
		public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
            foreach (var sym in prog.Symbols)
            {
                ValidateSymbol(ec, prog, sym.Value);
            }
		}

        public void ValidateSymbol(IErrorCollect ec, QCodeProgramOld prog, QCodeSymbol sym)
        {
            // The three name checks are independent, so a symbol that fails several of them gets
            // E0210 once for each.
            if (QCodeReservedNames.Exists(sym.Name))
            {
                ec.Add(sym.Location, QCodeErrorId.E0210, sym.Name);
            }
            // Register names are compared ordinally and ignoring case, so "r0" clashes with a
            // register named "R0".
            if (prog.Registers.Any(reg => string.Compare(reg.Name, sym.Name, StringComparison.OrdinalIgnoreCase) == 0))
            {
                ec.Add(sym.Location, QCodeErrorId.E0210, sym.Name);
            }
            if (sym.Check_IS_REGISTER)
            {
                ec.Add(sym.Location, QCodeErrorId.E0210, sym.Name);
            }
            switch (sym.Type)
            {
                // Memory symbols get the register check; only the user register types are also
                // validated as operands, since createTempOperand handles only those.
                case SymbolType.SYM_SPECIAL_RMEM:
                case SymbolType.SYM_SPECIAL_WMEM:
                case SymbolType.SYM_USER_REG_G:
                case SymbolType.SYM_USER_REG_L:
                    checkSymRegister(ec, prog.Context.ServiceProvider, sym);
                    break;
            }
        }

        void checkSymRegister(IErrorCollect ec, IServiceProvider provider, QCodeSymbol sym)
        {
            var symService = provider.GetService<ISymbolService>();
            // E0502 is added only when the register value is neither a symbol name nor a built-in
            // register name.
            if (!symService.Contains(sym.RegisterValue) && !BuiltinRegisterNameChecker.CheckIsRegister(sym.RegisterValue))
            {
                ec.Add(sym.Location, QCodeErrorId.E0502, sym.RegisterValue);
            }

            if (sym.Type == SymbolType.SYM_USER_REG_G || sym.Type == SymbolType.SYM_USER_REG_L)
            {
                var opService = provider.GetService<IOperandService>();
                // The operand takes the symbol's type and location, so problems found by
                // validateOperand point at the symbol's declaration.
                var operand = createTempOperand(sym);
                opService.validateOperand(ec, operand);
            }
        }

        Operand createTempOperand(QCodeSymbol sym)
        {
            switch (sym.Type)
            {
                default:
                    // This is reached only for types other than the two user register types.
                    // checkSymRegister tests for those types before calling here.
                    throw new ArgumentException("not register type symbol");
                case SymbolType.SYM_USER_REG_G:
                case SymbolType.SYM_USER_REG_L:
                    return new Operand(sym.RegisterValue) { Type = sym.Type, Location = sym.Location };
            }
        }
    }
}
