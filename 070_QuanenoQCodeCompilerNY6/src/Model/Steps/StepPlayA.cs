/*
 * Models the PlayA statement, which plays a named action on a channel, optionally with a pin,
 * looping, or in the s mode chosen at construction. collectInformation resolves ActionName to a
 * target and decides from it whether VDX mode applies. It then records in the shared program
 * configuration the channel, the loop, the per-group (BG1, BG2, FG) play variants and the VDX or
 * VIX channel type. validate checks the pin rules for that mode, the action file and the channel.
 * codegen and codegenForSentence read the same target and mode, so collectInformation must run
 * before either of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    class StepPlayA : StepSystemFunctionPlayBase {
        public StepPlayA(bool sMode, bool vioMode) {
            this.sMode = sMode;
        }
        public Operand PinOp { get; set; }
        public String ActionName { get; set; }
        public Operand Channel { get; set; }
        public bool Loop { get; set; }
        /// <summary>
        /// Chooses the S variants: M_QCI_PlayAS in codegen, 0 as the last sentence operand, and the
        /// *_PLAYAS configuration flags.
        /// </summary>
        private bool sMode;
        /// <summary>
        /// Derived in collectInformation from the resolved target (true when the target is not
        /// single); until then it is false, which also affects SupportsSentence.
        /// </summary>
        public bool vdxMode;
        /// <summary>
        /// Set by collectInformation via resolve; both code generators use it directly, so they
        /// require collectInformation to have run first.
        /// </summary>
        private IPlayATarget target;

        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
            IOperandService operands = provider.GetService<IOperandService>();
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            IActionService actions = provider.GetService<IActionService>();
            // resolve returns a new target on every branch, so after this line target is non-null.
            target = resolve(actions);
            if (target != null) {
                target.TryFind(provider);
                vdxMode = !target.IsSingle; // VDXファイルを指定する
            }
            // オペランドが入っているなら、フレームを参照しておく
            if (PinOp != null) {
                // Only looked up here; the operand's type and value are checked in validate.
                operands.FindOperand(PinOp);
            }
            // チャネル構成開始
            switch (Channel.NumberValue) {
                case 1:
                    config.Set(ConfigId.ACTION_CH1);
                    break;
                case 2:
                    config.Set(ConfigId.ACTION_CH2);
                    break;
                case 3:
                    config.Set(ConfigId.ACTION_CH3);
                    break;
                case 4:
                    config.Set(ConfigId.ACTION_CH4);
                    break;
                case 5:
                    config.Set(ConfigId.ACTION_CH5);
                    break;
                case 6:
                    config.Set(ConfigId.ACTION_CH6);
                    break;
                case 7:
                    config.Set(ConfigId.ACTION_CH7);
                    break;
                case 8:
                    config.Set(ConfigId.ACTION_CH8);
                    break;
            }
            // ループ構成の解決
            if (Loop && Channel.NumberValue >= 1 && Channel.NumberValue <= 8) {
                config.EnableActionChannelLoop(Channel.NumberValue);
            }
            // カーソル・キャンセル無効化のための構成・BG1系
            if (IsBg1) {
                if (sMode) {
                    config.Set(ConfigId.BG1_PLAYAS);
                    if (vdxMode) {
                        config.Set(ConfigId.BG1_PLAYAS_VIO);
                    }
                } else {
                    // In plain mode, BG1_PLAYA is recorded, and BG1_PLAYAS is added when any BG1
                    // WAIT*_N flag is already set. IsAnySet sees only flags set by steps collected
                    // before this one, so the outcome depends on collection order.
                    config.Set(ConfigId.BG1_PLAYA);
                    if (vdxMode) {
                        config.Set(ConfigId.BG1_PLAYA_VIO);
                    }
                    // 書式を用いたWaitコマンド集合を用いている場合は、 sモードのようにカーソルをキャンセルする
                    if (
                          config.IsAnySet(ConfigId.BG1_WAITA_N)
                        || config.IsAnySet(ConfigId.BG1_WAITD_N)
                        || config.IsAnySet(ConfigId.BG1_WAITM_N)
                        || config.IsAnySet(ConfigId.BG1_WAITV_N)
                        ) {
                        // この場合はカーソルをキャンセルしておく
                        config.Set(ConfigId.BG1_PLAYAS);
                    }
                }
            }
            // カーソル・キャンセル無効化のための構成・BG2系
            if (IsBg2) {
                if (sMode) {
                    config.Set(ConfigId.BG2_PLAYAS);
                    if (vdxMode) {
                        config.Set(ConfigId.BG2_PLAYAS_VIO);
                    }
                } else {
                    // Same rule as BG1: BG2_PLAYAS is added when a BG2 WAIT*_N flag is already
                    // set.
                    config.Set(ConfigId.BG2_PLAYA);
                    if (vdxMode) {
                        // This sets BG2_PLAYA_VIO, as the BG1 and FG branches set the
                        // PLAYA_VIO form.
                        config.Set(ConfigId.BG2_PLAYA_VIO);
                    }
                    // 書式を用いたWaitコマンド集合を用いている場合は、 sモードのようにカーソルをキャンセルする
                    if (
                          config.IsAnySet(ConfigId.BG2_WAITA_N)
                        || config.IsAnySet(ConfigId.BG2_WAITD_N)
                        || config.IsAnySet(ConfigId.BG2_WAITM_N)
                        || config.IsAnySet(ConfigId.BG2_WAITV_N)
                        ) {
                        // この場合はカーソルをキャンセルしておく
                        config.Set(ConfigId.BG2_PLAYAS);
                    }
                }
            }
            // カーソル・キャンセル無効化のための構成・FG系
            if (IsFg) {
                if (sMode) {
                    config.Set(ConfigId.FG_PLAYAS);
                    if (vdxMode) {
                        config.Set(ConfigId.FG_PLAYAS_VIO);
                    }
                } else {
                    // Same rule again for FG, using the FG WAIT*_N flags.
                    config.Set(ConfigId.FG_PLAYA);
                    if (vdxMode) {
                        config.Set(ConfigId.FG_PLAYA_VIO);
                    }
                    // 書式を用いたWaitコマンド集合を用いている場合は、 sモードのようにカーソルをキャンセルする
                    if (
                          config.IsAnySet(ConfigId.FG_WAITA_N)
                        || config.IsAnySet(ConfigId.FG_WAITD_N)
                        || config.IsAnySet(ConfigId.FG_WAITM_N)
                        || config.IsAnySet(ConfigId.FG_WAITV_N)
                        ) {
                        // この場合はカーソルをキャンセルしておく
                        config.Set(ConfigId.FG_PLAYAS);
                    }
                }
            }
            // チャネルのスキャンコードを有効にしておく
            config.EnableActionChannel(Channel.NumberValue);
            // EnableActionChannel just above runs for any channel value, without the 1..8 test
            // used for the loop. After it, exactly one VDX or VIX type flag for the channel is
            // set; for example, VIX on channel 2 sets ACTION_TYPE_VIX_CH2.
            if (vdxMode) {
                switch (Channel.NumberValue) {
                    case 1:
                        config.Set(ConfigId.ACTION_TYPE_VDX_CH1);
                        break;
                    case 2:
                        config.Set(ConfigId.ACTION_TYPE_VDX_CH2);
                        break;
                    case 3:
                        config.Set(ConfigId.ACTION_TYPE_VDX_CH3);
                        break;
                    case 4:
                        config.Set(ConfigId.ACTION_TYPE_VDX_CH4);
                        break;
                    case 5:
                        config.Set(ConfigId.ACTION_TYPE_VDX_CH5);
                        break;
                    case 6:
                        config.Set(ConfigId.ACTION_TYPE_VDX_CH6);
                        break;
                    case 7:
                        config.Set(ConfigId.ACTION_TYPE_VDX_CH7);
                        break;
                    case 8:
                        config.Set(ConfigId.ACTION_TYPE_VDX_CH8);
                        break;
                }
            } else {
                switch (Channel.NumberValue) {
                    case 1:
                        config.Set(ConfigId.ACTION_TYPE_VIX_CH1);
                        break;
                    case 2:
                        config.Set(ConfigId.ACTION_TYPE_VIX_CH2);
                        break;
                    case 3:
                        config.Set(ConfigId.ACTION_TYPE_VIX_CH3);
                        break;
                    case 4:
                        config.Set(ConfigId.ACTION_TYPE_VIX_CH4);
                        break;
                    case 5:
                        config.Set(ConfigId.ACTION_TYPE_VIX_CH5);
                        break;
                    case 6:
                        config.Set(ConfigId.ACTION_TYPE_VIX_CH6);
                        break;
                    case 7:
                        config.Set(ConfigId.ACTION_TYPE_VIX_CH7);
                        break;
                    case 8:
                        config.Set(ConfigId.ACTION_TYPE_VIX_CH8);
                        break;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);
            IOperandService operands = provider.GetService<IOperandService>();
            IActionFileService ac = provider.GetService<IActionFileService>();
            // ValidateOperand runs whenever a pin is given, even in VDX mode, where the pin is
            // then rejected.
            if (PinOp != null) {
                operands.ValidateOperand(PinOp);
            }
            // vdxMode comes from collectInformation, so validate must run after it: VDX targets
            // forbid a pin, while VIX targets require one of symbol type Pin.
            if (vdxMode) {
                // VDXファイル使用
                // PINは認めない
                if (PinOp != null) {
                    ec.Add(PinOp.Location, QCodeErrorId.Restriction_StepPlayA_VDXIsNotCompatiblePin, ActionName);
                }
            } else {
                // VIXファイル使用
                // PIN必須
                if (PinOp != null) {
                    ParameterRules.Apply(ParameterRules.OfType(SymbolType.Pin), this.PinOp).PopulateTo(ec);
                } else {
                    ec.Add(Location, QCodeErrorId.Restriction_StepPlayA_NeedPin, ActionName);
                }
            }
            // アクションファイルの定義を検査
            if (!ac.HasActionFile) {
                // エラー
                ec.Add(Location, QCodeErrorId.Restriction_Step_NeedActionFileEntry);
            } else {
                // Checked only when an action file exists, so a missing file yields one error
                // rather than two.
                if (target == null || !target.Exists) {
                    ec.Add(Location, QCodeErrorId.Error_StepPlayA_VioDoesNotExists, ActionName);
                }
            }
            // The channel is always checked here, with the ChannelOnly text, whereas the other
            // steps check it only when present.
            ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_ChannelOnly), Channel).PopulateTo(ec);
        }
        public override bool SupportsSentence {
            get {
                // Depends on vdxMode, so it is only meaningful after collectInformation; it
                // reports false for VDX targets.
                return !(vdxMode);
            }
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            String cmd = "M_QCI_PlayA";
            if (sMode) {
                cmd = "M_QCI_PlayAS";
            }
            IActionFileService ac = provider.GetService<IActionFileService>();
            // Shared by both branches as the label operand.
            String rs = target.GetAsmLabel();
            // Both branches pass FBG, the 0-based channel (channel 4 becomes 3), two pin operands,
            // the target label and the loop constant; VDX passes 0 and 0 where VIX passes the
            // pin's Port and Feet.
            if (vdxMode) {
                // VDX
                return new NyasmCommand(cmd,
                    FBG,
                    CodegenHelper.AsExpression(this.Channel.NumberValue - 1),
                    CodegenHelper.AsExpression(0),
                    CodegenHelper.AsExpression(0),
                    CodegenHelper.AsExpression(rs),
                    (Loop ? FirmwareApi.Loop : FirmwareApi.NoLoop)
                );
            } else {
                String file;
                Quaneno.QCode.Compiler.Model.QCodeActionFile af;
                Quaneno.QCode.Compiler.Model.QCodeActionEntry ae;
                ac.TryGetActionEntry(this.ActionName, out file, out af, out ae);
                // PinOp is dereferenced here, relying on validate having required a pin for
                // non-VDX targets.
                return new NyasmCommand(cmd,
                        FBG,
                        CodegenHelper.AsExpression(this.Channel.NumberValue - 1),
                        CodegenHelper.AsExpression(PinOp.PinValue.Port),
                        CodegenHelper.AsExpression(PinOp.PinValue.Feet),
                        CodegenHelper.AsExpression(rs),
                        (Loop ? FirmwareApi.Loop : FirmwareApi.NoLoop)
                        );
            }

        }
        /// <summary>
        /// Builds the M_STC_PlayVIO operands in a fixed order: label, 0-based channel, port (or 15
        /// in VDX mode), a one-bit mask for the pin's Feet, and then 1 for plain mode or 0 for s
        /// mode.
        /// </summary>
        public override INyasmCode codegenForSentence(IServiceProvider provider) {
            IActionFileService ac = provider.GetService<IActionFileService>();
            List<INyasmExpression> result = new List<INyasmExpression>();
            result.Add(CodegenHelper.AsExpression(target.GetAsmLabel()));
            result.Add(CodegenHelper.AsExpression(Channel.NumberValue - 1));
            if (vdxMode) {
                result.Add(CodegenHelper.AsExpression(15));
            } else {
                result.Add(CodegenHelper.AsExpression((Int32)PinOp.PinValue.Port - 0));
            }
            // Shifts 1 left by Feet, so Feet 3 gives 8 (binary 1000).
            result.Add(CodegenHelper.AsExpression(1 << PinOp.PinValue.Feet));
            if (sMode) {
                result.Add(CodegenHelper.AsExpression(0));
            } else {
                result.Add(CodegenHelper.AsExpression(1));
            }

            return new NyasmCommand("M_STC_PlayVIO", result);
        }

        /// <summary>
        /// A fresh array is built on each access; the list holds the same eight path kinds used by
        /// every step in these files.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { PathType.Action, PathType.Apply, PathType.ForwardPause, PathType.If, PathType.IfSequence, PathType.Sentence, PathType.StartCharacter, PathType.StartFunction };
            }
        }

        /// <summary>
        /// Maps ActionName to a target. A name of the form word.word (case-insensitive) becomes a
        /// VixTarget split into file and signature. Otherwise, a case-insensitive match against the
        /// Label of an IActionService config gives an AioTarget, and anything else gives a
        /// VdxOrVixTarget.
        /// </summary>
        private IPlayATarget resolve(IActionService service) {
            // 以下の写像を行う
            // <ファイル名>.<シグネチャ> -> VIX (ActionNameがこのパターンか調べる)
            // Aio.BlueBubble            -> AIO
            // XYZ                       -> VIO (VIV or AIO)
            Regex VixPattern = new Regex(@"^(?<VIX>(?<VIX_FILE>\w+)\.(?<VIX_SIG>\w+))$", RegexOptions.IgnoreCase);
            // For example, Walk.Left yields file Walk and signature Left, while a.b.c fails the
            // match because word characters exclude dots, so it falls through to the label search.
            Match m_VIX = VixPattern.Match(this.ActionName);
            if (m_VIX.Success) {
                // 単一VIXファイル
                var m_vix_file = m_VIX.Groups["VIX_FILE"].Value;
                var m_vix_sig = m_VIX.Groups["VIX_SIG"].Value;
                return new VixTarget(m_vix_file, m_vix_sig);
            } else {
                // 変数名を入力したことを前提に探索する
                var aio = service.Configs.FirstOrDefault(c => String.Compare(ActionName, c.Label, true) == 0);
                if (aio == null) {
                    return new VdxOrVixTarget(ActionName);
                } else {
                    return new AioTarget(ActionName);
                }
            }
        }
    }
}
