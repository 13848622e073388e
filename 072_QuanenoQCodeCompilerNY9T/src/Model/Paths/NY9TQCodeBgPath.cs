/*
 * Base for the background path kinds: it holds an ordered step list and validates it. Steps is
 * built over the private step list through CastList for callers that work with IQCodeStep, while
 * StepsImpl returns that list itself. IsBg1 and IsBg2 come from the runtime subclass, not from any
 * stored field. validate registers the path with a re-entry guardian before checking its name and
 * steps.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;
using Quaneno.Core;
using System.Linq;
using System;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY9T.Model.Paths
{
    /// <summary>
	/// Represent a path in QCode.
	/// </summary>
	internal abstract class NY9TQCodeBgPath : IQCodeElement, IQCodePath
	{
		/// <summary>
		/// Defaults to NullLocation.Instance so error reports have a location object even when none
		/// was set.
		/// </summary>
		public ITextLocation Location { get; set; } = NullLocation.Instance;
        public int RefCount;
        private List<Steps.Step> steps = new List<Model.Steps.Step>();
		public NY9TQCodeBgPath() {
			this.Steps = new CastList<Steps.Step, IQCodeStep>(this.steps);
		}
		/// <summary>
		/// 本函数是第几Bg函数
		/// </summary>
		public bool IsBg1 { get { return this is NY9TQCodeBgPath1; } }
        /// <summary>
        /// True only for NY9TQCodeBgPath2 instances; a path of another subclass answers false to
        /// both IsBg1 and IsBg2.
        /// </summary>
        public bool IsBg2 { get { return this is NY9TQCodeBgPath2; } }
        public int Id { get; set; }
        public string Name { get; set; }
        public IList<IQCodeStep> Steps { get; private set; }
        public List<Model.Steps.Step> StepsImpl { get { return this.steps; } }

        /// <summary>
        /// 普通用法中存在的Calls
        /// </summary>
        /// <value>指定函数或语句是否可由普通调用语句执行</value>
        public bool UsedNormally { get; set; }

        /// <summary>
        /// 中断中用到的Calls
        /// </summary>
       /// <value>指定函数或语句是否可由中断调用语句执行</value>
        public bool UsedInInterrupt { get; set; }


        public void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var guardian = provider.GetService<IElementReentrantGuardianService>();
			var opts = provider.GetService<IOptionService>();
			// A path the guardian already holds returns at once; otherwise it is registered before
			// its steps run, so re-entry during step validation stops here.
			if (guardian.IsReentrant(this)) {
				return;
			}else{
				guardian.Add(this);
			}
			// Reports use of a reserved name but keeps going, so step errors are still collected.
			if (QCodeReservedNames.Exists(this.Name))
			{
				ec.Add(Location, QCodeErrorId.USING_RESERVED_NAME_AS_SENTENCE_NAME, this.Name);
			}
            // OfType skips null entries, so only real steps are validated, in list order.
            foreach (var step in this.steps.OfType<Model.Steps.Step>())
			{
				step.validate(ec, provider);
			}
		}

		public void Accept(IQCodeModelVisitor visitor) { visitor.VisitPath(this); }
	}
}
