/*
 * Compiles a step that selects an instrument for a channel into one M_QCI_TimbreChg command.
 * collectInformation sets INSTRUMENT, resolves the operands, caches whether a literal number was
 * given, and picks the drum or instrument register config by channel. validate requires the melody
 * database include and a PlayM config, checks the channel and operand shapes, and looks up a
 * literal number among Drums on channel 10 or among Instruments otherwise. codegen maps the
 * channel and then emits either a literal block or a register block. instNumber is set only in
 * collectInformation, so that method runs before the other two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Model;


namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionInstrument : StepSystemFunction
    {
        /// <summary>
        /// True when any instrument operand resolved to a Number. It is computed in
        /// collectInformation.
        /// </summary>
        bool instNumber;
        List<Operand> instOps = new List<Operand>();

        public StepSystemFunctionInstrument()
        {
        }

        /// <summary>
        /// Channel may be null in collectInformation and validate, but codegen dereferences it, so
        /// a step that reaches codegen needs a channel.
        /// </summary>
        public Operand Channel
        {
            get;
            set;
        }

        public List<Operand> InstrumentOperands
        {
            get { return this.instOps; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService configs = provider.GetService<IProgramConfigService>();
            IOperandService operands = provider.GetService<IOperandService>();

            configs.Set(ConfigId.INSTRUMENT);

            foreach (Operand o in this.instOps)
            {
                operands.FindOperand(o);
            }


            this.instNumber = instOps.Any(o => o.Type == SymbolType.Number);

            // With no channel, neither register config is set.
            if (!this.instNumber)
            {
                if (this.Channel != null)
                {
                    // Channel 10 selects DRUM_BY_REGISTER; every other channel selects
                    // INSTRUMENT_BY_REGISTER.
                    if (this.Channel.NumberValue == 10)
                    {
                        configs.Set(ConfigId.DRUM_BY_REGISTER);
                    }
                    else
                    {
                        configs.Set(ConfigId.INSTRUMENT_BY_REGISTER);
                    }
                }
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errors = provider.GetService<IErrorCollect>();
            IProgramConfigService configs = provider.GetService<IProgramConfigService>();
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();

            if (!mdb.Included())
            {
                errors.Add(this.Location, QCodeErrorId.NeedInclude, "Instrument");
            }

            // The check passes if any config in the PLAYM group is set, for example by another
            // step's collectInformation.
            if (!configs.IsAnySet(CompositeConfigId.PLAYM))
            {
                errors.Add(this.Location, QCodeErrorId.ConfigRequired, "PlayM");
            }

            if (this.Channel != null)
            {
                // Here the channel may be given in either number or channel form, while the mute
                // steps accept numbers only.
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOrCh), new Operand[] { this.Channel })
                    .PopulateTo(errors);
            }

            // This is the same rule chain as InstNoteOn but without the 0 to 127 range.
            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                    ParameterRules.OfType(
                        ParameterRules.Or(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number))),
                        SymbolType.ByteRegister, SymbolType.WordRegister),
                    8),
                instOps).PopulateTo(errors);

            if (this.instNumber)
            {
                Operand op = instOps.First(o => o.Type == SymbolType.Number);

                if (!mdb.Included())
                {
                    // Nothing to do.
                }
                else
                {
                    var mdbInfo = provider.GetService<IConvertedResultService>().GetMdbInfo();

                    // Without a channel, the literal value is not looked up at all.
                    if (this.Channel != null)
                    {
                        // Channel 10 compares the value against the numbers in Drums. Other
                        // channels compare it against the GmIndex of each entry in Instruments.
                        if (this.Channel.NumberValue == 10 && !mdbInfo.Drums.Any(o => o == op.NumberValue))
                        {
                            errors.Add(this.Location, QCodeErrorId.InstrumentNotFound);
                        }
                        else if (this.Channel.NumberValue != 10 && !mdbInfo.Instruments.Any(o => o.GmIndex == op.NumberValue))
                        {
                            errors.Add(this.Location, QCodeErrorId.InstrumentNotFound);
                        }
                    }
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            IMelodyDatabaseService mdb = provider.GetService<IMelodyDatabaseService>();

            var args = new List<INyasmExpression>();

            // Channel 10 maps to 7 and every other channel n maps to n-1, so channel 3 gives 2.
            int channel = (this.Channel.NumberValue == 10) ? 7 : this.Channel.NumberValue - 1;

            args.Add(CodegenHelper.AsExpression(channel));

            if (this.instNumber)
            {
                int gmIndex = this.instOps.First(o => o.Type == SymbolType.Number).NumberValue;
                IConvertedMdbInfo drumMdbOrder = provider.GetService<IConvertedResultService>().GetMdbInfo();

                int order = -1;
                if (this.Channel.NumberValue == 10)
                {
                    // The drum order is the position of gmIndex in Drums. For example, Drums 35,
                    // 38, 42 with gmIndex 38 gives 1. With no match, FirstOrDefault yields a
                    // default pair whose Key is 0.
                    order = drumMdbOrder.Drums.Select((o, i) => new KeyValuePair<int, int>(i, o)).FirstOrDefault(o => o.Value == gmIndex).Key;
                }
                else
                {
                    // First throws when no instrument has that GmIndex. validate reports that case
                    // as InstrumentNotFound.
                    order = drumMdbOrder.Instruments.First(o => o.GmIndex == gmIndex).Order;
                }

                // The literal block emits 1, the order and RamNoUsed, matching the literal layout
                // of InstNoteOn.
                args.Add(CodegenHelper.AsExpression(1));
                args.Add(CodegenHelper.AsExpression(order));
                args.Add(FirmwareApi.RamNoUsed);

            }
            else
            {
                var instArgs = new List<INyasmExpression>();

                foreach (Operand o in this.instOps)
                {
                    if (o.Type == SymbolType.ByteRegister)
                    {
                        // Each register name is passed to the register service before it is
                        // emitted. For a word register both halves are looked up, but the l half
                        // is emitted first.
                        regService.GetRegisterByName(o.RegisterValue);
                        instArgs.Add(CodegenHelper.AsExpression(o.RegisterValue));
                    }
                    else if (o.Type == SymbolType.WordRegister)
                    {
                        regService.GetRegisterByName(o.RegisterValue + "h");
                        regService.GetRegisterByName(o.RegisterValue + "l");
                        instArgs.Add(CodegenHelper.AsExpression(o.RegisterValue + "l"));
                        instArgs.Add(CodegenHelper.AsExpression(o.RegisterValue + "h"));
                    }
                }

                // Pads to at least two register slots, so one byte register r yields 0, r,
                // RamNoUsed.
                while (instArgs.Count < 2)
                {
                    instArgs.Add(FirmwareApi.RamNoUsed);
                }

                args.Add(CodegenHelper.AsExpression(0));
                args.AddRange(instArgs);
            }

            return new NyasmCommand("M_QCI_TimbreChg", args);
        }

        /// <summary>
        /// The same nine forbidden path kinds as InstNoteOn.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.I3C_Timeout,
                    PathType.I3D_Scene,
                    PathType.I3E_CntRPass,
                    PathType.I3F_MidiEvt,
                    PathType.TitleSetting,
                    PathType.RoundStComp,
                    PathType.PauseResume,
                    PathType.SceneChanged,
                    PathType.SceneChanging,
                };
            }
        }
    }
}
