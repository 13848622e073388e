/*
 * Implements IBinInfoGenerater by ignoring the project and returning a one-item list holding a
 * QSpeech info record built for ChipSeries.NY4BB.
 */
namespace Quaneno.QSpeech.Core.BinInfo
{
    using Quaneno.Bin.Core;
    using Quaneno.Core;
    using System.Collections.Generic;

    class NullInfoGenerater : IBinInfoGenerater
    {
        public List<IExternalRiffSerializable> GenerateBinFileInfo(QSpeechProject project)
        {
            return new List<IExternalRiffSerializable>() { 
                new QuanenoRiffNY4QSpeechInfo(ChipSeries.NY4BB) 
            };
        }
    }
}
