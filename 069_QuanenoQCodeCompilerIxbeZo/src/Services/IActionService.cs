/*
 * Exposes action settings: the frame rate and compression, with the source locations of their
 * options, plus pins and configs. It also stores result file names keyed by config label, and
 * tests whether a config is single or multi.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IActionService
    {
        int FrameRate { get; }
        bool Compression { get; }

        bool IsOptionSet(OptionId id);
        ITextLocation GetLocation(OptionId id);
        ITextLocation GetFrameRateLocation();
        ITextLocation GetCompressionLocation();

        IEnumerable<PinModel> Pins { get; }
        IEnumerable<QCodeAioConfig> Configs { get; }

        void SetResultFile(string configLabel, string fileName);
        string GetResultFile(string configLabel);
        bool IsSingle(QCodeAioConfig config);
        bool IsMulti(QCodeAioConfig config);
    }
}
