/*
 * Checks every symbol declared in the program for name clashes and, for register-type symbols, for
 * a valid register value. Each of the three clash checks is independent and reports CX1222 with
 * the symbol name, so one symbol can collect up to three CX1222 errors. Register symbols are then
 * checked further through the symbol and operand services.
 */
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class SymbolValidator : INY9TValidator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var item in prog.Symbols)
            {
                ValidateSymbol(ec, prog, item.Value);
            }
        }

        public void ValidateSymbol(IErrorCollect ec, QCodeProgram prog, NY9TQCodeSymbol symbol)
        {
            if (QCodeReservedNames.Exists(symbol.Name))
            {
                ec.Add(symbol.Location, QCodeErrorId.CX1222, symbol.Name);
            }
            // Register names are compared case-insensitively, and the loop stops at the first
            // match, so this check adds at most one error.
            foreach (var item in prog.Registers)
            {
                if (string.Compare(item.Name, symbol.Name, true) == 0)
                {
                    ec.Add(symbol.Location, QCodeErrorId.CX1222, symbol.Name);
                    break;
                }
            }

            // 760J-B2/740/760Bのレジスタ定義の場合
            if (BuiltinRegisterNameChecker.CheckIsRegister(symbol.Name))
            {
                ec.Add(symbol.Location, QCodeErrorId.CX1222, symbol.Name);
            }

            switch (symbol.Type)
            {
                case NY9TSymbolType.REGISTER:
                case NY9TSymbolType.REGISTER8:
                    checkSymRegister(ec, prog.Context.ServiceProvider, symbol);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The register value must be either another declared symbol or a built-in register name,
        /// otherwise CX5002 names the missing value. Operand validation still runs even after
        /// CX5002.
        /// </summary>
        void checkSymRegister(IErrorCollect ec, IServiceProvider provider, NY9TQCodeSymbol sym)
        {
            if (!provider.GetService<ISymbolService>().Exists(sym.RegisterValue) &&
                !BuiltinRegisterNameChecker.CheckIsRegister(sym.RegisterValue))
            {
                ec.Add(sym.Location, QCodeErrorId.CX5002, sym.RegisterValue);
            }

            /// CX5002:レジスタ値が定義されていません。
            IOperandService ser = provider.GetService<IOperandService>();

            var temp = createTempOperand(sym);
            ser.validateOperand(ec, temp);
        }
        /// <summary>
        /// Only called for REGISTER and REGISTER8 symbols, so the exception is reached only if a
        /// new caller passes another symbol type. The temporary operand keeps the symbol's type and
        /// location, so operand errors point at the symbol declaration.
        /// </summary>
        NY9TOperand createTempOperand(NY9TQCodeSymbol sym)
        {
            switch (sym.Type)
            {
                case NY9TSymbolType.REGISTER:
                case NY9TSymbolType.REGISTER8:
                    return new NY9TOperand(sym.RegisterValue) { NY9TType = sym.Type, Location = sym.Location };
                default:
                    throw new ArgumentException("not register type symbol");
            }
        }
    }
}
