/*
 * Exposes action settings, namely frame rate, compression, pins and AIO configs. It also keeps a
 * map from config label to result file: SetResultFile stores a file name for a label, and
 * GetResultFile reads it back by the same label. IsSingle and IsMulti classify a config.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IActionService {
        int FrameRate { get; }
        bool Compression { get; }
        IEnumerable<PinModel> Pins { get; }
        IEnumerable<QCodeAioConfig> Configs { get; }
        void SetResultFile(string configLabel, string fileName);
        string GetResultFile(string configLabel);

        /// <summary>
        /// 是否是只有一张的设定
        /// </summary>
        bool IsSingle(QCodeAioConfig config);
        bool IsMulti(QCodeAioConfig config);
    }
}
