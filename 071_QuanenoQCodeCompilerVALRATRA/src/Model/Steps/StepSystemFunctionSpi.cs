/*
 * Steps for SPI playback: play a constant song, play a song number held in registers, read the SPI
 * index, resume, stop and wait. collectInformation records in IProgramConfig which SPI features
 * and path kinds are used. validate checks the USE_SPI_PLAY option, an SPI index of 1 or 2, and
 * operand types. The dependent steps also check config flags that only the play steps'
 * collectInformation sets, so all collecting must finish before validation. codegen emits M_QCI_
 * commands whose argument lists have a fixed shape, padded with unused page/RAM markers.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using Quaneno.QCode.Compiler.Validators;
    using Quaneno.QCode.Compiler.Model;

    internal class StepSystemFunctionSpiPlay : StepSystemFunction
    {
        /// <summary>
        /// When set, "S" is appended to the command name in codegen.
        /// </summary>
        private bool sMode;

        public StepSystemFunctionSpiPlay(bool sMode)
        {
            this.sMode = sMode;
        }

        public Operand SongIndex { get; set; }
        public Operand SpiIndex { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();

            // A flag is set for each path kind the step runs in. Resume, Stop, WaitN and ReadIndex
            // look for these flags through IsAnySet(CompositeConfigId.SPIPLAY).
            if (IsFg) pc.Set(ConfigId.SPIPLAY_FG);
            if (IsBg1) pc.Set(ConfigId.SPIPLAY_BG1);
            if (IsBg2) pc.Set(ConfigId.SPIPLAY_BG2);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();

            if (!os.IsOptionSet(OptionId.USE_SPI_PLAY)) ec.Add(Location, QCodeErrorId.SPIPLAY_BE_NEGATIVE);

            // SpiIndex is optional; when it is null codegen passes 0, the first SPI. An index of 2
            // also adds SPI_DUAL_INFO unless USE_SPI_DUALS is set.
            if (SpiIndex != null)
            {
                ParameterRules.Apply(ParameterRules.Values(ParameterRules.OfType(SymbolType.NUMBER), new int[] { 1, 2 }, "Spi1 | Spi2"), new Operand[] { SpiIndex })
                    .PopulateTo(ec);

                if (SpiIndex.NumberValue == 2 && !os.IsOptionSet(OptionId.USE_SPI_DUALS)) ec.Add(Location, QCodeErrorId.SPI_DUAL_INFO);
            }

            // SongIndex must be exactly one number in 0..65535.
            ParameterRules.Apply(ParameterRules.Range(
                ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.NUMBER)), 0, 65535), new Operand[] { SongIndex })
                .PopulateTo(ec);
             
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            string func = "M_QCI_SPIPlay";
            if (sMode) func += "S";

            // Argument order: FBG, then the zero-based SPI index (1 or 2 becomes 0 or 1), then an
            // unused page and the song number as the first page/value slot, then three unused
            // page/RAM pairs, then a trailing 0. That is 11 arguments, the same shape SpiPlayR
            // emits with its increment flag last.
            return new NyasmCommand(func,
                FBG,
                CodegenHelper.AsExpression(SpiIndex == null ? 0 : SpiIndex.NumberValue - 1),
                FirmwareApi.RamPageNoUsed,
                CodegenHelper.AsExpression(SongIndex.NumberValue),
                FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed,
                FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed,
                FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed,
                CodegenHelper.AsExpression(0)
                );
        }

        /// <summary>
        /// Every step class in this file forbids the same six path types.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FACIAL, PathType.DIRECT_TIMED, PathType.DIRECT_TRIGGER, PathType.FACIAL_RC, PathType.DIRECT_TIMED_RC, PathType.INTERRUPT };
            }
        }
    }


    /// <summary>
    /// Plays a song whose number is taken from up to four registers or register pairs instead of a
    /// constant.
    /// </summary>
    internal class StepSystemFunctionSpiPlayR : StepSystemFunction
    {
        private bool sMode = false;
        private bool inc = false;

        public StepSystemFunctionSpiPlayR(bool sMode)
        {
            this.sMode = sMode;
            Op1 = null;
            Op2 = null;
        }

        /// <summary>
        /// Op1 through Op4 are optional; each null operand is skipped in every pass.
        /// </summary>
        public Operand Op1 { get; set; }
        public Operand Op2 { get; set; }
        public Operand Op3 { get; set; }
        public Operand Op4 { get; set; }

        public Operand SpiIndex { get; set; }

        /// <summary>
        /// Increment becomes the final codegen argument: 1 when true, 0 when false.
        /// </summary>
        public bool Increment { get { return inc; } set { inc = value; } }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService resolver = provider.GetService<IOperandService>();
            IProgramConfig pc = provider.GetService<IProgramConfig>();

            if (IsFg) pc.Set(ConfigId.SPIPLAY_FG);
            if (IsBg1) pc.Set(ConfigId.SPIPLAY_BG1);
            if (IsBg2) pc.Set(ConfigId.SPIPLAY_BG2);
            
            // Each present operand is resolved before validate and codegen read its type and
            // register name.
            if (Op1 != null) resolver.findOperand(Op1);
            if (Op2 != null) resolver.findOperand(Op2);
            if (Op3 != null) resolver.findOperand(Op3);
            if (Op4 != null) resolver.findOperand(Op4);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService oserv = provider.GetService<IOptionService>();
            IOperandService resolver = provider.GetService<IOperandService>();

            if (Op1 != null) resolver.validateOperand(ec, Op1);
            if (Op2 != null) resolver.validateOperand(ec, Op2);
            if (Op3 != null) resolver.validateOperand(ec, Op3);
            if (Op4 != null) resolver.validateOperand(ec, Op4);

            // Each operand that is present must be a register or a register pair of at most 16
            // bits.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(SymbolType.REGISTER,SymbolType.REGISTER_PAIR), 16),
                new Operand[] { Op1, Op2, Op3, Op4 }.Where(o=>o!=null )
                ).PopulateTo(ec);

            if (SpiIndex != null)
            {
                ParameterRules.Apply(ParameterRules.Values(ParameterRules.OfType(SymbolType.NUMBER), new int[] { 1, 2 }, "Spi1 | Spi2"), new Operand[] { SpiIndex })
                    .PopulateTo(ec);

                if (SpiIndex.NumberValue == 2 && !oserv.IsOptionSet(OptionId.USE_SPI_DUALS)) ec.Add(Location, QCodeErrorId.SPI_DUAL_INFO);
            }

            if (!oserv.IsOptionSet(OptionId.USE_SPI_PLAY)) ec.Add(Location, QCodeErrorId.SPIPLAY_BE_NEGATIVE);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService regserv = provider.GetService<IRegisterService>();

            string func = "M_QCI_SPIPlay";
            List<INyasmExpression> opExps = new List<INyasmExpression>();

            // A register adds a (page, name) pair. A register pair adds its low half, then its
            // high half, each with its own page; the half names are built by appending "l" and
            // "h". For example, pair "r0" gives page(r0l), "r0l", page(r0h), "r0h".
            foreach (Operand o in new Operand[] { Op1, Op2, Op3, Op4 })
            {
                if (o != null)
                {
                    if (o.Type == SymbolType.REGISTER)
                    {
                        Register reg = regserv.GetRegisterByName(o.RegisterValue);
                        opExps.AddRange(new INyasmExpression[] { CodegenHelper.AsExpression(reg.Page), CodegenHelper.AsExpression(o.RegisterValue) });
                    }
                    else if (o.Type == SymbolType.REGISTER_PAIR)
                    {
                        Register regH = regserv.GetRegisterByName(o.RegisterValue+"h");
                        Register regL = regserv.GetRegisterByName(o.RegisterValue+"l");
                        opExps.AddRange(new INyasmExpression[] { CodegenHelper.AsExpression(regL.Page), CodegenHelper.AsExpression(o.RegisterValue+"l"), CodegenHelper.AsExpression(regH.Page), CodegenHelper.AsExpression(o.RegisterValue+"h") });
                    }
                }
            }

            // Pads the operand slots to 8 entries, two at a time. For example, one register plus
            // one pair (2 + 4 = 6) gets one unused pair added. Lists that are already longer are
            // left unchanged.
            while (opExps.Count < 8)
            {
                opExps.Add(FirmwareApi.RamPageNoUsed);
                opExps.Add(FirmwareApi.RamNoUsed);
            }

            //Insert / add extra parameters
            opExps.InsertRange(0, new INyasmExpression[] { FBG, CodegenHelper.AsExpression(SpiIndex == null?0: SpiIndex.NumberValue - 1) });
            // FBG and the SPI index are prepended only after padding, so the 8-slot count covers
            // operand entries only. The increment flag then closes the list as its eleventh
            // argument in the padded case.
            opExps.Add(inc ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0));

            if (sMode) func += "S";
            
            return new NyasmCommand(func, opExps);
        }
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FACIAL, PathType.DIRECT_TIMED, PathType.DIRECT_TRIGGER, PathType.FACIAL_RC, PathType.DIRECT_TIMED_RC, PathType.INTERRUPT };
            }
        }
    }

    /// <summary>
    /// Reads the current SPI index into the registers given as operands. It depends on some SPIPlay
    /// step being present in the program.
    /// </summary>
    internal class StepSystemFunctionSpiReadIndex : StepSystemFunction
    {
        /// <summary>
        /// ops stays null until AddOperands is called; Operands then returns an empty array
        /// instead.
        /// </summary>
        private List<Operand> ops;

        public Operand SpiIndex { get; set; }

        public void AddOperands(IEnumerable<Operand> ops)
        {
            if (this.ops == null)
            {
                this.ops = new List<Operand>();
            }
            this.ops.AddRange(ops);
        }
        public IEnumerable<Operand> Operands
        {
            get
            {
                if (ops == null)
                {
                    return new Operand[0];
                }
                else
                {
                    return ops;
                }
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService resolver = provider.GetService<IOperandService>();

            if (ops != null)
            {
                ops.ForEach(o =>
                    {
                        resolver.findOperand(o);
                    });

            }
         }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();
            IOptionService os = provider.GetService<IOptionService>();

            if (!os.IsOptionSet(OptionId.USE_SPI_PLAY)) ec.Add(Location, QCodeErrorId.SPIPLAY_BE_NEGATIVE);

            if (SpiIndex != null)
            {
                ParameterRules.Apply(ParameterRules.Values(ParameterRules.OfType(SymbolType.NUMBER), new int[] { 1, 2 }, "Spi1 | Spi2"), new Operand[] { SpiIndex })
                    .PopulateTo(ec);

                if (SpiIndex.NumberValue == 2 && !os.IsOptionSet(OptionId.USE_SPI_DUALS)) ec.Add(Location, QCodeErrorId.SPI_DUAL_INFO);
            }

            // Requires that some play step recorded an SPIPlay flag during collectInformation.
            if (!pc.IsAnySet(CompositeConfigId.SPIPLAY))
            {
                ec.Add(Location, QCodeErrorId.REQUIRE, "SPIPlay");
                
            }

            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(SymbolType.REGISTER, SymbolType.REGISTER_PAIR), 16), (IEnumerable<Operand>)ops)
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService regserv = provider.GetService<IRegisterService>();
            NyasmExpressionCollection collect = new NyasmExpressionCollection();

            // The SPI index comes first in the list, zero-based, with 0 when none is given.
            collect.Add(SpiIndex == null ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(SpiIndex.NumberValue-1));

            foreach(Operand o in Operands)
            {
                if(o.Type == SymbolType.REGISTER)
                {
                    Register reg = regserv.GetRegisterByName(o.RegisterValue);
                    collect.Add(CodegenHelper.AsExpression(reg.Page));
                    collect.Add(CodegenHelper.AsExpression(o.RegisterValue));
                }
                else if(o.Type == SymbolType.REGISTER_PAIR)
                {
                    Register regH = regserv.GetRegisterByName(o.RegisterValue + "h");
                    Register regL = regserv.GetRegisterByName(o.RegisterValue + "l");

                    collect.Add(CodegenHelper.AsExpression(regL.Page));
                    collect.Add(CodegenHelper.AsExpression(o.RegisterValue + "l"));
                    collect.Add(CodegenHelper.AsExpression(regH.Page));
                    collect.Add(CodegenHelper.AsExpression(o.RegisterValue + "h"));
                }
            }

            // The count includes the SPI index, so padding stops at 9 entries. For example, with
            // no operands the list is 1 + 8; with one register it is 3 + 6.
            while (collect.Expressions.Count() < 9)
            {
                collect.Add(FirmwareApi.RamPageNoUsed);
                collect.Add(FirmwareApi.RamNoUsed);
            }
            
             return new NyasmCommand("M_QCI_ReadSpiIdx", collect);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FACIAL, PathType.DIRECT_TIMED, PathType.DIRECT_TRIGGER, PathType.FACIAL_RC, PathType.DIRECT_TIMED_RC, PathType.INTERRUPT };
            }
        }
    }

    /// <summary>
    /// Resumes SPI playback. It needs both a play step and some pause step somewhere in the
    /// program.
    /// </summary>
    internal class StepSystemFunctionSpiResume : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();
            // Unlike the play steps, this flag is set without regard to path kind.
            pc.Set(ConfigId.SPI_RESUME);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();
            IOptionService os = provider.GetService<IOptionService>();

            if (!os.IsOptionSet(OptionId.USE_SPI_PLAY)) ec.Add(Location, QCodeErrorId.SPIPLAY_BE_NEGATIVE);


            if (!pc.IsAnySet(CompositeConfigId.SPIPLAY))
            {
                ec.Add(Location, QCodeErrorId.REQUIRE, "SPIPlay");
            }

            // Any one of SPI_PAUSE or the per-path PAUSE flags is enough to satisfy this check.
            if(!pc.IsAnySet(ConfigId.SPI_PAUSE,ConfigId.PAUSE_FG,ConfigId.PAUSE_BG1,ConfigId.PAUSE_BG2))
            {
                ec.Add(Location, QCodeErrorId.REQUIRE, "SPIPause / Pause");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Takes no arguments, whereas Stop and WaitN pass FBG.
            return new NyasmCommand("M_QCI_SpiResume");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FACIAL, PathType.DIRECT_TIMED, PathType.DIRECT_TRIGGER, PathType.FACIAL_RC, PathType.DIRECT_TIMED_RC, PathType.INTERRUPT };
            }
        }
    }
    
    /// <summary>
    /// Stops SPI playback for the current path. It needs a play step in the program.
    /// </summary>
    internal class StepSystemFunctionSpiStop : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();
            pc.Set(ConfigId.SPI_STOP);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();
            IOptionService os = provider.GetService<IOptionService>();

            if (!os.IsOptionSet(OptionId.USE_SPI_PLAY)) ec.Add(Location, QCodeErrorId.SPIPLAY_BE_NEGATIVE);

            if (!pc.IsAnySet(CompositeConfigId.SPIPLAY))
            {
                ec.Add(Location, QCodeErrorId.REQUIRE, "SPIPlay");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SPIStop",FBG);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FACIAL, PathType.DIRECT_TIMED, PathType.DIRECT_TRIGGER, PathType.FACIAL_RC, PathType.DIRECT_TIMED_RC, PathType.INTERRUPT };
            }
        }
    }

    /// <summary>
    /// Waits on SPI playback for the current path. It needs a play step in the program.
    /// </summary>
    internal class StepSystemFunctionSpiWaitN : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();
            // SPI_WAIT is recorded for every path kind alike.
            pc.Set(ConfigId.SPI_WAIT);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();
            IOptionService os = provider.GetService<IOptionService>();

            if (!os.IsOptionSet(OptionId.USE_SPI_PLAY)) ec.Add(Location, QCodeErrorId.SPIPLAY_BE_NEGATIVE);

            if (!pc.IsAnySet( CompositeConfigId.SPIPLAY ))
            {
                ec.Add(Location, QCodeErrorId.REQUIRE, "SPIPlay");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SpiWaitN", FBG);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.FACIAL, PathType.DIRECT_TIMED, PathType.DIRECT_TRIGGER, PathType.FACIAL_RC, PathType.DIRECT_TIMED_RC, PathType.INTERRUPT };
            }
        }
    }
}
