/*
 * Stores conversion results per source file, with one Add and one GetResult overload each for
 * voice, MDB and action files. It also exposes the SPI project file name and whether SPI is empty.
 */
using System;

using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.QcConverter.Services
{
    interface IConvertResultService
    {
        ConvertedVoiceInfo GetResult(IQCodeVoiceFile file);
        ConvertedMdbInfo GetResult(IQCodeMdbFile file);
        ConvertedVioInfo GetResult(QCodeActionFile file);

        void Add(IQCodeVoiceFile file, ConvertedVoiceInfo info);
        void Add(IQCodeMdbFile file, ConvertedMdbInfo info);
        void Add(QCodeActionFile file, ConvertedVioInfo info);

        String SpiProjectFileName { get; }
        bool IsSpiEmpty { get; }
        
    }
}
