/*
 * Gives each chip family a strategy object that builds its encoder file config, ROM size config,
 * option object and rules table, and that copies settings read from an encoded file back into a
 * Section. ChipFamilyConstantCollection is the lookup keyed by ChipFamily: callers fetch one entry
 * and call its Generate methods or UpdateOption. NY4, NY5, IxbeZo, NY6 and NY7 derive from
 * AbstractChipFamilyConstants, which supplies a default ROM size multiplier of 2 and the shared
 * QIO signal update. NY2 and NY3 implement the interface directly, with a multiplier of 1, no ROM
 * size config and an UpdateOption that does nothing.
 */
using System.Linq;

namespace Quaneno.Audio.Gui.Collection
{
    /// <summary>
    /// Each new collection holds one fresh instance per listed family. A ChipFamily not added in
    /// the constructor has no entry.
    /// </summary>
    internal class ChipFamilyConstantCollection : System.Collections.Generic.Dictionary<Quaneno.Core.ChipFamily, IChipFamilyConstants>
    {
        internal ChipFamilyConstantCollection()
        {
            this[Quaneno.Core.ChipFamily.NY2] = new NY2ChipFamilyConstants();
            this[Quaneno.Core.ChipFamily.NY3] = new NY3ChipFamilyConstants();
            this[Quaneno.Core.ChipFamily.NY4] = new NY4ChipFamilyConstants();
            this[Quaneno.Core.ChipFamily.NY5] = new NY5ChipFamilyConstants();
            this[Quaneno.Core.ChipFamily.IxbeZo] = new IxbeZoChipFamilyConstants();
            this[Quaneno.Core.ChipFamily.NY6] = new NY6ChipFamilyConstants();
            // VALRATRA is served by the NY7 implementation, which pairs it with RuleTable_VALRATRA
            // and V7xFile.
            this[Quaneno.Core.ChipFamily.VALRATRA] = new NY7ChipFamilyConstants();
            this[Quaneno.Core.ChipFamily.TELTENIX] = new TELTENIXChipFamilyConstants();
            this[Quaneno.Core.ChipFamily.NX1] = new NX1ChipFamilyConstants();
        }
    }

    internal class NY2ChipFamilyConstants : IChipFamilyConstants
    {
#pragma warning disable CS0618
        /// <summary>
        /// CS0618 is the warning for using an obsolete member. It is silenced only around this
        /// reference to FileType.None.
        /// </summary>
        public Quaneno.Core.FileType[] FileTypes { get { return [Quaneno.Core.FileType.None]; } }
#pragma warning restore CS0618

        /// <summary>
        /// A null source builds the config from the file path. Otherwise the config is built from
        /// the raw audio source, and the path is ignored.
        /// </summary>
        public Encode.IFileConfig GenerateFileConfig(string path, Quaneno.Audio.Core.IRawAudioSource source)
        {
            return (source is null) ? new Encode.NY2FileConfig(path) : new Encode.NY2FileConfig(source);
        }

        public Encode.IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section)
        {
            // NY2 has no ROM size config: this always returns null, whatever the section holds.
            return null!;
        }

        public Core.IOption GenerateOptions(Core.Section section, Rules.RulesTable ruleTable)
        {
            return new Core.NY2Option(section, ruleTable);
        }

        public Rules.RulesTable GenerateRulesTable(Core.VoiceSectionProject project)
        {
            return new Rules.RuleTable_NY2(project);
        }

        /// <summary>
        /// Returns 1 here, against the default of 2 that AbstractChipFamilyConstants gives the NY4
        /// and later families.
        /// </summary>
        public byte ROMSizeMagnificationInByte { get { return 1; } }

