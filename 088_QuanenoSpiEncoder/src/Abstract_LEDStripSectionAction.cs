/*
 * Keeps undo and redo snapshots of the LED strip sections as UndoLEDStripSection objects and
 * rebuilds the live section list from one of them. UpdateSections first removes live sections that
 * have an empty path or match no snapshot entry. It then walks the snapshot in order and fills
 * each index either by moving a matching live section there or by adding a new one and setting its
 * path and options. Unlike the other section actions here, it implements IUndoable directly and
 * has no step handling.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    abstract class Abstract_LEDStripSectionAction : IUndoable
    {
        protected ViewModel ViewModel;
        protected List<UndoLEDStripSection> UndoSections = new List<UndoLEDStripSection>();
        protected List<UndoLEDStripSection> RedoSections = new List<UndoLEDStripSection>();

        protected Abstract_LEDStripSectionAction(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        protected void CopySections(List<UndoLEDStripSection> sections)
        {
            sections.Clear();

            sections.AddRange(ViewModel.Project.LEDStripSection.Items.Select(section => new UndoLEDStripSection(section)));
        }

        public void Undo()
        {
            UpdateSections(UndoSections);
        }

        public void Redo()
        {
            UpdateSections(RedoSections);
        }

        protected void UpdateSections(List<UndoLEDStripSection> sections)
        {
            // Sections whose path is null or empty are always removed, even if a snapshot entry
            // matches them.
            var removeIndexs = ViewModel.Project.LEDStripSection.Items.Where(itme => string.IsNullOrEmpty(itme.Path.Value)).Select(itme => itme.Index).ToList();

            foreach (var item in ViewModel.Project.LEDStripSection.Items)
            {
                // A live section is kept only if some snapshot entry's Compare accepts it; the
                // Contains check stops an index from being added twice.
                if (!sections.Any(section => section.Compare(item)) && !removeIndexs.Contains(item.Index))
                    removeIndexs.Add(item.Index);
            }

            // Removing from the highest index down keeps the remaining indexes valid; removing 1
            // before 3 would first shift the item at 3 to 2.
            removeIndexs.Sort();
            removeIndexs.Reverse();

            foreach (var removeIndex in removeIndexs)
                ViewModel.Project.RemoveLEDStripSection(removeIndex);

            for (int index = 0; index < sections.Count; index++)
            {
                // A snapshot entry with no file path becomes a fresh section that keeps only the
                // virtual flag and options.
                if (string.IsNullOrEmpty(sections[index].FilePath))
                {
                    ViewModel.Project.AddLEDStripSection();

                    // AddLEDStripSection appends, so the new section is the last item, and
                    // ModifyLEDStripSection then places it at the snapshot's index.
                    var lastItem = ViewModel.Project.LEDStripSection.Items[ViewModel.Project.LEDStripSection.Items.Count - 1];

                    lastItem.IsVirtualPath = sections[index].IsVirtualPath;

                    ViewModel.Project.ModifyLEDStripSection(index, lastItem);

                    UpdateLEDStripSectionOption(index, sections[index]);
                }
                else
                {
                    LEDStrip_Section matchSection = null;

                    // The search starts at index because every earlier position has already been
                    // filled from earlier snapshot entries.
                    for (int i = index; i < ViewModel.Project.LEDStripSection.Items.Count; i++)
                    {
                        var lSection = ViewModel.Project.LEDStripSection.Items[i];

                        if (sections[index].Compare(lSection))
                        {
                            matchSection = lSection;
                            break;
                        }
                    }

                    if (matchSection != null)
                    {
                        ViewModel.Project.ModifyLEDStripSection(index, matchSection);

                        UpdateLEDStripSectionOption(index, sections[index]);
                    }
                    else
                    {
                        ViewModel.Project.AddLEDStripSection();

                        var lastItem = ViewModel.Project.LEDStripSection.Items[ViewModel.Project.LEDStripSection.Items.Count - 1];

                        ViewModel.Project.ModifyLEDStripSection(index, lastItem);

                        // Virtual entries skip the file and keep the stored path as a virtual
                        // path.
                        if (sections[index].IsVirtualPath)
                            UpdateVirtualLEDStripSection(index, sections[index]);
                        else
                        {
                            // If setting the path or options throws, the catch restores the entry
                            // as a virtual path instead.
                            try
                            {
                                lastItem.IsVirtualPath = false;
                                lastItem.Path.Value = sections[index].FilePath;

                                UpdateLEDStripSectionOption(index, sections[index]);

                                // If the section's write time after loading differs from the
                                // snapshot's, the entry is restored as a virtual path.
                                if (lastItem.LastWriteTime.Ticks != sections[index].LastWriteTime.Ticks)
                                    UpdateVirtualLEDStripSection(index, sections[index]);
                            }
                            catch
                            {
                                UpdateVirtualLEDStripSection(index, sections[index]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the snapshot's format, file color order, alignment and padding onto the section
        /// now at index, so it must run after that section has been placed there.
        /// </summary>
        private void UpdateLEDStripSectionOption(int index, UndoLEDStripSection section)
        {
            ViewModel.Project.LEDStripSection.Items[index].Format.Value = section.Format;
            ViewModel.Project.LEDStripSection.Items[index].FileColorOrder.Value = section.FileColorOrder;

            ViewModel.Project.LEDStripSection.Items[index].Alignment.Value = section.Alignment;
            ViewModel.Project.LEDStripSection.Items[index].Padding.Value = section.Padding;
        }

        private void UpdateVirtualLEDStripSection(int index, UndoLEDStripSection section)
        {
            ViewModel.Project.LEDStripSection.Items[index].IsVirtualPath = true;
            ViewModel.Project.LEDStripSection.Items[index].Path.Value = section.FilePath;

            UpdateLEDStripSectionOption(index, section);
        }
    }
}
