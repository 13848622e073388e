/*
 * Enumerates VIO files as pairs of name and QCodeActionFile. It also tracks, by integer channel,
 * whether a channel is used, and it takes a loop flag keyed by channel index.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IVioFileService
    {
        IEnumerable<Tuple<string, QCodeActionFile>> AllVioFiles { get; }
        void SetLoopFlag( int channelIdx );

        bool IsChannelUsed( int channel );
        void SetChannelUsed(int channel);
    }
}
