/*
 * Holds a source span as start and end line and column, storing each column one less than the
 * StartCol and EndCol it reports. The four-number constructor stores its arguments as they are.
 * The constructor taking two ITextLocation values subtracts one, so spans copied from other
 * locations round-trip. NO_LOCATION is a shared sentinel recognized by reference; Merge, Contains
 * and IsBefore work on the stored values.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Syntax
{
    [Serializable]
    public class Location : ITextLocation
    {
        public Location()
        {
            // These are the same -1 values as NO_LOCATION, but in a distinct instance: ToString
            // prints "[-1,0,-1,0]" and the NO_LOCATION checks do not catch it.
            sLin = sCol = eLin = eCol = -1;
        }

        /// <summary>
        /// Columns are stored as given: (3, 0, 3, 4) reports StartCol 1 and EndCol 5.
        /// </summary>
        public Location(int startline, int startcol, int endline, int endcol)
        {
            sLin = startline;
            sCol = startcol;
            eLin = endline;
            eCol = endcol;
        }

        public Location(ITextLocation start, ITextLocation end)
        {
            sLin = start.StartLine;
            sCol = start.StartCol - 1;
            eLin = end.EndLine;
            eCol = end.EndCol - 1;
        }

        public int StartLine
        {
            get
            {
                return sLin;
            }
        }

        public int StartCol
        {
            get
            {
                return sCol + 1;
            }
        }

        public int EndLine
        {
            get
            {
                return eLin;
            }
        }

        public int EndCol
        {
            get
            {
                return eCol + 1;
            }
        }

        public string File { get; private set; }

        private int sLin;
        private int sCol;
        private int eLin;
        private int eCol;

        public static readonly Location NO_LOCATION = new Location(-1, -1, -1, -1);

        public Location Merge(Location location)
        {
            // Keeps this span's start and the argument's end, without checking their order.
            return new Location(this.sLin, this.sCol, location.eLin, location.eCol);
        }

        bool is_before(int lLin, int lCol, int rLin, int rCol)
        {
            // Inclusive: equal positions count as before, and is_after treats them the same way.
            if (lLin < rLin)
            {
                return true;
            }
            if (lLin == rLin && lCol <= rCol)
            {
                return true;
            }
            return false;
        }

        bool is_after(int lLin, int lCol, int rLin, int rCol)
        {
            if (lLin > rLin)
            {
                return true;
            }
            if (lLin == rLin && lCol >= rCol)
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            if (this == NO_LOCATION)
            {
                return "[]";
            }
            return string.Format("[{0},{1}-{2},{3}]", StartLine, StartCol, EndLine, EndCol);
        }

        public bool Contains(Location location)
        {
            if (this == NO_LOCATION || location == NO_LOCATION)
            {
                return false;
            }

            // Only spans ending at or before this start, or starting at or after this end, are
            // rejected, so any overlap counts. On one line, stored columns 3-8 against this span's
            // 0-5 give true.
            if (is_before(location.eLin, location.eCol, this.sLin, this.sCol))
            {
                return false;
            }
            if (is_after(location.sLin, location.sCol, this.eLin, this.eCol))
            {
                return false;
            }
            return true;
        }

        public bool IsBefore(Location location)
        {
            if (this == NO_LOCATION || location == NO_LOCATION)
            {
                return false;
            }
            // Touching counts: a span ending at the column where the other starts is before it.
            if (this.eLin < location.sLin)
            {
                return true;
            }
            if(this.eLin == location.sLin
                && this.eCol <= location.sCol)
            {
                return true;
            }
            return false;
        }
    }
}
