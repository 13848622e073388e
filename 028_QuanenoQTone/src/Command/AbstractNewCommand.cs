/*
 * Replaces the ViewModel's current project with a fresh one. Execute waits on each NY2 voice and
 * MIDI section. When a project is open, it offers to save pending changes through SaveCommand and
 * keeps the current project if the save leaves changes pending. It then drops the old temporary
 * snapshot, calls the overridable Initialize to seed the empty project, marks the project open
 * with no file path and stores a serialized copy as the new snapshot. Subclasses choose the
 * starting sections by overriding Initialize, and BackgroundRun later visits the sentence tabs on
 * the UI thread to build their layouts.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using MessageBox = System.Windows.MessageBox;
using Thread = System.Threading.Thread;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// 新規ファイルを作成するためのコマンドを作成します。
    /// </summary>
    abstract class AbstractNewCommand : ICommands
    {
        /// <summary>
        /// 表示物を操作するViewModelを取得します。
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// Newコマンドであるか
        /// </summary>
        protected readonly bool NewProject = true;

        /// <summary>
        /// ViewModelを初期化します。
        /// </summary>
        protected AbstractNewCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// 内容を指定して、ViewModelを初期化します。
        /// </summary>
        protected AbstractNewCommand(ViewModel viewModel, bool newProject)
        {
            ViewModel = viewModel;
            // When false, Execute skips IncProjectCount, so the project counter is not advanced;
            // OpenProjectCommand asks CommandFactory for a new command with false before loading a
            // file.
            NewProject = newProject;
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        public override void Execute(object parameter)
        {
            foreach (var voiceSection in ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>())
            {
                // Every NY2 section is waited on before the project is reset below.
                voiceSection.Wait();
            }
            foreach (var midiSection in ViewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>())
            {
                midiSection.Wait();
            }

            // A non-null parameter that is not a Window throws InvalidCastException here.
            var window = (Window)parameter;
            if (ViewModel.ProjectStatus == null || ViewModel.QToneProject == null)
            {
                return;
            }

            if (ViewModel.ProjectStatus.HaveProject)
            {
                GuiFactory.CancelUiEdit(window);

                //新規作成時に前の編集中の内容をセーブしてないなら、作業工程をスキップさせる。
                if (QToneProjectFactory.IsSave(ViewModel))
                {
                    // An empty ProjectPath means the project was never saved to a file, so the
                    // prompt names it by DefaultProjectName instead.
                    if (MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0004, MessageBoxButton.YesNo,
                        ViewModel.ProjectStatus.ProjectPath == string.Empty
                        ? ViewModel.ProjectStatus.DefaultProjectName
                        : ViewModel.ProjectStatus.ProjectPath)
                        == MessageBoxResult.Yes)
                    {
                        new SaveCommand(ViewModel).Execute(new object[] { window, ViewModel.QToneProject });
                        // A save that leaves changes pending keeps the current project.
                        if (QToneProjectFactory.IsSave(ViewModel))
                            return;
                    }
                }

                // The old snapshot is discarded only once the user has declined to save or the
                // save has cleared the pending changes.
                ViewModel.ProjectStatus.DeleTempProject();
            }

            Mouse.OverrideCursor = Cursors.Wait;
            foreach (var dataGrid in DependencyFactory.GetChildOfTypes<DataGrid>(window))
            {
                // Clearing each grid's current cell keeps no grid pointing at a row of the project
                // that is about to be reset.
                dataGrid.CurrentCell = new DataGridCellInfo();
            }

            //プロジェクトの初期化を行います。
            Initialize();
            if (NewProject)
            {
                ViewModel.ProjectStatus.IncProjectCount();
            }
            ViewModel.ProjectStatus.HaveProject = true;
            ViewModel.ProjectStatus.ProjectPath = string.Empty;
            var stream = new MemoryStream();
            // The fresh project is serialized into memory and kept as TempProjectPath only if the
            // write produced any bytes.
            QToneProjectManager.Write(stream, ViewModel.QToneProject, false);
            if (stream.Length > 0)
            {
                ViewModel.ProjectStatus.TempProjectPath = stream;
            }

            GuiFactory.ChangeTabItem(window, MenuItemType.Information);
            BackgroundRun(window);
            Mouse.OverrideCursor = null;
        }

        #region 内部メソッド

        /// <summary>
        /// QToneProjectファイルが参照する情報を初期化します。
        /// </summary>
        protected virtual void Initialize()
        {
            //(Sentence 1 | 2)ページ情報を最初のプロジェクト読み込み時の状態にする。
            ViewModel.QToneProject.Initialize();
            //空のプロジェクトは、適応している音源オプションとして作成する。
            GuiFactory.ReloadLastBody(ViewModel.QToneProject);
            //初期の演奏テンポはデフォルト値で統一します。
            ViewModel.QToneProject.AddMidiSection(PlayTempo.F117);
            // The base version seeds one MIDI section at tempo F117 and a Main step from 0, with
            // no voice or mute section.
            ViewModel.QToneProject.AddStep(StepTableType.Main, 0, null);
        }

        /// <summary>
        /// タブレイアウトをクリーンナップします。（バックグラウンドでの実行）
        /// </summary>
        /// <param name="window"></param>
        protected virtual void BackgroundRun(Window window)
        {
            // The new thread only posts the delegate to the window's dispatcher at Send priority
            // and ends; the tab switching runs on the UI thread after Execute has already reset
            // the cursor to null.
            new Thread(() => window.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                var cursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
                //大量ラベルが入っているコンボボックスなどを描画しているため、ロードに時間が掛かります。
                //レイアウトの初期化をここで行う。
                GuiFactory.ChangeTabItem(window, MenuItemType.Sentences);
                GuiFactory.ChangeTabItem(window, MenuItemType.Sentences_2nd);
                GuiFactory.ChangeTabItem(window, MenuItemType.Information);
                // Restores whatever override cursor was active when the delegate started.
                Mouse.OverrideCursor = cursor;
            }), DispatcherPriority.Send)).Start();
        }

        #endregion
    }
}
