/*
 * Wraps another step and puts background-thread control in front of it. Each of the two slots, bg1
 * and bg2, holds a path name, the reserved word "x" or "off", or an empty string. The path, macro
 * and subroutine properties forward to the wrapped step, and each compiler pass
 * (collectInformation, validate, calcRefCount, codegen) does its own background work and hands on
 * to the target. validate can rewrite the slots by moving a lone bg2 path name from bg1 into bg2,
 * and calcRefCount and codegen read the rewritten values, so validate must run before them. "off"
 * sets stop flags during collectInformation and emits StopBg commands in codegen.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    using CodegenHelper = Quaneno.QCode.Compiler.NY9T.CodegenHelper;
    
    class StepBgDecorator : Step
    {
        /// <summary>
        /// The wrapped step. The properties, Accept and Resolve fall back to the decorator's own
        /// state when it is null, but collectInformation, validate and codegen call it without a
        /// check.
        /// </summary>
        private Step targetStep;
        /// <summary>
        /// Slot values are stored lowercase, so every comparison against "off", "x" and path names
        /// is made on lowercase text.
        /// </summary>
        private string bg1;
        private string bg2;
        
        /// <summary>
        /// bg1 must not be null, because ToLower is called on it. A null bg2 becomes an empty
        /// string, so later code only has to test for "".
        /// </summary>
        public StepBgDecorator(Step target, string bg1, string bg2 = null)
        {
            this.targetStep = target;
            this.bg1 = bg1.ToLower();
            this.bg2 = bg2 == null ? string.Empty : bg2.ToLower();
        }

        public Step TargetStep
        {
            get
            {
                return targetStep;
            }
        }


        /// <summary>
        /// Reads come from the target, and writes go to both the target and the base. The decorator
        /// and the step it wraps therefore report the same path. BgPath and Macro below follow the
        /// same pattern.
        /// </summary>
        public override NY9TQCodePath FgPath
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.FgPath;
                }
                return base.FgPath;
            }
            set
            {
                if (targetStep != null)
                {
                    targetStep.FgPath = value;
                }
                base.FgPath = value;
            }
        }

        public override NY9TQCodeBgPath BgPath
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.BgPath;
                }
                return base.BgPath;
            }
            set
            {
                if (targetStep != null)
                {
                    targetStep.BgPath = value;
                }
                base.BgPath = value;
            }
        }

        public override QCodeMacro Macro
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.Macro;
                }
                return base.Macro;
            }
            set
            {
                if (targetStep != null)
                {
                    targetStep.Macro = value;
                }
                base.Macro = value;
            }
        }
        
        /// <summary>
        /// Read-only. When a target is present, collectInformation sees the target's subroutine and
        /// its UsedIn flags.
        /// </summary>
        public override QCodeSubroutine Subroutine
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.Subroutine;
                }
                return base.Subroutine;
            }
        }

        /// <summary>
        /// The visitor sees the decorator first, then the wrapped step.
        /// </summary>
        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);
            
            if (targetStep != null)
            {
                targetStep.Accept(visitor);
            }
        }

        /// <summary>
        /// Only the target is resolved. The slot names are looked up later, through IPathService,
        /// in validate, calcRefCount and codegen.
        /// </summary>
        public override void Resolve(IServiceProvider provider)
        {
            if (targetStep != null)
            {
                targetStep.Resolve(provider);
            }
        }

        /// <summary>
        /// Records in IProgramConfig which stop flags the slots ask for. In a BG1 thread the first
        /// slot refers to the other background thread, so "off" there sets STOP_BG2, and in a BG2
        /// thread it sets STOP_BG1. This matches the StopBg commands that codegen emits.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            // A subroutine can be used by several threads, so the flags for each using thread are
            // set. For example, a subroutine used in FG and BG2 with bg1="off" sets STOP_BG1
            // through both of them.
            if (InSubroutine)
            {
                if (Subroutine.UsedInFg)
                {
                    if (bg1.Equals("off"))
                    {
                        config.Set(ConfigId.STOP_BG1);
                    }
                    if (bg2.Equals("off"))
                    {
                        config.Set(ConfigId.STOP_BG2);
                    }
                }
                if (Subroutine.UsedInBg1)
                {
                    if (bg1.Equals("off"))
                    {
                        config.Set(ConfigId.STOP_BG2);
                    }
                }
                if (Subroutine.UsedInBg2)
                {
                    if (bg1.Equals("off"))
                    {
                        config.Set(ConfigId.STOP_BG1);
                    }
                }
            }

            // In the foreground, an "off" in either slot asks for the matching stop support.
            if (IsFg)
            {
                if (bg1.Equals("off"))
                {
                    config.Set(ConfigId.STOP_BG1);
                }
                if (bg2.Equals("off"))
                {
                    config.Set(ConfigId.STOP_BG2);
                }
            }

            if (IsBg1 && bg1.Equals("off"))
            {
                config.Set(ConfigId.STOP_BG2);
            }
            if (IsBg2 && bg1.Equals("off"))
            {
                config.Set(ConfigId.STOP_BG1);
            }
            
            // The target's flags are collected after the decorator's own.
            targetStep.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService pathServ = provider.GetService<IPathService>();
            // 路径限制
            if (IsBg1)
            {
                // Inside BG1 only the first slot may be used, so any second parameter is reported.
                // This check runs before the slot swap below.
                if (!"".Equals(bg2))
                {
                    ec.Add(Location, QCodeErrorId.FGX0_Cmd_Not_Allow_Bg2_1param_In_Bg1);
                }
            }
            if (IsBg2)
            {
                if (!"".Equals(bg2))
                {
                    ec.Add(Location, QCodeErrorId.BG1X_Cmd_Not_Allow_Bg2_1param_In_Bg2);
                }
            }

            // A single name that is a bg2 path moves to the second slot, and the first slot
            // becomes "x". For example, bg1="song", bg2="" with "song" a bg2 path becomes bg1="x",
            // bg2="song". A name defined as both a bg1 and a bg2 path is treated as bg2 here. The
            // change stays in the fields for calcRefCount and codegen.
            if (bg2 == null || "".Equals(bg2))
            {
                if (bg1 != null && !"".Equals(bg1) && pathServ.ContainsBg2Path(bg1))
                {
                    bg2 = bg1;
                    bg1 = "x";
                }
            }

            // Any slot value other than "", "x" or "off" must be a defined path of that slot's
            // kind. The unknown name is passed with the error.
            if (!"".Equals(bg1) && !"x".Equals(bg1) && !"off".Equals(bg1) && !pathServ.ContainsBg1Path(bg1))
            {
                ec.Add(Location, QCodeErrorId.BG1_Undefined_0, bg1);
            }
            if (!"".Equals(bg2) && !"x".Equals(bg2) && !"off".Equals(bg2) && !pathServ.ContainsBg2Path(bg2))
            {
                ec.Add(Location, QCodeErrorId.BG2_Undefined_0, bg2);
            }

            // A BG1 thread may not name a BG1 path in its first slot, and a BG2 thread may not
            // name a BG2 path in its second.
            if (IsBg1)
            {
                if (!"".Equals(bg1) && !"x".Equals(bg1) && !"off".Equals(bg1) && pathServ.ContainsBg1Path(bg1))
                {
                    ec.Add(Location, QCodeErrorId.Cmd_Not_Allow_BG1_In_BG1);
                }
            }
            if (IsBg2)
            {
                if (!"".Equals(bg2) && !"x".Equals(bg2) && !"off".Equals(bg2) && pathServ.ContainsBg2Path(bg2))
                {
                    ec.Add(Location, QCodeErrorId.BG1X_Cmd_Not_Allow_Bg2_1param_In_Bg2);
                }
            }
            // In FG, a bg2 path in the first slot or a bg1 path in the second is in the wrong
            // position. After the swap above, the first check can only fire when the second slot
            // was also given.
            if (IsFg)
            {
                if (!"".Equals(bg1) && !"x".Equals(bg1) && !"off".Equals(bg1) && pathServ.ContainsBg2Path(bg1))
                {
                    ec.Add(Location, QCodeErrorId.FGX0_First_Param_0_Illegal_In_Fg, bg1);
                }
                if (!"".Equals(bg2) && !"x".Equals(bg2) && !"off".Equals(bg2) && pathServ.ContainsBg1Path(bg2))
                {
                    ec.Add(Location, QCodeErrorId.FGX0_Second_Param_0_Illegal_In_Fg_As_Bg2, bg2);
                }
            }

            // The target is validated last, so its errors follow the decorator's.
            targetStep.validate(ec, provider);
        }

        /// <summary>
        /// Each named path in a slot gains one reference; "", "x" and "off" add none. This runs on
        /// the slot values as validate left them.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            
            IPathService pathServ = provider.GetService<IPathService>();

            if (!"".Equals(bg1) && !"x".Equals(bg1) && !"off".Equals(bg1))
            {
                pathServ.AddRefCount(bg1, provider);
            }
            if (!"".Equals(bg2) && !"x".Equals(bg2) && !"off".Equals(bg2))
            {
                pathServ.AddRefCount(bg2, provider);
            }
        }

        /// <summary>
        /// The returned collection holds the stop commands first, then at most one BG command, then
        /// the target's code.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection codeColl = new NyasmCodeCollection();
            IPathService pathServ = provider.GetService<IPathService>();

            // bg stop instructions
            if (IsBg1 && "off".Equals(bg1))
            {
                // In BG1, "off" in the first slot stops BG2, and in BG2 it stops BG1. Only FG
                // reads "off" in the second slot.
                codeColl.AddCode(new NyasmCommand("StopBg2"));
            }
            if (IsBg2 && "off".Equals(bg1))
            {
                codeColl.AddCode(new NyasmCommand("StopBg1"));
            }
            if (IsFg && "off".Equals(bg1))
            {
                codeColl.AddCode(new NyasmCommand("StopBg1"));
            }
            if (IsFg && "off".Equals(bg2))
            {
                codeColl.AddCode(new NyasmCommand("StopBg2"));
            }
            
            // An empty or reserved slot gives path id 0, and the BG command is emitted only if at
            // least one id is nonzero. For example, in FG with bg1="off" and bg2="song", where
            // song has id 3, the output is StopBg1 followed by BG 0, 3. Names looked up here are
            // expected to have passed validate's undefined-path checks.
            if (IsFg)
            {
                int bg1PathId = 0;
                if (!"".Equals(bg1) && !"x".Equals(bg1) && !"off".Equals(bg1))
                {
                    bg1PathId = pathServ.GetBg1Path(bg1).Id;
                }
                int bg2PathId = 0;
                if (!"".Equals(bg2) && !"x".Equals(bg2) && !"off".Equals(bg2))
                {
                    bg2PathId = pathServ.GetBg2Path(bg2).Id;
                }
                if (bg1PathId != 0 || bg2PathId != 0)
                {
                    codeColl.AddCode(new NyasmCommand("BG", CodegenHelper.AsExpression(bg1PathId), CodegenHelper.AsExpression(bg2PathId)));
                }
            }
            else
            {
                // Threads other than FG build the BG command from both slots in the same way.
                int bg1PathId = 0;
                int bg2PathId = 0;
                if (!"".Equals(bg1) && !"x".Equals(bg1) && !"off".Equals(bg1))
                {
                    bg1PathId = pathServ.GetBg1Path(bg1).Id;
                }
                if (!"".Equals(bg2) && !"x".Equals(bg2) && !"off".Equals(bg2))
                {
                    bg2PathId = pathServ.GetBg2Path(bg2).Id;
                }
                if (bg1PathId != 0 || bg2PathId != 0)
                {
                    codeColl.AddCode(new NyasmCommand("BG", CodegenHelper.AsExpression(bg1PathId), CodegenHelper.AsExpression(bg2PathId)));
                }
            }

            // The wrapped step's code always follows the stop and BG commands.
            codeColl.AddCode(targetStep.codegen(provider));
            return codeColl;
        }
        

    }


}
