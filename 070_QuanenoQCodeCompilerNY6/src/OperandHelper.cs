/*
 * Expands a single operand or an operand list into the flat argument list that firmware calls
 * expect, where each value takes a page slot followed by a value slot. A number becomes an
 * unused-page marker plus the number, a register becomes its page plus its name, and an Xi operand
 * becomes two such pairs built from its registers with the "h" and "l" suffixes. Page numbers come
 * from the register service taken from the provider. ToCodegenParameters builds fresh expressions
 * and pads with unused pairs, while ToParameters uses the cached AsExpression helpers and lets the
 * caller choose the Xi order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6
{
    static class OperandHelper
    {
        /// <summary>
        ///  used for FirmAPIs' parameter list
        /// </summary>
        public static IEnumerable<INyasmExpression> ToCodegenParameters(this Operand op, IServiceProvider provider, int targetParameterCount = -1)
        {
            // Before any padding, the result holds two entries for a number or register and four
            // for Xi.
            IRegisterService registers = provider.GetService<IRegisterService>();

            List<INyasmExpression> result = new List<INyasmExpression>();
            switch (op.Type)
            {
                case SymbolType.Number:
                    result.Add(FirmwareApi.RamPageNoUsed);
                    result.Add(new NyasmNumberExpression(op.NumberValue, 16, 4));
                    break;

                case SymbolType.Register:
                    Register reg = registers.GetRegisterByName(op.RegisterValue);
                    result.Add(new NyasmNumberExpression(reg.Page, 16, 4));
                    result.Add(new NyasmIdentifierExpression(op.RegisterValue));
                    break;

                case SymbolType.Xi:
                    Register regH = registers.GetRegisterByName(op.RegisterValue + "h");
                    Register regL = registers.GetRegisterByName(op.RegisterValue + "l");

                    // Xi is emitted with the low half first here, the same order ToParameters uses
                    // when XiLowToHigh is true.
                    result.Add(new NyasmNumberExpression(regL.Page, 16, 4));
                    result.Add(new NyasmIdentifierExpression(op.RegisterValue + "l"));
                    result.Add(new NyasmNumberExpression(regH.Page, 16, 4));
                    result.Add(new NyasmIdentifierExpression(op.RegisterValue + "h"));
                    break;

                default:
                    throw new NotSupportedException("not supported operand type" + op.Type.ToString());
            }

            // With a target, unused page/value pairs are appended until the count reaches it; a
            // number operand (2 entries) with a target of 6 gets two pairs and ends at 6.
            if(targetParameterCount != -1)
            {
                while(result.Count < targetParameterCount)
                {
                    result.Add(FirmwareApi.RamPageNoUsed);
                    result.Add(FirmwareApi.RamNoUsed);
                }
            }

            return result;
        }

        public static IEnumerable<INyasmExpression> ToCodegenParameters(this IEnumerable<Operand> operands, IServiceProvider provider, int parameterCount)
        { 
            List<INyasmExpression> result = new List<INyasmExpression>();
            foreach(var op in operands)
            {
                result.AddRange(op.ToCodegenParameters(provider));
            }

            // Here parameterCount counts pairs, so the list is padded to twice its value; one
            // register operand with parameterCount 3 gives 2 entries plus two pairs, 6 in all.
            // Operands that already exceed this are not trimmed.
            while (result.Count < parameterCount*2)
			{
                result.Add(FirmwareApi.RamPageNoUsed);
                result.Add(FirmwareApi.RamNoUsed);
	        }

            return result;
        }

        public static IEnumerable<INyasmExpression> ToParameters(this Operand op, IServiceProvider provider, bool XiLowToHigh = false)
        {
            IRegisterService registers = provider.GetService<IRegisterService>();

            List<INyasmExpression> result = new List<INyasmExpression>();
            switch (op.Type)
            {
                case SymbolType.Number:
                    result.Add(FirmwareApi.RamPageNoUsed);
                    result.Add(op.NumberValue.AsExpression());
                    break;

                case SymbolType.Register:
                    Register reg = registers.GetRegisterByName(op.RegisterValue);
                    result.Add(reg.Page.AsExpression());
                    result.Add(op.RegisterValue.AsExpression());
                    break;

                case SymbolType.Xi:
                    Register regH = registers.GetRegisterByName(op.RegisterValue + "h");
                    Register regL = registers.GetRegisterByName(op.RegisterValue + "l");

                    // By default the high register pair comes first; passing true puts the low
                    // pair first.
                    if (XiLowToHigh)
                    {
                        result.Add(regL.Page.AsExpression());
                        result.Add((op.RegisterValue + "l").AsExpression());
                        result.Add(regH.Page.AsExpression());
                        result.Add((op.RegisterValue + "h").AsExpression());
                    }
                    else
                    {
                        result.Add(regH.Page.AsExpression());
                        result.Add((op.RegisterValue + "h").AsExpression());
                        result.Add(regL.Page.AsExpression());
                        result.Add((op.RegisterValue + "l").AsExpression());
                    }
                    break;
            }

            // An operand type outside the three cases leaves the list empty and ends here, since
            // the switch has no default.
            if (!result.Any()) throw new ArgumentException("unknown operand type");

            return result;
        }
    }
}
