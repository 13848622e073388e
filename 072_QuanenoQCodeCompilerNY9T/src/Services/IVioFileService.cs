using Quaneno.QCode.Compiler.NY9T.Model.Files;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface IVioFileService
    {
        /// <summary>
        /// returns a tuple list in existing order of (action label, QCode Action file)
        /// </summary>
        /// <returns></returns>
        IEnumerable<Tuple<string, NY9TQCodeActionFile>> AllVioFiles { get; }

        /// <summary>
        /// Tracks which channels are taken, so two action files don't share one channel.
        /// </summary>
        bool IsChannelUsed(int channel);

        void SetChannelUsed(int channel);

        /// <summary>
        /// Marks a channel as looping; the channel is passed by index.
        /// </summary>
        void SetLoopFlag(int channelIdx);
    }
}
