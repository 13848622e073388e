/*
 * Turns the demo sections and project sentences into SPI encoder input. Each demo section
 * contributes only its factor, read from NY7Factor, and its path; noise filter, optimizer,
 * channel, loop and mark are not set. Sentences are flattened into steps the same way the NX1
 * command does it: repeated voice steps, mute steps with their own or the fallback length, and
 * one-step placeholders for empty sentences or other section types.
 */
using Quaneno.Tools;
using Quaneno.Tools.SPI_Encoder;
using Quaneno.VoiceEncoder.Core;
using System.Threading;

namespace Quaneno.VoiceEncoder.Command
{
    /// <summary>
    /// Builds the SPI encoder parameters for the VALRATRA chip family; the version check, enabling and
    /// invocation come from the base command.
    /// </summary>
    internal class VALRATRA_Menu_SPIEncoderCommand : Abstract_Menu_SPIEncoderCommand
    {
        /// <summary>
        /// SPIEncoder最小要求版本
        /// </summary>
        protected override Quaneno.Core.ProductVersion SPIEncoderMinVersion => new Quaneno.Core.ProductVersion("1", "00", "0", "00");

        public VALRATRA_Menu_SPIEncoderCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        protected override AbstractInvokeParameter GetConfig
        {
            get
            {
                // Takes the culture of the thread reading this getter, which in the base command
                // is the thread running Execute.
                var config = new SpiEncoder_VoiceEncoder_InvokeParameter(Thread.CurrentThread.CurrentCulture);
                // Every demo section is sent with an Unknown algorithm, so only the VALRATRA factor and
                // file path distinguish them.
                foreach (var demoSection in ViewModel.Demo.Section)
                {
                    config.VoiceSection.Add(new SpiEncoderSectionData()
                    {
                        Algorithm = Quaneno.Core.VoiceEncodingAlgorithm.Unknown,                                    // VALRATRA
                        ChipFamily = Quaneno.Core.ChipFamily.VALRATRA,
                        Factor = demoSection.NY7Factor.Value,
                        FilePathText = demoSection.Path.Value
                    });
                }


                foreach (var sentence in ViewModel.VoiceEncoderProject.Sentences)
                {
                    // An empty sentence has no steps to take SentenceNO from. It yields one
                    // placeholder step with mute value 4 and the sentence's own Index.
                    if (sentence.Count == 0)
                    {
                        config.Steps.Add(new SpiEncoderStepData()
                        {
                            FilePathText = "",
                            Mute = 4,
                            SectenceIndex = sentence.Index
                        });
                    }
                    else
                    {
                        foreach (var step in sentence)
                        {
                            switch (step.Section.Value.SectionType)
                            {
                                case SectionType.Voice:
                                    // The repeat count comes from TimeValue. For example, x4Times
                                    // adds the same path four times with mute 0, and an unlisted
                                    // value adds it once.
                                    for (int i = 0; i < TimeValue(step.Time.Value); i++)
                                    {
                                        config.Steps.Add(new SpiEncoderStepData()
                                        {
                                            FilePathText = step.Section.Value.Path.Value,
                                            Mute = 0,
                                            SectenceIndex = step.SentenceNO
                                        });
                                    }
                                    break;
                                case SectionType.Mute:
                                    // A positive MuteLength is used as is, and zero or less falls
                                    // back to 4, so a mute step never carries a zero length.
                                    config.Steps.Add(new SpiEncoderStepData()
                                    {
                                        FilePathText = "",
                                        Mute = step.MuteLength.Value > 0 ? step.MuteLength.Value : 4,
                                        SectenceIndex = step.SentenceNO
                                    });
                                    break;
                                default:
                                    // Other section types are sent as silent placeholders with
                                    // mute value 4.
                                    config.Steps.Add(new SpiEncoderStepData()
                                    {
                                        FilePathText = "",
                                        Mute = 4,
                                        SectenceIndex = step.SentenceNO
                                    });
                                    break;
                            }
                        }
                    }

                }

                return config;
            }
        }
    }
}
