/*
 * Wraps another step with background settings taken from a BgSpec. It adds reference counting,
 * configuration flags, checks and emitted code for the two slots Bg1 and Bg2, and every phase also
 * runs the same phase on Target. Path, foreground-path and macro properties are forwarded to
 * Target, so the decorator and the step it wraps share those values. The values "", "x" and "off"
 * never name a path: "off" also asks for a stop, and any other text is looked up as a background
 * path. validate can move a Bg1 value into Bg2, so codegen and later phases see the slots as
 * validate left them.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    class StepBgDecorator : Step {

        /// <summary>
        /// Kept so validate can report errors at the source locations of the pair and of each slot,
        /// and can swap the pair when Bg1 is moved into Bg2.
        /// </summary>
        private readonly BgSpec _bgSpec;

        /// <summary>
        /// Bg1 and Bg2 are copied from the spec once; validate may later rewrite these copies.
        /// </summary>
        public StepBgDecorator(Step target, BgSpec bg) {

            this.Target = target;
            this.Bg1 = bg.Bg1;
            this.Bg2 = bg.Bg2;
            this._bgSpec = bg;
        }

        /// <summary>
        /// Slot value: "" or "x" is skipped, "off" asks for a stop, and any other text must name a
        /// background path.
        /// </summary>
        public String Bg1 { get; private set; }
        public String Bg2 { get; private set; }

        /// <summary>
        /// Reads come from Target when one is wrapped, otherwise from the base; writes go to both
        /// Target and the base.
        /// </summary>
        public override QCodeBgPath BgPath {
            get {
                if (this.Target != null) {
                    return this.Target.BgPath;
                } else {
                    return base.BgPath;
                }
            }
            set {
                if (this.Target != null) {
                    this.Target.BgPath = value;
                }
                base.BgPath = value;
            }
        }

        /// <summary>
        /// Forwarded to Target and mirrored into the base the same way as BgPath.
        /// </summary>
        public override QCodePath FgPath {
            get {
                if (this.Target != null) {
                    return this.Target.FgPath;
                } else {
                    return base.FgPath;
                }
            }
            set {
                if (this.Target != null) {
                    this.Target.FgPath = value;
                }
                base.FgPath = value;
            }
        }

        /// <summary>
        /// Forwarded to Target and mirrored into the base the same way as BgPath.
        /// </summary>
        public override QCodeMacro Macro {
            get {
                if (this.Target != null) {
                    return this.Target.Macro;
                } else {
                    return base.Macro;
                }
            }
            set {
                if (this.Target != null) {
                    this.Target.Macro = value;
                }
                base.Macro = value;
            }
        }

        public Step Target { get; private set; }

        #region IQCodeModel メンバ

        /// <summary>
        /// The visitor reaches the decorator first and then the wrapped step.
        /// </summary>
        public override void Accept(IQCodeModelVisitor visitor) {
            // 内部ターゲットを訪問
            base.Accept(visitor);
            if (this.Target != null) {
                this.Target.Accept(visitor);
            }
        }

        #endregion

        #region Step メンバ

        /// <summary>
        /// Adds one reference for each slot that names a path, skipping "", "x" and "off"; Bg1
        /// "intro" with Bg2 "off" adds a single reference to intro. Target must be set here,
        /// because its references are counted with no null check.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider) {
            base.calcRefCount(provider);
            var ps = provider.GetService<IPathService>();
            if (!"".Equals(this.Bg1) && !"x".Equals(this.Bg1) && !"off".Equals(this.Bg1)) {
                ps.AddRefCount(this.Bg1, provider);
            }

            if (!"".Equals(this.Bg2) && !"x".Equals(this.Bg2) && !"off".Equals(this.Bg2)) {
                ps.AddRefCount(this.Bg2, provider);
            }

            this.Target.calcRefCount(provider);
        }

        /// <summary>
        /// Output order is a comment, stop commands for "off" slots, start commands for named
        /// paths, and then the Target's code between a begin-group and an end-group marker.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider) {
            var result = new NyasmCodeCollection();

            result.AddCode(
                new NyasmComment("background decorator")
                );

            // The stop rules match the flags set in collectInformation. In a BG1 step, Bg1 "off"
            // emits operand 2, matching STOP_BG2. In a BG2 step, Bg1 "off" emits operand 1,
            // matching STOP_BG1. An FG step emits 1 for Bg1 "off" and 2 for Bg2 "off".
            if (this.IsBg1 && "off".Equals(this.Bg1)) {
                result.AddCode(
                new NyasmCommand(
                    "M_QCI_Stop",
                    FBG,
                    new NyasmNumberExpression(2, 16, 4)
                    )
                );
            }
            if (this.IsBg2 && "off".Equals(this.Bg1)) {
                result.AddCode(
                new NyasmCommand(
                    "M_QCI_Stop",
                    FBG,
                    new NyasmNumberExpression(1, 16, 4)
                    )
                );
            }
            if (this.IsFg && "off".Equals(this.Bg1)) {
                result.AddCode(
                new NyasmCommand(
                    "M_QCI_Stop",
                    FBG,
                    new NyasmNumberExpression(1, 16, 4)
                    )
                );
            }
            if (this.IsFg && "off".Equals(this.Bg2)) {
                result.AddCode(
                new NyasmCommand(
                    "M_QCI_Stop",
                    FBG,
                    new NyasmNumberExpression(2, 16, 4)
                    )
                );
            }

            // An FG step starts each named path with Play. In a background step, the slot for the
            // step's own channel uses Jump and the other slot uses Play: a BG2 step with Bg1 "a"
            // and Bg2 "b" emits BG1Play a, then BG2Jump b. A step that is none of FG, BG1 or BG2
            // emits neither.
            if (this.IsFg) {
                if (!"".Equals(this.Bg1) && !"x".Equals(this.Bg1) && !"off".Equals(this.Bg1)) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_BG1Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.Bg1)))
                        );
                }
                if (!"".Equals(this.Bg2) && !"x".Equals(this.Bg2) && !"off".Equals(this.Bg2)) {
                    result.AddCode(
                        new NyasmCommand("M_QCI_BG2Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.Bg2)))
                        );
                }
            } else {
                if (!"".Equals(this.Bg1) && !"x".Equals(this.Bg1) && !"off".Equals(this.Bg1)) {
                    if (this.IsBg1) {
                        result.AddCode(
                            new NyasmCommand("M_QCI_BG1Jump", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.Bg1)))
                            );
                    } else if (this.IsBg2) {
                        result.AddCode(
                            new NyasmCommand("M_QCI_BG1Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.Bg1)))
                            );
                    }
                }
                if (!"".Equals(this.Bg2) && !"x".Equals(this.Bg2) && !"off".Equals(this.Bg2)) {
                    if (this.IsBg1) {
                        result.AddCode(
                            new NyasmCommand("M_QCI_BG2Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.Bg2)))
                            );
                    } else if (this.IsBg2) {
                        result.AddCode(
                            new NyasmCommand("M_QCI_BG2Jump", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.Bg2)))
                            );
                    }
                }
            }

            // The group markers enclose only the Target's code, which comes after all stop and
            // play commands.
            result.AddCode(NyasmBeginGroupCode.Instance);

            result.AddCode(
                this.Target.codegen(provider)
                );

            result.AddCode(NyasmEndGroupCode.Instance);

            return result;
        }

        /// <summary>
        /// Bg1 and Bg2 must be non-null here, because Equals is called on them directly. Stop flags
        /// are set in the program config for the same cases in which codegen emits M_QCI_Stop.
        /// </summary>
        public override void collectInformation(IServiceProvider provider) {

            var sp = provider.GetService<IProgramConfig>();

            if (this.IsFg) {
                if (this.Bg1.Equals("off")) {
                    sp.Set(ConfigId.STOP_BG1);
                }
                if (this.Bg2.Equals("off")) {
                    sp.Set(ConfigId.STOP_BG2);
                }
            }
            if (this.IsBg1 && this.Bg1.Equals("off")) {
                sp.Set(ConfigId.STOP_BG2);
            }
            if (this.IsBg2 && this.Bg1.Equals("off")) {
                sp.Set(ConfigId.STOP_BG1);
            }

            // Bodyを解析
            this.Target.collectInformation(provider);
        }

        /// <summary>
        /// Delegates to Target only, does nothing without one, and does not call the base.
        /// </summary>
        public override void Resolve(IServiceProvider provider) {
            if (this.Target != null) {
                this.Target.Resolve(provider);
            }
        }

        /// <summary>
        /// Order matters. The Bg2Specified checks see the Bg2 taken from the spec. The swap below
        /// may then move Bg1 into Bg2, and the path and warning checks use the swapped values, so a
        /// swap never triggers Bg2Specified.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var ps = provider.GetService<IPathService>();

            // BG1ステップでBG2が指定されている
            if (this.IsBg1 && !"".Equals(this.Bg2)) {
                ec.Add(
                    this._bgSpec.Pair.Location,
                    QCodeErrorId.Bg2Specified
                    );
            }

            // BG2ステップでBG2が指定されている
            if (this.IsBg2 && !"".Equals(this.Bg2)) {
                ec.Add(
                    this._bgSpec.Pair.Location,
                    QCodeErrorId.Bg2Specified2
                    );
            }

            // BG2が指定されていなければ、候補を選択
            if ((this.Bg2 == null) || "".Equals(this.Bg2)) {
                // Example: Bg1 "b" with an empty Bg2, where b is registered as a BG2 path, becomes
                // Bg1 "x" and Bg2 "b", and the spec's pair is swapped to match.
                if (this.Bg1 != null && !"".Equals(this.Bg1) && ps.ContainsBg2Path(this.Bg1)) {
                    // BG1の指定はBG2パスを指している
                    this.Bg2 = this.Bg1;
                    this.Bg1 = "x";
                    this._bgSpec.Pair.Swap();
                }
            }

            // After the swap, this error still fires when Bg1 names a BG2 path but Bg2 was already
            // non-empty, because no swap happened then.
            if (!"".Equals(this.Bg1) && !"x".Equals(this.Bg1) && !"off".Equals(this.Bg1) && !ps.ContainsBg1Path(this.Bg1)) {
                // 指定はあるがBG1パスで設定されていない
                ec.Add(
                    this._bgSpec.Bg1Location,
                    QCodeErrorId.InvalidBg1Path,
                    this.Bg1
                    );
            }
            if (!"".Equals(this.Bg2) && !"x".Equals(this.Bg2) && !"off".Equals(this.Bg2) && !ps.ContainsBg2Path(this.Bg2)) {

                // 指定はあるがBG2パスで設定されていない
                ec.Add(
                    this._bgSpec.Bg2Location,
                    QCodeErrorId.InvalidBg2Path,
                    this.Bg2
                    );
            }

            // 現在正常の設定には、警告
            if (this.IsBg1 && !"".Equals(this.Bg1) && !"x".Equals(this.Bg1) && !"off".Equals(this.Bg1) && ps.ContainsBg1Path(this.Bg1)) {
                // A valid BG1 path in the Bg1 slot of a BG1 step gets a warning, not an error; the
                // BG2 check below does the same for Bg2 in a BG2 step.
                ec.Add(
                    this._bgSpec.Bg1Location,
                    QCodeErrorId.WarnningBg1BeingBg1
                    );
            }
            if (this.IsBg2 && !"".Equals(this.Bg2) && !"x".Equals(this.Bg2) && !"off".Equals(this.Bg2) && ps.ContainsBg2Path(this.Bg2)) {
                ec.Add(
                    this._bgSpec.Bg2Location,
                    QCodeErrorId.WarnningBg2BeingBg2
                    );
            }

            // BGとFGの干渉
            if (this.IsFg) {
                // In an FG step, a slot naming a path of the other background kind raises a
                // warning. An example is Bg1 "b", where b is a BG2 path and Bg2 was non-empty, so
                // b stayed in Bg1.
                if (!"".Equals(this.Bg1) && !"x".Equals(this.Bg1) && !"off".Equals(this.Bg1) && ps.ContainsBg2Path(this.Bg1)) {
                    ec.Add(
                        this._bgSpec.Bg1Location,
                        QCodeErrorId.WarningBgFg,
                        this.Bg1
                        );
                }
                if (!"".Equals(this.Bg2) && !"x".Equals(this.Bg2) && !"off".Equals(this.Bg2) && ps.ContainsBg1Path(this.Bg2)) {
                    ec.Add(
                        this._bgSpec.Bg2Location,
                        QCodeErrorId.WarningBgFg2,
                        this.Bg2
                        );
                }
            }

            // ターゲットに関する評価をすすめる
            this.Target.validate(ec, provider);
        }

        #endregion
    }
}
