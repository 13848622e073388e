/*
 * Models a play step whose index comes from up to four register operands instead of a constant. It
 * calls the same macro as the constant-index step with the same 12-argument count. Register
 * page/name pairs fill the eight slots after FBG, and the tenth argument carries the increment
 * flag. collectInformation sets the same channel, voice/MIDI and action config flags as the
 * constant step and resolves every operand that is present. validate checks the operands, a 16-bit
 * limit on register operands, SPI support and the F8 option. codegen flattens the operands into
 * the argument list, pads it and appends the flag and pin arguments.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Validators;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionSpiPlayR : StepSystemFunction
    {
        /// <summary>
        /// Chooses M_QCI_SPIPlayS when true, M_QCI_SPIPlay otherwise.
        /// </summary>
        private bool sMode;
        private int bitWidth;
        private bool inc;

        public StepSystemFunctionSpiPlayR(bool sMode)
        {
            this.sMode = sMode;
            Op1 = null;
            Op2 = null;
        }

        /// <summary>
        /// Operands are emitted in Op1 to Op4 order, and null ones are skipped. Op1 and Op2 are
        /// cleared by the constructor; Op3 and Op4 start null by default.
        /// </summary>
        public Operand Op1 { get; set; }
        public Operand Op2 { get; set; }
        public Operand Op3 { get; set; }
        public Operand Op4 { get; set; }
        /// <summary>
        /// Emitted as 1 or 0 in the slot after the eight operand expressions.
        /// </summary>
        public bool Increment
        {
            get
            {
                return inc;
            }
            set
            {
                inc = value;
            }
        }
        /// <summary>
        /// Optional pin; when set, its port and feet end the argument list and action flags replace
        /// the voice and MIDI flags.
        /// </summary>
        public Operand PinOp { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var operand = provider.GetService<IOperandService>();
            var qprogram = provider.GetService<Model.QCodeProgram>();
            bool containsVoice = false;
            bool containsMidi = false;
            // No SPI file means voice is assumed. A null converted result leaves voice and MIDI
            // both false, so no PLAYV/PLAYM or SPI_VOICE/SPI_MIDI flags are set.
            if (qprogram.SpiFile == null)
                containsVoice = true;
            else
            {
                var encodedInfo = provider.GetService<IConvertedResultService>()[qprogram.SpiFile];
                if (encodedInfo != null)
                {
                    containsVoice = encodedInfo.ContainsVoice;
                    containsMidi = encodedInfo.ContainsMIDI;
                }
            }

            if (IsFg)
            {
                config.Set(ConfigId.SPIPLAY_FG);
                if (PinOp == null)
                {
                    if (containsVoice)
                        config.Set(ConfigId.FG_PLAYV);
                    if (containsMidi)
                        config.Set(ConfigId.FG_PLAYM);
                }
                else
                {
                    config.Set(ConfigId.FG_PLAYA);
                    config.Set(ConfigId.ACTION_CH1);
                }
            }
            if (IsBg1)
            {
                config.Set(ConfigId.SPIPLAY_BG1);

                if (PinOp == null)
                {
                    if (containsVoice)
                        config.Set(ConfigId.BG1_PLAYV);
                    if (containsMidi)
                        config.Set(ConfigId.BG1_PLAYM);
                }
                else
                {
                    config.Set(ConfigId.BG1_PLAYA);
                    config.Set(ConfigId.ACTION_CH1);
                }
            }
            if (IsBg2)
            {
                config.Set(ConfigId.SPIPLAY_BG2);
                if (PinOp == null)
                {
                    if (containsVoice)
                        config.Set(ConfigId.BG2_PLAYV);
                    if (containsMidi)
                        config.Set(ConfigId.BG2_PLAYM);
                }
                else
                {
                    config.Set(ConfigId.BG2_PLAYA);
                    config.Set(ConfigId.ACTION_CH1);
                }
            }

            // Resolves each present operand so that validate and codegen see resolved types and
            // register names.
            if (Op1 != null)
                operand.FindOperand(Op1);
            if (Op2 != null)
                operand.FindOperand(Op2);
            if (Op3 != null)
                operand.FindOperand(Op3);
            if (Op4 != null)
                operand.FindOperand(Op4);

            bitWidth = 0;
            if (Op1 != null)
            {
                if(Op1.Type == SymbolType.Reg || Op1.Type == SymbolType.RegPair)
                    bitWidth += Op1.BitWidth;
            }
            if (Op2 != null)
            {
                if(Op2.Type == SymbolType.Reg || Op2.Type == SymbolType.RegPair)
                    bitWidth += Op2.BitWidth;
            }
            if (Op3 != null)
            {
                if(Op3.Type == SymbolType.Reg || Op3.Type == SymbolType.RegPair)
                    bitWidth += Op3.BitWidth;
            }
            if (Op4 != null)
            {
                if(Op4.Type == SymbolType.Reg || Op4.Type == SymbolType.RegPair)
                    bitWidth += Op4.BitWidth;
            }

            // The pin is resolved here together with the program-wide flag choice: a pin means
            // SPI_ACTION, otherwise the voice and MIDI flags follow the data.
            if (PinOp != null)
            {
                operand.FindOperand(PinOp);
                config.Set(ConfigId.SPI_ACTION);
            }
            else
            {
                if(containsVoice)
                    config.Set(ConfigId.SPI_VOICE);
                if(containsMidi)
                    config.Set(ConfigId.SPI_MIDI);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var operand = provider.GetService<IOperandService>();
            var options = provider.GetService<IOptionService>();
            if (Op1 != null)
                operand.ValidateOperand(Op1);
            if (Op2 != null)
                operand.ValidateOperand(Op2);
            if (Op3 != null)
                operand.ValidateOperand(Op3);
            if (Op4 != null)
                operand.ValidateOperand(Op4);


            // Applies a 16-bit maximum rule, limited to Reg and RegPair operands, to the non-null
            // operands listed from Op4 down to Op1.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(SymbolType.Reg, SymbolType.RegPair),
                    16),
                from o in new[] { Op4, Op3, Op2, Op1 } where o != null select o)
                .PopulateTo(ec);

            // Hardware support is checked first; F8 only needs to be set, with any value, and is
            // checked only when SPI is supported.
            if (!options.Body.Supports(Quaneno.Core.HardwareFunction.SPI))
                ec.Add(Location, QCodeErrorId.Base04);
            else if (!options.IsOptionSet(OptionId.F8))
            {
                ec.Add(Location, QCodeErrorId.Opt09, OptionId.F8.QcText());
            }

            if (PinOp != null)
                operand.ValidateOperand(PinOp);
        }

        public override Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();

            List<INyasmExpression> opExprList = new List<INyasmExpression>();
            // A Reg adds its page and name. A RegPair adds the page and name of the name+"l"
            // register, then of the name+"h" register. Operands of any other type add nothing.
            foreach (var op in new[] { Op1, Op2, Op3, Op4 })
            {
                if (op != null)
                {
                    if (op.Type == SymbolType.Reg)
                    {
                        var rg = reg.GetRegisterByName(op.RegisterValue);
                        opExprList.AddRange(new[] { rg.Page.AsExpression(), op.RegisterValue.AsExpression() });
                    }
                    else if (op.Type == SymbolType.RegPair)
                    {
                        var hrg = reg.GetRegisterByName(op.RegisterValue + "h");
                        var lrg = reg.GetRegisterByName(op.RegisterValue + "l");
                        opExprList.AddRange(new[] { 
                            lrg.Page.AsExpression(), (op.RegisterValue + "l").AsExpression(),
                            hrg.Page.AsExpression(), (op.RegisterValue + "h").AsExpression()
                        });
                    }
                }
            }
            // Pads with unused page/RAM pairs. One 8-bit register gives 2 expressions and three
            // pairs are added to reach 8; one pair plus one register gives 6 and one pair is
            // added.
            while (opExprList.Count < 8)
            {
                opExprList.Add(FirmwareApi.RamPageNoUsed);
                opExprList.Add(FirmwareApi.RamNoUsed);
            }
            // FBG is inserted after padding so that the count of 8 covers operand expressions
            // only. The list is then FBG, eight operand slots, the increment flag and two pin
            // slots.
            opExprList.Insert(0, FBG);

            opExprList.Add(inc ? 1.AsExpression() : 0.AsExpression());

            if (PinOp == null)
            {
                opExprList.Add(FirmwareApi.RamNoUsed);
                opExprList.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                opExprList.Add(PinOp.PinValue.Port.AsExpression());
                opExprList.Add(PinOp.PinValue.Feet.AsExpression());
            }

            var macroName = "M_QCI_SPIPlay";
            if (sMode)
                macroName = "M_QCI_SPIPlayS";
            return new NyasmCommand(macroName, opExprList);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.Comparison, PathType.WaitForMP3, PathType.WaitForMIDI, PathType.WaitForVoice, PathType.NotVoice, PathType.NotMidi, PathType.NotMML, PathType.NotMIDI };
            }
        }
    }
}
