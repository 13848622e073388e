using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A named PWM-IO configuration: the signal of each pin.
    /// </summary>
    internal class PwmConfig
    {
        public string Label { get; set; }

        public ITextLocation Location { get; set; }

        public List<PwmConfigItem> Items { get; } = new List<PwmConfigItem>();
    }
}
