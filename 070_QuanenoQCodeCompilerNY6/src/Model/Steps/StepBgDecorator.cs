/*
 * Wraps another step and adds background-thread settings to it: two slot values, Bg1 and Bg2, are
 * copied from a BgSpec. The values "", "x" and "off" are special, and anything else names a
 * background path that is looked up through the path service. The path, foreground-path and macro
 * properties forward to the wrapped Target. Each compiler pass (calcRefCount, collectInformation,
 * validate, codegen) first handles the slots and then calls the same pass on Target. validate can
 * move a Bg1 value into Bg2, so codegen only sees that move if validate ran first.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepBgDecorator : Step
	{
		/// <summary>
		/// Kept for error locations and so that auto placement can swap the pair's locations
		/// together with the slot values.
		/// </summary>
		private readonly BgSpec _bgSpec;

		public StepBgDecorator(Step target, BgSpec bg)
		{
			Target = target;
			Bg1 = bg.Bg1;
			Bg2 = bg.Bg2;
			_bgSpec = bg;
		}
		public String Bg1 { get; private set; }
		public String Bg2 { get; private set; }
		public Step Target { get; private set; }
		/// <summary>
		/// The getter reads from Target when one exists, and the setter writes to both Target and
		/// the base, so the decorator and the wrapped step report the same thread context; the two
		/// properties below follow the same pattern.
		/// </summary>
		public override QCodeBgPath BgPath
		{
			get
			{
				return Target != null ? Target.BgPath : base.BgPath;
			}
			set
			{
				if (Target != null)
					Target.BgPath = value;
				base.BgPath = value;
			}
		}
		public override QCodePath FgPath
		{
			get
			{
				return Target != null ? Target.FgPath : base.FgPath;
			}
			set
			{
				if (Target != null)
					Target.FgPath = value;
				base.FgPath = value;
			}
		}
		public override QCodeMacro Macro
		{
			get
			{
				return Target != null ? Target.Macro : base.Macro;
			}
			set
			{
				if (Target != null)
					Target.Macro = value;
				base.Macro = value;
			}
		}

        /// <summary>
        /// Counts a reference only for a real name that exists as a path of the matching thread;
        /// "", "x", "off" and unknown names add nothing. Target is called without a null check,
        /// unlike in the properties.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
		    var ps = provider.GetService<IPathService>();

            if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && ps.Exists(Bg1, ThreadType.BG1))
                ((QCodeBgPath1)ps.Get(Bg1, ThreadType.BG1)).AddRefCount(provider);

            if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && ps.Exists(Bg2, ThreadType.BG2))
                ((QCodeBgPath2)ps.Get(Bg2, ThreadType.BG2)).AddRefCount(provider);

            Target.calcRefCount(provider);
		}
		/// <summary>
		/// Background commands are emitted before the wrapped step's code. Example in the
		/// foreground with Bg1 "song" and Bg2 "off": M_QCI_Stop FBG 2, then M_QCI_BG1Play with the
		/// label of "song", then Target's code.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
            NyasmCodeCollection col = new NyasmCodeCollection();

            // BG1 code
            if (IsBg1 && "off".Equals(Bg1))
                col.AddCode(new NyasmCommand("M_QCI_Stop", FBG, CodegenHelper.AsExpression(2)));
            if (IsBg2 && "off".Equals(Bg1))
                col.AddCode(new NyasmCommand("M_QCI_Stop", FBG, CodegenHelper.AsExpression(1)));
            if (IsFg && "off".Equals(Bg1))
                col.AddCode(new NyasmCommand("M_QCI_Stop", FBG, CodegenHelper.AsExpression(1)));

            // BG2 code
            if (IsFg && "off".Equals(Bg2))
                col.AddCode(new NyasmCommand("M_QCI_Stop", FBG, CodegenHelper.AsExpression(2)));
            // In the foreground both named slots are started with Play; on a background thread the
            // step's own slot uses Jump and the other slot uses Play.
            if (IsFg)
            {
                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1))
                    col.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg1))));
                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2))
                    col.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg2))));
            }
            else
            {
                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1))
                {
                    if (IsBg1)
                        col.AddCode(new NyasmCommand("M_QCI_BG1Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg1))));
                    else if (IsBg2)
                        col.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg1))));
                }

                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2))
                {
                    if (IsBg1)
                        col.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg2))));
                    else if (IsBg2)
                        col.AddCode(new NyasmCommand("M_QCI_BG2Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Bg2))));
                }
            }

            col.AddCode(Target.codegen(provider));
		    return col;
		}
		public override void collectInformation(IServiceProvider provider)
		{
			var config = provider.GetService<IProgramConfigService>();

            // In the foreground, an "off" in either slot asks for the matching stop support.
            if (this.IsFg) {
			if (Bg1.Equals("off"))
				config.Set(ConfigId.STOP_BG1);
			if (Bg2.Equals("off"))
				config.Set(ConfigId.STOP_BG2);
		}
			if (IsBg1 && Bg1.Equals("off"))
				config.Set(ConfigId.STOP_BG2);
			if (IsBg2 && Bg1.Equals("off"))
				config.Set(ConfigId.STOP_BG1);
			// Target's flags are collected after this step's, whatever the slot values are.
			Target.collectInformation(provider);
		}
		/// <summary>
		/// Auto placement runs before the existence checks, so a name moved into slot 2 is checked
		/// against BG2 paths rather than BG1.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var ps = provider.GetService<IPathService>();

            if (IsBg1 && !"".Equals(Bg2))
                ec.Add(_bgSpec.Pair.Location, QCodeErrorId.BgShouldNotEndWithBg1);

            if (IsBg2 && !"".Equals(Bg2))
                ec.Add(_bgSpec.Pair.Location, QCodeErrorId.BgShouldNotEndWithBg2);

            // auto bg placement
		    if ((Bg2 == null || "".Equals(Bg2))
		        && (Bg1 != null && !"".Equals(Bg1))
		        && ps.Exists(Bg1, ThreadType.BG2))
		    {
		        // Bg2 was empty and the Bg1 name exists as a BG2 path, so it moves into slot 2 and
		        // slot 1 becomes "x" (unchanged). Example: Bg1 "song" with Bg2 "" becomes Bg1 "x",
		        // Bg2 "song".
		        Bg2 = Bg1;
		        Bg1 = "x";

		        _bgSpec.Pair.Swap();
		    }

            if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && !ps.Exists(Bg1, ThreadType.BG1))
                ec.Add(_bgSpec.Bg1Location, QCodeErrorId.RefBg1NotExisted, Bg1);

            if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && !ps.Exists(Bg2, ThreadType.BG2))
                ec.Add(_bgSpec.Bg2Location, QCodeErrorId.RefBg2NotExisted, Bg2);
                

            if (IsBg1 && !"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && ps.Exists(Bg1, ThreadType.BG1))
                ec.Add(_bgSpec.Bg1Location, QCodeErrorId.UseBg1);

            if (IsBg2 && !"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && ps.Exists(Bg2, ThreadType.BG2))
                ec.Add(_bgSpec.Bg2Location, QCodeErrorId.UseBg2);

            // After auto placement, a slot-1 name that is a BG2 path can only still be here when
            // Bg2 was also given.
            if (IsFg)
            {
                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && ps.Exists(Bg1, ThreadType.BG2))
                    ec.Add(_bgSpec.Bg1Location, QCodeErrorId.UseBgOnDifferentThread, Bg1 );

                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && ps.Exists(Bg2, ThreadType.BG1))
                    ec.Add(_bgSpec.Bg2Location, QCodeErrorId.UseBg2OnDifferentThread, Bg2 );
            }
            Target.validate(ec, provider);
		}
	}
}
