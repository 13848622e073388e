/*
 * Supplies a single shared ISrcLoc that is created on first use of Instance, with file, line,
 * column, end line and end column all fixed at 1.
 */
namespace Quaneno.Assembly.Asm
{
	internal class NullSrcLoc : ISrcLoc
	{
		private static NullSrcLoc instance = null;

		private NullSrcLoc()
		{
			File = 1;
			Line = 1;
			Column = 1;
			EndLine = 1;
			EndColumn = 1;
		}

		public static NullSrcLoc Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new NullSrcLoc();

				}
				return instance;
			}
		}


		#region ISrcLoc 成员

		public int Column { get; private set; }

		public int EndColumn { get; private set; }

		public int EndLine { get; private set; }

		public int File { get; private set; }

		public int Line { get; private set; }

		#endregion
	}
}
