/*
 * Checks each action source whose file exists and is not virtual. When the file's last write time
 * differs from the stored one, the source is reloaded through NX1Rule.ReloadActionSectionData, its
 * file size is refreshed and each action section built from it gets a ROM size of 0. If any step
 * for a source throws, that source's path is blanked and its sections are cleared and unlinked
 * from the sentence steps. The error is then rethrown as a new Exception with the same message,
 * which ends the loop before later sources are checked.
 */
using Quaneno.Action;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 動作データリロード規制クラスです。
    /// </summary>
    internal class NX1Rule_ActionReloadSection : AbstractRule<String>
    {
        public NX1Rule_ActionReloadSection(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            foreach (var source in Project.ActionSection.ActionSources)
            {
                //ファイルが存在しない場合、処理を行わない。
                //仮想リソースの場合、処理を行わない。
                if (source.IsVirtualPath || !File.Exists(source.Path.Value))
                {
                    continue;
                }
                try
                {
                    // The time is compared with !=, so a file set back to an earlier time also
                    // triggers a reload.
                    DateTime lastWriteTime = File.GetLastWriteTime(source.Path.Value);
                    //同一であれば処理を行わない。
                    //不一致であれば処理を行う。
                    if (source.LastWriteTime != lastWriteTime)
                    {
                        NX1Rule.ReloadActionSectionData(Project, lastWriteTime, source, Project.ActionSection?.ChangeActionSectionAction);
                        if (!string.IsNullOrEmpty(source.Path.Value))
                        {
                            // FileInfo.Length gives the byte size of the file that was just
                            // reloaded.
                            source.FileSize = new FileInfo(source.Path.Value).Length;
                        }
                        var sections = Project.ActionSection.Items.Where((section) => section.ActionSource.Equals(source));
                        foreach (Action_Section section in sections)
                        {
                            // Reset to 0 because the source these sections read from has changed.
                            section.RomSize = 0;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A blank path makes File.Exists return false, so later runs skip this source
                    // until a new path is set.
                    source.Path.Value = string.Empty;
                    var sections = Project.ActionSection.Items.Where((section) => section.ActionSource.Equals(source));
                    foreach (Action_Section section in sections)
                    {
                        section.Path = string.Empty;
                        section.RomSize = 0;
                        // -1 is stored as the channel index of every section whose source failed.
                        section.ActionChannelIndex = -1;
                        foreach (Step sentence in Project.Sentences.Items)
                        {
                            if (sentence.Section.Value != null && sentence.Section.Value.Equals(section))
                            {
                                // Steps still pointing at a cleared section are detached from it.
                                sentence.Section.Value = null;
                            }
                        }
                    }
                    throw new Exception(exc.Message);
                }
            }
        }
    }
}
