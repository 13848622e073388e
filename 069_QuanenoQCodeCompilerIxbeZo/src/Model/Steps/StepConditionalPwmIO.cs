/*
 * Compiles a conditional step that branches on the PWM play state of a pin and emits
 * M_QCI_JmpPwmPlay. collectInformation only registers the optional Pin with the include-expander
 * service and does not call the base pass. validate reports a missing PWMOUT configuration, checks
 * Pin's type and whether its expander is enabled, and then defers to the base checks. codegen
 * builds FBG, two pin values and the true-path parameters, then appends the false-path code. The
 * step is refused in end-of-play and interrupt paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepConditionalPwmIO : StepConditionalBase
    {
        //constructor
        public StepConditionalPwmIO()
            : base()
        {
        }

        // Property Section
        public Operand Pin
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // A null Pin skips the lookup; codegen then uses the fixed pair 0x0FFF and 0x00.
            if (this.Pin != null)
            {
                provider.GetService<IOperandIncludeExpanderService>().FindOperand(Pin);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect m_svcError = provider.GetService<IErrorCollect>();
            IProgramConfigService m_svcPgmConfig = provider.GetService<IProgramConfigService>();

            // The PWMOUT configuration must have been set by some step during the collect pass;
            // otherwise this step is reported as unused at its own location.
            if (!m_svcPgmConfig.IsAnySet(CompositeConfigId.PWMOUT))
            {
                m_svcError.Add(this.Location, QCodeErrorId.CommandNotUsed, "PWMOut");
            }

            if (this.Pin != null)
            {
                ParameterRules.Apply(
                        ParameterRules.OfType(SymbolType.Pin), Pin).PopulateTo(m_svcError);

                provider.GetService<IOperandIncludeExpanderService>().ValidateOperand(provider, Pin);

                // For an expander pin, the expander's software id is derived from the port, and a
                // disabled expander is reported at the pin's location.
                if (IoExpanderHelper.IsExpanderPin(Pin))
                {
                    IIoExpanderService m_svcIoExpander = provider.GetService<IIoExpanderService>();
                    Int32 id = IoExpanderHelper.GetExpanderSwId(Pin.PinValue.Port);
                    if (!m_svcIoExpander.IsEnabled(id))
                    {
                        m_svcError.Add(Pin.Location, QCodeErrorId.OptionNotEnabled, String.Format("IO Expander {0}", id));
                    }
                }
            }

            // The base validation runs last, after the pin checks.
            base.validate(provider);
        }

        /*
        callasm	M_QCI_JmpPwmPlay (FBG>>8)+(FBG&0x0F), (Pin+Expander), E_PLAY_01
        nopPWMplay		;	Nothing executed
        ;	Branch destinations
        PWMplay_destination		;	branch onto destination code
         */
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection program = new NyasmCodeCollection();

            List<INyasmExpression> parameters = new List<INyasmExpression>();

            parameters.Add(this.FBG);

            // Without a pin, the two pin arguments are the fixed values 0x0FFF and 0x00.
            if ((Pin == null))
            {
                // Nothing is since what's paused and what's note paused is undefined.
                parameters.Add(CodegenHelper.AsExpression(0x0FFF));
                parameters.Add(CodegenHelper.AsExpression(0x00));
            }
            else if (IoExpanderHelper.IsExpanderPin(Pin.PinValue))
            {
                Int32 groupIndex;
                Int32 groupTopIndex;
                Int32 groupId;

                // Only groupIndex from this lookup reaches the emitted arguments.
                provider.GetService<IIoExpanderService>().TryGetCodegenParam(Pin.PinValue.Port, out groupIndex, out groupId);

                groupTopIndex = IoExpanderHelper.GetHwPwmChannel(Pin.PinValue);

                // The expander pin is encoded as 16 plus its group index (group index 0 gives 16),
                // followed by the pin's hardware PWM channel.
                parameters.Add(CodegenHelper.AsExpression(16 + groupIndex));
                parameters.Add(CodegenHelper.AsExpression(groupTopIndex));
            }
            else
            {
                // A pin that is not on an expander is passed as its port and its foot number.
                parameters.Add(CodegenHelper.AsExpression(Pin.PinValue.Port));
                parameters.Add(CodegenHelper.AsExpression(Pin.PinValue.Feet));
            }


            // The argument order is FBG, the two pin values, then the true-path parameters that
            // name the branch destination.
            program.AddCode(new NyasmCommand("M_QCI_JmpPwmPlay", parameters.Concat(PathUtils.ConvertToPathParameter(provider, TruePath.Text)).ToArray()));

            // The false-path code is emitted right after the jump command, so it runs when the
            // branch is not taken.
            codegenFalsePath(program, provider);

            return program;
        }

        // Property ForbiddenInPaths
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // The same end-of-play and interrupt paths are forbidden as for the other PWM and
                // tempo steps.
                return new PathType[]
                {
                    PathType.EndOfPlayFG, PathType.EndOfPlayBG1, PathType.EndOfPlayBG2, PathType.EndOfPlayBG3,
                    PathType.InterruptTimer0, PathType.InterruptTimer1, PathType.InterruptTimer2,
                    PathType.InterruptRtc, PathType.InterruptWakeUp
                };
            }
        }
    }
}
