/*
 * Action settings: the compression flag and frame rate with their source locations, and the AIO
 * configs and pins. It also stores and reads a result file name per config label, and tells
 * whether each config is single or multi.
 */
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IActionService
    {
        bool Compression { get; }
        int FrameRate { get; }

        IEnumerable<QCodeAioConfig> Configs { get; }
        IEnumerable<PinModel> Pins { get; }

        ITextLocation GetCompressionLocation();
        ITextLocation GetFrameRateLocation();

        string GetResultFile(string configLabel);
        void SetResultFile(string configLabel, string fileName);

        bool IsSingle(QCodeAioConfig config);
        bool IsMulti(QCodeAioConfig config);
    }
}
