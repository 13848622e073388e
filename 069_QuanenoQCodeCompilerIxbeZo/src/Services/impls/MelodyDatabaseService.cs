using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Tracks the melody database, either placed on SPI flash or held in the program ROM.
	/// </summary>
	class MelodyDatabaseService : IMelodyDatabaseService
	{
		public MelodyDatabaseService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		private QCodeMd3File spiMdb = null;

		public QCodeMd3File AsMd3()
		{
			// An SPI database set through SetSpiQmdFile takes precedence over the program's own.
			if (spiMdb != null)
				return spiMdb;
			else if (prog.MelodyDatabase != null)
				return prog.MelodyDatabase as QCodeMd3File;
			return null;
		}

		/// <summary>
		/// True when the program names a melody database or one was placed on SPI.
		/// </summary>
		public bool Included()
		{
			return prog.MelodyDatabase != null || spiMdb != null;
		}

		public string MdbFileName
		{
			get
			{
				var mdb = AsMd3();
				return mdb == null ? null : mdb.FileName;
			}
		}

		public void SetSpiQmdFile(QCodeMd3File mdb)
		{
			this.spiMdb = mdb;
		}
		public bool QmdOnSpi
		{
			get { return this.spiMdb != null; }
		}
		public bool QmdOnROM
		{
			get { return this.prog.MelodyDatabase != null; }
		}
	}
}
