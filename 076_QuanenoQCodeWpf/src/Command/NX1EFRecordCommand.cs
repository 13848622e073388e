/*
 * Edits the NX1EF record settings and regenerates the record section. Run copies the project's
 * record options into the dialog's view model: the SBC1 and ADPCM option groups, talkback and
 * animal-talk settings, and the list of record sections. After OK it builds a RecordCodeGen_NX1
 * from the dialog's values and calls ReplaceSection. Whether the chip has a MIC controls two
 * things: whether the SBC1, ADPCM and skip-tail options reach the generator, and whether sections
 * keep their chosen storage and algorithm.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Command.Record.CodeGenerator;
using Quaneno.QCode.Wpf.View.Record;
using Quaneno.QCode.Wpf.ViewModel.Record.NX1EF;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1EFRecordCommand : SectionCommand
    {

        public override void Run()
        {
            
            var chip = CurrentProject.CurrentChip;


            // The view model is told whether the chip has SPI0 and whether it supports the
            // high-speed ADC, and its MIC flag comes from the chip. The section loop below depends
            // on that flag.
            SPIRecordViewModel_NX1EF viewModel = new SPIRecordViewModel_NX1EF(chip.SupportSPI0, chip.Supports(Quaneno.Core.HardwareFunction.HIGH_SPEED_ADC))
            {
                MIC = chip.MIC,
                Title = RecordCodeGen_NX1.SectionName,
                SkipTail = CurrentProject.Record.SkipTail,
                KeyboardRecordTimeout = CurrentProject.Record.KeyboardRecordTimeout
            };
            // These assignments copy field by field, so a record option that is added later has to
            // be copied here too, or the dialog will open without it.
            viewModel.SBC1.Erase = CurrentProject.Record.SBC1.Erase;
            viewModel.SBC1.DRC = CurrentProject.Record.SBC1.DRC;
            viewModel.SBC1.EQ = CurrentProject.Record.SBC1.EQ;
            viewModel.SBC1.SectorEraseMaxTime = CurrentProject.Record.SBC1.SectorEraseMaxTime;
            viewModel.ADPCM.Erase = CurrentProject.Record.ADPCM.Erase;
            viewModel.ADPCM.DRC = CurrentProject.Record.ADPCM.DRC;
            viewModel.ADPCM.EQ = CurrentProject.Record.ADPCM.EQ;
            viewModel.ADPCM.SectorEraseMaxTime = CurrentProject.Record.ADPCM.SectorEraseMaxTime;
            viewModel.ADPCM.SampleRate = CurrentProject.Record.ADPCM.SR;
            viewModel.ADPCM.TalkBack = CurrentProject.Record.ADPCM.TalkBack.Enable;
            viewModel.ADPCM.HighThreshold = CurrentProject.Record.ADPCM.TalkBack.HighThreshold;
            viewModel.ADPCM.LowThreshold = CurrentProject.Record.ADPCM.TalkBack.LowThreshold;
            viewModel.ADPCM.ActiveTime = CurrentProject.Record.ADPCM.TalkBack.ActiveTime;
            viewModel.ADPCM.MuteTime = CurrentProject.Record.ADPCM.TalkBack.MuteTime;
            viewModel.ADPCM.RecordHead = CurrentProject.Record.ADPCM.TalkBack.RecordHead;
            viewModel.ADPCM.AnimalTalks = CurrentProject.Record.ADPCM.AnimalTalk.Enable;
            viewModel.ADPCM.MaxSyllables = CurrentProject.Record.ADPCM.AnimalTalk.Syllable;


            // Without a MIC, each loaded section is forced to internal memory and the ADPCM5
            // algorithm, whatever the project stored.
            foreach (var item in CurrentProject.Record.Sections)
            {
                viewModel.Section.AddSection(new ViewModel.Record.NX1EF.RecordSection(viewModel.Section)
                {
                    Label = item.Label,
                    Length = item.Length,
                    Storage = viewModel.MIC ? item.Storage : StorageType.INT_MEM,
                    Algorithm = viewModel.MIC ? item.Algorithm : RecordAlgorithm.ADPCM5
                });
            }
            if (!ShowDialog<Quaneno.QCode.Wpf.View.Record.RecordWindow_NX1>(viewModel)) return;
            // The keyboard record timeout reaches the generator on every chip. Only the options
            // inside the MIC branch depend on the chip.
            RecordCodeGen_NX1 gen = new RecordCodeGen_NX1() { KRecord_Timeout = viewModel.KeyboardRecordTimeout };
            // On a chip without a MIC, Skip_Tail, SBC1 and ADPCM are left at whatever
            // RecordCodeGen_NX1 sets by default.
            if (CurrentProject.CurrentChip.MIC)
            {
                gen.Skip_Tail = viewModel.SkipTail;
                gen.SBC1 = new Record.CodeGenerator.OptionSBC1()
                {
                    Erasing = viewModel.SBC1.Erase,
                    DRC = viewModel.SBC1.DRC,
                    EQ = viewModel.SBC1.EQ,
                    SectorEraseMaxTime = viewModel.SBC1.SectorEraseMaxTime
                };
                gen.ADPCM = new Record.CodeGenerator.OptionADPCM()
                {
                    Erasing = viewModel.ADPCM.Erase,
                    SectorEraseMaxTime = viewModel.ADPCM.SectorEraseMaxTime,
                    DRC = viewModel.ADPCM.DRC,
                    EQ = viewModel.ADPCM.EQ,
                    SR = viewModel.ADPCM.SampleRate,
                    Talkback = new TalkbackOption()
                    {
                        Enable = viewModel.ADPCM.TalkBack,
                        Active_Time = viewModel.ADPCM.ActiveTime,
                        High_Threshold = viewModel.ADPCM.HighThreshold,
                        Low_Threshold = viewModel.ADPCM.LowThreshold,
                        Mute_Time = viewModel.ADPCM.MuteTime,
                        Record_Head = viewModel.ADPCM.RecordHead
                    },
                    AnimalTalks = new AnimalTalksOption()
                    {
                        Enable = viewModel.ADPCM.AnimalTalks,
                        MaxSyllables = viewModel.ADPCM.MaxSyllables
                    }
                };
            }



            
                
                // The dialog's sections are copied in order. Storage and Size come from the
                // dialog, while the algorithm is forced to ADPCM5 again when the chip has no MIC.
                foreach (var item in viewModel.Section)
                {
                    gen.Section.Add(new RecordSsction()
                    {
                        Length = item.Length,
                        Label = item.Label,
                        Algorithm = CurrentProject.CurrentChip.MIC?item.Algorithm:RecordAlgorithm.ADPCM5,
                        Storage = item.Storage,
                        Size =item.Size
                    });
                }


            

            gen.ReplaceSection();

        }


    }




}
