/*
 * Exposes Pio settings and conversion state: the convert mode, PWM step, hardware and software
 * frame rates, refresh interval in microseconds, action files by name, PWM configs and pins.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IPioService
    {
        PioConvertMode ConvertMode { get; }
        int PwmStep { get; }

        PWMFrameRate HwPwmPBFrameRate { get; }
        PWMFrameRate HwPwmPDFrameRate { get; }
        PWMFrameRate SwPwmFrameRate { get; }

        int RefreshIntervalInUs { get; }
        IDictionary<string, QCodeActionFile> Files { get; }
        IEnumerable<PwmConfig> Configs { get; }
        IEnumerable<PinModel> Pins { get; }

        bool SignalExists(string fileName, string signalName);
        bool IsOptionSet(OptionId id);
        ITextLocation GetOptionLocation(OptionId id);

        /// <summary>
        /// Converted file names are stored per PwmConfig and read back by GetConvertedFile.
        /// </summary>
        void SetConvertedFile(PwmConfig config, string fileName);
        string GetConvertedFile(PwmConfig config);

        /// <summary>
        /// Mark number bounds and the delta time are written through these setters and read through
        /// the matching read-only properties below.
        /// </summary>
        void SetMaxMarkNumber(int maxMark);
        void SetMinMarkNumber(int minMark);
        void SetDeltaTimeInUs(int deltaTimeInUs);

        int MaxMarkNumber { get; }
        int MinMarkNumber { get; }
        int DeltaTimeInUs { get; }

        bool IsSingle(PwmConfig config);
        bool IsMulti(PwmConfig config);
    }
}
