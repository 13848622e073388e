/*
 * Provides a fixed lookup of vibrato output parameters as an 8 by 10 grid, filled once by the
 * constructor. Each cell pairs a RealCountIndex with a RealDifferenceIndex. Callers read a cell
 * through GetVibratoParameter with a target index from 0 to 7 and a frequency index from 0 to 9.
 * No value is computed at run time, and since only the private fill method writes the cells, the
 * grid does not change after construction.
 */
namespace Quaneno.MIDIConverter
{
	public class VibratoTable
	{
		/// <summary>
		/// Rows are the target index and columns the frequency index. readonly fixes the array
		/// reference, but not the contents of its cells.
		/// </summary>
		readonly VibratoOutputData[,] _vibratoParameter = new VibratoOutputData[8, 10];

		/// <summary>
		/// Filling happens here, so a table is complete as soon as it exists, and each instance
		/// holds its own array of values.
		/// </summary>
		public VibratoTable()
		{
			InitialTable();
		}

		/// <summary>
		/// Assigns all 80 cells, from row 7 down to row 0 and columns 0 through 9 within each row.
		/// Because every cell is set, no lookup within range returns the struct's zero default.
		/// Adding a row or column means enlarging the array in the field declaration as well as
		/// adding assignments here.
		/// </summary>
		private void InitialTable()
		{
			// Columns 3, 4 and 7 keep counts of 6, 5 and 3 in every row, with a difference equal
			// to the row number. Column 6 keeps a count of 7 in every row, with a difference of
			// twice the row plus one, so row 7 gives (7, 15) there.
			_vibratoParameter[7, 0] = new VibratoOutputData{RealCountIndex = 2, RealDifferenceIndex = 0};
			_vibratoParameter[7, 1] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 3};
			_vibratoParameter[7, 2] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 0};
			_vibratoParameter[7, 3] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 7};
			_vibratoParameter[7, 4] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 7};
			_vibratoParameter[7, 5] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 1};
			_vibratoParameter[7, 6] = new VibratoOutputData{RealCountIndex = 7, RealDifferenceIndex = 15};
			_vibratoParameter[7, 7] = new VibratoOutputData{RealCountIndex = 3, RealDifferenceIndex = 7};
			_vibratoParameter[7, 8] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 15};
			_vibratoParameter[7, 9] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 3};
			_vibratoParameter[6, 0] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 2};
			_vibratoParameter[6, 1] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 2};
			_vibratoParameter[6, 2] = new VibratoOutputData{RealCountIndex = 8, RealDifferenceIndex = 6};
			_vibratoParameter[6, 3] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 6};
			_vibratoParameter[6, 4] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 6};
			_vibratoParameter[6, 5] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 6};
			_vibratoParameter[6, 6] = new VibratoOutputData{RealCountIndex = 7, RealDifferenceIndex = 13};
			_vibratoParameter[6, 7] = new VibratoOutputData{RealCountIndex = 3, RealDifferenceIndex = 6};
			_vibratoParameter[6, 8] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 2};
			_vibratoParameter[6, 9] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 3};
			_vibratoParameter[5, 0] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 1};
			_vibratoParameter[5, 1] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 2};
			_vibratoParameter[5, 2] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 2};
			_vibratoParameter[5, 3] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 5};
			_vibratoParameter[5, 4] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 5};
			_vibratoParameter[5, 5] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 5};
			_vibratoParameter[5, 6] = new VibratoOutputData{RealCountIndex = 7, RealDifferenceIndex = 11};
			_vibratoParameter[5, 7] = new VibratoOutputData{RealCountIndex = 3, RealDifferenceIndex = 5};
			_vibratoParameter[5, 8] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 11};
			_vibratoParameter[5, 9] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 2};
			_vibratoParameter[4, 0] = new VibratoOutputData{RealCountIndex = 15, RealDifferenceIndex = 4};
			_vibratoParameter[4, 1] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 1};
			_vibratoParameter[4, 2] = new VibratoOutputData{RealCountIndex = 8, RealDifferenceIndex = 4};
			_vibratoParameter[4, 3] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 4};
			_vibratoParameter[4, 4] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 4};
			_vibratoParameter[4, 5] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 4};
			_vibratoParameter[4, 6] = new VibratoOutputData{RealCountIndex = 7, RealDifferenceIndex = 9};
			_vibratoParameter[4, 7] = new VibratoOutputData{RealCountIndex = 3, RealDifferenceIndex = 4};
			_vibratoParameter[4, 8] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 1};
			_vibratoParameter[4, 9] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 2};
			_vibratoParameter[3, 0] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 0};
			_vibratoParameter[3, 1] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 1};
			_vibratoParameter[3, 2] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 1};
			_vibratoParameter[3, 3] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 3};
			_vibratoParameter[3, 4] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 3};
			_vibratoParameter[3, 5] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 3};
			_vibratoParameter[3, 6] = new VibratoOutputData{RealCountIndex = 7, RealDifferenceIndex = 7};
			_vibratoParameter[3, 7] = new VibratoOutputData{RealCountIndex = 3, RealDifferenceIndex = 3};
			_vibratoParameter[3, 8] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 7};
			_vibratoParameter[3, 9] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 1};
			_vibratoParameter[2, 0] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 0};
			_vibratoParameter[2, 1] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 0};
			_vibratoParameter[2, 2] = new VibratoOutputData{RealCountIndex = 8, RealDifferenceIndex = 2};
			_vibratoParameter[2, 3] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 2};
			_vibratoParameter[2, 4] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 2};
			_vibratoParameter[2, 5] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 2};
			_vibratoParameter[2, 6] = new VibratoOutputData{RealCountIndex = 7, RealDifferenceIndex = 5};
			_vibratoParameter[2, 7] = new VibratoOutputData{RealCountIndex = 3, RealDifferenceIndex = 2};
			_vibratoParameter[2, 8] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 5};
			_vibratoParameter[2, 9] = new VibratoOutputData{RealCountIndex = 2, RealDifferenceIndex = 2};
			_vibratoParameter[1, 0] = new VibratoOutputData{RealCountIndex = 8, RealDifferenceIndex = 0};
			_vibratoParameter[1, 1] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 0};
			_vibratoParameter[1, 2] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 0};
			_vibratoParameter[1, 3] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 1};
			_vibratoParameter[1, 4] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 1};
			_vibratoParameter[1, 5] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 1};
			_vibratoParameter[1, 6] = new VibratoOutputData{RealCountIndex = 7, RealDifferenceIndex = 3};
			_vibratoParameter[1, 7] = new VibratoOutputData{RealCountIndex = 3, RealDifferenceIndex = 1};
			_vibratoParameter[1, 8] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 3};
			_vibratoParameter[1, 9] = new VibratoOutputData{RealCountIndex = 1, RealDifferenceIndex = 0};
			// Every difference in row 0 is 0 except in columns 6 and 8, which hold 1. Its counts
			// across the columns run 16, 12, 8, 6, 5, 4, 7, 3, 5, 2.
			_vibratoParameter[0, 0] = new VibratoOutputData{RealCountIndex = 16, RealDifferenceIndex = 0};
			_vibratoParameter[0, 1] = new VibratoOutputData{RealCountIndex = 12, RealDifferenceIndex = 0};
			_vibratoParameter[0, 2] = new VibratoOutputData{RealCountIndex = 8, RealDifferenceIndex = 0};
			_vibratoParameter[0, 3] = new VibratoOutputData{RealCountIndex = 6, RealDifferenceIndex = 0};
			_vibratoParameter[0, 4] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 0};
			_vibratoParameter[0, 5] = new VibratoOutputData{RealCountIndex = 4, RealDifferenceIndex = 0};
			_vibratoParameter[0, 6] = new VibratoOutputData{RealCountIndex = 7, RealDifferenceIndex = 1};
			_vibratoParameter[0, 7] = new VibratoOutputData{RealCountIndex = 3, RealDifferenceIndex = 0};
			_vibratoParameter[0, 8] = new VibratoOutputData{RealCountIndex = 5, RealDifferenceIndex = 1};
			_vibratoParameter[0, 9] = new VibratoOutputData{RealCountIndex = 2, RealDifferenceIndex = 0};
		}

		/// <summary>
		/// Indexes straight into the grid with no range check of its own. For example,
		/// GetVibratoParameter(2, 6) returns count 7 and difference 5. An index outside 0–7 or 0–9
		/// makes the array access throw IndexOutOfRangeException.
		/// </summary>
		public VibratoOutputData GetVibratoParameter(int targetIndex, int frequencyIndex)
		{
			// The struct is returned by value, so changing the fields of the result leaves the
			// table cell unchanged.
			return _vibratoParameter[targetIndex, frequencyIndex];
		}
	}

	/// <summary>
	/// A mutable value type with two public int fields. default(VibratoOutputData) is (0, 0), which
	/// the table never holds because no cell has a count of 0.
	/// </summary>
	public struct VibratoOutputData
	{
		public int RealCountIndex;
		public int RealDifferenceIndex;

		/// <summary>
		/// Takes the count first and then the difference, matching the field order. The table
		/// itself sets these fields through object initializers rather than this constructor.
		/// </summary>
		public VibratoOutputData(int count, int difference)
		{
			RealCountIndex = count;
			RealDifferenceIndex = difference;
		}
	}
}
