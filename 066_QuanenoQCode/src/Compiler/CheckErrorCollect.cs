/*
 * Wraps another error collector, passing every info, warning and error through unchanged while
 * noting whether any error arrived and whether one signalled a ROM-size overrun. Both flags only
 * move from false to true, so they cover everything reported since construction.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class CheckErrorCollect : IErrorCollect
    {
        private readonly IErrorCollect target;


        public CheckErrorCollect(IErrorCollect target)
        {
            this.target = target;
        }

        public bool HasError
        {
            private set;
            get;
        }
        public bool IsOverRunRom { private set; get; }

        public void Add(Quaneno.Core.ITextLocation loc, QCodeInfoId infoId, params object[] args)
        {
            target.Add(loc, infoId, args);
        }

        public void Add(Quaneno.Core.ITextLocation loc, QCodeWarningId warnId, params object[] args)
        {
            target.Add(loc, warnId, args);
        }

        public void Add(Quaneno.Core.ITextLocation loc, QCodeErrorId errorId, params object[] args)
        {
            HasError = true;

            // Only these three ids mark a ROM overrun; any other error sets HasError alone.
            if (errorId == QCodeErrorId.TOO_BIG_BIN_ARRAY ||
                errorId == QCodeErrorId.VARIABLE_DECLARE_TOO_MANY ||
                errorId == QCodeErrorId.ROM_SIZE_OVERFLOW)
            {
                IsOverRunRom = true;
            }
            target.Add(loc, errorId, args);
        }
    }
}
