/*
 * Reads and writes debounce settings stored on the program model itself, so every DebounceService
 * for the same program sees the same values.
 */
namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using NY45.Model;
	using Service;

	class DebounceService : IDebounceService
	{
		private readonly QCodeProgramOld prog;
		public DebounceService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public int DebounceUnit
		{
			get
			{
				return prog.DebounceUnit;
			}
			set
			{
				prog.DebounceUnit = value;
			}
		}

		/// <summary>
		/// Both flags are one-way: they can be set to true, and nothing here clears them.
		/// </summary>
		public void SetDebounceTimeExistFlag()
		{
			prog.hasDebounceTime = true;
		}
		public bool DebounceTimeExists
		{
			get
			{
				return prog.hasDebounceTime;
			}
		}

		public void SetDebounceTimeOver255msFlag()
		{
			prog.hasDebounceTimeOver255ms = true;
		}
		public bool DebounceTimeOver255ms
		{
			get
			{
				return prog.hasDebounceTimeOver255ms;
			}
		}

	}
}
