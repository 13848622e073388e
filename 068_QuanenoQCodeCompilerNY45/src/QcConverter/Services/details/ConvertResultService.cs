/*
 * Stores conversion results keyed by source file, with one concurrent dictionary each for MDB,
 * voice and action (VIO) results, so adds and reads can happen from several threads. Each result
 * kind has its own Add and GetResult overload. A result must be added before it is read. Keys are
 * matched by the key types' own equality.
 */
namespace Quaneno.QCode.Compiler.NY45.QcConverter.Services.details
{
    using System.Collections.Concurrent;
    using System.Linq;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode.Compiler.QcConverter;

    internal class ConvertResultService : IConvertResultService
    {
        private ConcurrentDictionary<IQCodeVoiceFile, ConvertedVoiceInfo> voiceInfo = new ConcurrentDictionary<IQCodeVoiceFile, ConvertedVoiceInfo>();
        private ConcurrentDictionary<Quaneno.QCode.Compiler.Model.IQCodeMdbFile, ConvertedMdbInfo> mdbInfo = new ConcurrentDictionary<Quaneno.QCode.Compiler.Model.IQCodeMdbFile,ConvertedMdbInfo>();
        private ConcurrentDictionary<Quaneno.QCode.Compiler.Model.QCodeActionFile, ConvertedVioInfo> vioInfo = new ConcurrentDictionary<Quaneno.QCode.Compiler.Model.QCodeActionFile,ConvertedVioInfo>();

        public void Add(Quaneno.QCode.Compiler.Model.IQCodeMdbFile file, ConvertedMdbInfo info)
        {
            // Indexer assignment adds or replaces, so adding the same file again keeps only the
            // latest info.
            this.mdbInfo[file] = info;
        }

        public void Add(IQCodeVoiceFile file, ConvertedVoiceInfo info)
        {
            this.voiceInfo[file] = info;
        }

        public void Add(Quaneno.QCode.Compiler.Model.QCodeActionFile file, ConvertedVioInfo info)
        {
            this.vioInfo[file] = info;
        }

        public ConvertedMdbInfo GetResult(Quaneno.QCode.Compiler.Model.IQCodeMdbFile file)
        {
            // The indexer read throws KeyNotFoundException for a file that was never added; the
            // same holds for the other two GetResult overloads.
            return this.mdbInfo[file];
        }

        public ConvertedVoiceInfo GetResult(IQCodeVoiceFile file)
        {
            return this.voiceInfo[file];
        }

        public ConvertedVioInfo GetResult(Quaneno.QCode.Compiler.Model.QCodeActionFile file)
        {
            return this.vioInfo[file];
        }

        public string SpiProjectFileName { get;set; }

        public bool IsSpiEmpty
        {
            // Only voice and MDB results count here, so a service holding only VIO results still
            // reports empty.
            get { return !this.voiceInfo.Any() && ! this.mdbInfo.Any(); }
        }
    }

}
