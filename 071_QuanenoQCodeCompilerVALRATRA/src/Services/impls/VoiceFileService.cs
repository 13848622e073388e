using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    /// <summary>
    /// Lookup over the program's voice files by label; labels match without case.
    /// </summary>
    class VoiceFileService : IVoiceFileService
    {
        private readonly QCodeProgram prog;

        public VoiceFileService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public IEnumerable<IQCodeVoiceFile> AllVoiceFile
        {
            get { return prog.VoiceFiles.Values; }
        }

        public bool Contains(string name)
        {
            return prog.VoiceFiles.ContainsKey(name);
        }

        /// <summary>
        /// Null when no voice file has the label.
        /// </summary>
        public IQCodeVoiceFile GetVoice(string name)
        {
            IQCodeVoiceFile voice;
            return prog.VoiceFiles.TryGetValue(name, out voice) ? voice : null;
        }
    }
}
