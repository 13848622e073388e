/*
 * Applies a new tone file path Value unless the tone file is virtual. An existing supported file
 * updates the MIDI sections through GlobalRule.ModifyMidiSection and drops the empty placeholder
 * entry from the tone file list. A missing non-empty path other than Browse is rejected with
 * E0002, and an empty path removes every MIDI section. On failure, the empty placeholder is
 * restored, the selection is reset to empty, the list is resorted and the error is rethrown with
 * its message.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 音源ファイル変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_ToneFileChanged : AbstractRule<String>
    {
        public NX1Rule_ToneFileChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            try
            {
                //仮想リソースの場合、処理を行わない。
                if (Project.ToneFile.IsVirtualPath)
                {
                    return;
                }
                if (File.Exists(Value))
                {
                    EncodeFactory.IsSupportToneFile(Value, Project.Info.Chip.Value, false);
                    GlobalRule.ModifyMidiSection(Project, Value);
                    if (Project.ToneFile.List.ContainsKey(string.Empty))
                    {
                        Project.ToneFile.List.Remove(string.Empty);
                    }
                }
                else if (!string.IsNullOrEmpty(Value) && Value != Project.ToneFile.Browse)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(Value)));
                }
                //空白の場合はMIDIを削除する
                else if (string.IsNullOrEmpty(Value))
                {
                    // Removes index 0 until none remain, so each removal goes through
                    // Project.RemoveMidiSection instead of clearing Items directly.
                    while (Project.MidiSection.Items.Count != 0)
                    {
                        Project.RemoveMidiSection(0);
                    }
                }
            }
            catch (Exception exc)
            {
                if (!Project.ToneFile.List.ContainsKey(string.Empty))
                {
                    Project.ToneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
                }
                // Selects the empty entry, which the lines above guarantee is in the list.
                Project.ToneFile.Value = string.Empty;
                Project.ToneFile.Sort();
                throw new Exception(exc.Message);
            }
        }
    }
}
