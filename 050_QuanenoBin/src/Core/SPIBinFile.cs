/*
 * Describes the kinds of section an SPI bin can hold (user data, voice, MIDI, action, Cyberon
 * voice recognition and record) as option sources. Each class rebuilds an OptionList from its
 * current properties on every TryGetOption call, so a lookup always sees the latest values. The
 * items a section answers are exactly those listed in its own override. GetOption wraps
 * TryGetOption and throws when the item is missing or its entry does not match the requested type.
 * Several settings have internal getters, so code outside the assembly can set them but can read
 * them back only through these option lookups.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Base for every SPI section; derived classes fix SectionType and replace the option set by
    /// overriding TryGetOption.
    /// </summary>
    public abstract class AbstractSpiUserDefinedSection : IOption
    {
        public abstract byte SectionType { get; }
        public string FileName { get; set; } = string.Empty;
        internal byte[] ExtraData { get; set; } = new byte[0];
        /// <summary>
        /// Alignment, Padding and RomSize are write-only from outside the assembly; outside callers
        /// read them only as option entries.
        /// </summary>
        public int Alignment { internal get; set; }
        public int Padding { internal get; set; }
        public long RomSize { internal get; set; }
        #region IOption 成員

        /// <summary>
        /// Throws in every case where TryGetOption returns false, whether the item is absent or T
        /// does not match the stored entry.
        /// </summary>
        public Option<T> GetOption<T>(OptionItem optionItem)
        {
            if (this.TryGetOption(optionItem, out Option<T> tempResult))
            {
                return tempResult;
            }
            else
            {
                throw new Exception("Option Item 不存在。");
            }
        }

        /// <summary>
        /// The indexer result is cast with as, so asking for an existing item with the wrong T
        /// leaves result null and returns false instead of throwing.
        /// </summary>
        public virtual bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            // The base set offers only the five shared settings; FileName is the one entry whose
            // numeric argument is fixed at 0 instead of mirroring its value.
            var option = new OptionList()
            {
                { OptionItem.FileName, this.FileName, 0},
                { OptionItem.RomSize, this.RomSize, this.RomSize },
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.Alignment, this.Alignment, this.Alignment  },
                { OptionItem.Padding, this.Padding, this.Padding },
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }

        #endregion
    }
    /// <summary>
    /// User data section with type code 0; Address is internal and is not an option entry, so it
    /// can be reached only inside this assembly.
    /// </summary>
    public class SpiUserDefinedSection : AbstractSpiUserDefinedSection
    {
        public override byte SectionType => 0;
        internal long Address { get; set; }
        public SpiUserDefinedSection() : base()
        {

        }

    }

    /// <summary>
    /// Voice section with type code 0xFE. Its override adds sample rate, play speed, factor and
    /// play time and replaces the base list entirely, so the base list is never consulted.
    /// </summary>
    public class SpiVoiceSection : AbstractSpiUserDefinedSection
    {
        public override byte SectionType => 0xFE;
        public int SampleRate { get; set; }
        /// <summary>
        /// Readable outside the assembly only through the PlaySpeed option.
        /// </summary>
        public int PlaySpeed { internal get; set; }
        public string Factor { get; set; } = string.Empty;
        public long PlayTime { get; set; }
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                { OptionItem.FileName, this.FileName, 0},
                { OptionItem.SampleRate, this.SampleRate, this.SampleRate },
                { OptionItem.PlaySpeed, this.PlaySpeed, this.PlaySpeed },
                { OptionItem.Factor, this.Factor, 0 },
                { OptionItem.RomSize, this.RomSize, this.RomSize },
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.Alignment, this.Alignment, this.Alignment },
                { OptionItem.Padding, this.Padding, this.Padding },
                { OptionItem.PlayTime, this.PlayTime, this.PlayTime },
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }
    }
    /// <summary>
    /// NX1 voice section carrying encoder settings. The defaults are SAKI_Mix, a bandwidth and bit
    /// rate of 4000, noise filtering on, and an empty optimizer.
    /// </summary>
    public class NX1SpiVoiceSection : SpiVoiceSection
    {
        public bool HasQio { get; set; }
        public bool HasSilence { get; set; }
        public bool HasLoop { get; set; }
        public bool HasMarkOnly { get; set; }
        public VoiceEncodingAlgorithm Algorithm { internal get; set; } = VoiceEncodingAlgorithm.SAKI_Mix;
        public long Bandwidth { get; set; } = 4000;
        public bool NoiseFilter { get; set; } = true;
        public string Optimizer { get; set; } = string.Empty;
        public long BitRate { get; set; } = 4000;
        /// <summary>
        /// QioUsedChannel is not among the option entries, so callers read it directly.
        /// </summary>
        public List<int> QioUsedChannel { get; set; } = new List<int>();
        /// <summary>
        /// Replaces the SpiVoiceSection list rather than extending it, so a key added there must
        /// also be repeated here. Boolean flags pass 1 or 0 as their numeric argument: HasLoop set
        /// to true adds PlayLoop with 1. HasMarkOnly is published under OptionItem.Mark.
        /// </summary>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                { OptionItem.FileName, this.FileName, 0},
                { OptionItem.SampleRate, this.SampleRate, this.SampleRate },
                { OptionItem.PlaySpeed, this.PlaySpeed, this.PlaySpeed },
                { OptionItem.VoiceAlgorithm, this.Algorithm, 0 },
                { OptionItem.VoiceBandwidth, this.Bandwidth, this.Bandwidth },
                { OptionItem.Factor, this.Factor, 0 },
                { OptionItem.VoiceBitRate, this.BitRate, this.BitRate },
                { OptionItem.VoiceNoiseFilter, this.NoiseFilter, this.NoiseFilter ? 1 : 0 },
                { OptionItem.VoiceOptimizer, this.Optimizer, 1 },
                { OptionItem.RomSize, this.RomSize, this.RomSize },
                { OptionItem.HasQio, this.HasQio, this.HasQio ? 1 : 0 },
                { OptionItem.HasSilence, this.HasSilence, this.HasSilence ? 1 : 0 },
                { OptionItem.PlayLoop, this.HasLoop, this.HasLoop ? 1 : 0 },
                { OptionItem.Mark, this.HasMarkOnly, this.HasMarkOnly ? 1 : 0 },
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.Alignment, this.Alignment, this.Alignment },
                { OptionItem.Padding, this.Padding, this.Padding },
                { OptionItem.PlayTime, this.PlayTime, this.PlayTime },
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }
    }

    /// <summary>
    /// NY6 voice section. Algorithm is a get-only dictionary, so callers toggle the BACP, SZD and
    /// ADPCM entries in place (all start false) but cannot replace it. PlayMode defaults to ADPCM.
    /// </summary>
    public class NY6SpiVoiceSection : SpiVoiceSection
    {
        public Dictionary<VoiceEncodingFactor, bool> Algorithm { get; } = new Dictionary<VoiceEncodingFactor, bool>()
        {
            { VoiceEncodingFactor.BACP, false },
            { VoiceEncodingFactor.SZD, false },
            { VoiceEncodingFactor.ADPCM, false }
        };
        public VoiceEncodingFactor PlayMode { get; set; } = VoiceEncodingFactor.ADPCM;
        public bool NoiseFilter { get; set; } = true;
        public string Optimizer { get; set; } = string.Empty;
        /// <summary>
        /// Here VoiceAlgorithm carries the whole flag dictionary, whereas the NX1 section carries a
        /// single VoiceEncodingAlgorithm, so the two sections answer that item with values of
        /// different types.
        /// </summary>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                { OptionItem.FileName, this.FileName, 0},
                { OptionItem.SampleRate, this.SampleRate, this.SampleRate },
                { OptionItem.PlaySpeed, this.PlaySpeed, this.PlaySpeed },
                { OptionItem.Factor, this.Factor, 0 },
                { OptionItem.VoiceNoiseFilter, this.NoiseFilter, this.NoiseFilter ? 1 : 0 },
                { OptionItem.VoiceOptimizer, this.Optimizer, 1 },
                { OptionItem.RomSize, this.RomSize, this.RomSize },
                { OptionItem.VoicePlayMode, this.PlayMode, 1 },
                { OptionItem.VoiceAlgorithm, this.Algorithm, 0 },
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.Alignment, this.Alignment, this.Alignment },
                { OptionItem.Padding, this.Padding, this.Padding },
                { OptionItem.PlayTime, this.PlayTime, this.PlayTime },
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }
    }
    /// <summary>
    /// MIDI section with type code 0xFD.
    /// </summary>
    public class SpiMidiSection : AbstractSpiUserDefinedSection
    {
        public override byte SectionType => 0xFD;
        public long PlayTime { get; set; }
        /// <summary>
        /// FileName is added in the two-argument form, and Padding is absent, so a Padding lookup
        /// returns false for this section.
        /// </summary>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                { OptionItem.FileName, this.FileName},
                { OptionItem.RomSize, this.RomSize, this.RomSize },
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.Alignment, this.Alignment, this.Alignment },
                { OptionItem.PlayTime, this.PlayTime, this.PlayTime },
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }
    }

    /// <summary>
    /// Action section with type code 0xFC.
    /// </summary>
    public class SpiActionSection : AbstractSpiUserDefinedSection
    {
        public override byte SectionType => 0xFC;
        public string Name { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;
        public long PlayTime { get; set; }

        /// <summary>
        /// Name and Label are published as ActionName and ActionLabel, both in the two-argument
        /// form.
        /// </summary>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                { OptionItem.FileName, this.FileName},
                { OptionItem.ActionName, this.Name },
                { OptionItem.ActionLabel, this.Label },
                { OptionItem.RomSize, this.RomSize, this.RomSize },
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.Alignment, this.Alignment, this.Alignment },
                { OptionItem.PlayTime, this.PlayTime, this.PlayTime },
                { OptionItem.Padding, this.Padding, this.Padding }
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }
    }

    /// <summary>
    /// Cyberon voice recognition section with type code 0x01; Adapt, FileChecksum and FileUser have
    /// internal getters, so outside the assembly they are readable only as options.
    /// </summary>
    public class SpiCyberonVoiceRecognitionSection : AbstractSpiUserDefinedSection
    {
        public override byte SectionType => 0x01;
        public SwitchType Adapt { internal get; set; } = SwitchType.Disabled;
        public string FileChecksum { internal get; set; } = string.Empty;
        public string FileUser { internal get; set; } = string.Empty;

        /// <summary>
        /// The numeric arguments record state: VoiceCyberonAdapt gets 1 when Adapt equals
        /// default(SwitchType), and the file and user entries get 1 only when their string is
        /// neither null nor empty, so FileUser "" gives 0.
        /// </summary>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                { OptionItem.FileName, this.FileName, 0},
                { OptionItem.RomSize, this.RomSize, this.RomSize },
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.Alignment, this.Alignment, this.Alignment },
                { OptionItem.Padding, this.Padding, this.Padding },
                { OptionItem.VoiceCyberonAdapt, this.Adapt, this.Adapt == default(SwitchType) ? 1 : 0 },
                { OptionItem.VoiceCyberonFile, this.FileChecksum, string.IsNullOrEmpty(this.FileChecksum) ? 0 : 1 },
                { OptionItem.VoiceCyberonUser, this.FileUser, string.IsNullOrEmpty(this.FileUser) ? 0 : 1 },
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }
    }

    /// <summary>
    /// Record section with type code 0x02; it answers only the four shared layout settings, so a
    /// FileName lookup returns false.
    /// </summary>
    public class SpiRecordSection : AbstractSpiUserDefinedSection
    {
        public override byte SectionType => 0x02;

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                { OptionItem.RomSize, this.RomSize, this.RomSize },
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.Alignment, this.Alignment, this.Alignment },
                { OptionItem.Padding, this.Padding, this.Padding },
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }
    }
}
