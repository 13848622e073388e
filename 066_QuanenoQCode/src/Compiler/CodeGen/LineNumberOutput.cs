/*
 * Decorator that counts the lines it forwards and records, for each call that carries a source
 * location, the generated line where that output starts. The pairs go into a two-way mapping
 * exposed as LineNumber. A plain dictionary maps a generated line to a source location. A sorted
 * dictionary maps a source location to a generated line, and its comparer treats overlapping
 * ranges as equal. Every line written to the target must pass through Output, or the counter falls
 * out of step with the file.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.CodeGen
{
    internal class LineNumberOutput : CodeOutputDecorator
    {
        [System.Serializable]
        private class LineNumberMapping : ILineNumberMapping
        {
            /// <summary>
            /// Maps a generated line to its source location; a later Add for the same line replaces
            /// the earlier location.
            /// </summary>
            private readonly Dictionary<int, ITextLocation> _cMap = new Dictionary<int, ITextLocation>();
            /// <summary>
            /// Maps a source location to the first generated line recorded for it; the comparer
            /// makes any location that overlaps an existing key count as that key.
            /// </summary>
            private readonly SortedDictionary<ITextLocation, int> _qcMap = new SortedDictionary<ITextLocation, int>(new TextLocationComparer());

            public void Add(ITextLocation qcLocation, int cLocation)
            {
                _cMap[cLocation] = qcLocation;
                // Keeps the earliest generated line, so later Adds for the same or an overlapping
                // location do not move the mapping.
                if (_qcMap.ContainsKey(qcLocation))
                    return;
                _qcMap.Add(qcLocation, cLocation);
            }

            public ITextLocation GetSourceLine(int line)
            {
                // Throws KeyNotFoundException for a line with no recorded location;
                // TryGetSourceLine is the form that does not throw.
                return _cMap[line];
            }

            public bool TryGetOutputLine(ITextLocation location, out string file, out int line)
            {
                file = "qcode_user.c";
                var resutls = _qcMap.Where(o => o.Key.StartLine == location.StartLine && o.Key.StartCol >= location.StartCol).OrderBy(o => o.Key.StartCol);
                if (resutls.Count() == 1)
                {
                    line = resutls.First().Value;
                    return true;
                }
                else if (resutls.Count() > 1)
                {
                    line = resutls.First().Value;
                    return true;
                }
                // With no candidate on that line, falls back to a lookup through the comparer,
                // which matches on overlap.
                return _qcMap.TryGetValue(location, out line);
            }

            public bool TryGetOutputLine(int qcLine, int qcColumn, out string file, out int line)
            {
                // Builds a zero-width location and subtracts one from the column before matching,
                // so column 5 is looked up as 4.
                var location = new Location(qcLine, qcColumn - 1,
                                                qcLine, qcColumn - 1);
                return TryGetOutputLine(location, out file, out line);
            }

            public bool TryGetSourceLine(int line, out ITextLocation location)
            {
                return _cMap.TryGetValue(line, out location);
            }
        }

        private class TextLocationComparer : IComparer<ITextLocation>
        {
            public int Compare(ITextLocation x, ITextLocation y)
            {
                // Any overlap, found by testing each endpoint of one range against the other,
                // makes two ranges equal. Only disjoint ranges are ordered, by start line, then
                // start column, then end line, then end column.
                if (TextLocationContains(x, y.StartLine, y.StartCol)) return 0;
                if (TextLocationContains(x, y.EndLine, y.EndCol)) return 0;
                if (TextLocationContains(y, x.StartLine, x.StartCol)) return 0;
                if (TextLocationContains(y, x.EndLine, x.EndCol)) return 0;
                if (x.StartLine != y.StartLine)
                    return x.StartLine - y.StartLine;
                if (x.StartCol != y.StartCol)
                    return x.StartCol - y.StartCol;
                if (x.EndLine != y.EndLine)
                    return x.EndLine - y.EndLine;
                                    return x.EndCol - y.EndCol;
            }

            private bool TextLocationContains(ITextLocation me, int line, int col)
            {
                // Line and column are tested separately against the start and end bounds, so in a
                // multi-line range a column outside StartCol..EndCol is not contained, even on a
                // middle line.
                if (line >= me.StartLine && line <= me.EndLine && col >= me.StartCol && col <= me.EndCol)
                    return true;
                else
                    return false;
            }
        }

        private readonly LineNumberMapping _lineNumber = new LineNumberMapping();
        /// <summary>
        /// The generated line on which the next Output call starts; counting starts at 1.
        /// </summary>
        private int _line = 1;

        public LineNumberOutput(ICodeOutput target)
            : base(target)
        { }

        public ILineNumberMapping LineNumber
        {
            get
            {
                return _lineNumber;
            }
        }

        public override void Output(string command, ITextLocation location = null)
        {
            if (location != null)
            {
                // Recorded before the write, so the location maps to the first line this call
                // produces.
                _lineNumber.Add(location, _line);
            }

            base.Output(command, location);
            // Advances by the number of lines in the text, which is its newline count plus one;
            // "a\nb" adds 2.
            _line += command.Split('\n').Count();
        }
    }
}
