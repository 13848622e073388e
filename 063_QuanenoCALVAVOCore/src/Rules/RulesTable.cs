/*
 * Keeps a project's download settings consistent by mapping ItemType values to rules that run
 * before and after an option's value changes. The rules themselves are nested classes. A lookup
 * for an item with no entry returns a new NullRule, so callers always get a rule to run. The file
 * path rules do most of the work. The before-change rule reads and validates the chosen file,
 * throwing an exception with a localized error-code message. The on-change rule derives from it,
 * repeats that validation, then fills the file summary and enables, disables and presets the
 * multi-time programmable, Memory and SPIFlash sections. SupportXIP and SupportCustom probe the
 * SPI flash image to decide which choices stay enabled.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.CALVAVO.Core.Properties;
using Quaneno.CALVAVO.Core.Rules;
using Quaneno.CALVAVO.Core.Util;
using Quaneno.CALVAVO.Core.Collection;
using Quaneno.Util;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.IO.Ports;
using Quaneno.Bin;
using Quaneno.Bin.Core.Options;

namespace Quaneno.CALVAVO.Core.Rules
{
	public class RulesTable
	{
        /// <summary>
        /// Each entry is a single rule instance, reused every time its item changes.
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_OnValueChange { get; }
        protected Dictionary<ItemType, IRule> RuleTable_BeforeValueChange { get; }
        protected CALVAVOProject Project { get; }

        internal RulesTable(CALVAVOProject project) 
		{
            Project = project;

            RuleTable_OnValueChange = new Dictionary<ItemType, IRule>();
            // The on-change file path rule repeats the before-change validation itself, because it
            // calls its base class's Excuse first.
            RuleTable_OnValueChange[ItemType.DownloadFilePath] = new DownloadFilePath_Rule(project);

            RuleTable_OnValueChange[ItemType.DownloadActionProgram] = new DownloadActionProgram_Rule(project);
            // Memory and SPIFlash updates get separate instances; each rule picks its section by
            // comparing Option with Project.Memory.Update.
            RuleTable_OnValueChange[ItemType.DownloadActionSPIFlashUpdate] = new DownloadActionUpdate_Rule(project);
            RuleTable_OnValueChange[ItemType.DownloadActionICUpdate] = new DownloadActionUpdate_Rule(project);
            RuleTable_OnValueChange[ItemType.DownloadUpdatebleResourcesStep] = new DownloadStep_Rule(project);
            RuleTable_OnValueChange[ItemType.DownloadSPIFlashStep] = new DownloadStep_Rule(project);
            RuleTable_OnValueChange[ItemType.DownloadActionSPIFlashSource] = new DownloadActionSource_Rule(project);
            RuleTable_OnValueChange[ItemType.DownloadActionICSource] = new DownloadActionSource_Rule(project);

            // Only the file path has a before-change rule; every other item gets a NullRule here.
            RuleTable_BeforeValueChange = new Dictionary<ItemType, IRule>();
            RuleTable_BeforeValueChange[ItemType.DownloadFilePath] = new Before_DownloadFilePath_Rule(project);
        }

        /// <summary>
        /// A new NullRule is created on each miss, so callers never receive null.
        /// </summary>
        public IRule GetOnValueChangeRule(ItemType item)
		{
            if (!RuleTable_OnValueChange.ContainsKey(item))
			{
                IRule rule = new NullRule();
                return rule;
			}
            return RuleTable_OnValueChange[item];
        }

        public IRule GetBeforeValueChangeRule(ItemType item)
        {
            if (!RuleTable_BeforeValueChange.ContainsKey(item))
            {
                IRule rule = new NullRule();
                return rule;
            }
            return RuleTable_BeforeValueChange[item];
        }

        /// <summary>
        /// True only when the SPI image has a fixed marker in the little-endian int at offset 996
        /// and nonzero ints at offsets 1012 and 1016. It returns false when no SPI image can be
        /// obtained.
        /// </summary>
        private static bool SupportXIP(IBinFile binFile)
        {
            BinBufferResult spiBuffer = GenerateSPIBufferResult(binFile);
            if (spiBuffer == null)
            {
                return false;
            }
            // The buffer is copied into a MemoryStream so the reader can jump to absolute offsets.
            using (BinaryReader reader = new BinaryReader(new MemoryStream(spiBuffer.Buffer.ToArray())))
            {
                reader.BaseStream.Position = 996;
                if (reader.ReadInt32() != 1230217836)
                {
                    return false;
                }
                reader.BaseStream.Position = 1012;
                if (reader.ReadInt32() == 0)
                {
                    return false;
                }
                // ReadInt32 advanced the position by 4, so this reads the int at offset 1016.
                if (reader.ReadInt32() == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same marker check as SupportXIP, then follows an offset chain. The int at
        /// 1016 must be nonzero, and the int at 1020 gives a table address. The int at table+10
        /// gives an entry offset, and the 16-bit value at table+offset must be nonzero. For
        /// example, a table address of 0x2000 reads its offset at 0x200A, and an offset of 0x40
        /// then reads the short at 0x2040.
        /// </summary>
        private static bool SupportCustom(IBinFile binFile)
        {
            BinBufferResult spiBuffer = GenerateSPIBufferResult(binFile);
            if (spiBuffer == null)
            {
                return false;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(spiBuffer.Buffer.ToArray())))
            {
                reader.BaseStream.Position = 996;
                if (reader.ReadInt32() != 1230217836)
                {
                    return false;
                }
                reader.BaseStream.Position = 1016;
                if (reader.ReadInt32() == 0)
                {
                    return false;
                }
                // The position is now 1020, directly after the int just read.
                int tableAddress = reader.ReadInt32();
                if (tableAddress == 0)
                {
                    return false;
                }
                reader.BaseStream.Position = tableAddress + 10;
                int entryOffset = reader.ReadInt32();
                if (entryOffset == 0)
                {
                    return false;
                }
                reader.BaseStream.Position = tableAddress + entryOffset;
                if (reader.ReadInt16() == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the SPI flash raw data, or null if any stage fails. A file whose chip is not
        /// SPIFlash carries the SPI image as a nested bin file, so that file is parsed and its own
        /// SPI raw data is taken. A SPIFlash file yields its raw data directly.
        /// </summary>
        private static BinBufferResult GenerateSPIBufferResult(IBinFile binFile)
        {
            BinBufferResult spiBuffer;
            if (binFile.Chip.ChipFamily != ChipFamily.SPIFlash)
            {
                BinBufferResult rawData = binFile.GetRawData(RawDataType.SPIFlash);
                if (!rawData.Ok)
                {
                    return null;
                }
                BinFileResult spiFile = BinFileManager.Read(new MemoryStream(rawData.Buffer.ToArray()), true);
                if (!spiFile.IsReadOk)
                {
                    return null;
                }
                spiBuffer = spiFile.BinFile.GetRawData(RawDataType.SPIFlash);
            }
            else
            {
                spiBuffer = binFile.GetRawData(RawDataType.SPIFlash);
            }
            if (!spiBuffer.Ok)
            {
                return null;
            }
            return spiBuffer;
        }

        /// <summary>
        /// When one step's section changes, copies the new value to the other selected steps of the
        /// same update action and may append an empty step.
        /// </summary>
        internal class DownloadStep_Rule : AbstractStepRule<SectionType>
        {
            protected bool Lock
            {
                get;
                private set;
            }

            internal DownloadStep_Rule(CALVAVOProject project) : base(project)
	        {
	        }

            /// <summary>
            /// Lock is held while values are copied, so any nested run of this rule during the copy
            /// skips its work instead of copying again.
            /// </summary>
            public override bool Excuse()
            {
                if (!Lock && Project.Memory != null && Project.SPIFlash != null)
                {
                    // The step belongs to the Memory update if that list contains it; otherwise
                    // the SPIFlash update is assumed.
                    DownloadUpdateAction action = Project.Memory.Update.Steps.Value.Contains(Step) ? Project.Memory.Update : Project.SPIFlash.Update;
                    Lock = true;
                    IEnumerable<DownloadStep> collection = action.Steps.Value.Where(item => item.IsSelected.Value && !item.Equals(Step));
                    foreach (DownloadStep item in collection) { item.Value = this.Value; }
                    Lock = false;
                    // A new Unknown step is appended when exactly one step is selected and the
                    // changed step is the last one. For example, with 3 steps, changing index 2
                    // while one step is selected adds a fourth.
                    if (action.Steps.Value.Where(item => item.IsSelected.Value).Count() == 1 && Step.Index == action.Steps.Value.Count - 1)
                	{
                        action.AddStep(SectionType.Unknown);
                    }
                }
                return true;
            }
        }

        internal class DownloadActionUpdate_Rule : AbstractRule<UpdateType>
        {
            internal DownloadActionUpdate_Rule(CALVAVOProject project) : base(project)
	        {
	        }

            /// <summary>
            /// With All chosen, the source stays editable and the step list is disabled; Custom
            /// does the reverse. Either way, the owning action is switched on.
            /// </summary>
            public override bool Excuse()
            {
                DownloadAction action = Project.Memory.Update.Equals(Option) ? Project.Memory : Project.SPIFlash;
                action.Update.Source.Enabled = Value == UpdateType.All;
                action.Update.Steps.Enabled = Value == UpdateType.Custom;
                action.Value = true;
                return true;
            }
        }

        internal class DownloadActionSource_Rule : AbstractRule<SourceType>
        {
            internal DownloadActionSource_Rule(CALVAVOProject project) : base(project)
            {
            }

            /// <summary>
            /// A source change switches on only the action that owns the source.
            /// </summary>
            public override bool Excuse()
            {
                DownloadAction action = Project.Memory.Update.Source.Equals(Option) ? Project.Memory : Project.SPIFlash;
                action.Value = true;
                return true;
            }
        }

        internal class DownloadActionProgram_Rule : AbstractRule<bool>
        {
            internal DownloadActionProgram_Rule(CALVAVOProject project) : base(project)
            {
            }

            /// <summary>
            /// Turning program on also forces erase on; turning it off leaves erase as it was.
            /// </summary>
            public override bool Excuse()
            {
                DownloadAction action = Project.Memory.Program.Equals(Option) ? Project.Memory : Project.SPIFlash;
                if (Value) 
                {
                    action.Erase.Value = true;
                }
                action.Value = true;
                return true;
            }
        }

        internal class DownloadFilePath_Rule : Before_DownloadFilePath_Rule
        {
            internal DownloadFilePath_Rule(CALVAVOProject project) : base(project)
            {
            }

            /// <summary>
            /// Base validation either sets BinFile or throws. A null BinFile afterwards means the
            /// path was cleared with an empty string.
            /// </summary>
            public override bool Excuse()
			{
                if (!base.Excuse()) 
				{
                    return false;
				}
                if (BinFile != null)
				{
                    Project.DownloadFile.CodeChecksum.Value = BinFile.Checksum;
                    // SPIFlash images show a fixed series label as the body; other files show the
                    // chip name.
                    Project.DownloadFile.Body.Value = BinFile.Chip.ChipFamily == ChipFamily.SPIFlash ? "NX1 Series" : BinFile.Chip.ChipName;
                    // N0 groups digits with the current culture's separator, e.g. 1048576 becomes
                    // "1,048,576" under en-US.
                    Project.DownloadFile.FileSize.Value = string.Format("{0:N0}", BinFile.FileSize);
                    Project.DownloadFile.Recommended.Value = EnumEx.GetDescription(BinFileManager.RecommendedOtp(BinFile));
                    Project.DownloadFile.BinFile = this.BinFile;
                    Project.DownloadFile.LastWriteTime = File.GetLastWriteTime(Value);
                    Project.DownloadFile.PassWriteTime = Project.DownloadFile.LastWriteTime;
                    // NY8A and NY8B both map to family NY8A; every other family, SPIFlash
                    // included, maps to NX1.
                    if (new ChipFamily[] { ChipFamily.NY8A, ChipFamily.NY8B }.Any(item => BinFile.Chip.ChipFamily == item))
					{
                        Project.DownloadFile.Family.Value = ChipFamily.NY8A;
                    }
                    else
					{
                        Project.DownloadFile.Family.Value = ChipFamily.NX1;
                    }
                    // For NY8 files, only the multi-time programmable section is enabled, with
                    // download, program and protect preset on.
                    if (Project.DownloadFile.Family.Value == ChipFamily.NY8A) 
                    {
                        Project.MultiTimeProgramble.Enabled = true;
                        Project.Memory.Enabled = false;
                        Project.SPIFlash.Enabled = false;
                        Project.MultiTimeProgramble.Download.Value = true;
                        Project.MultiTimeProgramble.Program.Value = true;
                        Project.MultiTimeProgramble.Protect.Value = true;
                    }
                    else if (BinFile.Chip.ChipFamily == ChipFamily.SPIFlash)
					{
                        Project.MultiTimeProgramble.Enabled = false;
                        Project.Memory.Enabled = false;
                        Project.SPIFlash.Enabled = true;
                        Project.SPIFlash.Erase.Value = true;
                        Project.SPIFlash.Program.Value = true;
                        Project.SPIFlash.Update.Value = UpdateType.All;
                        Project.SPIFlash.Update.Source.Value = SourceType.SPIFlash;
                        Project.SPIFlash.Update.Source.List[SourceType.XIP].Enabled = SupportXIP(BinFile);
                        Project.SPIFlash.Update.List[UpdateType.Custom].Enabled = SupportCustom(BinFile);
                    }
                    else
					{
                        // For the remaining files, Memory is enabled only for NY16 and SPIFlash
                        // only when the file carries SPI data, but both sections are preset either
                        // way.
                        Project.MultiTimeProgramble.Enabled = false;
                        Project.Memory.Enabled = BinFile.Chip.ChipFamily == ChipFamily.NY16;
                        Project.SPIFlash.Enabled = BinFile.GetRawData(RawDataType.SPIFlash).Ok;
                        Project.Memory.Value = true;
                        Project.Memory.Erase.Value = true;
                        Project.Memory.Program.Value = true;
                        Project.Memory.Update.Value = UpdateType.All;
                        Project.Memory.Update.Source.Value = SourceType.EmbeddedFlash;
                        // The updatable resources source is offered only when the file has both a
                        // start address and a block size option.
                        Project.Memory.Update.Source.List[SourceType.UpdatebleResources].Enabled = BinFile.TryGetOption(OptionItem.UpdatableResourceStartAddress, out Option<uint> startAddress)
                            && BinFile.TryGetOption(OptionItem.UpdatableResourceBlockSize, out Option<uint> blockSize);
                        // Custom update on Memory is tied to the availability of the updatable
                        // resources source.
                        Project.Memory.Update.List[UpdateType.Custom].Enabled = Project.Memory.Update.Source.List[SourceType.UpdatebleResources].Enabled;
                        Project.SPIFlash.Value = true;
                        Project.SPIFlash.Erase.Value = true;
                        Project.SPIFlash.Program.Value = true;
                        Project.SPIFlash.Update.Value = UpdateType.All;
                        Project.SPIFlash.Update.Source.Value = SourceType.SPIFlash;
                        Project.SPIFlash.Update.Source.List[SourceType.XIP].Enabled = SupportXIP(BinFile);
                        Project.SPIFlash.Update.List[UpdateType.Custom].Enabled = SupportCustom(BinFile);
                    }
				}
                else
				{
                    // A cleared path resets the summary, sets the family to NX1 and disables all
                    // three sections.
                    Project.DownloadFile.Family.Value = ChipFamily.NX1;
                    Project.DownloadFile.CodeChecksum.Value = string.Empty;
                    Project.DownloadFile.Body.Value = string.Empty;
                    Project.DownloadFile.FileSize.Value = string.Empty;
                    Project.DownloadFile.Recommended.Value = string.Empty;
                    Project.DownloadFile.BinFile = null;
                    Project.DownloadFile.LastWriteTime = DateTime.MinValue;
                    Project.DownloadFile.PassWriteTime = DateTime.MinValue;
                    Project.MultiTimeProgramble.Enabled = false;
                    Project.Memory.Enabled = false;
                    Project.SPIFlash.Enabled = false;
                }
                return true;
			}
        }

        internal class Before_DownloadFilePath_Rule : AbstractRule<string>
        {
            protected IBinFile BinFile
		    {
                get; private set;
		    }

            private readonly ChipFamily[] NY8_CHIP_FAMILY_COLLECTION = new ChipFamily[] { ChipFamily.NY8A, ChipFamily.NY8B };
            private readonly ChipFamily[] NX1_CHIP_FAMILY_COLLECTION = new ChipFamily[] { ChipFamily.NX1, ChipFamily.NY16 };

            internal Before_DownloadFilePath_Rule (CALVAVOProject project) : base(project)
			{
			}

            public override bool Excuse()
			{
                // An empty string means the file was cleared: BinFile is reset and the disk is not
                // touched. A null path still falls through to E0001.
                if (Value == string.Empty)
				{
                    BinFile = null;
                    return true;
				}
                if (string.IsNullOrEmpty(Value) || !File.Exists(Value))
				{
                    throw new Exception(MessageUtil.GetMaessage(ErrorCode.E0001));
				}
                BinFileResult result = BinFileManager.Read(Value);
                // A read failure, a missing BinFile or IsLimitWriteTime all give E0003.
                if (!result.IsReadOk || result.BinFile == null || result.BinFile.IsLimitWriteTime)
				{
                    throw new Exception(MessageUtil.GetMaessage(ErrorCode.E0003));
				}
                // Every license in the file must appear in its chip family's supported list.
                // Families without an entry get an empty list, so any license at all rejects the
                // file.
                if (result.BinFile.LicenseInformation != null)
                {
                    IEnumerable<string> licenseIDs = SupportLicenseIDs(result.BinFile.Chip.ChipFamily).Select(item => item.Key);
                    if (result.BinFile.LicenseInformation.Any(license => !licenseIDs.Contains(license.ID)))
                    {
                        throw new Exception(MessageUtil.GetMaessage(ErrorCode.E0003));
                    }
                }
                // The file is accepted here if it is NX1 with SPI data or NY16, a SPIFlash file of
                // the GD25Q40C series, or NY8A/NY8B; anything else gives E0004. For example, an
                // NX1 file without SPI data reaches the inner checks and, being neither SPIFlash
                // nor NY8, is rejected.
                if (NX1_CHIP_FAMILY_COLLECTION.All(chipFamily => chipFamily != result.BinFile.Chip.ChipFamily) || (result.BinFile.Chip.ChipFamily == ChipFamily.NX1 && !result.BinFile.GetRawData(RawDataType.SPIFlash).Ok))
                {
                    if (result.BinFile.Chip.ChipFamily != ChipFamily.SPIFlash || result.BinFile.Chip.ChipSeries != ChipSeries.GD25Q40C)
                	{
                        if (NY8_CHIP_FAMILY_COLLECTION.All(chipFamily => chipFamily != result.BinFile.Chip.ChipFamily))
                        {
                            throw new Exception(MessageUtil.GetMaessage(ErrorCode.E0004));
                        }
                    }
                }
                // SPIFlash files skip the option checks. NY8 files need a KeyListNo option that is
                // not On. Other files need both XTAL capacitance options, with B equal to 7680.
                if (result.BinFile.Chip.ChipFamily != ChipFamily.SPIFlash)
                {
                    if (NY8_CHIP_FAMILY_COLLECTION.Any(chipFamily => chipFamily == result.BinFile.Chip.ChipFamily))
                    {
                        if (!result.BinFile.TryGetOption(OptionItem.KeyListNo, out Option<SwitchType> keyListNo) || keyListNo.Value == SwitchType.On)
                        {
                            throw new Exception(MessageUtil.GetMaessage(ErrorCode.E0005));
                        }
                    }
                    else
                    {
                        if (!result.BinFile.TryGetOption(OptionItem.XTALCapacitanceA, out Option<int> capacitorA))
                        {
                            throw new Exception(MessageUtil.GetMaessage(ErrorCode.E0005));
                        }
                        if (!result.BinFile.TryGetOption(OptionItem.XTALCapacitanceB, out Option<int> capacitorB))
                        {
                            throw new Exception(MessageUtil.GetMaessage(ErrorCode.E0005));
                        }
                        if (capacitorB.Value != 7680)
                        {
                            throw new Exception(MessageUtil.GetMaessage(ErrorCode.E000A));
                        }
                    }
                }
                // BinFile is set only after every check passes, so a thrown error leaves the
                // previous BinFile in place.
                BinFile = result.BinFile;
                return true;
			}

            private static readonly Dictionary<ChipFamily, OtpMarkup[]> SUPPORT_LICENSE = new Dictionary<ChipFamily, OtpMarkup[]>()
            { 
                { ChipFamily.NY16, new OtpMarkup[1] }
			};

            /// <summary>
            /// Builds a dictionary of supported licenses keyed by LicenseID, each holding the
            /// option name and value. It reads the QuanenoLicenseAttribute of each markup listed
            /// for the family and drops markups without one. ToDictionary throws if two markups
            /// share a LicenseID.
            /// </summary>
            internal static Dictionary<string, System.Tuple<string, string>> SupportLicenseIDs(ChipFamily family)
            {
                return (SUPPORT_LICENSE.ContainsKey(family) ? SUPPORT_LICENSE[family] : new OtpMarkup[0]).Select(markup => markup.GetAttributeOfType<QuanenoLicenseAttribute>())
                    .Where(quanenoLicense => quanenoLicense != null)
                    .ToDictionary(quanenoLicense => quanenoLicense.LicenseID, quanenoLicense => System.Tuple.Create(quanenoLicense.OptionName, quanenoLicense.OptionValue));
            }
        }
    }
}
