/*
 * Restores a project's user-defined section list to a saved list of section snapshots, for undo
 * and redo. Subclasses fill UndoSections and RedoSections, and Undo or Redo passes one of them to
 * UpdateSections. UpdateSections first removes every live section that has an empty path or
 * matches no snapshot. It then walks the snapshots in order and puts a matching live section, or a
 * new one, at each snapshot's position. A section whose file can't be restored as it was comes
 * back as a virtual path.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder
{
    internal abstract class Abstract_UserDefinedSectionAction : IUndoable
    {
        protected ViewModel ViewModel;

        /// <summary>
        /// These hold snapshots of the whole section list before and after the action, and Undo and
        /// Redo rebuild the list to match one of them.
        /// </summary>
        protected List<UndoUserDefinedSection> UndoSections = new List<UndoUserDefinedSection>();
        protected List<UndoUserDefinedSection> RedoSections = new List<UndoUserDefinedSection>();

        protected Abstract_UserDefinedSectionAction(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public void Undo()
        {
            UpdateSections(UndoSections);
        }

        public void Redo()
        {
            UpdateSections(RedoSections);
        }

        protected void UpdateSections(List<UndoUserDefinedSection> sections)
        {
            // Every section with an empty path is removed below, even one that matches a snapshot,
            // so the empty-path snapshots further down always get fresh sections.
            List<int> removeIndex = ViewModel.Project.UserDefinedSection.Items.Where(itme => string.IsNullOrEmpty(itme.Path.Value)).Select(itme => itme.Index).ToList();


            foreach (Core.Abstract_UserDefined_Section<UserDefined_Section> item in ViewModel.Project.UserDefinedSection.Items)
            {
                if (sections.Any(section => section.Compare(item)))
                    continue;
                    
                // The Contains check keeps an index from being listed, and so removed, twice.
                if(!removeIndex.Contains(item.Index))
                    removeIndex.Add(item.Index);
            }

            // Sorting and reversing removes the highest index first, e.g. [3, 1] for collected [1,
            // 3], so any position still to be removed lies below the one just removed.
            removeIndex.Sort();

            removeIndex.Reverse();

            foreach (int index in removeIndex)
                ViewModel.Project.RemoveUserDefinedSection(index);


            for (var index = 0; index < sections.Count; ++index)
            {
                if (string.IsNullOrEmpty(sections[index].FilePath))
                {
                    ViewModel.Project.AddUserDefinedSection(null);
                    // The new section is read back from the end of the list and handed to
                    // ModifyUserDefinedSection with the target index; the option update below
                    // writes Items[index], so it relies on that call having placed the item there.
                    var item = ViewModel.Project.UserDefinedSection.Items[ViewModel.Project.UserDefinedSection.Items.Count - 1];
                    item.IsVirtualPath = sections[index].IsVirtualPath;
                    ViewModel.Project.ModifyUserDefinedSection(index, item);

                    UpdateUserDefinedSectionOption(index, sections[index]);

                    continue;
                }

                Core.Abstract_UserDefined_Section<UserDefined_Section> searchUersDefinedSection = null;

                // The search starts at index because positions before it already hold sections
                // placed for earlier snapshots. For snapshots [A, B] and live list [B, A], index 0
                // finds A at position 1, and index 1 then searches only from position 1 on for B.
                for (int i = index; i < ViewModel.Project.UserDefinedSection.Items.Count; i++)
                {
                    Core.Abstract_UserDefined_Section<UserDefined_Section> it = ViewModel.Project.UserDefinedSection.Items[i];

                    if (sections[index].Compare(it) == false)
                        continue;

                    searchUersDefinedSection = it;
                    break;
                }

                if (searchUersDefinedSection != null)
                {
                    ViewModel.Project.ModifyUserDefinedSection(index, searchUersDefinedSection);

                    UpdateUserDefinedSectionOption(index, sections[index]);

                    continue;
                }

                ViewModel.Project.AddUserDefinedSection(null);
                var newItem = ViewModel.Project.UserDefinedSection.Items[ViewModel.Project.UserDefinedSection.Items.Count - 1];
                ViewModel.Project.ModifyUserDefinedSection(index, newItem);

                if (sections[index].IsVirtualPath)
                {
                    UpdateVirtualUserDefinedSection(index, sections[index]);
                    continue;
                }

                try
                {
                    newItem.IsVirtualPath = false;
                    newItem.Path.Value = sections[index].FilePath;

                    UpdateUserDefinedSectionOption(index, sections[index]);

                    // A file whose LastWriteTime, compared by ticks, no longer equals the
                    // snapshot's is treated as changed, and the section falls back to a virtual
                    // path holding the saved path. An exception while setting the path or options
                    // leads to the same fallback.
                    if (newItem.LastWriteTime.Ticks != sections[index].LastWriteTime.Ticks)
                        UpdateVirtualUserDefinedSection(index, sections[index]);
                }
                catch
                {
                    UpdateVirtualUserDefinedSection(index, sections[index]);
                }
            }
        }

        /// <summary>
        /// Copies only alignment and padding from the snapshot onto the section at index.
        /// </summary>
        private void UpdateUserDefinedSectionOption(int index, UndoUserDefinedSection section)
        {
            ViewModel.Project.UserDefinedSection.Items[index].Alignment.Value = section.Alignment;
            ViewModel.Project.UserDefinedSection.Items[index].Padding.Value = section.Padding;
        }

        private void UpdateVirtualUserDefinedSection(int index, UndoUserDefinedSection section)
        {
            ViewModel.Project.UserDefinedSection.Items[index].IsVirtualPath = true;
            ViewModel.Project.UserDefinedSection.Items[index].Path.Value = section.FilePath;
            UpdateUserDefinedSectionOption(index, section);
        }

    }

    internal class Normal_UserDefinedSection_Action : Abstract_UserDefinedSectionAction
    {
        internal Normal_UserDefinedSection_Action(ViewModel viewModel, IEnumerable<UndoUserDefinedSection> undoSections, IEnumerable<UndoUserDefinedSection> redoSections) : base(viewModel)
        {
            UndoSections.Clear();
            foreach (UndoUserDefinedSection undoSection in undoSections)
                UndoSections.Add(undoSection);

            RedoSections.Clear();
            foreach (UndoUserDefinedSection redoSection in redoSections)
                RedoSections.Add(redoSection);
        }
    }
}
