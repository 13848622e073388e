/*
 * Models a background path: a named list of steps whose Type is parsed from the trimmed name, with
 * flags for normal and interrupt use. The concrete subclass decides whether IsBg1 or IsBg2 is
 * true. validate reports a reserved name, then validates each step unless the reentrancy guardian
 * already holds the path. AddRefCount reaches the steps only while RefCount is at most 1 after the
 * base call.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
	internal abstract class QCodeBgPath : QCodeElement, IQCodePath
	{
		public QCodeBgPath()
		{
			// Field initializers run before this body, so the steps list already exists when
			// CastList is built from it.
			this.Steps = new CastList<Step, IQCodeStep>(steps);
		}

		public bool IsBg1
		{
			get { return this is QCodeBgPath1; }
		}

		public bool IsBg2
		{
			get { return this is QCodeBgPath2; }
		}

		private int id;

		public int Id
		{
			get
			{
				return id;
			}

			internal set
			{
				id = value;
			}
		}

		private PathType type;

		public PathType Type
		{
			get { return type; }
		}

		private string name;

		public string Name
		{
			get { return name; }
			set
			{
				this.name = value;
				// A null name throws at Trim.
				this.type = EnumHelper.ConvertFrom<PathType>(value.Trim());
			}
		}

		public IList<IQCodeStep> Steps
		{
			get;

			private set;
		}

		private readonly List<Step> steps = new List<Step>();

		public List<Step> StepsImpl
		{
			get { return steps; }
		}

		private bool usedNormally;

		public bool UsedNormally
		{
			get { return usedNormally; }
			set { usedNormally = value; }
		}

		private bool usedInInterrupt;

		public bool UsedInInterrupt
		{
			get { return usedInInterrupt; }
			set { usedInInterrupt = value; }
		}

		public void validate(IServiceProvider provider)
		{
			var ec = provider.GetService<IErrorCollect>();

			// This check comes before the guard, so the reserved-word error is added even on a
			// reentrant call.
			if (QCodeReservedNames.Exists(Name)) ec.Add(Location, QCodeErrorId.ReservedWordUsed, Name);

			var elementReentrantGuardianService = provider.GetService<Services.IElementReentrantGuardianService>();

			// Note: Validation may be completely avoided in that case (which is the reason we do the check here)
			if (elementReentrantGuardianService.IsReentrant(this)) return;

			elementReentrantGuardianService.Add(this);

			for (int i = 0; i < steps.Count; i++)
			{
				steps[i].validate(provider);
			}
		}

		public override void AddRefCount(IServiceProvider provider)
		{
			base.AddRefCount(provider);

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
