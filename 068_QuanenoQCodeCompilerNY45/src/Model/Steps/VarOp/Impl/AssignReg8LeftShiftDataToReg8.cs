/*
 * Generates an Xi_Xj_LShift_Data command for one 8-bit target, an 8-bit register source and a
 * number. The base class supplies TargetOp, SourceOp1 and SourceOp2. This class states the
 * required operand types and builds the command from the high and low halves of both registers,
 * followed by the number.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignReg8LeftShiftDataToReg8 : AbstractBinaryOperandAssignCommand
    {

        public override SymbolType RequiredTargetType { get; } = SymbolType.Integer8;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Integer8;


        /// <summary>
        /// Has no initializer, so it holds the default value of SymbolType.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService ir  = provider.GetService<IRegisterService>();
            IOptionService ir1   = provider.GetService<IOptionService>();

            // The lookups use a lowercase h or l suffix and serve only to get each half's page.
            Register rrc1 = ir.GetRegisterByName(TargetOp.RegisterValue + "h");
            Register rrc2 = ir.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register rrv1 = ir.GetRegisterByName(SourceOp1.RegisterValue + "h");
            Register rrv2 = ir.GetRegisterByName(SourceOp1.RegisterValue + "l");


            // Four page/name pairs, target then source with the high half first and names written
            // with an uppercase H or L, followed by SourceOp2's number as the last argument.
            return new NyasmCommand("Xi_Xj_LShift_Data",
                                    new INyasmExpression[] {CodegenHelper.AsPageExpression(rrc1.Page),
                                                            CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                                                            CodegenHelper.AsPageExpression(rrc2.Page),
                                                            CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                                                            CodegenHelper.AsPageExpression(rrv1.Page),
                                                            CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                                                            CodegenHelper.AsPageExpression(rrv2.Page),
                                                            CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),
                                                            CodegenHelper.AsExpression(SourceOp2.NumberValue)
                                                           }
            );


        }
    }
}
