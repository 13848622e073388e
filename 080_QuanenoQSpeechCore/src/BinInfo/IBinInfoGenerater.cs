/*
 * Turns a project into a list of bin info items, each an IExternalRiffSerializable.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinInfo
{
    internal interface IBinInfoGenerater
    {
        List<IExternalRiffSerializable> GenerateBinFileInfo(QSpeechProject project);
    }
}
