/*
 * Wraps another step with background-play settings taken from a BgSpec, handles Bg1 and Bg2 in
 * each compile pass, then passes that pass on to the wrapped step. In calcRefCount,
 * collectInformation, validate and codegen it deals with Bg1 and Bg2 first and then calls the same
 * method on Target. The last three also copy ParentPath onto Target before the call. The values
 * "", "x" and "off" are special: only other values are looked up as background path names, and
 * "off" turns into stop commands and stop config flags. validate may move a name from Bg1 into
 * Bg2, and the other passes read whatever the properties hold when they run.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepBgDecorator : Step, INY4plusStep
	{
        /// <summary>
        /// Kept for its source locations, used in error reports, and for Pair.Swap when validate
        /// moves a name from Bg1 to Bg2.
        /// </summary>
        private readonly BgSpec _bgSpec;

        /// <summary>
        /// Bg1 and Bg2 are copied into settable properties so validate can reassign them without
        /// touching the spec's own values.
        /// </summary>
        public StepBgDecorator(Step target, BgSpec bg)
        {
            Target = target;
            Bg1 = bg.Bg1;
            Bg2 = bg.Bg2;
            _bgSpec = bg;
        }

        public bool SupportsNY4plus { get { return true; } }

        public string Bg1 { get; private set; }
        public string Bg2 { get; private set; }
        /// <summary>
        /// Reports the wrapped step's macro so the decorator looks like its target, and falls back
        /// to the base macro only when there is no target.
        /// </summary>
        public override QCodeMacro Macro
        {
            get
            {
                if (Target != null)
                {
                    return Target.Macro;
                }
                else
                {
                    return base.Macro;
                }
            }
        }

        public Step Target { get; private set; }

        /// <summary>
        /// Adds one reference to each named path that exists for its own slot's thread type: Bg1 is
        /// looked up as BG1 and Bg2 as BG2. For example, Bg1 "a" that exists as a BG1 path calls
        /// AddRefCount on that QCodeBgPath1, while "", "x", "off" or an unknown name adds nothing.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            IPathService pathService = provider.GetService<IPathService>();

            // The cast assumes that a BG1 lookup returns a QCodeBgPath1; any other type throws
            // InvalidCastException.
            if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && pathService.Exists(Bg1, ThreadType.BG1))
                ((QCodeBgPath1)pathService.Get(Bg1, ThreadType.BG1)).AddRefCount(provider);
            if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && pathService.Exists(Bg2, ThreadType.BG2))
                ((QCodeBgPath2)pathService.Get(Bg2, ThreadType.BG2)).AddRefCount(provider);
            Target.calcRefCount(provider);
        }

        /// <summary>
        /// Builds one collection in a fixed order: stop commands, then play or jump commands, then
        /// the wrapped step's own code.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection collection = new NyasmCodeCollection();



            // Each stop command takes FBG and a number. Traced cases: an FG step with Bg1 and Bg2
            // both "off" emits stops with 1 and then 2, a BG1 step with Bg1 "off" emits one stop
            // with 2, and a BG2 step, also testing Bg1, emits one stop with 1.
            if (IsBg1 && "off".Equals(Bg1))
            {

                collection.AddCode(new NyasmCommand("M_QCI_Stop", FBG, CodegenHelper.AsExpression(2)));
            }
            if (IsBg2 && "off".Equals(Bg1))
            {
                collection.AddCode(new NyasmCommand("M_QCI_Stop", FBG, CodegenHelper.AsExpression(1)));
            }
            if (IsFg && "off".Equals(Bg1))
            {
                collection.AddCode(new NyasmCommand("M_QCI_Stop", FBG, CodegenHelper.AsExpression(1)));
            }
            if (IsFg && "off".Equals(Bg2))
            {
                collection.AddCode(new NyasmCommand("M_QCI_Stop", FBG, CodegenHelper.AsExpression(2)));
            }

            // From FG, every named background is started with a Play macro, using the label from
            // RenderFormat.FormatBgPathLabel.
            if (IsFg)
            {
                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1))
                {
                    collection.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg1))));
                }
                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2))
                {
                    collection.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg2))));
                }
            }
            else
            {
                // From a background thread, naming the same background emits a Jump and naming the
                // other one emits a Play. For example, a BG1 step with Bg1 "a" and Bg2 "b" emits
                // M_QCI_BG1Jump and then M_QCI_BG2Play. A step that is on none of FG, BG1 or BG2
                // emits nothing here.
                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1))
                {
                    if (IsBg1)
                    {
                        collection.AddCode(new NyasmCommand("M_QCI_BG1Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg1))));
                    }
                    else if (IsBg2)
                    {
                        //BG2跳BG1
                        collection.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg1))));
                    }
                }
                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2))
                {
                    if (IsBg1)
                    {
                        //BG1跳BG2
                        collection.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg2))));
                    }
                    else if (IsBg2)
                    {
                        collection.AddCode(new NyasmCommand("M_QCI_BG2Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg2))));
                    }
                }
            }
            // Gives the wrapped step the decorator's path before its code is generated.
            Target.ParentPath = ParentPath;
            collection.AddCode(Target.codegen(provider));

            return collection;
        }

        /// <summary>
        /// Sets stop flags to match the stop commands codegen emits: FG uses Bg1 "off" for STOP_BG1
        /// and Bg2 "off" for STOP_BG2, BG1 with Bg1 "off" sets STOP_BG2, and BG2 with Bg1 "off"
        /// sets STOP_BG1. Bg1 and Bg2 are dereferenced here, so a null value throws
        /// NullReferenceException.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            if (IsFg)
            {
                if (Bg1.Equals("off"))
                {
                    configService.Set(ConfigId.STOP_BG1);
                }
                if (Bg2.Equals("off"))
                {
                    configService.Set(ConfigId.STOP_BG2);
                }
            }

            if (IsBg1 && Bg1.Equals("off"))
            {
                configService.Set(ConfigId.STOP_BG2);
            }
            if (IsBg2 && Bg1.Equals("off"))
            {
                configService.Set(ConfigId.STOP_BG1);
            }
            Target.ParentPath = ParentPath;
            Target.collectInformation(provider);
        }

        /// <summary>
        /// Reports errors at the spec's locations and may move a name into the Bg2 slot before the
        /// existence checks run.
        /// </summary>
        public override void validate(IServiceProvider provider)
        {
            IErrorCollect collect = provider.GetService<IErrorCollect>();
            IPathService pathService= provider.GetService<IPathService>();
            // These slot checks run before the swap below, so a name that validate later moves
            // into Bg2 is not counted here.
            if (IsBg1 && !"".Equals(Bg2))
            {
                collect.Add(_bgSpec.Pair.Location, QCodeErrorId.BG1_BAD_PARAMETER);
            }
            if (IsBg2 && !"".Equals(Bg2))
            {
                collect.Add(_bgSpec.Pair.Location, QCodeErrorId.BG2_BAD_PARAMETER);
            }
            // With Bg2 empty and Bg1 naming an existing BG2 path, the name moves across. For
            // example, Bg1 "p" with Bg2 "" becomes Bg1 "x" and Bg2 "p", so everything later treats
            // it as a BG2 target.
            if (Bg2 == null || "".Equals(Bg2))
            {
                if (Bg1 != null && !"".Equals(Bg1) && pathService.Exists(Bg1, ThreadType.BG2))
                {
                    Bg2 = Bg1;
                    Bg1 = "x";
                    _bgSpec.Pair.Swap();
                }
            }
            // After the swap, each name is checked against its own slot's thread type, and a
            // missing path is reported with its name.
            if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && !pathService.Exists(Bg1, ThreadType.BG1))
            {
                collect.Add(_bgSpec.Bg1Location, QCodeErrorId.BG_PLAY_ERROR_NO_EXIST,Bg1);
            }
            if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && !pathService.Exists(Bg2, ThreadType.BG2))
            {
                collect.Add(_bgSpec.Bg2Location, QCodeErrorId.BG2_PLAY_ERROR_NO_EXIST,Bg2);
            }

            // A background step that names an existing path of its own background is reported with
            // BG1_PLAY_ERROR or BG2_PLAY_ERROR.
            if (IsBg1 && !"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && pathService.Exists(Bg1, ThreadType.BG1))
            {
                collect.Add(_bgSpec.Bg1Location, QCodeErrorId.BG1_PLAY_ERROR);
            }
            if (IsBg2 && !"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && pathService.Exists(Bg2, ThreadType.BG2))
            {
                collect.Add(_bgSpec.Bg2Location, QCodeErrorId.BG2_PLAY_ERROR);
            }

            // On FG, a name is reported when it exists as a path of the other slot's thread.
            // Because of the swap, the Bg1 case can only arise when Bg2 was not empty.
            if (IsFg)
            {
                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && pathService.Exists(Bg1, ThreadType.BG2))
                {
                    collect.Add(_bgSpec.Bg1Location, QCodeErrorId.FG_BG1_BAD_PARAMETER, Bg1);
                }
                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && pathService.Exists(Bg2, ThreadType.BG1))
                {
                    collect.Add(_bgSpec.Bg2Location, QCodeErrorId.FG_BG2_BAD_PARAMETER, Bg2);
                }
            }
            Target.ParentPath = ParentPath;
            Target.validate(provider);
        }
    }
}
