/*
 * Compiles a background step that names up to two background paths, one for each background
 * thread, into firmware commands that start, jump to or stop them. The names come from the
 * BgSpecPair given to the constructor and are read through BgPath1 and BgPath2. collectInformation
 * may swap the pair, so validate, calcRefCount and codegen see the swapped names if it ran before
 * them. A name that is empty or "x" produces no command, and "off" stops that thread. Any other
 * name is a path label, and its command depends on whether the step itself runs in the foreground,
 * BG1 or BG2.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;

    /// <summary>
    /// The stepsystem function background.
    /// </summary>
    internal class StepSystemFunctionBackground : StepSystemFunction
    {
        #region Fields

        /// <summary>
        /// The _bg spec.
        /// </summary>
        private readonly BgSpecPair _bgSpec;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepSystemFunctionBackground"/> class.
        /// </summary>
        /// <param name="bgSpec">
        /// The bg spec.
        /// </param>
        public StepSystemFunctionBackground(BgSpecPair bgSpec)
        {
            // The field is never reassigned; the names it yields change only through the Swap call
            // in collectInformation.
            this._bgSpec = bgSpec;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the bg path 1.
        /// </summary>
        public string BgPath1
        {
            get
            {
                // Returns the name of the first entry, which may have been exchanged with the
                // second by collectInformation.
                return this._bgSpec.Bg1.Name;
            }
        }

        /// <summary>
        /// Gets the bg path 2.
        /// </summary>
        public string BgPath2
        {
            get
            {
                return this._bgSpec.Bg2.Name;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The codegen.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <returns>
        /// The Nyasm code.
        /// </returns>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // This is decided before any command is built. It is true only when this step runs in
            // BG1 and BgPath1 is a real path name, meaning not empty, "x" or "off", ignoring case.
            // In that case the first block below emits nothing for BgPath1, and the BG1 jump is
            // appended at the very end instead, after any BG2 commands.
            bool needStartBg1 = this.IsBg1 && !string.IsNullOrEmpty(this.BgPath1) && !"x".Equals(this.BgPath1, StringComparison.OrdinalIgnoreCase) && !"off".Equals(this.BgPath1, StringComparison.OrdinalIgnoreCase);
            var result = new NyasmCodeCollection();

            // Empty or "x", compared ignoring case, leaves thread 1 untouched and adds no command.
            if (!string.IsNullOrEmpty(this.BgPath1) && string.Compare("x", this.BgPath1, true) != 0)
            {
                if (string.Compare("off", this.BgPath1, true) == 0)
                {
                    // "off" emits a stop for thread number 1, passing the FBG operand the same way
                    // as the BG2 stop below.
                    result.AddCode(new NyasmCommand("M_QCI_Stop", this.FBG, CodegenHelper.AsExpression(1)));
                }
                else
                {
                    // From the foreground or from BG2, the BG1 path is started with BG1Play. From
                    // BG1 nothing is added here, because needStartBg1 covers it. For example, in
                    // the foreground with BgPath1 "intro" and BgPath2 "off", the output is BG1Play
                    // on the intro label, then Stop with thread 2.
                    if (this.IsFg)
                    {
                        result.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(this.BgPath1))));
                    }
                    else if (this.IsBg2)
                    {
                        result.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(this.BgPath1))));
                    }
                }
            }

            // The same filter applies to thread 2, and this block runs whether or not thread 1
            // produced a command.
            if (!string.IsNullOrEmpty(this.BgPath2) && string.Compare("x", this.BgPath2, true) != 0)
            {
                if (string.Compare("off", this.BgPath2, true) == 0)
                {
                    result.AddCode(new NyasmCommand("M_QCI_Stop", this.FBG, CodegenHelper.AsExpression(2)));
                }
                else
                {
                    // Starting BG2 from another thread uses BG2Play, while a step already in BG2
                    // uses BG2Jump to move its own thread to the named path.
                    if (this.IsFg)
                    {
                        result.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(this.BgPath2))));
                    }
                    else if (this.IsBg1)
                    {
                        result.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(this.BgPath2))));
                    }
                    else if (this.IsBg2)
                    {
                        result.AddCode(new NyasmCommand("M_QCI_BG2Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(this.BgPath2))));
                    }
                }
            }

            // Appending the BG1 jump last keeps every BG2 command above it in the output.
            if (needStartBg1)
            {
                result.AddCode(new NyasmCommand("M_QCI_BG1Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(this.BgPath1))));
            }

            return result;
        }

        /// <summary>
        /// Gets the forbidden in paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // A new array of the eight path types this step may not appear in is returned on
                // each read.
                return new[] { PathType.Init, PathType.Restart, PathType.Wake, PathType.Sleep, PathType.InterruptBg1, PathType.InterruptBg2, PathType.InterruptFg, PathType.InterruptMDA };
            }
        }

        /// <summary>
        /// The collect information.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            IPathService pathService = provider.GetService<IPathService>();

            // swap bg1 and bg2 if there is only one bg and the path is defined in bg2 instead of bg1

            if (string.IsNullOrEmpty(this.BgPath2) && pathService.Exists(this.BgPath1, ThreadType.BG2))
            {
                // switch the path with bg2 to path with bg1
                this._bgSpec.Swap();
            }

            // An "off" entry, matched here with exact case, sets the configuration flag for
            // stopping the matching thread.
            if (!string.IsNullOrEmpty(this.BgPath1))
            {
                if (this.BgPath1.Equals("off"))
                {
                    configService.Set(ConfigId.STOP_BG1);
                }
            }

            if (!string.IsNullOrEmpty(this.BgPath2))
            {
                if (this.BgPath2.Equals("off"))
                {
                    configService.Set(ConfigId.STOP_BG2);
                }
            }
        }

        /// <summary>
        /// The validate.
        /// </summary>
        /// <param name="ec">
        /// The ec.
        /// </param>
        /// <param name="provider">
        /// The provider.
        /// </param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();
            // A name other than empty, "x" or "off" must name an existing BG1 path; otherwise
            // InvalidBg1 is reported at that entry's own location, with the name as argument. Each
            // entry is checked on its own, so one step can report both errors.
            if (!string.IsNullOrEmpty(this.BgPath1) && !this.BgPath1.Equals("x") && !this.BgPath1.Equals("off") && !pathService.Exists(this.BgPath1, ThreadType.BG1))
            {
                ec.Add(this._bgSpec.Bg1.Location, QCodeErrorId.InvalidBg1, this.BgPath1);
            }

            if (!string.IsNullOrEmpty(this.BgPath2) && !this.BgPath2.Equals("x") && !this.BgPath2.Equals("off") && !pathService.Exists(this.BgPath2, ThreadType.BG2))
            {
                ec.Add(this._bgSpec.Bg2.Location, QCodeErrorId.InvalidBg2, this.BgPath2);
            }
        }

        /// <summary>
        /// The calc ref count.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        public override void calcRefCount(IServiceProvider provider)
        {
            // The base count runs first. Then each real path name that exists in its thread is
            // fetched from the path service.
            base.calcRefCount(provider);
            IPathService pathService = provider.GetService<IPathService>();
            if (!string.IsNullOrEmpty(this.BgPath1) && !"x".Equals(this.BgPath1) && !"off".Equals(this.BgPath1) && pathService.Exists(this.BgPath1, ThreadType.BG1))
            {
                // The returned path is discarded; only the call itself is used here.
                pathService.Get(this.BgPath1, ThreadType.BG1);
            }

            if (!string.IsNullOrEmpty(this.BgPath2) && !"x".Equals(this.BgPath2) && !"off".Equals(this.BgPath2) && pathService.Exists(this.BgPath2, ThreadType.BG2))
            {
                pathService.Get(this.BgPath2, ThreadType.BG2);
            }
        }

        #endregion
    }
}
