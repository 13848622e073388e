/*
 * A path with foreground and background usage flags, whose reference counting passes down to its
 * steps only on the first reference.
 */
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
    /// ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 음성 실행 순서
    /// </summary>
    /// ////////////////////////////////////////////////////////////////////////
    internal class QCodeSentence : QCodePath
    {
        public bool UsedInFg;
        public bool UsedInBg1;
        public bool UsedInBg2;

        public QCodeSentence()
        {
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.validate(ec, provider);
        }

        public override void AddRefCount(System.IServiceProvider provider)
        {
            base.AddRefCount(provider);

            // After the base call, a RefCount above 1 means the steps were already counted on an
            // earlier reference. For example, a second reference gives 2 and returns here, so the
            // steps' own counts are not raised again.
            if (RefCount > 1)
                return;

            for (int c = 0; c < StepsImpl.Count; c++)
                StepsImpl[c].calcRefCount(provider);
        }
    }
}
