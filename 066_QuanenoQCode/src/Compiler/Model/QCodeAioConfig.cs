using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A named action I/O configuration: the signal of each pin.
    /// </summary>
    internal class QCodeAioConfig
    {
        public string Label { get; set; }

        public ITextLocation Location { get; set; }

        public List<QCodeAioConfigItem> Items { get; } = new List<QCodeAioConfigItem>();

        public QCodeActionFile.ActionPlayMode UserPlayMode { get; set; }

        public bool UserPlayLoop { get; set; }
    }
}
