/*
 * Static rules that keep the NX1 sections of an encoder project consistent with their source files
 * and with each other. The Reload* and Modify* methods work only on sections that are not virtual
 * and whose file exists. They re-read that file, using the shared caches on EncodeFactory where
 * they exist, and push the results into the section. The action-source methods also re-map each
 * section's channel index by matching channel labels. The rule methods rebuild the enabled entries
 * and current values of a section's NX1Option. FactorRule reads the current SubbandBandwidth
 * value, and the bit-rate, bandwidth and play-speed rules read the current factor, so their
 * results depend on which rules have already run.
 */
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own; all shared data lives in the
    /// project, the sections and the EncodeFactory records.
    /// </summary>
    class NX1Rule
    {
        /// <summary>
        /// 重新載入聲紋辨識 Section 資料。
        /// </summary>
        /// <param name="project">SPI 製作工具專案。</param>
        /// <param name="lastWriterTime">重新載入時，最後修改時間。</param>
        /// <param name="section">聲紋辨識 Section 資料。</param>
        internal static void ReloadCyberonVoiceRecognitionSectionData(SpiEncoderProject project, DateTime lastWriterTime, CyberonVoiceRecognition_Section section)
        {
            // Any failure is rethrown as a plain Exception that carries only the message, so
            // callers cannot catch by the original exception type.
            try
            {
                // A virtual path or a missing file skips the section entirely; it is not reloaded
                // and its timestamp is not updated.
                if (!section.IsVirtualPath && File.Exists(section.Path.Value))
                {
                    // These are assigned only when the file is read without error, so they are
                    // used only after the inner try completes normally.
                    byte[] data; string checksum; string user;
                    try
                    {
                        // The cache is keyed by path together with the current adapt setting.
                        // Item1 is the key later passed to Add, and Item2 is the cached record, or
                        // null on a miss.
                        var CvRFile = EncodeFactory.CyberonVoiceRecognitionSourceRecord.Search(section.Path.Value, section.VRAdapt.Value);
                        // On a cache miss, IsSupportCvrFile parses the file and produces the
                        // source, throwing if the file is not accepted.
                        var source = CvRFile.Item2 != null ? CvRFile.Item2.Source : EncodeFactory.IsSupportCvrFile(section.Path.Value, section.VRAdapt.Value);
                        data = source.Data;
                        checksum = source.FileChecksum;
                        user = source.FileUser;
                        // The user may change VRAdapt only when the file reports Unknown; any
                        // other value from the file locks the option.
                        section.VRAdapt.Enabled = source.Adapt == SwitchType.Unknown;
                        // This only ever raises the value to Enable. A file reporting a value
                        // other than Enable does not force the section's value to change.
                        if (source.Adapt == SwitchType.Enable && section.VRAdapt.Value != SwitchType.Enable)
                        {
                            section.VRAdapt.Value = SwitchType.Enable;
                        }
                        // Only newly parsed sources are added, so a later call with the same path
                        // and adapt value reuses this one instead of parsing again.
                        if (CvRFile.Item2 == null)
                        {
                            EncodeFactory.CyberonVoiceRecognitionSourceRecord.Add(CvRFile.Item1, source);
                        }
                    }
                    catch (FaultException<ErrorCode> exp)
                    {
                        // On failure the section is still reloaded, with empty data, checksum and
                        // user, so it takes the new timestamp without keeping the old content, and
                        // then the error propagates.
                        section.Reload(lastWriterTime, new byte[] { }, string.Empty, string.Empty);
                        // The inner exception's message is preferred; when there is none, the text
                        // is looked up from the fault's error code.
                        throw new Exception(exp.InnerException?.Message ?? MessageFactory.GetMaessage(exp.Code));
                    }
                    catch (Exception exp)
                    {
                        section.Reload(lastWriterTime, new byte[] { }, string.Empty, string.Empty);
                        throw new Exception(exp.Message);
                    }
                    // Reached only on success, so the section receives the freshly read or cached
                    // content.
                    section.Reload(lastWriterTime, data, checksum, user);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 重新載入 LED 燈光條 Section 資料。
        /// </summary>
        /// <param name="project">SPI 製作工具專案。</param>
        /// <param name="lastWriterTime">重新載入時，最後修改時間。</param>
        /// <param name="section">LED 燈光條 Section 資料。</param>
        internal static void ReloadLEDStripSectionData(SpiEncoderProject project, DateTime lastWriterTime, LEDStrip_Section section)
        {
            try
            {
                if (!section.IsVirtualPath && File.Exists(section.Path.Value))
                {
                    try
                    {
                        // The CSV file is checked and its progress is forwarded to the section's
                        // own progress handler; the section reload below takes only the timestamp.
                        EncodeFactory.IsSupportCsvFile(section.Path.Value, (progress, userState) => { section.OnProgressChange(progress, userState); });
                    }
                    catch (FaultException<ErrorCode> exp)
                    {
                        // Reload runs on both failure and success, so the section's time is
                        // updated whether or not the file is accepted.
                        section.Reload(lastWriterTime);
                        throw new Exception(exp.InnerException?.Message ?? MessageFactory.GetMaessage(exp.Code));
                    }
                    catch (Exception exp)
                    {
                        section.Reload(lastWriterTime);
                        throw new Exception(exp.Message);
                    }
                    section.Reload(lastWriterTime);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 重新載入動作重現來源 Section 資料。
        /// </summary>
        /// <param name="project">SPI 製作工具專案。</param>
        /// <param name="lastWriterTime">重新載入時，最後修改時間。</param>
        /// <param name="actionSource">動作重現來源資料。</param>
        /// <param name="action">動作辨識器。</param>
        internal static void ReloadActionSectionData(SpiEncoderProject project, DateTime lastWriterTime, ActionSource actionSource, IAction action)
        {
            try
            {
                // Nothing changes when the source is virtual or its file is missing.
                if (!actionSource.IsVirtualPath && File.Exists(actionSource.Path.Value))
                {
                    // The file supplies the channel list, frame rate and time base that are pushed
                    // into the source and its sections below.
                    var file = EncodeFactory.Read(actionSource.Path.Value);
                    //檢查檔案通道是否存在
                    var originalList = project.ActionSection.Items.Where(section => actionSource.Equals(section.ActionSource) && !string.IsNullOrEmpty(section.ActionLabel)).Select(section => Tuple.Create(section.ActionChannelIndex, section.ActionLabel)).ToList();
                    // Stays true only when the file's channel labels exactly match the source's
                    // current labels, in any order. Example: current {A,B} and file {B,A} passes;
                    // file {A,B,C} fails at C; file {A} fails because B is left over.
                    bool isExcusePass = true;
                    // Labels are removed as file channels match them, so what remains afterwards
                    // is the set of labels the file no longer has.
                    List<string> removeChannel = actionSource.ActionChannels.Select(channel => channel.Label).ToList();
                    // Stops at the first file channel whose label is not among the remaining
                    // labels; that covers both new labels and a repeated one.
                    foreach (IChannel channel in file.Channels)
                    {
                        if (removeChannel.Contains(channel.Label))
                        {
                            removeChannel.Remove(channel.Label);
                        }
                        else
                        {
                            isExcusePass = false;
                            break;
                        }
                    }
                    if (removeChannel.Count > 0)
                    {
                        isExcusePass = false;
                    }
                    // Stays null unless the recognizer runs, which sends control to the
                    // label-matching branch below.
                    object[] resultArray = null;

                    // The recognizer is consulted only when the channels changed. It receives the
                    // (channel index, label) pairs of this source's labelled sections and is
                    // expected to return a three-element result.
                    if (!isExcusePass && action != null)
                    {
                        action.Values = new object[] { originalList };
                        action.Excuse(file.Channels);
                        resultArray = action.Result as object[];
                    }
                    // Plain remapping is used when the labels match, when no recognizer was given,
                    // or when its result is not a three-element array. Every labelled section must
                    // find its label in the new file.
                    if (resultArray == null || resultArray.Length != 3)
                    {
                        // Pairs each section's old channel index with the position of its label in
                        // the new file. Example: a section at index 2 labelled "Arm", where "Arm"
                        // is now the first channel, yields (2, 0).
                        Tuple<int, int>[] alterChannel = new Tuple<int, int>[originalList.Count];
                        for (int index = 0; index < originalList.Count; index++)
                        {
                            int channelId = -1;
                            foreach (IChannel channel in file.Channels)
                            {
                                if (channel.Label == originalList[index].Item2)
                                {
                                    channelId = file.Channels.IndexOf(channel);
                                    break;
                                }
                            }
                            // The throw happens before the source is reloaded, so a missing label
                            // leaves the source and every section unchanged.
                            if (channelId == -1)
                            {
                                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0012, actionSource.Path.Value));
                            }
                            alterChannel[index] = Tuple.Create(originalList[index].Item1, channelId);
                        }
                        // The source is reloaded first. Then each section that uses it gets the
                        // new channel data and, where an old index matches, its new index.
                        actionSource.Reload(lastWriterTime, file.Channels, file.FrameRate, file.TimeBase);
                        foreach (Action_Section section in project.ActionSection.Items)
                        {
                            if (actionSource.Equals(section.ActionSource))
                            {
                                section.ModifySectionData(file.Channels, file.FrameRate, file.TimeBase);
                                // The first pair with a matching old index wins. A section whose
                                // old index has no pair, such as one with an empty label, keeps
                                // its index.
                                foreach (Tuple<int, int> tuple in alterChannel)
                                {
                                    if (tuple.Item1 == section.ActionChannelIndex)
                                    {
                                        section.ActionChannelIndex = tuple.Item2;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Element 0 lists labels to add, element 1 labels to remove, and element 2
                        // (old, new) label renames. An element of the wrong type is treated as an
                        // empty list.
                        List<string> channelAdd = resultArray[0] as List<string> ?? new List<string>();
                        List<string> channelRemove = resultArray[1] as List<string>;
                        if (channelRemove == null)
                        {
                            channelRemove = new List<string>();
                        }
                        List<Tuple<string, string>> channelRename = resultArray[2] as List<Tuple<string, string>> ?? new List<Tuple<string, string>>();
                        //移除動作通道
                        List<int> removeObj = new List<int>();
                        // For each removed label, only the first section of this source that
                        // carries that label is collected.
                        foreach (string label in channelRemove)
                        {
                            foreach (Action_Section section in project.ActionSection.Items)
                            {
                                if (actionSource.Equals(section.ActionSource) && section.ActionLabel == label)
                                {
                                    removeObj.Add(section.Index);
                                    break;
                                }
                            }
                        }
                        // The indices are removed in reverse of the order they were collected;
                        // RemoveActionSection works by section index.
                        removeObj.Reverse();
                        foreach (int index in removeObj)
                        {
                            project.RemoveActionSection(index);
                        }
                        //重新命名
                        actionSource.Reload(lastWriterTime, file.Channels, file.FrameRate, file.TimeBase);
                        // Renames are first collected in full and only applied afterwards, so
                        // every lookup by old label sees the labels as they were before any
                        // update.
                        List<Tuple<Action_Section, int>> renameObj = new List<Tuple<Action_Section, int>>();
                        foreach (Tuple<string, string> rename in channelRename)
                        {
                            // Each new label must exist in the file. A missing one throws, and by
                            // then the removals and the source reload have already taken effect.
                            int channelIndex = -1;
                            foreach (IChannel channel in file.Channels)
                            {
                                if (channel.Label == rename.Item2)
                                {
                                    channelIndex = file.Channels.IndexOf(channel);
                                    break;
                                }
                            }
                            if (channelIndex == -1)
                            {
                                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0012, actionSource.Path.Value));
                            }
                            // Only the first section of this source that carries the old label is
                            // renamed.
                            foreach (Action_Section section in project.ActionSection.Items)
                            {
                                if (actionSource.Equals(section.ActionSource) && section.ActionLabel == rename.Item1)
                                {
                                    renameObj.Add(Tuple.Create(section, channelIndex));
                                    break;
                                }
                            }
                        }
                        foreach (Tuple<Action_Section, int> tuple in renameObj)
                        {
                            // In this branch only renamed sections receive the new channel data
                            // and index; other sections of the source are not touched here.
                            tuple.Item1.ModifySectionData(file.Channels, file.FrameRate, file.TimeBase);
                            tuple.Item1.ActionChannelIndex = tuple.Item2;
                        }
                        //新增通道
                        foreach (string label in channelAdd)
                        {
                            // Each added label becomes a new section tied to this source through
                            // the project.
                            project.AddActionSection(actionSource, label);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 修改聲紋辨識 Section 資料。
        /// </summary>
        /// <param name="project">SPI 製作工具專案。</param>
        /// <param name="section">聲紋辨識 Section 資料。</param>
        internal static void ModifyCyberonVoiceRecognitionSectionData(SpiEncoderProject project, CyberonVoiceRecognition_Section section, bool changeStatus = false)
        {
            try
            {
                // The ROM size is reset before any check, so even a skipped or failed section ends
                // with zero.
                section.RomSize = 0;
                if (!section.IsVirtualPath && File.Exists(section.Path.Value))
                {
                    byte[] data; string checksum; string user;
                    try
                    {
                        var CvRFile = EncodeFactory.CyberonVoiceRecognitionSourceRecord.Search(section.Path.Value, section.VRAdapt.Value);
                        var source = CvRFile.Item2 != null ? CvRFile.Item2.Source : EncodeFactory.IsSupportCvrFile(section.Path.Value, section.VRAdapt.Value);
                        data = source.Data;
                        checksum = source.FileChecksum;
                        user = source.FileUser;
                        // The adapt lock and the upgrade to Enable are applied only on request; by
                        // default only the data, checksum and user are refreshed.
                        if (changeStatus)
                        {
                            section.VRAdapt.Enabled = source.Adapt == SwitchType.Unknown;
                            if (source.Adapt == SwitchType.Enable && section.VRAdapt.Value != SwitchType.Enable)
                            {
                                section.VRAdapt.Value = SwitchType.Enable;
                            }
                        }
                        // As in the reload path, only a source parsed now is stored in the shared
                        // record.
                        if (CvRFile.Item2 == null)
                        {
                            EncodeFactory.CyberonVoiceRecognitionSourceRecord.Add(CvRFile.Item1, source);
                        }
                    }
                    catch (FaultException<ErrorCode> exp)
                    {
                        // On failure the section is given empty data, checksum and user before the
                        // error propagates.
                        section.ModifySectionData(new byte[] { }, string.Empty, string.Empty);
                        throw new Exception(exp.InnerException?.Message ?? MessageFactory.GetMaessage(exp.Code));
                    }
                    catch (Exception exp)
                    {
                        section.ModifySectionData(new byte[] { }, string.Empty, string.Empty);
                        throw new Exception(exp.Message);
                    }
                    // Reached only on success, with data from the cache or from the fresh parse.
                    section.ModifySectionData(data, checksum, user);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 修改 LED 燈光條 Section 資料。
        /// </summary>
        /// <param name="project">SPI 製作工具專案。</param>
        /// <param name="section">LED 燈光條 Section 資料。</param>
        internal static void ModifyLEDStripSectionData(SpiEncoderProject project, LEDStrip_Section section)
        {
            try
            {
                // Cleared first, so the size is zero even when the file is skipped or rejected.
                section.RomSize = 0;
                if (!section.IsVirtualPath && File.Exists(section.Path.Value))
                {
                    try
                    {
                        // The file is checked with progress forwarded to the section;
                        // ModifySectionData takes no parsed data.
                        EncodeFactory.IsSupportCsvFile(section.Path.Value, (progress, userState) => { section.OnProgressChange(progress, userState); });
                    }
                    catch (FaultException<ErrorCode> exp)
                    {
                        // The section is refreshed on both failure and success.
                        section.ModifySectionData();
                        throw new Exception(exp.InnerException?.Message ?? MessageFactory.GetMaessage(exp.Code));
                    }
                    catch (Exception exp)
                    {
                        section.ModifySectionData();
                        throw new Exception(exp.Message);
                    }
                    section.ModifySectionData();
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 修改 動作重現來源 Section 資料。
        /// </summary>
        /// <param name="project">SPI 製作工具專案。</param>
        /// <param name="section">動作重現 Section 資料。</param>
        internal static void ModifyActionSectionData(SpiEncoderProject project, Action_Section section)
        {
            try
            {
                // This section exposes Path as a plain string, unlike the option-wrapped paths
                // above.
                if (!section.IsVirtualPath && File.Exists(section.Path))
                {
                    // If the action file is rejected, the throw skips ModifySectionData and
                    // reaches the outer rethrow.
                    EncodeFactory.IsSupportActionFile(section.Path);
                    section.ModifySectionData();
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 修改 語音區段資料。
        /// </summary>
        /// <param name="project">SPI 製作工具專案。</param>
        /// <param name="section">語音區段資料。</param>
        internal static void ModifySectionData(SpiEncoderProject project, Voice_Section section)
        {
            try
            {
                // A virtual path or a missing file leaves the section unchanged.
                if (!section.IsVirtualPath && File.Exists(section.Path))
                {
                    IRawAudioSource audioSource;
                    // The shared audio record is looked up by path alone; a hit avoids reading the
                    // file again.
                    var audioFile = EncodeFactory.AudioSourceRecord.Search(section.Path);
                    if (audioFile.Item2 != null)
                    {
                        audioSource = audioFile.Item2.Source;
                    }
                    else
                    {
                        // Only the format is requested, which is enough for the sample rate,
                        // sample count, file type and marks used below.
                        AudioReadConfigure configure = new AudioReadConfigure(null) { IsReadFormat = true };
                        // The section's handler is attached only for the read and removed right
                        // after it, so the section does not stay subscribed to this configuration.
                        configure.ProgressChange += section.OnProgressChange;
                        var audioResult = AudioManager.Read(section.Path, configure);
                        configure.ProgressChange -= section.OnProgressChange;
                        // A failed read throws with the reader's own message, and the section is
                        // not modified.
                        if (!audioResult.IsReadOk)
                        {
                            throw new Exception(audioResult.Message);
                        }
                        // A freshly read source is used directly and is not added to the shared
                        // audio record here.
                        audioSource = (IRawAudioSource)audioResult.AudioSource;
                    }
                    // A non-TELREVAN source defaults the sync count to 0x20. QIO files report zero
                    // marks.
                    section.ModifySectionData(audioSource.Format.SamplesPerSecond, audioSource.Format.SampleCount, audioSource.FileType, (audioSource as Quaneno.Audio.Core.TelrevanFile)?.FileInfo?.SyncCount ?? 0x20, audioSource.FileType == FileType.Qio ? 0 : audioSource.Marks.Count);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 修改 動作重現來源資料。
        /// </summary>
        /// <param name="project">SPI 製作工具專案。</param>
        /// <param name="source">動作重現來源資料。</param>
        internal static void ModifySectionData(SpiEncoderProject project, ActionSource source)
        {
            try
            {
                // The ROM size of every section using this source is cleared, even when the file
                // is then skipped.
                foreach (Action_Section section in project.ActionSection.Items)
                {
                    if (source.Equals(section.ActionSource))
                    {
                        section.RomSize = 0;
                    }
                }
                if (!source.IsVirtualPath && File.Exists(source.Path.Value))
                {
                    var action = EncodeFactory.Read(source.Path.Value);
                    var originalList = project.ActionSection.Items.Where(section => source.Equals(section.ActionSource)).Select(section => Tuple.Create(section.ActionChannelIndex, section.ActionLabel)).ToList();
                    // Unlike the reload path, this includes sections with empty labels, and a
                    // label missing from the file does not throw.
                    Tuple<int, int>[] alterChannel = new Tuple<int, int>[originalList.Count];
                    for (int index = 0; index < originalList.Count && index < alterChannel.Length; index++)
                    {
                        // Defaults to -1, so a section whose label is no longer in the file ends
                        // with channel index -1.
                        alterChannel[index] = Tuple.Create(originalList[index].Item1, -1);

                        foreach (IChannel channel in action.Channels)
                        {
                            if (channel.Label == originalList[index].Item2)
                            {
                                alterChannel[index] = Tuple.Create(originalList[index].Item1, action.Channels.IndexOf(channel));
                                break;
                            }
                        }
                    }

                    // The source is updated before the sections are re-indexed, using the same
                    // channel list the indices were computed against.
                    source.ModifyActionSourceData(action.Channels, action.FrameRate, action.TimeBase);
                    foreach (Action_Section section in project.ActionSection.Items)
                    {
                        if (source.Equals(section.ActionSource))
                        {
                            // The first pair with a matching old index sets the new index;
                            // sections with no match keep theirs.
                            foreach (Tuple<int, int> tuple in alterChannel)
                            {
                                if (tuple.Item1 == section.ActionChannelIndex)
                                {
                                    section.ActionChannelIndex = tuple.Item2;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 語音區段的編碼品質設定檔規則檢查。
        /// </summary>
        /// <param name="sections">語音區段。</param>
        internal static void Section_FactorRule(Option_Voice_Section sections)
        {
            // Uses isDefaultValue false, so each section keeps its current factor unless that
            // factor is no longer listed or enabled.
            foreach (Voice_Section section in sections.Items)
            {
                FactorRule(section, false);
            }
        }

        /// <summary>
        /// 語音區段的子帶檢查頻寬規則檢查。
        /// </summary>
        /// <param name="sections">語音區段。</param>
        internal static void Section_SubbandBandwidthRule(Option_Voice_Section sections)
        {
            // Uses isDefaultValue false, so a current bandwidth that is still enabled is kept.
            foreach (Voice_Section section in sections.Items)
            {
                SubbandBandwidthRule(section, false);
            }
        }

        /// <summary>
        /// Sets each section's sub-band bit rate from its current factor and the sub-band algorithm
        /// switch.
        /// </summary>
        internal static void Section_SubbandBitRate(Option_Voice_Section sections)
        {
            foreach (Voice_Section section in sections.Items)
            {
                SubbandBitRate(section);
            }
        }

        /// <summary>
        /// 語音區段的播放倍速檢查規則。
        /// </summary>
        /// <param name="sections">語音區段。</param>
        internal static void Section_PlaySpeedRule(Option_Voice_Section sections)
        {
            foreach (Voice_Section section in sections.Items)
            {
                // Sections without an NX1 option are skipped.
                var option = section.Options.GetOption<NX1Option>();
                if (option != null)
                {
                    // Play speed is derived from the algorithm, the factor and the sample rate, so
                    // it reflects whatever FactorRule last left.
                    option.PlaySpeed.Value = GlobalRule_NX1.GetPlaySpeed(option.Algorithm.Value, option.Factor.Value, section.SampleRate);
                }
            }
        }

        /// <summary>
        /// 編碼品質設定檔規則檢查。
        /// </summary>
        /// <param name="section">語音區段。</param>
        /// <param name="isDefaultValue">是否套用建議值。</param>
        internal static void FactorRule(Voice_Section section, bool isDefaultValue = true)
        {
            // The full NX1 factor list is read from the options; supportFactors starts as a copy
            // and is narrowed below.
            VoiceEncodingFactor[] factors = OptionFactory.GetList<VoiceEncodingFactor>(ItemType.FactorNX1);
            List<VoiceEncodingFactor> supportFactors = new List<VoiceEncodingFactor>(factors);
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // Saved before the list is edited, so the final choice can test whether the old factor
            // survived.
            VoiceEncodingFactor currentFactor = option.Factor.Value;
            //非子帶演算法不支援的品質
            if (EncodeFactory.NX1_SUBBAND_ALGORITHM.All(item => item != option.Algorithm.Value))
            {
                // These fixed factor values are dropped from the supported set whenever the
                // algorithm is not one of the sub-band algorithms.
                foreach (VoiceEncodingFactor factor in new VoiceEncodingFactor[] { (VoiceEncodingFactor)21, (VoiceEncodingFactor)20, (VoiceEncodingFactor)19, (VoiceEncodingFactor)18, (VoiceEncodingFactor)26, (VoiceEncodingFactor)25, (VoiceEncodingFactor)24 })
                {
                    if (supportFactors.Contains(factor))
                    {
                        supportFactors.Remove(factor);
                    }
                }
            }
            // Under a sub-band algorithm these four factors show the short texts below; otherwise
            // their standard option text is restored.
            Dictionary<VoiceEncodingFactor, string> subbandFactorText = new Dictionary<VoiceEncodingFactor, string>()
            {
                { (VoiceEncodingFactor)12, "12" },
                { (VoiceEncodingFactor)7, "7 M" },
                { (VoiceEncodingFactor)6, "6" },
                { (VoiceEncodingFactor)1, "1" }
            };
            foreach (VoiceEncodingFactor factor in factors)
            {
                // Supported factors missing from the list are added as enabled entries.
                if (supportFactors.Contains(factor) && !option.Factor.List.ContainsKey(factor))
                {
                    option.Factor.List[factor] = new BaseOption<VoiceEncodingFactor>(factor, true);
                }
                // Unsupported factors are removed, which can remove the currently selected factor.
                if (!supportFactors.Contains(factor) && option.Factor.List.ContainsKey(factor))
                {
                    option.Factor.List.Remove(factor);
                }
                if (subbandFactorText.ContainsKey(factor))
                {
                    if (EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value))
                    {
                        if (supportFactors.Contains(factor) && option.Factor.List.ContainsKey(factor))
                        {
                            option.Factor.List[factor].Text = subbandFactorText[factor];
                        }
                    }
                    else if (supportFactors.Contains(factor) && option.Factor.List.ContainsKey(factor))
                    {
                        option.Factor.List[factor].Text = OptionFactory.GetOptionText(factor);
                    }
                }
            }
            // Under a sub-band algorithm the enabled flags come from the current sub-band
            // bandwidth; otherwise every supported factor is enabled. Each flag is also copied to
            // the matching sub-band bit-rate entry.
            foreach (KeyValuePair<VoiceEncodingFactor, bool> item in EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value) ? Rule.SupportSubbandFactor(option.SubbandBandwidth.Value) : supportFactors.ToDictionary(value => value, value => true))
            {
                if (option.Factor.List.ContainsKey(item.Key))
                {
                    option.Factor.List[item.Key].Enabled = item.Value;
                }
                // Factors without an entry in Rule.NX1SubbandBitRate have no sub-band bit rate
                // to enable or disable.
                if (!Rule.NX1SubbandBitRate.ContainsKey(item.Key))
                {
                    continue;
                }
                // The factor's sub-band rate is mapped to a bit-rate type so the same entry in the
                // bit-rate list can be enabled or disabled.
                BitRateTypes bitRate = OptionFactory.GetBitRate(Rule.NX1SubbandBitRate[item.Key]);
                if (option.SubbandBitRate.List.ContainsKey(bitRate))
                {
                    option.SubbandBitRate.List[bitRate].Enabled = item.Value;
                }
            }
            // The recommendation depends on the algorithm and on the current sub-band bandwidth.
            VoiceEncodingFactor recommendFactor = Rule.GetNX1AlgorithmRecommendFactor(option.Algorithm.Value, option.SubbandBandwidth.Value);
            // Because && binds tighter than ||, the recommendation is used when it is supported,
            // differs from the current factor and defaults are requested, or when the current
            // factor is absent or disabled. Example: defaults off, current listed and enabled,
            // keeps the current factor.
            option.Factor.Value = (supportFactors.Contains(recommendFactor) && currentFactor != recommendFactor) && isDefaultValue || !option.Factor.List.ContainsKey(currentFactor) || !option.Factor.List[currentFactor].Enabled ? recommendFactor : currentFactor;
            // Entries are re-sorted into the order of the option list, since additions above are
            // appended at the end.
            option.Factor.List.Sort(new Comparer<VoiceEncodingFactor>(OptionFactory.GetList<VoiceEncodingFactor>(ItemType.FactorNX1)));
            // The factor choice is locked for these two algorithm values and editable for all
            // others.
            option.Factor.Enabled = option.Algorithm.Value != (VoiceEncodingAlgorithm)4 && option.Algorithm.Value != (VoiceEncodingAlgorithm)6;
        }

        /// <summary>
        /// 位元率規則檢查。
        /// </summary>
        /// <param name="section">語音區段。</param>
        internal static void BitRateRule(Voice_Section section)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // Derived from the algorithm, the factor and the sample rate, so this should run after
            // the factor is settled.
            option.BitRate.Value = Rule.GetNX1BitRateValue(option.Algorithm.Value, option.Factor.Value, section.SampleRate);
        }

        /// <summary>
        /// 頻寬規則檢查。
        /// </summary>
        /// <param name="section">語音區段。</param>
        internal static void BandwidthRule(Voice_Section section)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // The bandwidth is recomputed from the algorithm, the factor and the sample rate,
            // replacing any earlier value.
            option.Bandwidth.Value = Rule.GetNX1AlgorithmRecommendBandwidth(option.Algorithm.Value, option.Factor.Value, section.SampleRate);
        }

        /// <summary>
        /// 子帶頻寬規則檢查。
        /// </summary>
        /// <param name="section">語音區段。</param>
        /// <param name="isDefaultValue">是否套用建議值。</param>
        public static void SubbandBandwidthRule(Voice_Section section, bool isDefaultValue = true)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // Only sub-band algorithms make the option editable, but the enabled flags of its
            // entries are still refreshed below.
            option.SubbandBandwidth.Enabled = EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value);
            VoiceEncodingBandwidth currentBandwidth = option.SubbandBandwidth.Value;
            // A sample rate of zero enables every bandwidth; otherwise the supported set for that
            // rate decides.
            foreach (KeyValuePair<VoiceEncodingBandwidth, bool> item in section.SampleRate == 0 ? OptionFactory.GetList<VoiceEncodingBandwidth>(ItemType.Bandwidth).ToDictionary(value => value, value => true) : Rule.SupportSubbandBandwidth(section.SampleRate))
            {
                if (option.SubbandBandwidth.List.ContainsKey(item.Key))
                {
                    option.SubbandBandwidth.List[item.Key].Enabled = item.Value;
                }
            }
            // A new value is considered when defaults are requested or the current bandwidth is
            // unavailable.
            if (isDefaultValue || !option.SubbandBandwidth.List.ContainsKey(currentBandwidth) || !option.SubbandBandwidth.List[currentBandwidth].Enabled)
            {
                VoiceEncodingBandwidth recommendBandwidth = Rule.GetNX1SubbandRecommendBandwidth(section.SampleRate);
                // The recommendation is adopted only if it is listed, enabled and different from
                // the current value. Otherwise the current value is kept, even if it is disabled.
                if (option.SubbandBandwidth.List.ContainsKey(recommendBandwidth) && option.SubbandBandwidth.List[recommendBandwidth].Enabled && currentBandwidth != recommendBandwidth)
                {
                    option.SubbandBandwidth.Value = recommendBandwidth;
                    return;
                }
            }
            option.SubbandBandwidth.Value = currentBandwidth;
        }

        /// <summary>
        /// 子帶位元率規則檢查。
        /// </summary>
        /// <param name="section">語音區段。</param>
        public static void SubbandBitRate(Voice_Section section)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // The option is editable only under a sub-band algorithm.
            option.SubbandBitRate.Enabled = EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value);
            // A factor with no sub-band rate entry leaves the current bit rate unchanged.
            if (Rule.NX1SubbandBitRate.ContainsKey(option.Factor.Value))
            {
                option.SubbandBitRate.Value = OptionFactory.GetBitRate(Rule.NX1SubbandBitRate[option.Factor.Value]);
            }
        }

        /// <summary>
        /// 依子帶位元率設定編碼品質。
        /// </summary>
        /// <param name="section">語音區段。</param>
        /// <param name="bitRateType">子帶位元率。</param>
        public static void SubbandFactor(Voice_Section section, BitRateTypes bitRateType)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // Reverse lookup: the first factor whose sub-band rate equals this bit rate becomes
            // the factor. No match leaves the factor unchanged.
            int bitRate = OptionFactory.GetBitRateValue(bitRateType);
            foreach (KeyValuePair<VoiceEncodingFactor, int> item in Rule.NX1SubbandBitRate)
            {
                if (item.Value == bitRate)
                {
                    option.Factor.Value = item.Key;
                    return;
                }
            }
        }

        /// <summary>
        /// 循環播放規則檢查。
        /// </summary>
        /// <param name="section">語音區段。</param>
        /// <param name="isDefaultValue">是否套用預設值。</param>
        internal static void LoopRule(Voice_Section section, bool isDefaultValue = true)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // Looping needs more than 320 samples of data and an algorithm other than value 4.
            // Example: exactly 320 disables it.
            section.Loop.Enabled = section.SampleDataLength > 320 && option.Algorithm.Value != (VoiceEncodingAlgorithm)4;
            // A disabled loop is always cleared; an enabled one is cleared only when defaults are
            // requested.
            if (!section.Loop.Enabled || isDefaultValue)
            {
                section.Loop.Value = false;
            }
        }

        /// <summary>
        /// QIO 通道編號規則檢查。
        /// </summary>
        /// <param name="section">語音區段。</param>
        /// <param name="isDefaultValue">是否套用預設值。</param>
        internal static void QioNumberRule(Voice_Section section, bool isDefaultValue = true)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // Available only for QIO files under an algorithm that supports QIO.
            section.QIONumber.Enabled = section.FileType == FileType.Qio && EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value);
            if (!section.QIONumber.Enabled)
            {
                // When unavailable, the value is reset to channel mode 0 and nothing else is
                // applied.
                section.QIONumber.Value = ChModeTypes.ChMode0;
                return;
            }
            // With defaults, the QIO number is copied from the section's TELREVANNumber; otherwise
            // the user's choice stays.
            if (isDefaultValue)
            {
                section.QIONumber.Value = section.TELREVANNumber;
            }
        }

        /// <summary>
        /// 標記規則檢查。
        /// </summary>
        /// <param name="section">語音區段。</param>
        internal static void MarkRule(Voice_Section section)
        {
            var option = section.Options.GetOption<NX1Option>();
            if (option == null)
            {
                return;
            }
            // Marks are offered only for non-QIO files under a QIO-capable algorithm, and only
            // when the section has at least one mark.
            section.Mark.Enabled = section.FileType != FileType.Qio && EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value) && section.MarkCount > 0;
        }
    }
}
