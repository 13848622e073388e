/*
 * Path used as a macro, with flags for use in the foreground and in each background thread, plus a
 * CurrentId value. Its validation puts a reserved-name check in front of the same guarded step
 * validation that QCodePath uses.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
	internal class QCodeMacro : QCodePath
	{
		public QCodeMacro()
		{
		}
		private int currentId;

		public bool UsedInFg
		{
			get;
			set;
		}

		public bool UsedInBg1
		{
			get;
			set;
		}

		public bool UsedInBg2
		{
			get;
			set;
		}

		public int CurrentId
		{
			get
			{
				return currentId;
			}

			set
			{
				currentId = value;
			}
		}

		/// <summary>
		/// Replaces QCodePath.validate without calling it. The reserved-name check comes before the
		/// guard, so it is reported even on reentrant calls.
		/// </summary>
		public override void validate(IServiceProvider provider)
		{
			var ec = provider.GetService<IErrorCollect>();

			if (QCodeReservedNames.Exists(Name)) ec.Add(Location, QCodeErrorId.ReservedWordUsed, Name);

			var elementReentrantGuardianService = provider.GetService<Services.IElementReentrantGuardianService>();

			// Note: Validation may be completely avoided in that case (which is the reason we do the check here)
			if (elementReentrantGuardianService.IsReentrant(this)) return;

			elementReentrantGuardianService.Add(this);

			for (int i = 0; i < StepsImpl.Count; i++)
			{
				StepsImpl[i].validate(provider);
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
	}
}
