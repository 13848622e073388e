/*
 * Builds the SPI encoder parameters for the NX1 chip family. Each demo section becomes one section
 * record with its NX1 algorithm, subband bandwidth, factor, path, noise filter, optimizer,
 * converted QIO channel, loop and mark. Each project sentence is then flattened into ordered
 * steps. Voice steps are repeated by their repeat count and mute steps carry their length. Empty
 * sentences and other section types become placeholders. Version checking and invocation come from
 * the base command.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Tools;
using Quaneno.Tools.SPI_Encoder;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Factory;
using System.Threading;

namespace Quaneno.VoiceEncoder.Command
{
    internal class NX1_Menu_SPIEncoderCommand : Abstract_Menu_SPIEncoderCommand
    {
        /// <summary>
        /// SPIEncoder最小要求版本
        /// </summary>
        protected override Quaneno.Core.ProductVersion SPIEncoderMinVersion => new Quaneno.Core.ProductVersion("1", "96", "0", "00");

        public NX1_Menu_SPIEncoderCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        protected override AbstractInvokeParameter GetConfig
        {
            get
            {
                var channelSettings = new ChannelCollection();
                // Takes the culture of the thread reading this getter, which in the base command
                // is the thread running Execute.
                var config = new SpiEncoder_VoiceEncoder_InvokeParameter(Thread.CurrentThread.CurrentCulture);
                foreach (var demoSection in ViewModel.Demo.Section)
                {
                    // Algorithm and subband bandwidth come from the section's NX1 entry in
                    // Options, read as NX1Option. QioSignal goes through
                    // OptionFactory.ChannelConvert.
                    config.VoiceSection.Add(new SpiEncoderSectionData()
                    {
                        Algorithm = ((NX1Option)demoSection.Options[Quaneno.Core.ChipFamily.NX1]).Algorithm.Value,
                        ChipFamily = Quaneno.Core.ChipFamily.NX1,
                        Factor = demoSection.NX1Factor.Value,
                        FilePathText = demoSection.Path.Value,

                        NoiseFilter = demoSection.NoiseFilter.Value,
                        Optimizer = demoSection.Optimizer.Value,
                        Bandwidth = ((NX1Option)demoSection.Options[Quaneno.Core.ChipFamily.NX1]).SubbandBandwidth.Value,
                        QioSignal = OptionFactory.ChannelConvert(demoSection.QioSignal.Value),
                        Loop = demoSection.Loop.Value,
                        Mark = demoSection.Mark.Value
                    });
                }


                // Sentences are walked in order and their steps appended in order. SectenceIndex
                // ties each step back to its sentence.
                foreach (var sentence in ViewModel.VoiceEncoderProject.Sentences)
                {
                    // An empty sentence still adds one step: a silent placeholder with mute value
                    // 4 that carries the sentence's own Index.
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
                                    // The repeat count comes from TimeValue. For example, a step
                                    // set to x2Times adds two identical entries with mute 0.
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
                                    // back to 4. For example, a sentence with an x2Times voice
                                    // step and a mute step of length 0 yields three steps, and the
                                    // last has mute 4.
                                    config.Steps.Add(new SpiEncoderStepData()
                                    {
                                        FilePathText = "",
                                        Mute = step.MuteLength.Value > 0 ? step.MuteLength.Value : 4,
                                        SectenceIndex = step.SentenceNO
                                    });
                                    break;
                                default:
                                    // Any other section type becomes a silent placeholder with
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
