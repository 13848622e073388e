/*
 * Checks each tone file the program declares. A file that FindUserFile cannot resolve to an
 * existing path gets E0122 and no further checks. Otherwise validateBody checks the label, the
 * file extension, the target chip group and the referenced instruments.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    internal class ToneFileValidator : INy45Validator
    {
		public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
            var fileService = prog.Context.ServiceProvider.GetService<IFindUserFileService>();
            foreach (var item in prog.ToneFiles)
            {
                var ins = item.Value;
                if (!File.Exists(fileService.FindUserFile(ins.FileName)))
                {
                    ec.Add(ins.Location, QCodeErrorId.E0122, Path.GetFileName(ins.FileName));
                }
                else
                {
                    validateBody(ec, ins, prog);
                }
            }
        }

        private void validateBody(IErrorCollect ec, QCodeToneFile tone, QCodeProgramOld prog)
        {
            if (QCodeReservedNames.Exists(tone.Label))
            {
                ec.Add(tone.Location, QCodeErrorId.E0210, tone.Label);
            }

            // Both extension tests ignore case, so "Song.T5X" and "song.O" are accepted. Any other
            // ending adds E0237.
            if (!tone.FileName.ToLower().EndsWith(".t5x")
                && !tone.FileName.EndsWith(".o", System.StringComparison.OrdinalIgnoreCase))
            {
                ec.Add(tone.Location, QCodeErrorId.E0237);
            }

            if (!File.Exists(prog.Context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(tone.FileName)))
            {
                ec.Add(tone.Location, QCodeErrorId.E0122, Path.GetFileName(tone.FileName));
            }

            // Tone files are accepted only for the NY5 chip group. Any other group adds E0475
            // naming the file.
            if (prog.Option.ChipGroup != ChipGroup.NY5)
            {
                ec.Add(tone.Location, QCodeErrorId.E0475, Path.GetFileName(tone.FileName));
            }

            if (tone.InstrumentList.Count > 0)
            {
                foreach (var instIndex in tone.InstrumentList)
                {
                    // Instrument indexes map to keys made of "i" plus the index, so index 3 must
                    // match an InstrumentFiles entry "i3". Each missing key adds E0198 with the
                    // tone label.
                    var instName = "i" + instIndex;
                    if (!prog.InstrumentFiles.ContainsKey(instName))
                    {
                        ec.Add(tone.Location, QCodeErrorId.E0198, tone.Label, instName);
                    }
                }
            }
        }
    }
}
