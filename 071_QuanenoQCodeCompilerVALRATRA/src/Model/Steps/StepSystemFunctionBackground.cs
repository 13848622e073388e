/*
 * Compiles a step that starts, stops or redirects the two background paths, BG1 and BG2, each
 * named by one entry of a BgSpecPair. A name of "x" leaves that slot alone, "off" stops it, and
 * any other non-empty name must be a known path of the matching kind. collectInformation may swap
 * the pair and records stop flags, validate reports unknown paths, calcRefCount counts references
 * to named paths, and codegen picks Play, Jump or Stop commands by which path the step itself runs
 * in.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;
    using System.Collections.Generic;



    using Quaneno.QCode.Compiler.CodeGen.Nyasm;

    using Model;
    using Quaneno.QCode.Compiler.CodeGen;

    using Services;

    internal class StepSystemFunctionBackground : StepSystemFunction {
        /// <summary>
        /// Both BgPath properties read through this pair, so a Swap in collectInformation changes
        /// the names that validate, calcRefCount and codegen see if they run after it.
        /// </summary>
        private readonly BgSpecPair _bgSpec;

        public StepSystemFunctionBackground(BgSpecPair bgSpec) {
            _bgSpec = bgSpec;
        }

        public String BgPath1 { get { return _bgSpec.Bg1.Name; } }
        public String BgPath2 { get { return _bgSpec.Bg2.Name; } }

        public override INyasmCode codegen(IServiceProvider provider) {
            // True only when the step runs in BG1 and BgPath1 names a real path; its BG1Jump is
            // added last, so any BG2 command is issued before BG1 is redirected.
            Boolean performStop = this.IsBg1 && !String.IsNullOrEmpty(this.BgPath1) && !"x".Equals(this.BgPath1, StringComparison.OrdinalIgnoreCase) && !"off".Equals(this.BgPath1, StringComparison.OrdinalIgnoreCase);
            NyasmCodeCollection codes = new NyasmCodeCollection();

            // Comparisons here ignore case. Example: in the foreground with BgPath1 "intro" and
            // BgPath2 "OFF", this emits BG1Play on intro's label and then M_QCI_Stop with 2; a
            // step in BG1 emits nothing in this block and relies on the BG1Jump at the end.
            if (!String.IsNullOrEmpty(this.BgPath1) && 0 != String.Compare("x", this.BgPath1, true)) {
                if (0 == String.Compare("off", this.BgPath1, true)) {
                    codes.AddCode(new NyasmCommand("M_QCI_Stop", this.FBG, new NyasmNumberExpression(1)));
                }else if (this.IsFg) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.BgPath1))));
                }else if (this.IsBg2) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.BgPath1))));
                }
            }
            if (!String.IsNullOrEmpty(this.BgPath2) && 0 != String.Compare("x", this.BgPath2, true)) {
                if (0 == String.Compare("off", this.BgPath2, true)) {
                    codes.AddCode(new NyasmCommand("M_QCI_Stop", this.FBG, new NyasmNumberExpression(2)));
                }else if (this.IsFg) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.BgPath2))));
                }else if (this.IsBg1) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.BgPath2))));
                }else if (this.IsBg2) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Jump", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.BgPath2))));
                }
            }
            if(performStop) {
                codes.AddCode(new NyasmCommand("M_QCI_BG1Jump", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(this.BgPath1))));
            }

            return codes;
        }

        public override void collectInformation(IServiceProvider provider) {
            IProgramConfig progConfig = provider.GetService<IProgramConfig>();
            IPathService configService = provider.GetService<IPathService>();

            // When only one name is given and the path service knows it as a BG2 path, the pair is
            // swapped before the stop flags are checked.
            if (String.IsNullOrEmpty(this.BgPath2) && configService.ContainsBg2Path(this.BgPath1)) {
                _bgSpec.Swap();
            }
            if(!String.IsNullOrEmpty(this.BgPath1) && this.BgPath1.Equals("off")) {
                progConfig.Set(ConfigId.STOP_BG1);
            }
            if(!String.IsNullOrEmpty(this.BgPath2) && this.BgPath2.Equals("off")) {
                progConfig.Set(ConfigId.STOP_BG2);
            }

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            IPathService service = provider.GetService<IPathService>();
            // Each error is located at the individual path entry rather than at the step, and
            // names the missing path.
            if (!String.IsNullOrEmpty(this.BgPath1) && !this.BgPath1.Equals("x") && !this.BgPath1.Equals("off") && !service.ContainsBg1Path(this.BgPath1)) {
                ec.Add(this._bgSpec.Bg1.Location, QCodeErrorId.B_BG1_PATH_MISSING, this.BgPath1);
            }
            if (!String.IsNullOrEmpty(this.BgPath2) && !this.BgPath2.Equals("x") && !this.BgPath2.Equals("off") && !service.ContainsBg2Path(this.BgPath2)) {
                ec.Add(this._bgSpec.Bg2.Location, QCodeErrorId.B_BG2_PATH_MISSING, this.BgPath2);
            }
        }
        public override void calcRefCount(IServiceProvider provider) {
            // Base references are counted first; empty names, "x" and "off" are skipped since they
            // refer to no path.
            base.calcRefCount(provider);
            IPathService service = provider.GetService<IPathService>();

            if (!String.IsNullOrEmpty(this.BgPath1) && !"x".Equals(this.BgPath1) && !"off".Equals(this.BgPath1)) {
                service.AddRefCount(this.BgPath1, provider);
            }

            if (!String.IsNullOrEmpty(this.BgPath2) && !"x".Equals(this.BgPath2) && !"off".Equals(this.BgPath2)) {
                service.AddRefCount(this.BgPath2, provider);
            }
        }

        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { 
                    PathType.WHEEL_PATH,
                    PathType.SHIFT_PATH,
                    PathType.WATCH_PATH,
                    PathType.DOUBLETAP_PATH,
                    PathType.LONGPRESS_PATH,
                    PathType.HOTKEY_EVENT};
            }
        }
    }
}
