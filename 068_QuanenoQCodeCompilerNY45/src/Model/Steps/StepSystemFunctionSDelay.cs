/*
 * Step types for timing, thread control, interrupts, keys, labels, jumps and melody playback each
 * turn one source statement into a Nyasm command or label. The methods follow the sequence
 * collectInformation, validate, codegen, all sharing one service provider. collectInformation sets
 * feature flags on the shared IProgramConfig, validate adds errors to the IErrorCollect, and
 * codegen returns the command. The steps that implement IUsageRestrictedStep list interrupt and
 * macro paths as forbidden. The melody step reads wait flags that other steps set during
 * collection, and its codegen looks the melody up by the name that validate may have replaced with
 * the MDB label.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionSDelay :
        StepSystemFunction,
        IUsageRestrictedStep
    {
        private int time;

        public StepSystemFunctionSDelay()
        {
        }

        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        #region IProcessor Members
        public override void collectInformation(IServiceProvider provider)
        {
            // Records program-wide that SDelay is used, regardless of the path or the value.
            provider.GetService<IProgramConfig>().hasSDelay = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The accepted range is 50 to 12500 inclusive, matching the 50us and 12.5ms bounds
            // passed to the error message.
            if (time < 50 || time > 12500)
            {
                ec.Add(Location, QCodeErrorId.FunctionParameterOutOfRange, "50us", "12.5ms");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Rounds the value to the nearest multiple of 50 by adding 0.5 before truncating. For
            // example, 1000 gives 20, 75 gives 1.5 + 0.5 = 2.0 and then 2, and 12500 gives 250.
            return new NyasmCommand("SDelay", CodegenHelper.AsExpression((int)(time / 50f + 0.5)));
        }

        /// <summary>
        /// Interrupt and macro paths are where this step is not allowed; the property only lists
        /// them.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.Int, PathType.Macro
                };
            }
        }
        #endregion

    }

    class StepSystemFunctionStopD :
        StepSystemFunction,
        IUsageRestrictedStep
    {
        #region Constructor

        public StepSystemFunctionStopD()
        {
        }
        #endregion

        #region Properties

        public Operand Thread
        {
            get;
            set;
        }
        #endregion

        #region IStep Members

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig refs = provider.GetService<IProgramConfig>();
            // A missing Thread means all threads. All three StopD flags are set, and codegen emits
            // 3 as the argument.
            if (this.Thread == null)
            {
                refs.hasStopD1 = true;
                refs.hasStopD2 = true;
                refs.hasStopD3 = true;
                return;
            }

            // Thread numbers 0, 1 and 2 map to the flags suffixed 1, 2 and 3, and any other number
            // sets no flag here.
            switch (Thread.NumberValue)
            {
                case 0:
                    refs.hasStopD1 = true;
                    break;
                case 1:
                    refs.hasStopD2 = true;
                    break;
                case 2:
                    refs.hasStopD3 = true;
                    break;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Only an explicit Thread is checked, because the absent case is valid and stands for
            // all threads.
            if ( Thread != null )
                Validators.ParameterRules.IsThread().Apply(Thread).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The thread number is emitted as given, so thread 0 emits 0, while a missing Thread
            // emits 3.
            return new NyasmCommand("StopD",
                Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue));
        }

        #endregion

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.Int, PathType.Macro
                };
            }
        }
    }

    class StepSystemFunctionPauseD :
        StepSystemFunction,
        IUsageRestrictedStep
    {
        #region Constructor

        public StepSystemFunctionPauseD()
        {
        }
        #endregion

        #region Properties

        public Operand Thread
        {
            get;
            set;
        }
        #endregion

        #region IStep Members

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig refs = provider.GetService<IProgramConfig>();
            // Same scheme as StopD: no Thread sets all three PauseD flags, 0, 1 and 2 set one flag
            // each, and other numbers set none.
            if (this.Thread == null)
            {
                refs.hasPauseD1 = true;
                refs.hasPauseD2 = true;
                refs.hasPauseD3 = true;
                return;
            }

            if (Thread.NumberValue == 0)
                refs.hasPauseD1 = true;
            else if (Thread.NumberValue == 1)
                refs.hasPauseD2 = true;
            else if (Thread.NumberValue == 2)
                refs.hasPauseD3 = true;

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if ( Thread != null )
                Validators.ParameterRules.IsThread().Apply(Thread).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The argument is 3 when no thread is named and the thread number unchanged otherwise.
            return new NyasmCommand("PauseD",
                Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue));
        }

        #endregion

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.Int, PathType.Macro
                };
            }
        }
    }

    class StepSystemFunctionResumeD :
        StepSystemFunction,
        IUsageRestrictedStep
    {
        #region Constructor

        public StepSystemFunctionResumeD()
        {
        }
        #endregion

        #region Properties

        public Operand Thread
        {
            get;
            set;
        }
        #endregion

        #region IStep Members

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig refs = provider.GetService<IProgramConfig>();

            // No Thread sets all three ResumeD flags, while 0, 1 and 2 each set only the flag
            // suffixed one higher.
            if (this.Thread == null)
            {
                refs.hasResumeD1 = true;
                refs.hasResumeD2 = true;
                refs.hasResumeD3 = true;
                return;
            }

            if (Thread.NumberValue == 0)
                refs.hasResumeD1 = true;
            else if (Thread.NumberValue == 1)
                refs.hasResumeD2 = true;
            else if (Thread.NumberValue == 2)
                refs.hasResumeD3 = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if ( Thread != null )
                Validators.ParameterRules.IsThread().Apply(Thread).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // As with PauseD and StopD, 3 stands for all threads when Thread is absent.
            return new NyasmCommand("ResumeD",
                Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue));
        }

        #endregion

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.Int, PathType.Macro
                };
            }
        }
    }

    class StepSystemFunctionWaitDN :
        StepSystemFunction,
        IUsageRestrictedStep
    {
        #region Constructor

        public StepSystemFunctionWaitDN()
        {
        }

        public Operand Thread
        {
            get;
            set;
        }

        #endregion

        #region IStep Members

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig refs = provider.GetService<IProgramConfig>();

            // The flag is chosen per path. BG1 and BG2 steps mark their own path, a step inside a
            // subroutine marks the subroutine's paths, and everything else marks the foreground.
            if (IsBg1)
                refs.hasBg1WaitDN = true;
            else if (IsBg2)
                refs.hasBg2WaitDN = true;
            else if (FgPath is QCodeSubroutine)
            {
                QCodeSubroutine sub = FgPath as QCodeSubroutine;
                // A subroutine can run in several paths, so each path it is used in gets its own
                // flag.
                if (sub.UsedInBg1)
                    refs.hasBg1WaitDN = true;
                if (sub.UsedInBg2)
                    refs.hasBg2WaitDN = true;
                if (sub.UsedInFg)
                    refs.hasFgWaitDN = true;
            }
            else
                refs.hasFgWaitDN = true;

            // Independently of the path, a step without a Thread also marks that a wait on all
            // threads is used.
            if(Thread == null)
                refs.hasAllWaitDN = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if ( Thread != null )
                Validators.ParameterRules.IsThread().Apply(Thread).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // No Thread becomes 3, the same all-threads argument the StopD, PauseD and ResumeD
            // steps emit.
            int thread = Thread == null ? 3 : Thread.NumberValue;
            // Unlike collectInformation, codegen does not look at subroutine usage. A subroutine
            // step that is neither IsBg1 nor IsBg2 emits FG_WaitDN, whatever paths the subroutine
            // runs in.
            if (IsBg1)
            {
                return new NyasmCommand("BG1_WaitDN", CodegenHelper.AsExpression(thread));
            }
            else if (IsBg2)
            {
                return new NyasmCommand("BG2_WaitDN", CodegenHelper.AsExpression(thread));
            }
            
            return new NyasmCommand("FG_WaitDN", CodegenHelper.AsExpression(thread));
        }
        #endregion

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[] 
                {
                    PathType.Int,
                    PathType.Macro
                };
            }
        }
    }

    class StepSystemFunctionIntOn :
        StepSystemFunction
    {
        #region IProcessor Members
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            // INT_ON is rejected for the NY47 chip family, and all other families accept it with
            // no further checks.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY47)
            {
                ec.Add(Location, QCodeErrorId.InstructionNotExistOnChip);
            }


        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("INT_ON");
        }
        #endregion

    }

    class StepSystemFunctionIntOff :
        StepSystemFunction
    {
        #region IProcessor Members

        public override void collectInformation(IServiceProvider provider)
        {
        }


        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            // The same chip-family rule as INT_ON applies, and the command takes no arguments.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY47)
            {
                ec.Add(Location, QCodeErrorId.InstructionNotExistOnChip);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("INT_OFF");
        }
        #endregion



    }

    class StepSystemFunctionInt :
        StepSystemFunction
    {
        public StepSystemFunctionInt()
        {
            // The default 0.125 is outside the four values validate accepts, so the interval must
            // be set explicitly to pass validation; codegen still maps 0.125 to INT_125us.
            Interval = 0.125f;
        }

        public float Interval
        {
            get;
            set;
        }

        #region IProcessor Members
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();

            // The comparisons are exact float equality. The interval must equal one of the
            // literals 0.128, 0.256, 0.512 or 1.024 as a float, not merely be close to it.
            if (Interval != 0.128f && Interval != 0.256f && Interval != 0.512f && Interval != 1.024f)
            {
                ec.Add(Location, QCodeErrorId.InvalidIntInterval);
            }

            // The shortest interval is allowed only when the clock, truncated to an int, is
            // exactly 2000000. Any other clock with 0.128 gets this error, while the other three
            // intervals are not checked against the clock.
            if ((int)optionService.Clock != 2000000 && Interval == 0.128f)
            {
                ec.Add(Location, QCodeErrorId.ClkBelow2MhzButIntIsSet125us);
            }

            // This check is independent of the two above, so a NY47 target can report up to three
            // errors for one step.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY47)
            {
                ec.Add(Location, QCodeErrorId.InstructionNotExistOnChip);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Each accepted interval maps to one command: 0.128 (or 0.125) to INT_125us, 0.256 to
            // INT_250us, 0.512 to INT_500us and 1.024 to INT_1ms. Any other value throws, so
            // codegen expects an interval that validate has accepted.
            if (Interval == 0.125f || Interval == 0.128f)
                return new NyasmCommand("INT_125us");
            if (Interval == 0.256f)
                return new NyasmCommand("INT_250us");
            if (Interval == 0.512f)
                return new NyasmCommand("INT_500us");
            if (Interval == 1.024f)
                return new NyasmCommand("INT_1ms");

            throw new ArgumentException("should not reach here");
        }
        #endregion

    }

    class StepKeyOn :
        Step,
        IUsageRestrictedStep
    {
        #region IProcessor Members
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        /// <summary>
        /// KEY_ON takes no arguments and has no checks; its only rule is the path restriction
        /// below.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("KEY_ON");
        }
        #endregion

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[] 
                {
                    PathType.Int,
                    PathType.Macro
                };
            }
        }
    }

    class StepKeyOff :
        Step,
        IUsageRestrictedStep
    {
        #region IProcessor Members
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // KEY_OFF, like KEY_ON, has no arguments or validation and is barred from interrupt
            // and macro paths.
            return new NyasmCommand("KEY_OFF");
        }
        #endregion

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[] 
                {
                    PathType.Int,
                    PathType.Macro
                };
            }
        }
    }

    class StepSystemFunctionLabel :
        StepSystemFunction
    {
        private string label = "";

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                // The label is stored lowercased so it matches the lowercased name the jump step
                // looks up. Because ToLower is called on the value, assigning null throws here.
                label = value.ToLower();
            }
        }

        #region IProcessor Members
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The emitted label is the shared LABEL_PREFIX followed by the lowercased name, the
            // same prefix the jump step uses for its target.
            return new NyasmLabel(RenderFormat.LABEL_PREFIX + this.label);
        }
        #endregion
    }

    class StepSystemFunctionJumpLabel :
        StepSystemFunction
    {
        #region IProcessor Members
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The name is lowercased before the lookup to match how Label stores names. An unknown
            // target is reported with the name as written.
            if (!provider.GetService<ILabelService>().Contains(Name.ToLower()))
                ec.Add(Location, QCodeErrorId.UnknownLabelInJmpInstruction, Name);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The target is emitted as LABEL_PREFIX plus Name as written, without the lowercasing
            // used in validate.
            return new NyasmCommand(AsmCommandNY45.XJMP,
                CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name));
        }
        #endregion
    }

    abstract class StepSystemFunctionPlayM :
        StepSystemFunctionPlayBase
    {
        /// <summary>
        /// Fixed at construction, this flag selects the PlayMS form of the command and of the
        /// program flags in the derived step.
        /// </summary>
        private readonly bool sMode;
        protected StepSystemFunctionPlayM(bool sMode)
        {
            this.sMode = sMode;
        }

        protected bool SMode
        {
            get { return sMode; }
        }

        #region IProcessor Members
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            IOptionService optionService = provider.GetService<IOptionService>();
            IMdbService mdbService = provider.GetService<IMdbService>();
            // Melody playback is rejected on the NY47 family and on the NY200 group, and
            // separately whenever no MDB is loaded, so both errors can appear together.
            if( optionService.ChipFamily == Quaneno.Core.ChipFamily.NY47 ||
                optionService.ChipGroup == ChipGroup.NY200 )
                ec.Add( Location, QCodeErrorId.InstructionNotExistOnChip );

            if (!mdbService.HasMdb)
                ec.Add(Location, QCodeErrorId.FunctionPlayNeedMdb );
        }
        #endregion
    }

    class StepSystemFunctionPlayMRaw :
        StepSystemFunctionPlayM
    {

        #region Constructor
        public StepSystemFunctionPlayMRaw( bool sMode)
            : base( sMode )
        {
        }
        #endregion

        #region Properties

        private String melodyName = "";

        public String MelodyName
        {
            get { return melodyName; }
            set { melodyName = value; }
        }
        #endregion

        #region IProcessor Members

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IProgramConfig refs = provider.GetService<IProgramConfig>();
            // For each path the step can run in, PlayM is flagged. PlayMS is also flagged when the
            // step is in S mode, or, in normal mode, when any of that path's WaitAN, WaitDN,
            // WaitMN, WaitTN or WaitVN flags is already set.
            if (IsBg1)
            {
                refs.hasBg1PlayM = true;
                if (SMode)
                    refs.hasBg1PlayMS = true;
                else
                {
                    // These wait flags are read as they stand at this moment, so a wait step
                    // collected later in the same path does not raise PlayMS here.
                    if (refs.hasBg1WaitAN || refs.hasBg1WaitDN ||
                        refs.hasBg1WaitMN || refs.hasBg1WaitTN ||
                        refs.hasBg1WaitVN)
                        refs.hasBg1PlayMS = true;
                }
            }
            else if (IsBg2)
            {
                refs.hasBg2PlayM = true;
                if (SMode)
                    refs.hasBg2PlayMS = true;
                else
                {
                    if (refs.hasBg2WaitAN || refs.hasBg2WaitDN ||
                        refs.hasBg2WaitMN || refs.hasBg2WaitTN ||
                        refs.hasBg2WaitVN)
                        refs.hasBg2PlayMS = true;
                }
            }
            else if (FgPath is QCodeSubroutine)
            {
                // A subroutine step repeats the same per-path rule for every path the subroutine
                // is used in, so one step can flag up to three paths.
                QCodeSubroutine sub = FgPath as QCodeSubroutine;
                if (sub.UsedInBg1)
                {
                    refs.hasBg1PlayM = true;
                    if (SMode)
                        refs.hasBg1PlayMS = true;
                    else
                    {
                        if (refs.hasBg1WaitAN || refs.hasBg1WaitDN ||
                            refs.hasBg1WaitMN || refs.hasBg1WaitTN ||
                            refs.hasBg1WaitVN)
                            refs.hasBg1PlayMS = true;
                    }
                }
                if (sub.UsedInBg2)
                {
                    refs.hasBg2PlayM = true;
                    if (SMode)
                        refs.hasBg2PlayMS = true;
                    else
                    {
                        if (refs.hasBg2WaitAN || refs.hasBg2WaitDN ||
                            refs.hasBg2WaitMN || refs.hasBg2WaitTN ||
                            refs.hasBg2WaitVN)
                            refs.hasBg2PlayMS = true;
                    }
                }

                if (sub.UsedInFg)
                {
                    refs.hasFgPlayM = true;
                    if (SMode)
                        refs.hasFgPlayMS = true;
                    else
                    {
                        if (refs.hasFgWaitAN || refs.hasFgWaitDN ||
                            refs.hasFgWaitMN || refs.hasFgWaitTN ||
                            refs.hasFgWaitVN)
                            refs.hasFgPlayMS = true;
                    }
                }
            }
            else
            {
                // A step in a plain foreground path gets the same rule applied to the foreground
                // flags.
                refs.hasFgPlayM = true;
                if (SMode)
                    refs.hasFgPlayMS = true;
                else
                {
                    if (refs.hasFgWaitAN || refs.hasFgWaitDN ||
                        refs.hasFgWaitMN || refs.hasFgWaitTN ||
                        refs.hasFgWaitVN)
                        refs.hasFgPlayMS = true;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            IOptionService optionService = provider.GetService<IOptionService>();
            IMdbService mdbService = provider.GetService<IMdbService>();
            if ( mdbService.HasMdb )
            {
                // If the name resolves, it is overwritten with the entry's own label, so the later
                // lookup and the emitted melody label use the MDB spelling.
                IQCodeMdbFileEntry entry = mdbService.GetEntry( melodyName );
                if ( entry != null )
                    melodyName = entry.Label; //normalize label name to the name in mdb
            }

            // The entry check runs only on chips that support the instruction and only when an MDB
            // is loaded. When no MDB is loaded, the base validate has already reported that.
            if( optionService.ChipFamily == Quaneno.Core.ChipFamily.NY47 || 
                optionService.ChipGroup == ChipGroup.NY200 )
                ec.Add( Location, QCodeErrorId.InstructionNotExistOnChip );
            else
            {
                if (mdbService.HasMdb && mdbService.GetEntry(melodyName) == null)
                    ec.Add(Location, QCodeErrorId.EntryNotFoundInMdb, melodyName);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The entry must exist and be a QCodeMd2FileEntry. A null lookup result would make the
            // dereferences below throw, so codegen expects a melody that validate found.
            QCodeMd2FileEntry entry = (QCodeMd2FileEntry)provider.GetService<IMdbService>().GetEntry( melodyName );

            //MelodyLabel . ( int ) . ( U \ A )
            List<INyasmExpression> exprs = new List<INyasmExpression>();
            exprs.Add(CodegenHelper.AsExpression(RenderFormat.FormatMelodyLabel(melodyName)));
            exprs.Add(CodegenHelper.AsExpression(entry.ChannelNumber));
            // The third argument is 1 when the entry uses ADSR and 0 otherwise, following the
            // formatted melody label and the channel number.
            exprs.Add(entry.UseAdsr ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0));

            // The command is chosen by path and then by mode: BG1 or BG2 when flagged and
            // foreground otherwise, each with an MS form when SMode is set. Unlike
            // collectInformation, codegen does not consult subroutine usage here.
            if (IsBg1)
            {
                if(SMode)
                    return new NyasmCommand("BG1_PlayMS", exprs);
                else
                    return new NyasmCommand("BG1_PlayM", exprs);
            }
            if (IsBg2)
            {
                if (SMode)
                    return new NyasmCommand("BG2_PlayMS", exprs);
                else
                return new NyasmCommand("BG2_PlayM", exprs);
            }
            if (SMode)
                return new NyasmCommand("FG_PlayMS", exprs);
            else
            return new NyasmCommand("FG_PlayM", exprs);
        }
        #endregion

    }
}
