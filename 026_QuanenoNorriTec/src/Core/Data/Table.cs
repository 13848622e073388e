/*
 * Count limits for sections, sentences and steps, all starting at 0.
 */
namespace Quaneno.NorriTec.Core.Data
{
    using System.Runtime.CompilerServices;

    public class Table
    {
        public int SectionNumber { get; set; }

        public int SentenceNumber { get; set; }

        public int StepNumber { get; set; }
    }
}
