/*
 * Reloads the project's tone file when it is a real, existing file. The file is checked for the
 * chip first. If its last write time differs from the stored one, it is reloaded, the MIDI
 * sections are rebuilt through GlobalRule.ModifyMidiSection and each MIDI section's ROM size is
 * reset. If the check or reload throws, entries for files that no longer exist are pruned, the
 * current entry is removed and the selection falls back to the empty placeholder. All MIDI
 * sections are cleared and unlinked from sentence steps, and the error is rethrown.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 音源ファイルリロード規制クラスです。
    /// </summary>
    internal class NX1Rule_ToneFileReloadSection : AbstractRule<String>
    {
        public NX1Rule_ToneFileReloadSection(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            //仮想リソースの場合、処理を行わない。
            //ファイルが存在しない場合、処理を行わない。
            if (!Project.ToneFile.IsVirtualPath && File.Exists(Project.ToneFile.Value))
            {
                try
                {
                    // Support is checked before the time comparison, so an unsupported file fails
                    // even when it is unchanged.
                    EncodeFactory.IsSupportToneFile(Project.ToneFile.Value, Project.Info.Chip.Value, false);
                    DateTime lastWriteTime = File.GetLastWriteTime(Project.ToneFile.Value);
                    //同一であれば処理を行わない。
                    //不一致であれば処理を行う。
                    if (Project.ToneFile.LastWriteTime != lastWriteTime)
                    {
                        Project.ToneFile.Reload(lastWriteTime);
                        GlobalRule.ModifyMidiSection(Project, Project.ToneFile.Value);
                        foreach (Midi_Section section in Project.MidiSection.Items)
                        {
                            section.RomSize = 0;
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (!Project.ToneFile.List.ContainsKey(string.Empty))
                    {
                        Project.ToneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
                    }
                    // Selects entries with a non-empty path that is not Browse and whose file is
                    // missing, so the empty placeholder and Browse stay. Paths are gathered into a
                    // separate list first, so the tone file list is not modified while Where
                    // enumerates it.
                    List<String> list = Project.ToneFile.List.Where((path) => { return !string.IsNullOrEmpty(path.Value.Value.FilePath) && path.Value.Value.FilePath != Project.ToneFile.Browse && !File.Exists(path.Value.Value.FilePath); }).Select((path) => { return path.Value.Value.FilePath; }).ToList();
                    foreach (string path in list)
                    {
                        Project.ToneFile.List.Remove(path);
                    }
                    if (Project.ToneFile.List.ContainsKey(Project.ToneFile.Value))
                    {
                        // The current file is dropped even if it still exists, since it is the one
                        // that failed the check or reload.
                        Project.ToneFile.List.Remove(Project.ToneFile.Value);
                    }
                    Project.ToneFile.Value = string.Empty;
                    Project.ToneFile.Sort();

                    // All MIDI sections go at once through Items.Clear, unlike the one-by-one
                    // RemoveMidiSection loop used when the tone file path is emptied.
                    Project.MidiSection.Items.Clear();
                    // Unlinks every step whose section is of type Midi, so no step keeps a
                    // reference to a removed section.
                    foreach (Step step in Project.Sentences.Items.Where((step) => { return step.Section.Value != null && step.Section.Value.SectionType == SectionTypes.Midi; }))
                    {
                        step.Section.Value = null;
                    }
                    throw new Exception(exc.Message);
                }
            }
        }
    }
}
