/*
 * Reads NX1 debug files into an NX1 debug view without analysing any options; Frequency has no
 * setter and stays 0.
 */
namespace Quaneno.Bin.Core
{
    using System.IO;

    internal class NX1DebugBinFileReader : BinFileReader
    {
        public NX1DebugBinFileReader(string filePath) : base(filePath) { }

        public NX1DebugBinFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) { }

        protected override double Frequency { get; }

        protected override void InitializationInformation()
        {
            base.BinFile = new NX1DebugViewBinFile(this);
        }
        protected override void AnalysisAllOption() { }
    }
}
