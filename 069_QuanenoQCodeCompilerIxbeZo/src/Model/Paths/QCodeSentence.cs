/*
 * Path subclass with flags for use in the foreground and in both background threads; validation
 * defers to QCodePath.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Paths
{
	internal class QCodeSentence : QCodePath
	{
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

		public override void validate(IServiceProvider provider)
		{
			var ec = provider.GetService<IErrorCollect>();

			base.validate(provider);
		}

		public override void AddRefCount(IServiceProvider provider)
		{
			base.AddRefCount(provider);

			// Steps are counted only while RefCount is at most 1 after the base call.
			if (RefCount > 1) return;

			for (int i = 0; i < StepsImpl.Count; i++)
			{
				StepsImpl[i].calcRefCount(provider);
			}
		}
	}
}
