/*
 * Refreshes voice sections whose files changed on disk. Sections with virtual paths or missing
 * files are skipped. A changed file has its data rebuilt, its stored timestamp reloaded and its
 * voice ROM recounted. The total ROM size is then recomputed every time, even when no file
 * changed.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using System.IO;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class IxbeZoRule_ReloadSection : AbstractRule<string>
    {
        public IxbeZoRule_ReloadSection(QSpeechProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            var notVirtualSections = Project.VoiceSection.Items.Where(x => !x.IsVirtualPath);

            foreach (var section in notVirtualSections)
            {
                var currentPath = section.Path.Value;
                if (File.Exists(currentPath))
                {
                    var fileInfo = File.GetLastWriteTime(currentPath);
                    // ModifySectionData runs before Reload stores the new timestamp; later passes
                    // then skip the file until its write time changes again.
                    if (section.LastWriteTime != fileInfo)
                    {
                        IxbeZoRule.ModifySectionData(Project, section);
                        section.Reload(fileInfo);
                        Project.CalculateVoiceRomSize(section);
                    }
                }
            }

            Project.CaculateTotalRomSize();
        }
    }
}
