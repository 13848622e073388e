/*
 * Models conditional branch steps. Each step names a true target and an optional false target, and
 * each name is resolved against FG, BG1 and BG2 paths, labels and subroutines. calcRefCount,
 * validate and codegen each look the names up again through IPathService and ILabelService, and
 * they do not all use the same lookup order. A derived step's codegen emits one conditional jump
 * command whose last two arguments come from TruePathLabel, then appends the false-branch jump
 * from codegenFalsePath. The checksum variant also sets a program config flag while collecting
 * information. The channel variant validates an optional channel operand, and when none is given
 * it emits the number 6.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// 条件付きステップベースクラス
    /// </summary>
    internal abstract class StepConditionalBase : Step, IConditionalStepModel
    {
        /// <summary>
        /// Both lists stay null until an Add overload or a setter creates them. Null and empty are
        /// treated differently by ContainsComposite.
        /// </summary>
        private List<Step> trueSteps;
        private List<Step> falseSteps;

        public StepConditionalBase()
        {
            Type = StepType.CONDITION;
        }

        /// <summary>
        /// 条件成立のとき遷移するパスの名前
        /// </summary>
        public NameModel TruePath { get; set; }
        /// <summary>
        /// 条件不成立のとき遷移するパスの名前
        /// </summary>
        public NameModel FalsePath { get; set; }

        /// <summary>
        /// True文の子ステップを追加する。
        /// </summary>
        /// <param name="step"></param>
        public void AddTruePathStep(Step step)
        {
            if (trueSteps == null) trueSteps = new List<Step>();
            trueSteps.Add(step);
        }

        /// <summary>
        /// This overload only creates an empty list if there is none, so ContainsComposite turns
        /// true even when no child step is ever added.
        /// </summary>
        public void AddTruePathStep()
        {
            if (trueSteps == null) trueSteps = new List<Step>();
        }

        /// <summary>
        /// True文の子ステップのリスト。翻訳済みの場合のみ設定される
        /// </summary>
        public List<Step> TrueSteps
        {
            get { return trueSteps; }
            set { trueSteps = value; }
        }
        /// <summary>
        /// False文の子ステップを追加する。
        /// </summary>
        /// <param name="step"></param>
        public void AddFalsePathSteps(Step step)
        {
            if (falseSteps == null) falseSteps = new List<Step>();
            falseSteps.Add(step);
        }

        public void AddFalsePathSteps()
        {
            if (falseSteps == null) falseSteps = new List<Step>();
        }

        /// <summary>
        /// False文の子ステップのリスト。翻訳済みの場合のみ設定される
        /// </summary>
        public List<Step> FalseSteps
        {
            get { return falseSteps; }
            set { falseSteps = value; }
        }

        public bool ContainsComposite
        {
            // True as soon as either list exists, even if it is empty.
            get { return trueSteps != null || falseSteps != null; }
        }

        /// <summary>
        /// Adds a reference to the path each branch name resolves to. Lookup order is BG1, then
        /// BG2, then FG, and only the first match counts. A name that resolves to a label, a
        /// subroutine or nothing adds no reference. The casts expect BG lookups to return
        /// QCodeBgPath and FG lookups to return QCodePath.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            // The base step's own references are counted before the branch targets.
            base.calcRefCount(provider);

            IPathService pathService = provider.GetService<IPathService>();

            if (TruePath != null)
            {
                if (pathService.Exists(TruePath.Text, ThreadType.BG1))
                {
                    ((QCodeBgPath)pathService.Get(TruePath.Text, ThreadType.BG1)).AddRefCount(provider);
                }
                else if (pathService.Exists(TruePath.Text, ThreadType.BG2))
                {
                    ((QCodeBgPath)pathService.Get(TruePath.Text, ThreadType.BG2)).AddRefCount(provider);
                }
                else if (pathService.Exists(TruePath.Text, ThreadType.FG))
                {
                    ((QCodePath)pathService.Get(TruePath.Text, ThreadType.FG)).AddRefCount(provider);
                }
            }

            if (FalsePath != null)
            {
                if (pathService.Exists(FalsePath.Text, ThreadType.BG1))
                {
                    ((QCodeBgPath)pathService.Get(FalsePath.Text, ThreadType.BG1)).AddRefCount(provider);
                }
                else if (pathService.Exists(FalsePath.Text, ThreadType.BG2))
                {
                    ((QCodeBgPath)pathService.Get(FalsePath.Text, ThreadType.BG2)).AddRefCount(provider);
                }
                else if (pathService.Exists(FalsePath.Text, ThreadType.FG))
                {
                    ((QCodePath)pathService.Get(FalsePath.Text, ThreadType.FG)).AddRefCount(provider);
                }
            }
        }

        /// <summary>
        /// The base version does no collection of its own. Derived steps call it before their own
        /// work.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
        }

        /// <summary>
        /// Classifies each branch name as exactly one kind, checked in the order FG path, BG1/BG2
        /// path, label, subroutine. The first match wins, so a name that is both an FG path and a
        /// label counts only as an FG path.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();
            ILabelService labelService = provider.GetService<ILabelService>();
            ISubroutineService subroutineService = provider.GetService<ISubroutineService>();

            if (TruePath != null)
            {
                bool truePathFgExists = false;
                bool truePathBgExists = false;
                bool truePathLabelExists = false;
                bool truePathSubExists = false;

                if (pathService.Exists(TruePath.Text, ThreadType.FG))
                {
                    IQCodePath path = pathService.Get(TruePath.Text, ThreadType.FG);
                    truePathFgExists = true;

                    // An FG target must be a NORMAL path; any other path type reports ERR0450 at
                    // the true path's location.
                    if ((path as QCodePath).Type != PathType.NORMAL)
                    {
                        ec.Add(TruePath.Location, QCodeErrorId.ERR0450);
                    }
                }
                else if (pathService.Exists(TruePath.Text, ThreadType.BG1) ||
                    pathService.Exists(TruePath.Text, ThreadType.BG2))
                {
                    truePathBgExists = true;
                }
                else if (labelService.Exists(TruePath.Text))
                {
                    truePathLabelExists = true;
                }
                else if (subroutineService.Exists(TruePath.Text))
                {
                    truePathSubExists = true;
                }

                // ERR0546 is reported, with the name, when the target matched none of the four
                // kinds.
                if (!truePathFgExists && !truePathBgExists && !truePathLabelExists && !truePathSubExists)
                {
                    ec.Add(TruePath.Location, QCodeErrorId.ERR0546, TruePath);
                }
                
                // A subroutine name resolves but is still rejected as a branch target with
                // ERR0171. TruePathLabel has no case for subroutines and would throw for one.
                if (truePathSubExists)
                {
                    ec.Add(TruePath.Location, QCodeErrorId.ERR0171);
                }
            }

            if (FalsePath != null)
            {
                // Same checks as the true path. falsePathBg1Used is set for a BG2 path as well as
                // a BG1 path.
                bool falsePathFgUsed = false;
                bool falsePathBg1Used = false;
                bool falsePathLabelUsed = false;
                bool falsePathSubUsed = false;

                if (pathService.Exists(FalsePath.Text, ThreadType.FG))
                {
                    IQCodePath path = pathService.Get(FalsePath.Text, ThreadType.FG);
                    falsePathFgUsed = true;

                    if ((path as QCodePath).Type != PathType.NORMAL)
                    {
                        ec.Add(FalsePath.Location, QCodeErrorId.ERR0450);
                    }
                }
                else if (pathService.Exists(FalsePath.Text, ThreadType.BG1) ||
                    pathService.Exists(FalsePath.Text, ThreadType.BG2))
                {
                    falsePathBg1Used = true;
                }
                else if (labelService.Exists(FalsePath.Text))
                {
                    falsePathLabelUsed = true;
                }
                else if (subroutineService.Exists(FalsePath.Text))
                {
                    falsePathSubUsed = true;
                }

                if (!falsePathFgUsed && !falsePathBg1Used && !falsePathLabelUsed && !falsePathSubUsed)
                {
                    ec.Add(FalsePath.Location, QCodeErrorId.ERR0546, FalsePath);
                }
                
                if (falsePathSubUsed)
                {
                    ec.Add(FalsePath.Location, QCodeErrorId.ERR0171);
                }
            }
        }

        /// <summary>
        /// TRUE文で指定された場所のラベルを指すNyasm式を返します。
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="label"></param>
        /// <returns></returns>
        protected IEnumerable<INyasmExpression> TruePathLabel(IServiceProvider provider, string label)
        {
            // Returns a pair: the firmware thread constant and the label expression for the true
            // target. Existence is tested with TruePath.Text, but the label is built from the
            // label argument; the callers shown pass TruePath.Text. The order is FG path, BG path,
            // then label. An FG path uses FormatPathLabel, a BG path uses FormatBgPathLabel, and a
            // label uses LABEL_PREFIX.
            IPathService pathService = provider.GetService<IPathService>();
            ILabelService labelService = provider.GetService<ILabelService>();

            if (pathService.Exists(TruePath.Text, ThreadType.FG))
            {
                return new INyasmExpression[]
                {
                    FirmwareApi.FG,
                    CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(label))
                };

            }
            else if (pathService.Exists(TruePath.Text, ThreadType.BG1) ||
                pathService.Exists(TruePath.Text, ThreadType.BG2))
            {
                ThreadType threadType = ThreadType.UNKNOWN;
                // The BG thread comes from TryGetThreadType, not from whichever Exists call
                // matched. A result other than BG1 or BG2 falls through to the exception at the
                // end.
                pathService.TryGetThreadType(TruePath.Text, out threadType);

                switch (threadType)
                {
                    case ThreadType.BG1:
                        return new INyasmExpression[]
                        {
                            FirmwareApi.BG1,
                            CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(label))
                        };
                    case ThreadType.BG2:
                        return new INyasmExpression[]
                        {
                            FirmwareApi.BG2,
                            CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(label))
                        };
                    default:
                        break;
                }
            }
            else if (labelService.Exists(TruePath.Text))
            {
                QCodeLabel qcodeLabel = labelService.Get(TruePath.Text);                
                ThreadType threadType = ThreadType.UNKNOWN;

                if (qcodeLabel.ParentPath is IQCodeIrReceivePath)
                {
                    // 割り込み受付ルーチン→FG固定
                    threadType = ThreadType.FG;

                }
                else
                {
                    // Any other label takes the thread of its parent path, looked up by that
                    // path's name.
                    pathService.TryGetThreadType(qcodeLabel.ParentPath.Name, out threadType);
                }

                switch (threadType)
                {
                    case ThreadType.FG:
                        return new INyasmExpression[]
                        {
                            FirmwareApi.FG,
                            CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + label)
                        };
                    case ThreadType.BG1:
                        return new INyasmExpression[]
                        {
                            FirmwareApi.BG1,
                            CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + label)
                        };
                    case ThreadType.BG2:
                        return new INyasmExpression[]
                        {
                            FirmwareApi.BG2,
                            CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + label)
                        };
                    default:
                        break;
                }
            }

            // Reached when the name is neither a path nor a label, for example a subroutine, or
            // when no FG/BG1/BG2 thread could be found.
            throw new ArgumentException("condition path not found");
        }

        /// <summary>
        /// コード生成の条件不成立パス。条件付き分岐命令の末端に追加される無条件分岐コードを生成する
        /// </summary>
        /// <param name="codes"></param>
        /// <param name="provider"></param>
        protected void codegenFalsePath(INyasmCodeCollection codes, IServiceProvider provider)
        {
            // With no false target nothing is emitted, and execution continues past the
            // conditional jump.
            if (FalsePath == null) return;

            IPathService pathService = provider.GetService<IPathService>();
            ILabelService labelService = provider.GetService<ILabelService>();

            // If the name resolves to nothing, threadType stays UNKNOWN and nyasmExpr stays null.
            // No case in the matrix below matches, so no code is added.
            ThreadType threadType = ThreadType.UNKNOWN;
            INyasmExpression nyasmExpr = null;
            // Lookup order here is FG, BG1, BG2, label. A subroutine name emits nothing.
            if (pathService.Exists(FalsePath.Text, ThreadType.FG))
            {
                threadType = ThreadType.FG;
                nyasmExpr = CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(FalsePath.Text));

            }
            else if (pathService.Exists(FalsePath.Text, ThreadType.BG1))
            {
                threadType = ThreadType.BG1;
                nyasmExpr = CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(FalsePath.Text));

            }
            else if (pathService.Exists(FalsePath.Text, ThreadType.BG2))
            {
                threadType = ThreadType.BG2;
                nyasmExpr = CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(FalsePath.Text));

            }
            else if (labelService.Exists(FalsePath.Text))
            {
                QCodeLabel qcodeLabel = labelService.Get(FalsePath.Text);
                // A label takes the thread of its parent path; as in TruePathLabel, a label inside
                // an IR receive routine is always treated as FG.
                if (qcodeLabel.ParentPath is IQCodeIrReceivePath)
                {
                    threadType = ThreadType.FG;
                }
                else
                {
                    pathService.TryGetThreadType(qcodeLabel.ParentPath.Name, out threadType);
                }
                // The label expression uses the false path's own name with LABEL_PREFIX, as
                // TruePathLabel does for labels.
                nyasmExpr = CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + FalsePath.Text);

            }

            // When the target's thread equals the current step's thread, a single Jump command is
            // emitted. When it differs, the matching Play command starts the target thread and
            // M_QCI_End with FBG follows. For example, a step in BG1 whose false target is an FG
            // path emits M_QCI_FGPlay and then M_QCI_End.
            if (IsFg)
            {
                if (threadType == ThreadType.FG)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_FgJump", nyasmExpr)); 

                }
                else if (threadType == ThreadType.BG1)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Play", nyasmExpr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                    
                }
                else if (threadType == ThreadType.BG2)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Play", nyasmExpr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                }
            }
            else if (IsBg1)
            {
                if (threadType == ThreadType.FG)
                {
                    // The Play command is for the target's thread, while the End command that
                    // follows takes FBG.
                    codes.AddCode(new NyasmCommand("M_QCI_FGPlay", nyasmExpr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));

                }
                else if (threadType == ThreadType.BG1)
                {
                    // Same thread as the current step, so a single jump with no End.
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Jump", nyasmExpr));

                }
                else if (threadType == ThreadType.BG2)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Play", nyasmExpr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));
                }
            }
            else if (IsBg2)
            {
                if (threadType == ThreadType.FG)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_FGPlay", nyasmExpr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));

                }
                else if (threadType == ThreadType.BG1)
                {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Play", nyasmExpr));
                    codes.AddCode(new NyasmCommand("M_QCI_End", FBG));

                }
                else if (threadType == ThreadType.BG2)
                {
                    // A BG2 step targeting BG2 jumps within its own thread.
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Jump", nyasmExpr));
                }
            }
        }
    }

    /// <summary>
    /// Emits M_QCI_JmpChecksum with FBG, the checksum label name and the true target's thread and
    /// label, followed by the false-branch jump.
    /// </summary>
    internal class StepConditionalChecksum : StepConditionalBase
    {
        /// <summary>
        /// The step is not allowed in the eight path types listed: the four IR receive paths,
        /// POWER_ON, WAKE_UP, SLEEP and STANDBY.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.IR_RECEIVE_1,
                    PathType.IR_RECEIVE_2,
                    PathType.IR_RECEIVE_3,
                    PathType.IR_RECEIVE_4,
                    PathType.POWER_ON,
                    PathType.WAKE_UP,
                    PathType.SLEEP,
                    PathType.STANDBY
                };
            }
        }

        /// <summary>
        /// Arguments go in this order: FBG, checksum label name, thread constant, target label.
        /// TruePath must be set, because its Text is read here and inside TruePathLabel.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection codes = new NyasmCodeCollection();            
            codes.AddCode(new NyasmCommand("M_QCI_JmpChecksum",
                (INyasmExpressionCollection)new NyasmExpressionCollection()
                    .Add(FBG, CodegenHelper.AsExpression(CodegenCommand.ChecksumLabelName))
                    .Add(TruePathLabel(provider, TruePath.Text))));
            codegenFalsePath(codes, provider);
            return codes;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // Runs the base collection first, then sets a program-wide flag so that checksum
            // support is part of the program config.
            base.collectInformation(provider);

            // チェックサム使用の設定フラグを立てる
            var programConfigService = provider.GetService<IProgramConfigService>();
            programConfigService.Set(ConfigId.CHECKSUM);
        }

        /// <summary>
        /// Adds no checks of its own beyond the base class's branch-target checks.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
        }
    }

    /// <summary>
    /// Branches on the state of a voice channel. It is forbidden in the same path types as the
    /// checksum step.
    /// </summary>
    internal class StepConditionalChUsed : StepConditionalBase
    {
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.IR_RECEIVE_1,
                    PathType.IR_RECEIVE_2,
                    PathType.IR_RECEIVE_3,
                    PathType.IR_RECEIVE_4,
                    PathType.POWER_ON,
                    PathType.WAKE_UP,
                    PathType.SLEEP,
                    PathType.STANDBY
                };
            }
        }

        /// <summary>
        /// Optional. When null, validation skips the channel rule and codegen emits 6.
        /// </summary>
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            if (Channel != null)
            {
                // Checks the channel against the supported voice channels from Info. Any rule
                // failure goes to ec together with the given error text.
                ParameterRules.Apply(
                    ParameterRules.IsChannel(
                        Info.SupportedVoiceChannels,
                        Info.VoiceChannelsText_NumberOrChannel),
                    Channel).PopulateTo(ec);
            }
        }

        /// <summary>
        /// Arguments go in this order: FBG, channel number, thread constant, target label. The
        /// false-branch jump is appended afterwards.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection codes = new NyasmCodeCollection();            
            codes.AddCode(new NyasmCommand("M_QCI_JmpPlayCh",
                (INyasmExpressionCollection)new NyasmExpressionCollection()
                    .Add(FBG,
                        Channel == null ? CodegenHelper.AsExpression(6) : CodegenHelper.AsExpression(this.Channel.NumberValue))
                    .Add(TruePathLabel(provider, TruePath.Text))
                ));
            codegenFalsePath(codes, provider);
            return codes;
        }

    }
}
