/*
 * Looks up the rule to run for an item in one of two phases. Before-change rules check a proposed
 * value and veto it by throwing an Exception that carries a service message. On-change rules fill
 * other SetWriteTime fields from the new value. The constructor creates one instance of each rule,
 * and that instance is reused, so the caller must set Value before every Excuse call; the value
 * stays on the instance afterwards. Items with no entry get a fresh NullRule, so callers can
 * always call Excuse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Service;
using Quaneno.Util;
using Quaneno.Windows;

namespace Quaneno.OTP_Writing_Times.Core.Rules
{
    class RulesTable
    {
        protected OTPWritingTimesProject Project { get; }

        protected Dictionary<ItemType, IRule> RuleTable_OnValueChange { get; } = new Dictionary<ItemType, IRule>();

        protected Dictionary<ItemType, IRule> RuleTable_BeforeValueChange { get; } = new Dictionary<ItemType, IRule>();

        internal RulesTable(OTPWritingTimesProject project)
        {
            Project = project;

            // RuleTable_OnValueChange
            RuleTable_OnValueChange[ItemType.SelectBin] = new OnSelectBinChanged(project);
            RuleTable_OnValueChange[ItemType.AbleToWrite] = new OnAbleToWriteChanged(project);


            // RuleTable_BeforeValueChange
            RuleTable_BeforeValueChange[ItemType.SelectBin] = new BeforeSelectBinChanged(project);
            RuleTable_BeforeValueChange[ItemType.SaveAs] = new BeforeSaveAsChanged(project);
        }

        /// <summary>
        /// Returns a new NullRule instead of throwing KeyNotFoundException, so an unmapped item
        /// such as SaveAs here gets a no-op.
        /// </summary>
        internal IRule GetOnValueChangeRule(ItemType item)
            => !RuleTable_OnValueChange.ContainsKey(item) ? new NullRule() : RuleTable_OnValueChange[item];

        internal IRule GetBeforeValueChangeRule(ItemType item)
            => !RuleTable_BeforeValueChange.ContainsKey(item) ? new NullRule() : RuleTable_BeforeValueChange[item];

        internal class BeforeSaveAsChanged : AbstractRule<string>
        {
            public BeforeSaveAsChanged(OTPWritingTimesProject project) : base(project)
            {
            }
            public override void Excuse()
            {
                // The full proposed path is checked, but only its file name is placed in the E0003
                // message.
                if (SystemInfo.AreAccessRulesProtected(Value))
                {
                    throw new Exception(MessageService.GetMaessage(ErrorCode.E0003, Path.GetFileName(Value)));
                }
            }
        }

        internal class OnAbleToWriteChanged : AbstractRule<int>
        {
            public OnAbleToWriteChanged(OTPWritingTimesProject project) : base(project)
            {
            }
            public override void Excuse()
            {
                // Value is the new write count. With no bin selected there is no name to build
                // from, so SaveAs keeps its current value.
                if (!string.IsNullOrEmpty(Project.SetWriteTime.SelectBin.Value))
                {
                    // Example: SelectBin C:\data\song.bin with Value 500 gives
                    // C:\data\song_enc_500.bin, beside the source file. A suggestion that is
                    // access-protected is dropped without notice.
                    var suggestFilename = Path.Combine(Path.GetDirectoryName(Project.SetWriteTime.SelectBin.Value), $"{Path.GetFileNameWithoutExtension(Project.SetWriteTime.SelectBin.Value)}_enc_{Value}.bin");
                    if (!SystemInfo.AreAccessRulesProtected(suggestFilename))
                    {
                        Project.SetWriteTime.SaveAs.Value = suggestFilename;
                    }
                }
            }
        }

        internal class OnSelectBinChanged : AbstractRule<string>
        {
            public OnSelectBinChanged(OTPWritingTimesProject project) : base(project)
            {
            }
            public override void Excuse()
            {
                // An empty new path does nothing, so fields filled from an earlier bin keep their
                // values.
                if (!string.IsNullOrEmpty(Value))
                {
                    // Uses the same naming as OnAbleToWriteChanged with the current AbleToWrite
                    // count; the directory comes from SelectBin.Value and the file name from
                    // Value.
                    var suggestFilename = Path.Combine(Path.GetDirectoryName(Project.SetWriteTime.SelectBin.Value), $"{Path.GetFileNameWithoutExtension(Value)}_enc_{Project.SetWriteTime.AbleToWrite.Value}.bin");
                    if (!SystemInfo.AreAccessRulesProtected(suggestFilename))
                    {
                        Project.SetWriteTime.SaveAs.Value = suggestFilename;
                    }

                    // Reads the bin again to fill CyberonVR, checksum and part number;
                    // BeforeSelectBinChanged throws for a path whose read fails or returns no
                    // BinFile.
                    var binResult = BinFileManager.Read(Value);
                    Project.SetWriteTime.CyberonVR.Value = GetCyberonVR(binResult.BinFile);
                    Project.SetWriteTime.CodeChecksum.Value = binResult.BinFile.Checksum;
                    Project.SetWriteTime.PartNo.Value = binResult.BinFile.Chip.ChipName;

                    // The royalty part applies only when all four conditions hold: a Cyberon VR
                    // license was found, the chip's OtpPN is NX12P44A, the project supports
                    // royalty, and the VR option is not the one tagged for OtpMarkup.Bt5.
                    var isCyberBltVoiceRecognition = !string.IsNullOrEmpty(Project.SetWriteTime.CyberonVR.Value) &&
                                                     binResult.BinFile.Chip.OtpPN == OtpId.NX12P44A &&
                                                     Project.Info.IsSupportRoyalty &&
                                                     !IsMarkup(Project.SetWriteTime.CyberonVR.Value, OtpMarkup.Bt5);

                    // In every other case the selection is reset to NX12P44A and the control is
                    // disabled, so a royalty choice made for an earlier bin does not carry over.
                    Project.SetWriteTime.PartSelection.Value = isCyberBltVoiceRecognition ? PartSelectionType.NX12P44A_VR_Royalty_Paid : PartSelectionType.NX12P44A;
                    Project.SetWriteTime.PartSelection.Enabled = isCyberBltVoiceRecognition;
                }
            }

            /// <summary>
            /// Returns the Item2 text of the first license, in the bin's own order, whose ID is
            /// among the chip family's entries labelled "Cyberon VR". It returns empty when the bin
            /// has no license list or nothing matches.
            /// </summary>
            private static string GetCyberonVR(IBinFile binFile)
            {
                var result = string.Empty;
                if (binFile.LicenseInformation == null)
                {
                    return result;
                }

                var licenseIDs = ProtectService.SupportLicenseIDs(binFile.Chip.ChipFamily).Where(item => item.Value.Item1 == "Cyberon VR").ToDictionary(item => item.Key, item => item.Value.Item2);
                foreach(var license in binFile.LicenseInformation)
                {
                    foreach(var licenseID in licenseIDs)
                    {
                        if (license.ID == licenseID.Key)
                        {
                            return licenseID.Value;
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// True only when cyberonVR exactly equals the OptionValue of the
            /// QuanenoLicenseAttribute on markup; an empty input, or a markup without that
            /// attribute or value, gives false.
            /// </summary>
            public static bool IsMarkup(string cyberonVR, OtpMarkup markup)
            {
                if (string.IsNullOrEmpty(cyberonVR))
                {
                    return false;
                }

                var markupAttribute = EnumEx.GetAttributeOfType<QuanenoLicenseAttribute>(markup)?.OptionValue ?? string.Empty;
                if (string.IsNullOrEmpty(markupAttribute))
                {
                    return false;
                }

                return cyberonVR == markupAttribute;
            }
        }

        internal class BeforeSelectBinChanged : AbstractRule<string>
        {
            public BeforeSelectBinChanged(OTPWritingTimesProject project) : base(project)
            {
            }
            /// <summary>
            /// Checks run in order and stop at the first failure. Each throws the same E0004
            /// message, so the message does not say which check rejected the file.
            /// </summary>
            public override void Excuse()
            {
                var binResult = BinFileManager.Read(Value);
                // Rejects a null result, a failed read, a missing BinFile, or a file flagged
                // IsLimitWriteTime.
                if (binResult == null || !binResult.IsReadOk || binResult.BinFile == null || binResult.BinFile.IsLimitWriteTime)
                {
                    throw new Exception(MessageService.GetMaessage(ErrorCode.E0004));
                }

                if (binResult.BinFile.LicenseInformation != null)
                {
                    // Every license in the bin must have an ID that the chip family supports; a
                    // single unknown ID rejects the file.
                    var licenseIDs = ProtectService.SupportLicenseIDs(binResult.BinFile.Chip.ChipFamily).Select(item => item.Key);
                    if (binResult.BinFile.LicenseInformation.Any(license => !licenseIDs.Contains(license.ID)))
                    {
                        throw new Exception(MessageService.GetMaessage(ErrorCode.E0004));
                    }
                }

                // I3H is refused outright; every other family must report IsSupportOtp.
                if(binResult.BinFile.Chip.ChipFamily == ChipFamily.I3H)
                {
                    throw new Exception(MessageService.GetMaessage(ErrorCode.E0004));
                }
                else
                {
                    if (!binResult.BinFile.IsSupportOtp)
                    {
                        throw new Exception(MessageService.GetMaessage(ErrorCode.E0004));
                    }
                }

                // Candidate OTP bodies are the recommended one first, then every body of the
                // family, so the recommended body can appear twice.
                var bodyIDs = new List<OtpId>
                {
                    BinFileManager.RecommendedOtp(binResult.BinFile)
                };
                bodyIDs.AddRange(OtpManager.GetBodies(binResult.BinFile.Chip.ChipFamily).Select(otp => otp.Id));

                // Select is lazy, so Any stops calling GetOtpBuffer at the first body that returns
                // an Ok result with a buffer. The file is refused if no body does.
                if (!bodyIDs.Select(id => binResult.BinFile.GetOtpBuffer(id, new ConfigData(binResult.BinFile))).Any(binBufferResult => binBufferResult != null && binBufferResult.Ok && binBufferResult.Buffer != null))
                {
                    throw new Exception(MessageService.GetMaessage(ErrorCode.E0004));
                }

                if (binResult.BinFile.LicenseInformation != null && binResult.BinFile.LicenseInformation.Any(license => ProtectService.SupportLicenseIDs(binResult.BinFile.Chip.ChipFamily).All(licenseID => licenseID.Key != license.ID)))
                {
                    throw new Exception(MessageService.GetMaessage(ErrorCode.E0004));
                }
            }
        }
    }
}
