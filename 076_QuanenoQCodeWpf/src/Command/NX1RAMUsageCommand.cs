/*
 * Lets the user edit RAM usage per audio option and writes the result back as a single RAM_Usage
 * option statement. Run first fills the dialog's view model with one entry per saved audio option
 * and makes sure one entry exists and is selected. If the dialog is not cancelled, it joins each
 * entry's active features with '+' and separates the entries with ", ". The text then replaces the
 * option statement through LayoutManager, and the statement is enabled only when the text is not
 * empty.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.RAMUsage;
using Quaneno.QCode.Wpf.ViewModel.Option.RAMUsage;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1RAMUsageCommand : SectionCommand
    {
        public override void Run()
        {
            // EnabledSoundLocation needs both a MIC chip and PortA pin 1 present in the pin
            // manager; the "== true" comparisons turn a null from the ?. chain into false.
            RAMUsageViewModel model = new RAMUsageViewModel()
            {
                MIC = CurrentProject.CurrentChip.MIC,
                EnabledSoundLocation = 
                    CurrentProject?.CurrentChip?.MIC == true && 
                    CurrentProject?.IoPinManager?.ContainsPin(new IoPin(MicronPort.PortA, 1)) == true,
            };
            // Each saved audio option becomes one dialog entry, so the entries keep the same order
            // as the project's audio options.
            foreach (var src in CurrentProject.Options.AudioOptions)
            {
                var opt = model.CreateOption();
                opt.Melody = src.Melody;
                opt.CELP = src.CELP;
                opt.Action = src.Action;
                opt.Record = src.Record;
                opt.AnimalTalk = src.AnimalTalk;
                opt.RealTimePlay = src.RealTimePlay;
                opt.VoiceTagTrain = src.VoiceTag_Train;
                opt.WaveID = src.WaveID;
                opt.SoundLocalization = src.SoundLocalization;

                opt.Pitch_Detection = src.Pitch_Detection;

                // Each codec keeps its count and derives a usage flag from count > 0, so the
                // output can show a multiplier; for example Subband 2 gives SBC_Usage true and SBC
                // 2.
                opt.SBC_Usage = src.Subband > 0;
                opt.SBC = src.Subband;
                opt.SBC_QIO = src.SBC_QIO;
                opt.SBC_SFX = src.SBC_SFX;

                opt.SBC2_Usage = src.SBC2 > 0;
                opt.SBC2 = src.SBC2;
                opt.SBC2_QIO = src.SBC2_QIO;

                opt.ADM_Usage = src.ADM > 0;
                opt.ADM = src.ADM;
                opt.ADM_QIO = src.ADM_QIO;
                opt.ADM_SFX = src.ADM_SFX;

                opt.ADPCM_Usage = src.ADPCM > 0;
                opt.ADPCM = src.ADPCM;
                opt.ADPCM_QIO = src.ADPCM_QIO;
                opt.ADPCM_SFX = src.ADPCM_SFX;

                opt.PCM_Usage = src.PCM > 0;
                opt.PCM = src.PCM;
                opt.PCM_SFX = src.PCM_SFX;

                model.Add(opt);
            }
            // An empty project still gets one default entry, so that model[0] exists to be
            // selected on the next line.
            if (model.Count <= 0)
                model.Add();
            model[0].IsSelected = true;

            if (false == ShowDialog<RAMUsageWindow>(model, true))
                return;

            string text = string.Empty;
            foreach (var item in model)
            {
                // Every later part starts with '+', so when Melody is off the string begins with
                // '+'. For example, no Melody plus SBC 2 with QIO builds "+Subbandx2+Subband_QIO",
                // and the Trim on output turns it into "Subbandx2+Subband_QIO".
                string usage = item.Melody ? "Melody" : string.Empty;
                if (item.SBC_Usage)
                {
                    // A count of 1 or less writes the bare codec name; only counts above 1 add the
                    // "xN" multiplier.
                    usage += item.SBC > 1 ? $"+Subbandx{item.SBC}" : $"+Subband";
                    if (item.SBC_QIO) usage += "+Subband_QIO";
                    if (item.SBC_SFX) usage += "+Subband_SFX";
                }
                if (item.SBC2_Usage)
                {
                    usage += item.SBC2 > 1 ? $"+SBC2x{item.SBC2}" : $"+SBC2";
                    if (item.SBC2_QIO) usage += "+SBC2_QIO";
                }
                if (item.ADM_Usage)
                {
                    usage += item.ADM > 1 ? $"+ADMx{item.ADM}" : $"+ADM";
                    if (item.ADM_QIO) usage += "+ADM_QIO";
                    if (item.ADM_SFX) usage += "+ADM_SFX";
                }
                if (item.ADPCM_Usage)
                {
                    usage += item.ADPCM > 1 ? $"+ADPCMx{item.ADPCM}" : $"+ADPCM";
                    if (item.ADPCM_QIO) usage += "+ADPCM_QIO";
                    if (item.ADPCM_SFX) usage += "+ADPCM_SFX";
                }
                if (item.PCM_Usage)
                {
                    usage += item.PCM > 1 ? $"+PCMx{item.PCM}" : $"+PCM";
                    if (item.PCM_SFX) usage += "+PCM_SFX";
                }
                if (item.CELP) usage += "+Celp";
                if (item.Action) usage += "+Action";
                // A feature is written only when its Enabled gate is also set, so a feature that
                // is ticked but unavailable is dropped. Record and AnimalTalk share the
                // EnabledRecord gate.
                if (item.EnabledRecord && item.Record) usage += "+Record";
                if (item.EnabledRecord && item.AnimalTalk) usage += "+AnimalTalk";
                if (item.EnabledRealTimePlay && item.RealTimePlay) usage += "+RT_Play";
                if (item.EnabledVoiceTagTrain && item.VoiceTagTrain) usage += "+VT_Train";
                if (item.EnabledWaveID && item.WaveID) usage += "+WaveID";
                if (item.SoundLocalizationEnabled && item.SoundLocalization) usage += "+SoundLoc";
                // Pitch detection is gated by the chip-level MIC flag on the model rather than by
                // a per-entry flag.
                if (model.MIC && item.Pitch_Detection) usage += "+PitchDetect";
                // Entries with no active feature are skipped, so no empty element appears between
                // the commas.
                if (!string.IsNullOrWhiteSpace(usage))
                    text += usage.Trim('+') + ", ";
            }
            // This removes the trailing ", " left by the last entry; for example "Melody, PCM, "
            // becomes "Melody, PCM".
            text = text.Trim(' ', ',');

            // When no entry had any feature, the text is empty and the statement is written
            // disabled.
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
            {
                new VariableAssignStatementContent(Core.Token.Tokens_RAMUsage.RAM_Usage, text, !string.IsNullOrEmpty(text)),
            });
        }
    }
}
