/*
 * Serialises every Add onto the wrapped collector with one shared lock, so concurrent callers
 * reach it one at a time, whatever the message kind.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class ThreadSafeErrorCollect : IErrorCollect
    {
        private readonly IErrorCollect target;

        /// <summary>
        /// A single private lock object covers all three overloads; calls made to the target
        /// directly, bypassing this wrapper, are not covered.
        /// </summary>
        object obj = new object();

        public ThreadSafeErrorCollect(IErrorCollect target)
        {
            this.target = target;
        }

        public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
        {
            lock (obj)
            {
                target.Add(loc, infoId, args);
            }
        }

        public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
        {
            lock (obj)
            {
                target.Add(loc, warnId, args);    
            }
        }

        public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
        {
            lock (obj)
            {
                target.Add(loc, errorId, args);
            }
        }
    }
}
