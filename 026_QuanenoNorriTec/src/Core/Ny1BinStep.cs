/*
 * One step in the binary, with output values keyed by name, its play time and its section.
 */
namespace Quaneno.NorriTec.Core
{
    using Quaneno.Action.Core;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class Ny1BinStep
    {
        public Dictionary<string, string> Outputs { get; set; } = new Dictionary<string, string>();

        public string PlayTime { get; set; } = string.Empty;

        public string SectionName { get; set; } = string.Empty;

        /// <summary>
        /// Id and Order are set by Ny1BinStepCollection when the step is added or the list is
        /// renumbered.
        /// </summary>
        public int Id { get; set; }

        public long SectionLength { get; set; }

        public int Sentence { get; set; }

        public int Order { get; set; }
    }
}
