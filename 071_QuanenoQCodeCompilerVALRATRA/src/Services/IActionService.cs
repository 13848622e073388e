/*
 * Exposes action settings: a frame rate, a compression flag, pins and configs. It also stores a
 * result file name under a config label through the paired SetResultFile and GetResultFile calls,
 * and IsSingle and IsMulti each test a config.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IActionService
    {
        int FrameRate { get; }
        bool Compression { get; }
        IEnumerable<PinModel> Pins { get; }
        IEnumerable<QCodeAioConfig> Configs { get; }

        void SetResultFile(string configLabel, string fileName);
        string GetResultFile(string configLabel);

        bool IsSingle(QCodeAioConfig config);
        bool IsMulti(QCodeAioConfig config);
    }
}
