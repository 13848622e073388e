/*
 * Validates each output state of the program against the chip's direct-output pins, the current
 * body and the VIO files. Paths are matched by index to the direct-output pins in pin-table order,
 * so path i drives the i-th such pin. Paths beyond the pin count are reported once and then
 * skipped. For each path the code checks body-specific pin restrictions and the value type, and it
 * looks up VIO values as labels in every VDX-mode VIO file.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Util;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class OutputStateValidator : INY9TValidator
    {
        private IServiceProvider provider;

        public OutputStateValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var ostate in prog.OutputStates)
            {
                ValidateState(ec, ostate.Value);
            }
        }

        public void ValidateState(IErrorCollect ec, IQCodeOutputState state)
        {
            var svc = provider.GetService<IOptionService>();
            var iopin = provider.GetService<NY9T.IOPinMappings.INY9TIoInfo>();

            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.Invalid_output_state_name_0, state.Name);
            }

            // For example, three direct-output pins and four paths give one error naming the limit
            // 3. The loop below then handles only three paths, because ElementAtOrDefault returns
            // null for index 3.
            if (state.Paths.Count > iopin.Pins.Count(o=>o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT))
            {
                ec.Add(state.Location, QCodeErrorId.BelowOutputStates, state.Name,iopin.Pins.Count(o=>o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT));
            }
            for (var i = 0; i < state.Paths.Count; i++)
            {
                var pin = iopin.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT).ElementAtOrDefault(i);
                if (pin != null)
                {
                    // Body id 36880 gets its own pin restriction: any value other than Ground on
                    // pin PA.0 is reported.
                    if ((int)svc.Body.Id == 36880)
                    {
                        if (state.Paths[i].Type != QCodeOutputStateValueType.Ground
                            && (pin.Port == MicronPort.PA && pin.Feet == 0)
                        )
                        {
                            ec.Add(state.Paths[i].Location, QCodeErrorId.NoteBeVioGroundOutput,"pa.0");
                        }
                    }
                    else
                    {
                        if (pin.Usage == NY9TSpecialUsage.PWM_OUTPUT)
                        {
                            ec.Add(state.Paths[i].Location, QCodeErrorId.QNoteOutputStateOnPWM, pin);
                        }
                    }
                    // Delay, High, Low and Ground need no further check. Vio goes to the file
                    // lookup, and any other type is reported as unsupported with its QCode text.
                    switch (state.Paths[i].Type)
                    {
                        case QCodeOutputStateValueType.Delay:
                        case QCodeOutputStateValueType.High:
                        case QCodeOutputStateValueType.Low:
                        case QCodeOutputStateValueType.Ground:
                            break;
                        case QCodeOutputStateValueType.Vio:
                            validateVio(state.Paths[i]);
                            break;
                        default:
                            ec.Add(state.Paths[i].Location,QCodeErrorId.NoteNotSupportedOutputType,state.Paths[i].Type.QcText());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reports once when no VIO files exist at all. Otherwise it reports once for each VDX-mode
        /// file whose labels match the path name neither by Name nor by Label, ignoring case.
        /// Errors go to the collector resolved from the provider.
        /// </summary>
        private void validateVio(QCodeOutputStateValue path)
        {
            var label = path.NAME;
            var vio = provider.GetService<IVioFileService>();
            var ec = provider.GetService<IErrorCollect>();
            if (!vio.AllVioFiles.Any())
            {
                ec.Add(path.Location,QCodeErrorId.VioOutputStateOnNull,label);
            }
            foreach (var file in vio.AllVioFiles.Where(o => o.Item2.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.Vdx)))
            {
                if(!file.Item2.Labels.Any(o=>string.Compare(o.Name,label,true)==0||
                                           string.Compare(o.Label,label,true)==0))
                {
                    ec.Add(path.Location,QCodeErrorId.UnrecognizedOutputState,path.NAME, file.Item1);
                }
            }
        }
    }
}
