/*
 * Wraps another IErrorCollect so that at most one error is forwarded per text span, whatever its
 * id, while warnings and infos pass straight through. Spans already seen are kept in a sorted set
 * ordered by TextLocationComparer.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler;

/// <summary>
/// IErrorCollect 구현. 같은 에러 위치를 중복으로 추가하는 것을 방지.
/// </summary>
internal class OnceErrorCollectDecorator : IErrorCollect
{

    private class TextLocationComparer : IComparer<ITextLocation>
    {
        /// <summary>
        /// Orders by start line, start column, end line and end column in turn, returning 0 only
        /// when all four match, which the sorted set treats as the same span.
        /// </summary>
        public int Compare(ITextLocation x, ITextLocation y)
        {
            if (x.StartLine < y.StartLine)
                return -1;
            else if (x.StartLine > y.StartLine)
                return 1;
            
            if (x.StartCol < y.StartCol)
                return -1;
            else if (x.StartCol > y.StartCol)
                return 1;

            if (x.EndLine < y.EndLine)
                return -1;
            else if (x.EndLine > y.EndLine)
                return 1;

            if (x.EndCol < y.EndCol)
                return -1;
            else if (x.EndCol > y.EndCol)
                return 1;

            return 0;            
        }
    }

    private readonly IErrorCollect target;
    private readonly SortedSet<ITextLocation> _errorLocations = new(new TextLocationComparer());

    public OnceErrorCollectDecorator(IErrorCollect target)
    {
        this.target = target;        
    }

    public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
    {
        // A second error on an identical span is dropped even when it has a different id or
        // different arguments.
        if (_errorLocations.Contains(loc))
            return;
            
        _errorLocations.Add(loc);
        target.Add(loc, errorId, args);
    }

    public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
    {
        target.Add(loc, warnId, args);
    }

    public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
    {
        target.Add(loc, infoId, args);
    }
}
