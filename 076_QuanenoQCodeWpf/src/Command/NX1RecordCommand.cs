/*
 * Edits the record settings and regenerates the record section from the dialog's values. Run fills
 * SPIRecordViewModel_NX1 from CurrentProject.Record and the saved record sections, shows the
 * dialog, and copies the result into a RecordCodeGen_NX1. ReplaceSection is called at the end. The
 * keyboard-record timeout is always written. Skip tail and the SBC1 and ADPCM options are copied
 * only on MIC chips. On other chips every section is forced to ADPCM storage with the ADPCM5
 * algorithm.
 */
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.Record.CodeGenerator;
using Quaneno.QCode.Wpf.View.Record;
using Quaneno.QCode.Wpf.ViewModel.Record.NX1;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1RecordCommand : SectionCommand
    {
        public override void Run()
        {
            // The constructor argument tells the view model whether the chip supports keyboard
            // recording. The nested SBC1 and ADPCM initializers set properties on the objects the
            // view model already holds; they do not replace those objects.
            SPIRecordViewModel_NX1 model = new SPIRecordViewModel_NX1(CurrentProject.CurrentChip.Supports(HardwareFunction.KeyboardRecord))
            {
                MIC = CurrentProject.CurrentChip.MIC,
                Title = RecordCodeGen_NX1.SectionName,
                SkipTail = CurrentProject.Record.SkipTail,
                KeyboardRecordTimeout = CurrentProject.Record.KeyboardRecordTimeout,
                SBC1 =
                {
                    Erase = CurrentProject.Record.SBC1.Erase,
                    DRC = CurrentProject.Record.SBC1.DRC,
                    EQ = CurrentProject.Record.SBC1.EQ,
                    SectorEraseMaxTime = CurrentProject.Record.SBC1.SectorEraseMaxTime,
                },
                ADPCM =
                {
                    Erase = CurrentProject.Record.ADPCM.Erase,
                    DRC = CurrentProject.Record.ADPCM.DRC,
                    EQ = CurrentProject.Record.ADPCM.EQ,
                    SampleRate = CurrentProject.Record.ADPCM.SR,
                    SectorEraseMaxTime = CurrentProject.Record.ADPCM.SectorEraseMaxTime,
                    TalkBack = CurrentProject.Record.ADPCM.TalkBack.Enable,
                    HighThreshold = CurrentProject.Record.ADPCM.TalkBack.HighThreshold,
                    LowThreshold = CurrentProject.Record.ADPCM.TalkBack.LowThreshold,
                    ActiveTime = CurrentProject.Record.ADPCM.TalkBack.ActiveTime,
                    MuteTime = CurrentProject.Record.ADPCM.TalkBack.MuteTime,
                    RecordHead = CurrentProject.Record.ADPCM.TalkBack.RecordHead,

                    AnimalTalks = CurrentProject.Record.ADPCM.AnimalTalk.Enable,
                    MaxSyllables = CurrentProject.Record.ADPCM.AnimalTalk.Syllable,
                }
            };
            // On non-MIC chips each section is shown with ADPCM storage and ADPCM5 as its
            // algorithm, whatever values were saved.
            foreach (var src in CurrentProject.Record.Sections)
            {
                model.Section.AddSection(new ViewModel.Record.NX1.RecordSection(model.Section)
                {
                    Label = src.Label,
                    Length = src.Length,
                    Storage = model.MIC ? src.Storage : StorageType.ADPCM,
                    Algorithm = model.MIC ? src.Algorithm : RecordAlgorithm.ADPCM5,
                });
            }
            // On cancel nothing is generated and the existing section stays unchanged.
            if (false == ShowDialog<RecordWindow_NX1>(model, true))
                return;

            RecordCodeGen_NX1 codo = new RecordCodeGen_NX1
            {
                KRecord_Timeout = model.KeyboardRecordTimeout,
            };
            // On non-MIC chips, Skip_Tail, SBC1 and ADPCM are left at the generator's own values.
            if (CurrentProject.CurrentChip.MIC)
            {
                codo.Skip_Tail = model.SkipTail;
                codo.SBC1 = new Record.CodeGenerator.OptionSBC1
                {
                    Erasing = model.SBC1.Erase,
                    DRC = model.SBC1.DRC,
                    EQ = model.SBC1.EQ,
                    SectorEraseMaxTime = model.SBC1.SectorEraseMaxTime,
                };
                // Talkback and animal-talk settings are nested inside the ADPCM option, so they
                // are generated only together with ADPCM on MIC chips.
                codo.ADPCM = new Record.CodeGenerator.OptionADPCM
                {
                    Erasing = model.ADPCM.Erase,
                    DRC = model.ADPCM.DRC,
                    EQ = model.ADPCM.EQ,
                    SR = model.ADPCM.SampleRate,
                    SectorEraseMaxTime = model.ADPCM.SectorEraseMaxTime,
                    Talkback = new TalkbackOption
                    {
                        Enable = model.ADPCM.TalkBack,
                        Active_Time = model.ADPCM.ActiveTime,
                        High_Threshold = model.ADPCM.HighThreshold,
                        Low_Threshold = model.ADPCM.LowThreshold,
                        Mute_Time = model.ADPCM.MuteTime,
                        Record_Head = model.ADPCM.RecordHead,
                    },
                    AnimalTalks = new AnimalTalksOption
                    {
                        Enable = model.ADPCM.AnimalTalks,
                        MaxSyllables = model.ADPCM.MaxSyllables,
                    },
                };
            }
            // Sections are taken from the dialog, not from the project, so sections added or
            // removed in the dialog carry through. Size is read here even though seeding did not
            // set it. The algorithm is forced to ADPCM5 a second time on non-MIC chips.
            foreach (var src in model.Section)
            {
                codo.Section.Add(new RecordSsction
                {
                    Length = src.Length,
                    Label = src.Label,
                    Algorithm = CurrentProject.CurrentChip.MIC ? src.Algorithm : RecordAlgorithm.ADPCM5,
                    Storage = src.Storage,
                    Size = src.Size,
                });
            }

            // This must run last, after the timeout, the codec options and all sections are set on
            // the generator.
            codo.ReplaceSection();
        }
    }
}
