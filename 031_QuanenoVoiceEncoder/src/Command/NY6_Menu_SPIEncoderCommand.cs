/*
 * Turns the current project into a parameter object for the SPI encoder tool. It builds two lists:
 * one entry per voice section of the demo, and a flat list of playback steps taken sentence by
 * sentence. Voice steps are repeated according to their time value, while mute and other steps
 * become single mute entries.
 */
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Tools.SPI_Encoder;
using Quaneno.VoiceEncoder.Core;
using System.Threading;

namespace Quaneno.VoiceEncoder.Command
{
    internal class NY6_Menu_SPIEncoderCommand : Abstract_Menu_SPIEncoderCommand
    {

        /// <summary>
        /// Supplied to the base class as the encoder version 1.54.0.00.
        /// </summary>
        protected override Quaneno.Core.ProductVersion SPIEncoderMinVersion => new Quaneno.Core.ProductVersion("1", "54", "0", "00");

        public NY6_Menu_SPIEncoderCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        protected override AbstractInvokeParameter GetConfig
        {
            get
            {
                // The culture comes from the calling thread, not from the view model.
                SpiEncoder_VoiceEncoder_InvokeParameter invokeParameter = new SpiEncoder_VoiceEncoder_InvokeParameter(Thread.CurrentThread.CurrentCulture);
                // Every voice section is sent with the fixed Quaneno_7 algorithm and UP_8 chip
                // family; only factor, noise filter, path and optimizer come from the section.
                foreach (Audio.Gui.Core.Section item in ViewModel.Demo.Section)
                {
                    invokeParameter.VoiceSection.Add(new SpiEncoderSectionData()
                                                    {
                                                        Algorithm = VoiceEncodingAlgorithm.Quaneno_7,
                                                        ChipFamily = ChipFamily.UP_8,
                                                        Factor = item.NY6Factor.Value,
                                                        NoiseFilter = item.NoiseFilter.Value,
                                                        FilePathText = item.Path.Value,
                                                        Optimizer = item.Optimizer.Value
                                                    });
                }

                // Steps from all sentences go into one list in project order, each tagged with its
                // sentence number so the encoder can split them again.
                foreach (Sentence item in ViewModel.VoiceEncoderProject.Sentences)
                {
                    // An empty sentence still yields one entry, a mute of length 4, so its index
                    // stays present in the step list.
                    if (item.Count == 0)
                    {
                        invokeParameter.Steps.Add(new SpiEncoderStepData()
                        {
                            FilePathText = "",
                            Mute = 4,
                            SectenceIndex = item.Index
                        });
                        continue;
                    }

                    foreach (Step step in item)
                    {
                        switch (step.Section.Value.SectionType)
                        {
                            case SectionType.Voice:
                                // The voice step is repeated once per unit returned by TimeValue:
                                // a result of 3 adds three identical entries with the section's
                                // file path, and a result of 0 or less adds none.
                                for (int i = 0; i < TimeValue(step.Time.Value); i++)
                                {
                                    invokeParameter.Steps.Add(new SpiEncoderStepData()
                                    {
                                        FilePathText = step.Section.Value.Path.Value,
                                        Mute = 0,
                                        SectenceIndex = step.SentenceNO
                                    });
                                }
                                break;
                            case SectionType.Mute:
                                // A mute length that is not positive falls back to 4: MuteLength
                                // 10 gives Mute 10, and MuteLength 0 or -2 gives Mute 4.
                                invokeParameter.Steps.Add(new SpiEncoderStepData()
                                {
                                    FilePathText = "",
                                    Mute = step.MuteLength.Value > 0 ? step.MuteLength.Value : 4,
                                    SectenceIndex = step.SentenceNO
                                });
                                break;
                            default:
                                // Any other section type is sent as a fileless mute of the same
                                // fallback length 4.
                                invokeParameter.Steps.Add(new SpiEncoderStepData()
                                {
                                    FilePathText = "",
                                    Mute = 4,
                                    SectenceIndex = step.SentenceNO
                                });
                                break;
                        }
                    }
                }

                return invokeParameter;
            }
        }
    }
}
