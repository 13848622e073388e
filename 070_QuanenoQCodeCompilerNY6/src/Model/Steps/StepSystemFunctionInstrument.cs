/*
 * Compiles an instrument change into one M_QCI_TimbreChg command, given either a literal GM number
 * or 8-bit registers. collectInformation flags instrument support and records whether any operand
 * is a Number. validate and codegen both branch on that record, so collectInformation must run
 * first. validate checks for a melody database, a PlayM context, a legal channel and the operand
 * shape. codegen emits the zero-based channel, then either the converted instrument code or
 * register page/name pairs. Channel 10 is looked up in the drum list and every other channel in
 * the instrument list.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// M_QCI_TimbreChg
    /// </summary>
    class StepSystemFunctionInstrument : StepSystemFunction
    {
        /// <summary>
        /// Set only in collectInformation, to true when at least one instrument operand is a
        /// Number. It stays false if that method has not run, which sends validate and codegen down
        /// the register path.
        /// </summary>
        private bool instNumber = false;
        /// <summary>
        /// Backing list for InstrumentOperands. The property returns this same instance, so
        /// operands added through it land here.
        /// </summary>
        private List<Operand> instOps = new List<Operand>();

        /// <summary>
        /// Ctor
        /// </summary>
        public StepSystemFunctionInstrument()
            : base() { }

        /// <summary>
        /// Step parameter {Channel}
        /// </summary>
        public Operand Channel { get; set; }

        /// <summary>
        /// Parameter {Instrument}
        /// </summary>
        public List<Operand> InstrumentOperands { get { return this.instOps; } }

        public override void collectInformation(IServiceProvider provider)
        {
            var procSvc = provider.GetService<IProgramConfigService>();
            var namingSvc = provider.GetService<IOperandService>();

            // Instrument support is flagged whether the instrument comes as a number or in
            // registers.
            procSvc.Set(ConfigId.INSTRUMENT);
            // Every operand goes through FindOperand before the next line reads its Type.
            this.InstrumentOperands.ForEach(o => namingSvc.FindOperand(o));

            this.instNumber = this.instOps.Any(o => o.Type == SymbolType.Number);

            // The register form adds a flag that depends on the channel. Channel 10 with a
            // register sets DRUM_BY_REGISTER, and channel 3 sets INSTRUMENT_BY_REGISTER. With no
            // channel, only INSTRUMENT is set.
            if (!this.instNumber && this.Channel != null)
            {
                if (this.Channel.NumberValue == 10)
                {
                    procSvc.Set(ConfigId.DRUM_BY_REGISTER);
                }
                else
                {
                    procSvc.Set(ConfigId.INSTRUMENT_BY_REGISTER);
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var procSvc = provider.GetService<IProgramConfigService>();
            var spropSvc = provider.GetService<IMelodyDatabaseService>();

            // A missing database is reported but validation goes on. The number lookup below
            // checks Exists again before it uses the database.
            if (!spropSvc.Exists())
            {
                ec.Add(this.Location, QCodeErrorId.FunctionNeedsProperty, "Instrument");
            }

            // This reads config flags, so it sees only what collectInformation calls made before
            // validation have set.
            if (!procSvc.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId.FunctionRequiresActiveContext, "PlayM");
            }

            // The channel is optional and is range-checked only when it is present.
            if (this.Channel != null)
            {
                ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOrCh),
                    this.Channel)
                    .PopulateTo(ec);
            }

            // The nested rules run over the whole operand list. The innermost rule wants exactly
            // one Number operand, Or wraps it, OfType also admits Register8Bit and Registerv, and
            // Bitwidth caps the value at 8 bits. Every failure goes into ec.
            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                ParameterRules.OfType(
                ParameterRules.Or(
                ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)
                )), SymbolType.Register8Bit, SymbolType.Registerv), 8),
                this.instOps)
                .PopulateTo(ec);

            if (this.instNumber)
            {
                var mdb = this.instOps.First(o => o.Type == SymbolType.Number);
                if (spropSvc.Exists())
                {
                    // Converted data is fetched by the melody database's Md3 key. codegen repeats
                    // this lookup for the same data.
                    var md3 = provider.GetService<IConvertedResultService>()[spropSvc.AsMd3()];
    
                    // On channel 10 the GM number must appear in Drums; on any other channel some
                    // Instruments entry must have that GmIndex. With no channel, neither test runs
                    // and no bank error is raised.
                    if (this.Channel != null &&
                        this.Channel.NumberValue == 10 &&
                        !md3.Drums.Any(o => o == mdb.NumberValue))
                    {
                        ec.Add(Location, QCodeErrorId.InstrumentIsNotFoundInSelectedBank);
                    }
                    else if (this.Channel != null &&
                        this.Channel.NumberValue != 10 &&
                        !md3.Instruments.Any(o => o.GmIndex == mdb.NumberValue))
                    {
                        ec.Add(Location, QCodeErrorId.InstrumentIsNotFoundInSelectedBank);
                    }
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var regSvc = provider.GetService<IRegisterService>();
            var spropSvc = provider.GetService<IMelodyDatabaseService>();
            // The channel becomes zero-based for the firmware call, so channel 10 becomes 9.
            var chOp = this.Channel.NumberValue - 1;
            var params0 = new List<INyasmExpression>();
            params0.Add(CodegenHelper.AsExpression(chOp));

            if (this.instNumber)
            {
                //(GM number) 直接入力の場合はGM番号となっているので、
                //変換済み情報のコンバートリストから変換後の番号を取り出す
                var gmIndex = this.instOps.First(o => o.Type == SymbolType.Number).NumberValue;
                var conv = provider.GetService<IConvertedResultService>()[spropSvc.AsMd3()];

                var code = -1;

                if (this.Channel.NumberValue == 10)
                {
                    // The drum code is the index of the GM number within Drums. With Drums [35,
                    // 36, 38] and gmIndex 38, the code is 2. If there is no match, the default
                    // pair gives Key 0.
                    code = conv.Drums
                        .Select((o, i) => new KeyValuePair<int, int>(i, o))
                        .FirstOrDefault(o => o.Value == gmIndex)
                        .Key;
                }
                else
                {
                    // The melodic code is the matching entry's Order. First throws when nothing
                    // matches, which is the case validate reports as
                    // InstrumentIsNotFoundInSelectedBank.
                    code = conv.Instruments.First(o => o.GmIndex == gmIndex).Order;
                }

                // The number form ends up with five parameters: channel, unused page, code, unused
                // page and unused RAM.
                params0.Add(FirmwareApi.RamPageNoUsed);
                params0.Add(CodegenHelper.AsExpression(code));
                params0.Add(FirmwareApi.RamPageNoUsed);
                params0.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                var op = new List<INyasmExpression>();
                foreach (var p in this.instOps)
                {
                    //1レジスタ指定
                    if (p.Type == SymbolType.Register8Bit)
                    {
                        // A single 8-bit register adds its page and then its name.
                        var reg = regSvc.GetRegisterByName(p.RegisterValue);
                        op.Add(CodegenHelper.AsExpression(reg.Page));
                        op.Add(CodegenHelper.AsExpression(p.RegisterValue));
                    }
                    //2レジスタペア指定
                    else if (p.Type == SymbolType.Registerv)
                    {
                        // A register pair is split into its "l" and "h" halves, with the low half
                        // first. For "v0" this adds the page of v0l, "v0l", the page of v0h and
                        // "v0h".
                        var hreg = regSvc.GetRegisterByName(p.RegisterValue + "h");
                        var lreg = regSvc.GetRegisterByName(p.RegisterValue + "l");
                        op.Add(CodegenHelper.AsExpression(lreg.Page));
                        op.Add(CodegenHelper.AsExpression(p.RegisterValue + "l"));
                        op.Add(CodegenHelper.AsExpression(hreg.Page));
                        op.Add(CodegenHelper.AsExpression(p.RegisterValue + "h"));
                    }
                }

                // Unused page/RAM pairs are added until there are at least four entries. One 8-bit
                // register gets one filler pair, a register pair gets none, and the parameter
                // count then comes to five.
                while (op.Count < 4)
                {
                    op.Add(FirmwareApi.RamPageNoUsed);
                    op.Add(FirmwareApi.RamNoUsed);
                }

                params0.AddRange(op);
            }

            return new NyasmCommand("M_QCI_TimbreChg", params0);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.BG1, PathType.BG2, PathType.FG, PathType.SMFTrack, PathType.InterruptMEE, PathType.InterruptEMI, PathType.InterruptTimer };
            }
        }
    }
}
