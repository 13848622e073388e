/*
 * Records voice-section state as snapshot lists of T and rebuilds the project's voice sections
 * from a snapshot on undo or redo. BackupUndoSections and BackupRedoSections fill the two lists
 * from the current project through the derived CopySections, and they also call the base step
 * copies. Undo and Redo rebuild the sections first and then call the base step. The rebuild
 * removes items that match no snapshot, then puts one item at each snapshot position. It reuses a
 * surviving item where one matches, and otherwise appends a new one through Command.
 */
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    #region UndoableAction

    internal abstract class Abstract_Normal_VoiceSection_Action<T> : Abstract_StepAction, INormal_Section_Action, IUndoable
    {
        #region Protected Fields

        /// <summary>
        /// Used only to append a fresh voice section item when a snapshot has no matching item left
        /// in the project.
        /// </summary>
        protected IVoiceSection_AddCommand Command { get; }

        protected List<T> UndoSections = new List<T>();

        protected List<T> RedoSections = new List<T>();

        #endregion Protected Fields

        #region Protected Constructors

        protected Abstract_Normal_VoiceSection_Action(ViewModel viewModel, IVoiceSection_AddCommand command)
            : base(viewModel, false)
        {
            Command = command;
        }

        #endregion Protected Constructors

        #region Internal Methods

        /// <summary>
        /// Replaces the contents of both lists while keeping the same list instances.
        /// </summary>
        internal void UpdateSections(IEnumerable<T> undoSections, IEnumerable<T> redoSections)
        {
            UndoSections.Clear();
            foreach (var section in undoSections)
            {
                UndoSections.Add(section);
            }

            RedoSections.Clear();
            foreach (var section in redoSections)
            {
                RedoSections.Add(section);
            }
        }

        internal void BackupUndoSections()
        {
            CopySections(UndoSections);
            CopyUndoSteps();
        }

        internal void BackupRedoSections()
        {
            CopySections(RedoSections);
            CopyRedoSteps();
        }

        public override void Undo()
        {
            UpdateSections(UndoSections);

            base.Undo();
        }

        public override void Redo()
        {
            UpdateSections(RedoSections);

            base.Redo();
        }

        #endregion Internal Methods

        #region Operation

        /// <summary>
        /// Matching is by path, virtual-path flag and last-write ticks together, so an item with
        /// the same path but a different timestamp counts as a different item and is removed.
        /// </summary>
        protected void UpdateSections(List<T> sections)
        {
            // まず指定したパスのファイルが存在しないか、開けない場合、削除するトラックのIndexを取得。
            var removeTrackList = ViewModel.Project.VoiceSection.Items.Where(itme => string.IsNullOrEmpty(itme.Path)).Select(itme => itme.Index).ToList();

            // Items that match any snapshot survive; every other index joins the removal list, and
            // the Contains check prevents a duplicate entry for items already listed for an empty
            // path.
            foreach (var itme in ViewModel.Project.VoiceSection.Items)
            {
                if (sections.Any(section => itme.Path == GetFilePath(section) && itme.IsVirtualPath == IsVirtualPath(section) && itme.LastWriteTime.Ticks == LastWriteTime(section)))
                {
                    continue;
                }

                if (!removeTrackList.Contains(itme.Index))
                {
                    removeTrackList.Add(itme.Index);
                }
            }

            // Indexが大切なので、整列する。
            removeTrackList.Sort();

            // カウントが増える方向に整列されているので、必ず逆順にする。
            removeTrackList.Reverse();
            // Removal runs from the highest index down, so earlier removals never shift later
            // targets; with indexes [1, 3], removing 3 first leaves 1 still valid.
            foreach (var index in removeTrackList)
            {
                ViewModel.Project.RemoveVoiceSection(index);
            }

            // 整列できたので、パスを持たないトラックからトラックを挿入していく。
            for (var i = 0; i < sections.Count; i++)
            {
                // An empty snapshot path needs no file match, so a new item is appended, taken
                // from the end of the list and handed to ModifyVoiceSection for position i.
                if (string.IsNullOrEmpty(GetFilePath(sections[i])))
                {
                    // パスがなかったらトラックのみ追加して終わり。
                    Command.AddVoiceSection();
                    var section = ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1];
                    section.IsVirtualPath = IsVirtualPath(sections[i]);

                    ViewModel.Project.ModifyVoiceSection(i, section);
                    UpdateVoiceSectionOption(i, sections[i]);
                }
                else
                {
                    // The search starts at i, which skips positions already handed to earlier
                    // snapshots.
                    Voice_Section valid = null;

                    // ファイルの存在チェック
                    for (var j = i; j < ViewModel.Project.VoiceSection.Items.Count; j++)
                    {
                        var check = ViewModel.Project.VoiceSection.Items[j];

                        // 指定されたパスに同じトラックがあるか、検索し、更新日付の同一性を確認する。
                        if (check.Path != GetFilePath(sections[i]) || check.IsVirtualPath != IsVirtualPath(sections[i]))
                        {
                            continue;
                        }

                        if (check.LastWriteTime.Ticks != LastWriteTime(sections[i]))
                        {
                            continue;
                        }

                        valid = check;
                        break;
                    }

                    // パスのファイルが読み込めたらトラックを取得して入れ込む。
                    if (valid != null)
                    {
                        ViewModel.Project.ModifyVoiceSection(i, valid);
                        UpdateVoiceSectionOption(i, sections[i]);

                        continue;
                    }

                    // 読み込めなかったらトラックのみ追加。
                    Command.AddVoiceSection();
                    var section = ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1];
                    ViewModel.Project.ModifyVoiceSection(i, section);

                    if (IsVirtualPath(sections[i]))
                    {
                        UpdateVirtualVoiceSection(i, sections[i]);
                    }
                    else
                    {
                        try
                        {
                            section.IsVirtualPath = false;
                            section.Path = GetFilePath(sections[i]);

                            UpdateVoiceSectionOption(i, sections[i]);

                            // リセットできるかテスト
                            if (section.LastWriteTime.Ticks != LastWriteTime(sections[i]))
                            {
                                UpdateVirtualVoiceSection(i, sections[i]);
                            }
                        }
                        catch
                        {
                            UpdateVirtualVoiceSection(i, sections[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag and the path on the item at the index, not on a local reference, and then
        /// reapplies the snapshot's options.
        /// </summary>
        private void UpdateVirtualVoiceSection(int index, T section)
        {
            ViewModel.Project.VoiceSection.Items[index].IsVirtualPath = true;
            ViewModel.Project.VoiceSection.Items[index].Path = GetFilePath(section);
            UpdateVoiceSectionOption(index, section);
        }

        #region Copy

        protected abstract void CopySections(List<T> sections);

        protected abstract void UpdateVoiceSectionOption(int index, T section);

        protected abstract string GetFilePath(T section);

        protected abstract bool IsVirtualPath(T section);

        protected abstract long LastWriteTime(T section);

        /// <summary>
        /// Lets a caller test whether the undo and redo snapshots hold the same state.
        /// </summary>
        internal abstract bool CompareSections();

        #endregion Copy

        #region Override Action

        /// <summary>
        /// Intentionally empty; project state changes only through Undo and Redo replaying the
        /// snapshots.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Explicit interface members forward to the internal methods, so code holding only
        /// INormal_Section_Action can back up and compare without knowing T.
        /// </summary>
        void INormal_Section_Action.BackupUndoSections()
        {
            BackupUndoSections();
        }

        void INormal_Section_Action.BackupRedoSections()
        {
            BackupRedoSections();
        }

        bool INormal_Section_Action.CompareSections()
        {
            return CompareSections();
        }

        #endregion Override Action

        #endregion Operation
    }

    #endregion UndoableAction
}
