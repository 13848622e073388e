using System.Collections.Generic;
using Quaneno.Action.Core;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// What reading a vio file gave: whether it could be read, and its channels.
    /// </summary>
    public class VioFileReadResult
    {
        public bool Success { get; set; }

        public List<IChannel> Channels { get; } = new List<IChannel>();
    }
}
