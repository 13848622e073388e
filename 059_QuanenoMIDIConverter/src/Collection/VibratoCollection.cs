/*
 * Holds a fixed 8 by 10 lookup table of VibratoOutputData entries and returns one cell by row and
 * column. The constructor fills all 80 cells, from row 7 down to row 0. Nothing else in the class
 * writes to the table, so every lookup inside the bounds returns a constructed entry.
 * GetVibratoParameter reads its first index as targetIndex, from 0 to 7, and its second as
 * frequencyIndex, from 0 to 9.
 */
using Quaneno.MIDIConverter.Core;
namespace Quaneno.MIDIConverter.Collection {
    internal class VibratoCollection {
        /// <summary>
        /// Rows form the first dimension (8) and columns the second (10). The field is readonly, so
        /// the array instance never changes, while its cells are set once in the constructor.
        /// </summary>
        private readonly Quaneno.MIDIConverter.Core.VibratoOutputData[,] _vibratoParameter = new Quaneno.MIDIConverter.Core.VibratoOutputData[8, 10];
        /// <summary>
        /// Several columns follow one rule across all eight rows. Columns 3, 4 and 7 keep their
        /// first argument at 6, 5 and 3 and take the row number as their second argument. Column 6
        /// keeps 7 and takes twice the row plus one; for example, row 5 column 6 is (7, 11).
        /// </summary>
        internal VibratoCollection() {
             // Assignment order has no effect, because each cell is assigned exactly once.
             _vibratoParameter[7, 0] = new Quaneno.MIDIConverter.Core.VibratoOutputData(2, 0);
             _vibratoParameter[7, 1] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 3);
             _vibratoParameter[7, 2] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 0);
             _vibratoParameter[7, 3] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 7);
             _vibratoParameter[7, 4] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 7);
             _vibratoParameter[7, 5] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 1);
             _vibratoParameter[7, 6] = new Quaneno.MIDIConverter.Core.VibratoOutputData(7, 15);
             _vibratoParameter[7, 7] = new Quaneno.MIDIConverter.Core.VibratoOutputData(3, 7);
             _vibratoParameter[7, 8] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 15);
             _vibratoParameter[7, 9] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 3);
             _vibratoParameter[6, 0] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 2);
             _vibratoParameter[6, 1] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 2);
             _vibratoParameter[6, 2] = new Quaneno.MIDIConverter.Core.VibratoOutputData(8, 6);
             _vibratoParameter[6, 3] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 6);
             _vibratoParameter[6, 4] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 6);
             _vibratoParameter[6, 5] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 6);
             _vibratoParameter[6, 6] = new Quaneno.MIDIConverter.Core.VibratoOutputData(7, 13);
             _vibratoParameter[6, 7] = new Quaneno.MIDIConverter.Core.VibratoOutputData(3, 6);
             _vibratoParameter[6, 8] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 2);
             _vibratoParameter[6, 9] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 3);
             _vibratoParameter[5, 0] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 1);
             _vibratoParameter[5, 1] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 2);
             _vibratoParameter[5, 2] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 2);
             _vibratoParameter[5, 3] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 5);
             _vibratoParameter[5, 4] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 5);
             _vibratoParameter[5, 5] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 5);
             _vibratoParameter[5, 6] = new Quaneno.MIDIConverter.Core.VibratoOutputData(7, 11);
             _vibratoParameter[5, 7] = new Quaneno.MIDIConverter.Core.VibratoOutputData(3, 5);
             _vibratoParameter[5, 8] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 11);
             _vibratoParameter[5, 9] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 2);
             _vibratoParameter[4, 0] = new Quaneno.MIDIConverter.Core.VibratoOutputData(15, 4);
             _vibratoParameter[4, 1] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 1);
             _vibratoParameter[4, 2] = new Quaneno.MIDIConverter.Core.VibratoOutputData(8, 4);
             _vibratoParameter[4, 3] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 4);
             _vibratoParameter[4, 4] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 4);
             _vibratoParameter[4, 5] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 4);
             _vibratoParameter[4, 6] = new Quaneno.MIDIConverter.Core.VibratoOutputData(7, 9);
             _vibratoParameter[4, 7] = new Quaneno.MIDIConverter.Core.VibratoOutputData(3, 4);
             _vibratoParameter[4, 8] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 1);
             _vibratoParameter[4, 9] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 2);
             _vibratoParameter[3, 0] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 0);
             _vibratoParameter[3, 1] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 1);
             _vibratoParameter[3, 2] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 1);
             _vibratoParameter[3, 3] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 3);
             _vibratoParameter[3, 4] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 3);
             _vibratoParameter[3, 5] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 3);
             _vibratoParameter[3, 6] = new Quaneno.MIDIConverter.Core.VibratoOutputData(7, 7);
             _vibratoParameter[3, 7] = new Quaneno.MIDIConverter.Core.VibratoOutputData(3, 3);
             _vibratoParameter[3, 8] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 7);
             _vibratoParameter[3, 9] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 1);
             _vibratoParameter[2, 0] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 0);
             _vibratoParameter[2, 1] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 0);
             _vibratoParameter[2, 2] = new Quaneno.MIDIConverter.Core.VibratoOutputData(8, 2);
             _vibratoParameter[2, 3] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 2);
             _vibratoParameter[2, 4] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 2);
             _vibratoParameter[2, 5] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 2);
             _vibratoParameter[2, 6] = new Quaneno.MIDIConverter.Core.VibratoOutputData(7, 5);
             _vibratoParameter[2, 7] = new Quaneno.MIDIConverter.Core.VibratoOutputData(3, 2);
             _vibratoParameter[2, 8] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 5);
             _vibratoParameter[2, 9] = new Quaneno.MIDIConverter.Core.VibratoOutputData(2, 2);
             _vibratoParameter[1, 0] = new Quaneno.MIDIConverter.Core.VibratoOutputData(8, 0);
             _vibratoParameter[1, 1] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 0);
             _vibratoParameter[1, 2] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 0);
             _vibratoParameter[1, 3] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 1);
             _vibratoParameter[1, 4] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 1);
             _vibratoParameter[1, 5] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 1);
             _vibratoParameter[1, 6] = new Quaneno.MIDIConverter.Core.VibratoOutputData(7, 3);
             _vibratoParameter[1, 7] = new Quaneno.MIDIConverter.Core.VibratoOutputData(3, 1);
             _vibratoParameter[1, 8] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 3);
             _vibratoParameter[1, 9] = new Quaneno.MIDIConverter.Core.VibratoOutputData(1, 0);
             // In row 0 every second argument is 0 except in columns 6 and 8, which hold 1.
             _vibratoParameter[0, 0] = new Quaneno.MIDIConverter.Core.VibratoOutputData(16, 0);
             _vibratoParameter[0, 1] = new Quaneno.MIDIConverter.Core.VibratoOutputData(12, 0);
             _vibratoParameter[0, 2] = new Quaneno.MIDIConverter.Core.VibratoOutputData(8, 0);
             _vibratoParameter[0, 3] = new Quaneno.MIDIConverter.Core.VibratoOutputData(6, 0);
             _vibratoParameter[0, 4] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 0);
             _vibratoParameter[0, 5] = new Quaneno.MIDIConverter.Core.VibratoOutputData(4, 0);
             _vibratoParameter[0, 6] = new Quaneno.MIDIConverter.Core.VibratoOutputData(7, 1);
             _vibratoParameter[0, 7] = new Quaneno.MIDIConverter.Core.VibratoOutputData(3, 0);
             _vibratoParameter[0, 8] = new Quaneno.MIDIConverter.Core.VibratoOutputData(5, 1);
             _vibratoParameter[0, 9] = new Quaneno.MIDIConverter.Core.VibratoOutputData(2, 0);
        }
        /// <summary>
        /// Returns the stored cell directly, with no range check of its own. A negative index, a
        /// targetIndex above 7 or a frequencyIndex above 9 makes the array access throw
        /// IndexOutOfRangeException. For example, GetVibratoParameter(3, 6) returns the entry built
        /// as (7, 7), while GetVibratoParameter(8, 0) throws.
        /// </summary>
        internal Quaneno.MIDIConverter.Core.VibratoOutputData GetVibratoParameter(int targetIndex, int frequencyIndex) { return _vibratoParameter[targetIndex, frequencyIndex]; }
    }
}
