/*
 * Raw bytes of a step, together with the name of its section.
 */
namespace Quaneno.NorriTec.Core
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class StepData
    {
        public List<byte> Bytes { get; set; } = new List<byte>();

        public string SectionName { get; set; } = string.Empty;

        public StepData()
        {
        }

        /// <summary>
        /// Keeps the given list itself, so later changes made by the caller show here; passing null
        /// leaves Bytes null.
        /// </summary>
        public StepData(List<byte> Bytes)
        {
            this.Bytes = Bytes;
        }
    }
}
