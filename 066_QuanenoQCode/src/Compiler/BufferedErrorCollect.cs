/*
 * Records diagnostics in memory instead of reporting them, so they can be replayed later into
 * another collector with CopyTo. Each Add overload wraps its location, id and arguments in one
 * ErrorT entry. That entry fills only the id field of its own kind and leaves the other two at
 * their enum default. CopyTo walks the entries in insertion order and forwards each one to the
 * matching overload of the target.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class BufferedErrorCollect : IErrorCollect
    {
        private readonly List<ErrorT> _list = new List<ErrorT>();

        public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
        {
            _list.Add(new ErrorT(loc, errorId, args));
        }

        public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
        {
            _list.Add(new ErrorT(loc, infoId, args));
        }

        public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
        {
            _list.Add(new ErrorT(loc, warnId, args));
        }

        /// <summary>
        /// The kind is recovered by testing which id is nonzero, in the order error, warning, info.
        /// Entries whose Args is null are forwarded through the overloads called without an
        /// argument list.
        /// </summary>
        public void CopyTo(IErrorCollect ec)
        {
            foreach (var item in _list)
                if (item.Args == null)
                {
                    if (item.ErrorID != 0)
                        ec.Add(item.Loc, item.ErrorID);
                    else if (item.WarningID != 0)
                        ec.Add(item.Loc, item.WarningID);
                    else if (item.InfoID != 0) ec.Add(item.Loc, item.InfoID);
                }
                else
                {
                    if (item.ErrorID != 0)
                        ec.Add(item.Loc, item.ErrorID, item.Args);
                    else if (item.WarningID != 0)
                        ec.Add(item.Loc, item.WarningID, item.Args);
                    else if (item.InfoID != 0) ec.Add(item.Loc, item.InfoID, item.Args);
                }
        }

        /// <summary>
        /// True once anything has been buffered, warnings and infos included, not only errors.
        /// </summary>
        public bool HasError()
        {
            return _list.Count > 0;
        }

        private class ErrorT
        {
            public readonly QCodeErrorId ErrorID;
            public readonly ITextLocation Loc;
            public readonly QCodeWarningId WarningID;
            public readonly QCodeInfoId InfoID;

            public ErrorT(ITextLocation loc, QCodeErrorId id, object[] args)
            {
                Loc = loc;
                ErrorID = id;
                Args = args;
            }

            public ErrorT(ITextLocation loc, QCodeWarningId id, object[] args)
            {
                Loc = loc;
                WarningID = id;
                Args = args;
            }

            public ErrorT(ITextLocation loc, QCodeInfoId id, object[] args)
            {
                Loc = loc;
                InfoID = id;
                Args = args;
            }

            public object[] Args { get; private set; }
        }
    }
}
