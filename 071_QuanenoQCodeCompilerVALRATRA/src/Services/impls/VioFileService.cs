using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    /// <summary>
    /// The program's action files, with the action channels in use and those that loop; both are
    /// kept on the program, so every instance of this service sees the same state.
    /// </summary>
    class VioFileService : IVioFileService
    {
        private readonly QCodeProgram prog;

        public VioFileService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public IEnumerable<Tuple<string, QCodeActionFile>> AllVioFiles
        {
            get
            {
                foreach (var pair in prog.ActionFiles)
                {
                    yield return new Tuple<string, QCodeActionFile>(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// The index must already be valid for ActionLoop, since nothing here grows that array.
        /// </summary>
        public void SetLoopFlag(int channelIdx)
        {
            prog.ActionLoop[channelIdx] = true;
        }

        public bool IsChannelUsed(int channel)
        {
            return prog.actionChannels.Contains(channel);
        }

        public void SetChannelUsed(int channel)
        {
            prog.actionChannels.Add(channel);
        }
    }
}
