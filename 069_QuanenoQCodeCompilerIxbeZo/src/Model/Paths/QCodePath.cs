/*
 * Base path model: a named list of steps whose Type is parsed from the trimmed name. Validation
 * returns early when the reentrancy guardian already holds the path; otherwise it validates each
 * step in order. Reference counting reaches the steps only on an early reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
	[DebuggerDisplay("Path: {Name}, Steps: {StepsImpl.Count}")]
	internal class QCodePath : QCodeElement, IQCodePath
	{
		public QCodePath()
		{
			StepsImpl = new List<Step>();
			// StepsImpl must be assigned first because CastList is built from it.
			this.Steps = new CastList<Step, IQCodeStep>(StepsImpl);
		}

		public PathType Type
		{
			get;
			set;
		}

		public List<Step> StepsImpl
		{
			get;
		}

		string name;

		public string Name
		{
			get { return name; }
			set
			{
				name = value;
				Type = EnumHelper.ConvertFrom<PathType>(value.Trim());
			}
		}

		public IList<IQCodeStep> Steps
		{
			get;
		}

		public virtual void validate(IServiceProvider provider)
		{
			provider.GetService<IErrorCollect>();

			var elementReentrantGuardianService = provider.GetService<Services.IElementReentrantGuardianService>();

			// Note: Validation may be completely avoided in that case (which is the reason we do the check here)
			if (elementReentrantGuardianService.IsReentrant(this)) return;

			// Added before the step loop, so the guardian already holds this path while its steps
			// are validated.
			elementReentrantGuardianService.Add(this);

			for (int i = 0; i < StepsImpl.Count; i++)
			{
				StepsImpl[i].validate(provider);
			}
		}

		public override void AddRefCount(IServiceProvider provider)
		{
			base.AddRefCount(provider);

			// Only a RefCount of 1 or less after the base call passes on to the steps; a count of
			// 2 returns here.
			if (RefCount > 1) return;

			for (int i = 0; i < StepsImpl.Count; i++)
			{
				StepsImpl[i].calcRefCount(provider);
			}
		}

		public void Accept(IQCodeModelVisitor visitor)
		{
			visitor.VisitPath(this);
		}
	}
}
