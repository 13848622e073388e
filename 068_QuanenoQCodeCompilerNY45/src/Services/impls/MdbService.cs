/*
 * Answers questions about the melody database file attached to the program, reading prog.MdbFile
 * on every call. HasMdb tells whether a file is attached; EntryCount and both entry lookups go
 * straight to that file, so they need one attached. HasDrum answers false when the file is not a
 * QCodeMd3File.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	class MdbService : IMdbService
	{
		QCodeProgramOld prog;

		public MdbService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		#region IMdbService implementation

		public int EntryCount
		{
			get
			{
				return prog.MdbFile.Entries.Count;
			}
		}

		public bool HasMdb
		{
			get
			{
				return prog.MdbFile != null;
			}
		}

		public IQCodeMdbFile Md3
		{
			get
			{
				return prog.MdbFile;
			}
		}

		public IQCodeMdbFileEntry GetEntry(string key)
		{
			return prog.MdbFile.TryGetValue(key);
		}

		public IQCodeMdbFileEntry GetMdbEntry(string name)
		{
			return prog.MdbFile.TryGetValue(name);
		}

		public bool HasDrum(int number)
		{
			var mdb = prog.MdbFile as QCodeMd3File;
			if (mdb == null)
			{
				return false;
			}
			return mdb.HasDrum(number);
		}

		#endregion
	}
}
