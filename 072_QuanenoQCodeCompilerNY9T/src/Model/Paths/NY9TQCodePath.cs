/*
 * General QCode path with an ordered step list and a PathType derived from its name. Setting Name
 * reparses the type at once, so Type always matches the latest Name. validate registers the path
 * with the re-entry guardian and then validates each step in list order. Subclasses override
 * validate to add checks or to drop it.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Paths
{
    /// <summary>
    /// 对QCode本质的反映.
    /// </summary>
    internal class NY9TQCodePath : IQCodeElement, IQCodePath
    {
        public Quaneno.Core.ITextLocation Location { get; set; } = NullLocation.Instance;
        /// <summary>
        /// Written only by the Name setter; before Name is first set it holds the enum default.
        /// </summary>
        private PathType type;
        private string name;
        public int RefCount;
        private List<Steps.Step> steps = new List<Model.Steps.Step>();
		public NY9TQCodePath() {
			this.Steps = new CastList<Steps.Step, IQCodeStep>(this.steps);
		}

		public string Name
		{
			get { return name; }
			set { 
				name = value;
				// Example: assigning a new name reruns ParsePathType, so Type changes along with
				// it.
				this.type = PathTypeUtil.ParsePathType(name);
			}
		}

		public PathType Type { get { return type; } }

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

		public virtual void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var opts = provider.GetService<IOptionService>();
			var guardian = provider.GetService<IElementReentrantGuardianService>();
			// A path already under validation returns immediately, so a path reached again through
			// its own steps is checked one time only.
			if (guardian.IsReentrant(this))
			{
				return;
			}
			else
			{
				guardian.Add(this);
			}
			for (int i = 0; i < steps.Count; i++)
			{
				steps[i].validate(ec, provider);
			}
			
		}

		public void Accept(IQCodeModelVisitor visitor) { visitor.VisitPath(this); }
	}
}
