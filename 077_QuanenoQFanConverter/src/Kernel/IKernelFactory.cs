/*
 * The kernel generator contract. It produces the ASM template, the action data and the picture
 * data. The generatePic0 output of GenerateASM_ActionData is what GeneratePIC takes as input.
 */
using System;

namespace Quaneno.QFan.Converter.Kernel {
    interface IKernelFactory {
        bool Engineer { get; set; }

        string[] BaseFile { get; }
        string GenerateASM(QFanModel model, ActionModeCollection modes, string path);
        string GenerateASM_ActionData(QFanModel model, ActionModeCollection modes, out bool generatePic0);
        string GeneratePIC(QFanModel model, bool generatePic0);
        int CalcFlashSpeed(QFanModel model, Action action, out int ShiftCount);
        bool GenerateResource { get; set; }
        string CBFile { get; }
        double CalculateCircleTime { get; set; }
    }
}