        /// <summary>
        /// Does nothing, so an NY2 section's options are left unchanged.
        /// </summary>
        public void UpdateOption(Core.Section section, Core.ChModeTypes defaultValue)
        {
        }
    }

    internal class NY3ChipFamilyConstants : IChipFamilyConstants
    {
#pragma warning disable CS0618
        public Quaneno.Core.FileType[] FileTypes { get { return [Quaneno.Core.FileType.None]; } }
#pragma warning restore CS0618

        public Encode.IFileConfig GenerateFileConfig(string path, Quaneno.Audio.Core.IRawAudioSource source)
        {
            return (source is null) ? new Encode.NY3FileConfig(path) : new Encode.NY3FileConfig(source);
        }

        /// <summary>
        /// This single-argument overload is not among the members AbstractChipFamilyConstants
        /// declares. It always builds from the source, with no fallback to a path when the source
        /// is null.
        /// </summary>
        public Encode.IFileConfig GenerateFileConfig(Quaneno.Audio.Core.IRawAudioSource source)
        {
            return new Encode.NY3FileConfig(source);
        }

        public Encode.IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section)
        {
            return null!;
        }

        public Core.IOption GenerateOptions(Core.Section section, Rules.RulesTable ruleTable)
        {
            return new Core.NY3Option(section, ruleTable);
        }

        public Rules.RulesTable GenerateRulesTable(Core.VoiceSectionProject project)
        {
            return new Rules.RuleTable_NY3(project);
        }

        public byte ROMSizeMagnificationInByte { get { return 1; } }

        public void UpdateOption(Core.Section section, Core.ChModeTypes defaultValue)
        {
        }
    }

    /// <summary>
    /// Base for families whose ROM size multiplier is 2 unless overridden. It also holds
    /// UpdateQioSignalOption, which their UpdateOption methods share.
    /// </summary>
    internal abstract class AbstractChipFamilyConstants : IChipFamilyConstants
    {
        public abstract Quaneno.Core.FileType[] FileTypes { get; }

        public abstract Encode.IFileConfig GenerateFileConfig(string path, Quaneno.Audio.Core.IRawAudioSource source);

        public abstract Encode.IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section);

        public abstract Core.IOption GenerateOptions(Core.Section section, Rules.RulesTable ruleTable);

        public abstract Rules.RulesTable GenerateRulesTable(Core.VoiceSectionProject project);

        public virtual byte ROMSizeMagnificationInByte { get { return 2; } }

        public abstract void UpdateOption(Core.Section section, Core.ChModeTypes defaultValue);

        /// <summary>
        /// Sets section.QioSignal from what the encoded file reports. A signal that is already
        /// disabled stays disabled, with ChMode0. An enabled signal stays enabled only if hasQio is
        /// true. In that case Value becomes the first mode, scanning the list's keys in reverse
        /// order, whose channel count in ChannelCollection does not exceed qioChannelCount; if no
        /// mode fits, Value is defaultValue.
        /// </summary>
        protected void UpdateQioSignalOption(Core.Section section, Core.ChModeTypes defaultValue, bool hasQio, int qioChannelCount)
        {
            if (section.QioSignal.Enabled)
            {
                // Enabled only ever goes from true to false here; this method never turns a
                // disabled signal on.
                section.QioSignal.Enabled = hasQio;
                if (section.QioSignal.Enabled)
                {
                    // A fresh map from mode to channel count, used for the comparison below.
                    ChannelCollection COLLECTION = [];

                    // Example: list keys ChMode0, ChMode4, ChMode8 with qioChannelCount 6 are
                    // reversed to 8, 4, 0. 6 >= 8 fails and 6 >= 4 succeeds, so Value is ChMode4.
                    // With an ascending key order, the scan picks the largest mode that fits.
                    System.Collections.Generic.List<Core.ChModeTypes> tmp = [.. section.QioSignal.List.Keys];
                    tmp.Reverse();

                    // Set before the scan so that it is the result when no key passes the test,
                    // for example when every key needs more channels than the count or none is
                    // present in ChannelCollection.
                    section.QioSignal.Value = defaultValue;
                    // Keys missing from ChannelCollection are filtered out here, so the indexer
                    // lookup below never meets an absent key.
                    foreach (Core.ChModeTypes item in from item in tmp where COLLECTION.ContainsKey(item) select item)
                    {
                        if (qioChannelCount >= COLLECTION[item])
                        {
                            section.QioSignal.Value = item;
                            // Stop at the first fit so that a lower mode later in the reversed
                            // list cannot overwrite it.
                            break;
                        }
                    }
                }
                else
                {
                    // hasQio was false: the signal is now disabled and reset to ChMode0.
                    section.QioSignal.Value = Core.ChModeTypes.ChMode0;
                }
            }
            else
            {
                section.QioSignal.Value = Core.ChModeTypes.ChMode0;
            }
        }
    }

    internal class NY4ChipFamilyConstants : AbstractChipFamilyConstants
    {
        public override Quaneno.Core.FileType[] FileTypes { get { return [Quaneno.Core.FileType.V4x]; } }

        public override Encode.IFileConfig GenerateFileConfig(string path, Quaneno.Audio.Core.IRawAudioSource source)
        {
            // Without a source, the config is built from the path with false as the second
            // argument; with a source, it is built from the source alone.
            return (source is null) ? new Encode.NY4FileConfig(path, false) : new Encode.NY4FileConfig(source);
        }

        public override Encode.IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section)
        {
            // Any exception while building the config, including the cast of Options[NY4] failing,
            // makes the method return null instead.
            try
            {
                return new Encode.NY4FileRomSizeConfig(section.RawAudioSource,
                                       section.Factor.Value,
                                       ((Core.NY4Option)section.Options[Quaneno.Core.ChipFamily.NY4]).FrameSize.Value,
                                       section.Split.Value);
            }
            catch
            {
                return null!;
            }
        }

        public override Core.IOption GenerateOptions(Core.Section section, Rules.RulesTable ruleTable)
        {
            return new Core.NY4Option(section, ruleTable);
        }

        public override Rules.RulesTable GenerateRulesTable(Core.VoiceSectionProject project)
        {
            return new Rules.RuleTable_NY4(project);
        }

        public override void UpdateOption(Core.Section section, Core.ChModeTypes defaultValue)
        {
            // Leaves the section untouched when its NY4 option entry is not an NY4Option,
            // including when it is null.
            if (section.Options[Quaneno.Core.ChipFamily.NY4] is not Core.NY4Option option)
            {
                return;
            }

            // Expects EncodedSource to be a V4xFile. Any other type gives null here, and the
            // FileInfo reads below then throw NullReferenceException to the caller.
            Quaneno.Audio.Core.V4xFile file = section.EncodedSource as Quaneno.Audio.Core.V4xFile;

            section.Factor.Value = file.FileInfo.Factor;
            section.NoiseFilter.Value = file.FileInfo.NoiseFilterEq;
            section.Optimizer.Value = file.FileInfo.NoiseFilterEqValue;
            // Mark is both enabled and checked from the same HasMarkOnly flag.
            section.Mark.Enabled = file.FileInfo.HasMarkOnly;
            section.Mark.Value = file.FileInfo.HasMarkOnly;

            // Runs after the factor, filter and mark fields are copied. FrameSize is written last,
            // into the NY4-specific option rather than onto the section.
            UpdateQioSignalOption(section, defaultValue, file.FileInfo.HasQio, file.FileInfo.SoftwareQioChannelCount);

            option.FrameSize.Value = file.FileInfo.FrameSize;
        }
    }

    internal class NY5ChipFamilyConstants : AbstractChipFamilyConstants
    {
        public override Quaneno.Core.FileType[] FileTypes { get { return [Quaneno.Core.FileType.V5x]; } }

        public override Encode.IFileConfig GenerateFileConfig(string path, Quaneno.Audio.Core.IRawAudioSource source)
        {
            // The form without a source passes true and false, and the form with a source passes
            // true.
            return (source is null) ? new Encode.NY5FileConfig(path, true, false) : new Encode.NY5FileConfig(source, true);
        }

        public override Encode.IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section)
        {
            try
            {
                // The ROM size uses only factor and split, without NY4's frame size. Failures
                // still collapse to null through the catch.
                return new Encode.NY5FileRomSizeConfig(section.RawAudioSource,
                                       section.Factor.Value,
                                       section.Split.Value);
            }
            catch
            {
                return null!;
            }
        }

        public override Core.IOption GenerateOptions(Core.Section section, Rules.RulesTable ruleTable)
        {
            return new Core.NY5Option(section, ruleTable);
        }

        public override Rules.RulesTable GenerateRulesTable(Core.VoiceSectionProject project)
        {
            return new Rules.RuleTable_NY5(project);
        }

        public override void UpdateOption(Core.Section section, Core.ChModeTypes defaultValue)
        {
            // Same V5xFile expectation as the NY4 cast. NoiseFilter and Optimizer are not touched
            // for NY5.
            Quaneno.Audio.Core.V5xFile file = section.EncodedSource as Quaneno.Audio.Core.V5xFile;

            section.Factor.Value = file.FileInfo.Factor;
            section.Mark.Enabled = file.FileInfo.HasMarkOnly;
            section.Mark.Value = file.FileInfo.HasMarkOnly;

            UpdateQioSignalOption(section, defaultValue, file.FileInfo.HasQio, file.FileInfo.SoftwareQioChannelCount);
        }
    }

    internal class IxbeZoChipFamilyConstants : AbstractChipFamilyConstants
    {
        /// <summary>
        /// Two file types, V5plus and V5s, map to this one family.
        /// </summary>
        public override Quaneno.Core.FileType[] FileTypes { get { return [Quaneno.Core.FileType.V5plus, Quaneno.Core.FileType.V5s]; } }

        public override Encode.IFileConfig GenerateFileConfig(string path, Quaneno.Audio.Core.IRawAudioSource source)
        {
            return (source is null) ? new Encode.IxbeZoFileConfig(path, false) : new Encode.IxbeZoFileConfig(source);
        }

        public override Encode.IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section)
        {
            try
            {
                return new Encode.IxbeZoFileRomSizeConfig(section.RawAudioSource,
                                       section.Factor.Value,
                                       section.Split.Value);
            }
            catch
            {
                return null!;
            }
        }

        public override Core.IOption GenerateOptions(Core.Section section, Rules.RulesTable ruleTable)
        {
            return new Core.IxbeZoOption(section, ruleTable);
        }

        public override Rules.RulesTable GenerateRulesTable(Core.VoiceSectionProject project)
        {
            return new Rules.RuleTable_IxbeZo(project);
        }

        public override void UpdateOption(Core.Section section, Core.ChModeTypes defaultValue)
        {
            // Reads a V5pxFile and copies the same factor, filter, optimizer and mark fields as
            // NY4, but there is no frame size option to set.
            Quaneno.Audio.Core.V5pxFile file = section.EncodedSource as Quaneno.Audio.Core.V5pxFile;

            section.Factor.Value = file.FileInfo.Factor;
            section.NoiseFilter.Value = file.FileInfo.NoiseFilterEq;
            section.Optimizer.Value = file.FileInfo.NoiseFilterEqValue;
            section.Mark.Enabled = file.FileInfo.HasMarkOnly;
            section.Mark.Value = file.FileInfo.HasMarkOnly;

            UpdateQioSignalOption(section, defaultValue, file.FileInfo.HasQio, file.FileInfo.SoftwareQioChannelCount);
        }
    }

    internal class NY6ChipFamilyConstants : AbstractChipFamilyConstants
    {
        public override Quaneno.Core.FileType[] FileTypes { get { return [Quaneno.Core.FileType.V6x]; } }

        public override Encode.IFileConfig GenerateFileConfig(string path, Quaneno.Audio.Core.IRawAudioSource source)
        {
            return (source is null) ? new Encode.NY6FileConfig(path, false) : new Encode.NY6FileConfig(source);
        }

        public override Encode.IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section)
        {
            try
            {
                // Uses section.NY6Factor rather than Factor, plus a fourth argument of true.
                return new Encode.NY6FileRomSizeConfig(section.RawAudioSource,
                                       section.NY6Factor.Value,
                                       section.Split.Value,
                                       true);
            }
            catch
            {
                return null!;
            }
        }

        public override Core.IOption GenerateOptions(Core.Section section, Rules.RulesTable ruleTable)
        {
            return new Core.NY6Option(section, ruleTable);
        }

        public override Rules.RulesTable GenerateRulesTable(Core.VoiceSectionProject project)
        {
            return new Rules.RuleTable_NY6(project);
        }

        public override void UpdateOption(Core.Section section, Core.ChModeTypes defaultValue)
        {
            // Writes NY6Factor and the filter fields; Mark is not updated for NY6.
            Quaneno.Audio.Core.V6xFile file = section.EncodedSource as Quaneno.Audio.Core.V6xFile;

            section.NY6Factor.Value = file.FileInfo.Factor;
            section.NoiseFilter.Value = file.FileInfo.NoiseFilterEq;
            section.Optimizer.Value = file.FileInfo.NoiseFilterEqValue;

            UpdateQioSignalOption(section, defaultValue, file.FileInfo.HasQio, file.FileInfo.SoftwareQioChannelCount);
        }
    }

    internal class NY7ChipFamilyConstants : AbstractChipFamilyConstants
    {
        public override Quaneno.Core.FileType[] FileTypes { get { return [Quaneno.Core.FileType.V7x]; } }

        public override Encode.IFileConfig GenerateFileConfig(string path, Quaneno.Audio.Core.IRawAudioSource source)
        {
            return (source is null) ? new Encode.NY7FileConfig(path, false) : new Encode.NY7FileConfig(source);
        }

        public override Encode.IFileRomSizeConfig GenerateFileRomSizeConfig(Core.Section section)
        {
            try
            {
                // VALRATRA uses NY7Factor for its ROM size estimate.
                return new Encode.NY7FileRomSizeConfig(section.RawAudioSource,
                                       section.NY7Factor.Value,
                                       section.Split.Value);
            }
            catch
            {
                return null!;
            }
        }

        public override Core.IOption GenerateOptions(Core.Section section, Rules.RulesTable ruleTable)
        {
            return new Core.NY7Option(section, ruleTable);
        }

        public override Rules.RulesTable GenerateRulesTable(Core.VoiceSectionProject project)
        {
            // The rules table is the VALRATRA one, matching the key this instance is stored under
            // in the collection.
            return new Rules.RuleTable_VALRATRA(project);
        }

        /// <summary>
        /// VALRATRA never calls UpdateQioSignalOption, so the QIO option is left as it was.
        /// </summary>
        public override void UpdateOption(Core.Section section, Core.ChModeTypes defaultValue)
        {
            // Reads a V7xFile into NY7Factor and the two filter fields only; Mark is not touched.
            Quaneno.Audio.Core.V7xFile file = section.EncodedSource as Quaneno.Audio.Core.V7xFile;

            section.NY7Factor.Value = file.FileInfo.Factor;
            section.NoiseFilter.Value = file.FileInfo.NoiseFilterEq;
            section.Optimizer.Value = file.FileInfo.NoiseFilterEqValue;
        }
    }
}
