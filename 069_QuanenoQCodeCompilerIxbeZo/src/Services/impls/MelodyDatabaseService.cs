using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.Service;
using System.IO;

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

		public bool Exists()
		{
			if (prog.MelodyDatabase == null && spiMdb == null)
				return false;
			// The ROM database must also resolve to a file on disk; an SPI one counts as present
			// without that check.
			if (prog.MelodyDatabase != null && !File.Exists(prog.Context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(prog.MelodyDatabase.FileName)))
				return false;
			return true;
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
