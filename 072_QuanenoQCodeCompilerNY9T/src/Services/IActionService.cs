using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// service for getting far face action.
    /// </summary>
    interface IActionService
    {
        /// <summary>
        /// Frame rate and compression apply to every action file this service produces.
        /// </summary>
        int FrameRate { get; }

        bool Compression { get; }

        IEnumerable<PinModel> Pins { get; }

        IEnumerable<QCodeAioConfig> Configs { get; }

        /// <summary>
        /// Records the output file made for a config label, which GetResultFile later returns.
        /// </summary>
        void SetResultFile(string configLabel, string fileName);

        /// <summary>
        /// Returns the file recorded for this config label by SetResultFile.
        /// </summary>
        string GetResultFile(string configLabel);

        /// <summary>
        /// <c>true</c>, for single-site setting.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        bool IsSingle(QCodeAioConfig config);

        /// <summary>
        /// <c>true</c>, for multi-sites setting.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        bool IsMulti(QCodeAioConfig config);
    }
}
