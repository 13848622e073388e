/*
 * Restores the list of voice-recognition sections from whole-list snapshots, so one undo step can
 * cover any change to that list. Subclasses fill UndoSections through CopySections before changing
 * the project, and fill RedoSections after. Undo and Redo then hand the matching snapshot to
 * UpdateSections. UpdateSections first drops live items that have no path or that match no
 * snapshot entry. It then walks the snapshot in order, reusing a matching live item or creating a
 * new one at each position, and writes back the recorded path and recognition options.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    internal abstract class Abstract_CyberonVoiceRecognitionSectionAction : IUndoable
    {
        protected ViewModel ViewModel;

        /// <summary>
        /// Snapshot of the list before the edit, read by Undo.
        /// </summary>
        protected List<UndoCyberonVoiceRecognitionSection> UndoSections = new List<UndoCyberonVoiceRecognitionSection>();

        /// <summary>
        /// Snapshot of the list after the edit, read by Redo.
        /// </summary>
        protected List<UndoCyberonVoiceRecognitionSection> RedoSections = new List<UndoCyberonVoiceRecognitionSection>();

        protected Abstract_CyberonVoiceRecognitionSectionAction(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Replaces the given list's contents with one UndoCyberonVoiceRecognitionSection per live
        /// item, in list order. An empty project gives an empty snapshot, and restoring an empty
        /// snapshot removes every live item.
        /// </summary>
        protected void CopySections(List<UndoCyberonVoiceRecognitionSection> sections)
        {
            sections.Clear();

            sections.AddRange(ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(section =>
            {
                return new UndoCyberonVoiceRecognitionSection(section);
            }));
        }

        public void Undo()
        {
            UpdateSections(UndoSections);
        }

        public void Redo()
        {
            UpdateSections(RedoSections);
        }

        protected void UpdateSections(List<UndoCyberonVoiceRecognitionSection> sections)
        {
            // Items with no path are always removed and later rebuilt from the snapshot, even if a
            // snapshot entry would match them.
            List<int> removeIndexs = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Where(itme =>
            {
                return string.IsNullOrEmpty(itme.Path.Value);
            })
                .Select(itme =>
            {
                return itme.Index;
            })
                .ToList();

            // Adds each live item that no snapshot entry matches through Compare. The Contains
            // check keeps an index from being listed twice.
            foreach (CyberonVoiceRecognition_Section item in ViewModel.Project.CyberonVoiceRecognitionSection.Items)
            {
                bool hasExist = sections.Any(section =>
                {
                    return section.Compare(item);
                });

                if (!hasExist && !removeIndexs.Contains(item.Index))
                {
                    removeIndexs.Add(item.Index);
                }
            }

            // Removing from the highest index down keeps the lower indexes valid. With indexes 1
            // and 3 in a list of five, removing 3 first leaves item 1 in place.
            removeIndexs.Sort();
            removeIndexs.Reverse();

            foreach (int index in removeIndexs)
            {
                ViewModel.Project.RemoveCyberonVoiceRecognitionSection(index);
            }

            // Each pass settles position index, so the first sections.Count live items end up in
            // snapshot order.
            for (int index = 0; index < sections.Count; index++)
            {
                // A snapshot entry without a file path cannot be matched. A new section is
                // appended, given the recorded virtual flag and moved to this position.
                if (string.IsNullOrEmpty(sections[index].FilePath))
                {
                    ViewModel.Project.AddCyberonVoiceRecognitionSection(null);

                    CyberonVoiceRecognition_Section clearSection = ViewModel.Project.CyberonVoiceRecognitionSection.Items[ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count - 1];
                    clearSection.IsVirtualPath = sections[index].IsVirtualPath;

                    ViewModel.Project.ModifyCyberonVoiceRecognitionSection(index, clearSection);
                    UpdateCyberonVoiceRecognitionSectionVoiceRecognitionOption(index, sections[index]);
                }
                else
                {
                    CyberonVoiceRecognition_Section exitSection = null;
                    // The search starts at index because earlier positions already hold the items
                    // placed on earlier passes.
                    for (int itemIndex = index; itemIndex < ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count; itemIndex++)
                    {
                        CyberonVoiceRecognition_Section section = ViewModel.Project.CyberonVoiceRecognitionSection.Items[itemIndex];
                        if (sections[index].Compare(section))
                        {
                            exitSection = section;
                            break;
                        }
                    }

                    // Example: with live items A, B, X and snapshot A, B, C, X is removed, A and B
                    // are found in place, and C falls through to the branch below.
                    if (exitSection != null)
                    {
                        ViewModel.Project.ModifyCyberonVoiceRecognitionSection(index, exitSection);
                        UpdateCyberonVoiceRecognitionSectionVoiceRecognitionOption(index, sections[index]);
                    }
                    else
                    {
                        // No live item matches, so a new section is appended, moved to this
                        // position and then filled from the snapshot.
                        ViewModel.Project.AddCyberonVoiceRecognitionSection(null);

                        CyberonVoiceRecognition_Section section = ViewModel.Project.CyberonVoiceRecognitionSection.Items[ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count - 1];

                        ViewModel.Project.ModifyCyberonVoiceRecognitionSection(index, section);
                        // A section recorded as virtual gets back only its stored path and
                        // options, without setting it as a real file path.
                        if (sections[index].IsVirtualPath)
                        {
                            UpdateVirtualCyberonVoiceRecognitionSection(index, sections[index]);
                        }
                        else
                        {
                            // The section falls back to a virtual path holding the recorded file
                            // path in two cases: assigning the real path throws, or the
                            // LastWriteTime ticks afterwards differ from the recorded ones.
                            try
                            {
                                section.IsVirtualPath = false;

                                section.Path.Value = sections[index].FilePath;
                                UpdateCyberonVoiceRecognitionSectionVoiceRecognitionOption(index, sections[index]);

                                if (section.LastWriteTime.Ticks != sections[index].LastWriteTime.Ticks)
                                {
                                    UpdateVirtualCyberonVoiceRecognitionSection(index, sections[index]);
                                }
                            }
                            catch
                            {
                                UpdateVirtualCyberonVoiceRecognitionSection(index, sections[index]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the recorded adapt, alignment and padding values onto the live item at index. The
        /// index must already lie inside the live list.
        /// </summary>
        private void UpdateCyberonVoiceRecognitionSectionVoiceRecognitionOption(int index, UndoCyberonVoiceRecognitionSection section)
        {
            ViewModel.Project.CyberonVoiceRecognitionSection.Items[index].VRAdapt.Value = section.Adapt;
            ViewModel.Project.CyberonVoiceRecognitionSection.Items[index].Alignment.Value = section.Alignment;
            ViewModel.Project.CyberonVoiceRecognitionSection.Items[index].Padding.Value = section.Padding;
        }

        /// <summary>
        /// Marks the item at index as virtual and writes the recorded path and options into it.
        /// </summary>
        private void UpdateVirtualCyberonVoiceRecognitionSection(int index, UndoCyberonVoiceRecognitionSection section)
        {
            ViewModel.Project.CyberonVoiceRecognitionSection.Items[index].IsVirtualPath = true;
            ViewModel.Project.CyberonVoiceRecognitionSection.Items[index].Path.Value = section.FilePath;

            UpdateCyberonVoiceRecognitionSectionVoiceRecognitionOption(index, section);
        }
    }
}
