/*
 * Turns a parsed Operand into the parameter expressions an assembler instruction takes, as (page,
 * value) pairs: a literal gets the unused-page marker and its number, a register gets its page and
 * name, and an Xi register gets one pair per half, found by appending "l" and "h" to its name.
 * ToCodegenParameters puts the low half first, throws for other operand types and can pad to a
 * count; ToParameters builds expressions through AsExpression, puts the high half first unless
 * asked otherwise, and throws when nothing was added. Both need an IRegisterService from the
 * provider.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal static class OperandHelper
    {
        /// <summary>
        /// A targetParameterCount of -1, the default, returns exactly the entries the operand
        /// produced; any other value pads with unused page and RAM markers.
        /// </summary>
        public static IEnumerable<INyasmExpression> ToCodegenParameters(
            this Operand op,
            IServiceProvider provider, int targetParameterCount= -1)
        {
            var registerService = provider.GetService<IRegisterService>();
            var nyasmParams = new List<INyasmExpression>();
            switch (op.Type)
            {
                case SymbolType.Number:
                    nyasmParams.Add(FirmwareApi.RamPageNoUsed);
                    nyasmParams.Add(new NyasmNumberExpression(op.NumberValue, 16, 4));
                    
                    break;
                case SymbolType.Register:
                    {
                        var register = registerService.GetRegisterByName(op.RegisterValue);
                        nyasmParams.Add(new NyasmNumberExpression(register.Page, 16, 4));
                        nyasmParams.Add(new NyasmIdentifierExpression(op.RegisterValue));
                    }
                    break;
                case SymbolType.XiRegister:
                    {
                        // An Xi operand named e.g. "a" is looked up as two registers, "al" and
                        // "ah", each with its own page.
                        var reg_h = registerService.GetRegisterByName(op.RegisterValue + "h");
                        var reg_l = registerService.GetRegisterByName(op.RegisterValue + "l");

                        // The low half always goes first here, whatever the caller wants.
                        nyasmParams.Add(new NyasmNumberExpression(reg_l.Page, 16, 4));
                        nyasmParams.Add(new NyasmIdentifierExpression(op.RegisterValue + "l"));
                        nyasmParams.Add(new NyasmNumberExpression(reg_h.Page, 16, 4));
                        nyasmParams.Add(new NyasmIdentifierExpression(op.RegisterValue + "h"));
                    }
                    break;

                default:
                    throw new NotSupportedException("not supported operand type" + op.Type.ToString());

            }
            if (targetParameterCount != -1)
            {
                // Padding goes in pairs, so an odd target ends one above it: a Register's 2
                // entries with target 5 grow to 4, then 6.
                while (nyasmParams.Count < targetParameterCount)
                {
                    nyasmParams.Add(FirmwareApi.RamPageNoUsed);
                    nyasmParams.Add(FirmwareApi.RamNoUsed);
                }
            }
            return nyasmParams;
        }
        public static IEnumerable<INyasmExpression> ToParameters(
            this Operand op, 
            IServiceProvider provider,
            bool XiLowToHigh = false)
        {
            var registerService = provider.GetService<IRegisterService>();
            var nyasmParams = new List<INyasmExpression>();
            switch (op.Type)
            {
                case SymbolType.Number:
                    nyasmParams.Add(FirmwareApi.RamPageNoUsed);
                    nyasmParams.Add(op.NumberValue.AsExpression());
                    break;
                case SymbolType.Register:
                    {
                        var register = registerService.GetRegisterByName(op.RegisterValue);
                        nyasmParams.Add(register.Page.AsExpression());
                        nyasmParams.Add(op.RegisterValue.AsExpression());
                    }
                    break;
                case SymbolType.XiRegister:
                    {
                        var reg_h = registerService.GetRegisterByName(op.RegisterValue + "h");
                        var reg_l = registerService.GetRegisterByName(op.RegisterValue + "l");
                        // With XiLowToHigh the order matches ToCodegenParameters; the default puts
                        // the "h" pair before the "l" pair.
                        if (XiLowToHigh)
                        {
                            nyasmParams.Add(reg_l.Page.AsExpression());
                            nyasmParams.Add((op.RegisterValue + "l").AsExpression());
                            nyasmParams.Add(reg_h.Page.AsExpression());
                            nyasmParams.Add((op.RegisterValue + "h").AsExpression());
                        }
                        else
                        {
                            nyasmParams.Add(reg_h.Page.AsExpression());
                            nyasmParams.Add((op.RegisterValue + "h").AsExpression());
                            nyasmParams.Add(reg_l.Page.AsExpression());
                            nyasmParams.Add((op.RegisterValue + "l").AsExpression());
                        }
                        
                    }
                    break;
            }
            // Operand types without a case leave the list empty, which is the only way to reach
            // the throw.
            if (nyasmParams.Any())
            {
                return nyasmParams;
            }
            throw new ArgumentException("unknown operand type");
        }
    }
}
