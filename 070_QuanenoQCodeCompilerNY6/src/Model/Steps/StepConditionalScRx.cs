/*
 * Models a conditional step that compares a received serial value with a number and jumps to the
 * true path when the comparison holds. collectInformation resolves the operand. validate requires
 * the SerialControlMode option and a numeric operand. codegen picks one of four jump macros from
 * the option value and OpType, then appends the false-path code. The same option therefore steers
 * both validation and the emitted code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepConditionalScRx : StepConditionalBase
    {
        /// <summary>
        /// Only Equal and NotEqual produce a jump in codegen; any other value leaves just the
        /// false-path code.
        /// </summary>
        public ConditionalOpType OpType
        {
            get;
            set;
        }

	    private Operand op;

	    public Operand Op
	    {
		    get { return op; }
		    set { op = value; }
	    }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var ops = provider.GetService<IOperandService>();
            // The null check lets a step without an operand pass collection; the lookup runs only
            // when an operand was parsed.
            if (op != null)
            {
                ops.FindOperand(op);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            var os = provider.GetService<IOptionService>();

            // The error is reported but does not stop validation: the operand check below still
            // runs, so one step can add two errors.
            if (!os.IsOptionSet(OptionId.SerialControlMode))
            {
                ec.Add(Location, QCodeErrorId.FunctionRelatedOptionNotSet, OptionId.SerialControlMode.QcText());
            } 

            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.Number),
                op)
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            var l = new NyasmCodeCollection();

            // The option's value chooses the macro family: Full gives the ScRx macros and
            // RxtxTx2mod the Rx ones. Any other value emits no jump, only the false path.
            if (SerialControlMode.Full.Equals(os.GetValue(OptionId.SerialControlMode)))
            {
                if (OpType == ConditionalOpType.Equal)
                {
                    // The arguments are FBG, the compared number and the label of the true path,
                    // in that order.
                    l.AddCode(
                    new NyasmCommand(
                        "M_QCI_JmpScRxEquDat",
                        new NyasmExpressionCollection()
                            .Add(FBG, CodegenHelper.AsExpression(op.NumberValue))
                            .Add(TruePathLabel(provider, TruePath.Text))));
                }
                else if (OpType == ConditionalOpType.NotEqual)
                {
                    l.AddCode(
                    new NyasmCommand(
                        "M_QCI_JmpScRxNeqDat",
                        new NyasmExpressionCollection()
                            .Add(FBG, CodegenHelper.AsExpression(op.NumberValue))
                            .Add(TruePathLabel(provider, TruePath.Text))));
                }
            }
            else if (SerialControlMode.RxtxTx2mod.Equals(os.GetValue(OptionId.SerialControlMode)))
            {
                if (OpType == ConditionalOpType.Equal)
                {
                    l.AddCode(
                    new NyasmCommand(
                        "M_QCI_JmpRxEquDat",
                        new NyasmExpressionCollection()
                            .Add(FBG, CodegenHelper.AsExpression(op.NumberValue))
                            .Add(TruePathLabel(provider, TruePath.Text))));
                }
                else if (OpType == ConditionalOpType.NotEqual)
                {
                    l.AddCode(
                    new NyasmCommand(
                        "M_QCI_JmpRxNeqDat",
                        new NyasmExpressionCollection()
                            .Add(FBG, CodegenHelper.AsExpression(op.NumberValue))
                            .Add(TruePathLabel(provider, TruePath.Text))));
                }
            }

            // This call follows any jump, so the false-path code is what comes next when no jump
            // is taken.
            codegenFalsePath(l, provider);

            return l;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Returns a new array of eight path types on each read; Sentence is included here,
                // unlike in the PWM steps.
                return new[] { 
                    PathType.Agent, 
                    PathType.Person, 
                    PathType.AgentOrPerson, 
                    PathType.AudioRecording,
                    PathType.REMarker,
                    PathType.NormalPath,
                    PathType.Step,
                    PathType.Sentence,
                };
            }
        }
    }
}
