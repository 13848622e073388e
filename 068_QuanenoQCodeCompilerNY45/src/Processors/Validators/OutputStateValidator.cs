/*
 * Checks each output state of the program: reserved names, the path count against the number of
 * output pins, melody marks used without the VOICE option, path types outside the supported set,
 * and VDX labels that must appear in every VDX-enabled VIO file. The checks run independently, so
 * one state can collect several errors.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class OutputStateValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            foreach (var state in prog.OutputStates)
            {
                ValidateState(ec, prog, state.Value);
            }
        }

        void ValidateState(IErrorCollect ec, QCodeProgramOld prog, IQCodeOutputState state)
        {
            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.NameCannotUseReservedName, state.Name);
            }

            // With 3 output pins, a state holding 4 paths gets one VoiceOutputError naming the
            // state and the count 3.
            if (state.Paths.Count > prog.IOPinMapping.OutputPins.Count())
            {
                ec.Add(state.Location, QCodeErrorId.VoiceOutputError, state.Name, prog.IOPinMapping.OutputPins.Count());
            }

            if (!prog.Option.IsOptionSet(OptionId.VOICE))
            {
                // Only the first melody mark path is reported; the break keeps it to one error per
                // state.
                foreach (var path in state.Paths)
                {
                    if (path.Type == QCodeOutputStateValueType.MelodyMark)
                    {
                        ec.Add(state.Location, QCodeErrorId.CannotUseMelodyMarkWithoutMelodySetting, OptionId.VOICE.QcText());
                        break;
                    }
                }
            }

            foreach (var path in state.Paths.Where(p => !Info.SupportedOutputType.Contains(p.Type)))
            {
                ec.Add(path.Location, QCodeErrorId.WrongOutputPath, path.Type.QcText());
            }


            foreach (var path in state.Paths.Where(o => o.Type == QCodeOutputStateValueType.VdxLabel))
            {
                var svc = prog.Context.ServiceProvider.GetService<IVioFileService>();
                var label = path.NAME;
                // With no VIO files at all, the label is reported missing. With files present but
                // none VDX-enabled, nothing is reported, because the loop below is empty.
                if (!svc.AllVioFiles.Any())
                {
                    ec.Add(path.Location, QCodeErrorId.VdxInOutputVoiceStateNotFound, label);
                }

                var files = svc.AllVioFiles.Where(o => o.Item2.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.VdxEnable));
                foreach(var fi in files)
                {
                    var filename = fi.Item1;

                    // A label matches either an entry's Label or its Name, ignoring case. Each
                    // VDX-enabled file that lacks it adds its own AcnMissLabel, so two such files
                    // give two errors.
                    if (!fi.Item2.Labels.Any(o => string.Compare(o.Label, label, true) == 0 || string.Compare(o.Name, label, true) == 0))
                    {
                        ec.Add(path.Location, QCodeErrorId.AcnMissLabel, label, filename);
                    }
                }
            }
        }
    }
}
