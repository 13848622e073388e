/*
 * Answers queries about the program's MDB file. HasMdb only checks for a file. Md3, the instrument
 * queries and the drum queries work only when the file is a QCodeMd3File, and otherwise return
 * null or false.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System.Linq;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
    using Quaneno.QCode.Compiler.Service;

    class MdbService : IMdbService
    {
        private QCodeProgram prog;

        public MdbService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        public bool HasMdb
        {
            get { return prog.MdbFile != null; }
        }

        public QCodeMd3File Md3
        {
            // Null both when no file is loaded and when the file is of another type.
            get { return prog.MdbFile as QCodeMd3File; }
        }

        /// <summary>
        /// Dereferences MdbFile without a null check, so HasMdb must be true before this is called.
        /// </summary>
        public IQCodeMdbFileEntry GetMdbEntry(string name)
        {            
            return prog.MdbFile.TryGetValue(name);
        }

        public bool HasInstrument()
        {
            var md = prog.MdbFile as QCodeMd3File;
            if(md == null)
                return false;

            return md.Instruments.Any ();
        }

        /// <summary>
        /// Passes the number-specific check to the MD3 file.
        /// </summary>
        public bool HasDrum(int number)
        {
            var md = prog.MdbFile as QCodeMd3File;
            if(md == null)
                return false;

            return md.HasDrum(number);
        }

        /// <summary>
        /// True when the MD3 file has at least one drum of any number.
        /// </summary>
        public bool HasDrum()
        {
            var md = prog.MdbFile as QCodeMd3File;
            if(md == null)
                return false;

            return md.Drums.Any ();
        }
    }
}
