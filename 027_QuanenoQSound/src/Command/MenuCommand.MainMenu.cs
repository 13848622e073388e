/*
 * Menu commands for the main window of an audio editor cover saving, closing and reloading the
 * open file, moving and zooming the waveform view, playback, panel visibility, undo and redo,
 * clipboard edits on the current file's samples, and the help menu. Each class supplies its menu
 * text, shortcut, image and Enable state, and does its work in Run through the shared CurrentFile,
 * the FormSingleton windows and static services. Paste, cut and remove turn a signed selection
 * into a start offset and a positive length, push an undo record holding still-empty cue lists,
 * and then make the edit, which fills those lists. Save falls back to Save As for paths that are
 * not .nyw, and Save To Files saves first and then splits the file that was written.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Gui.Forms;
using Quaneno.QSound.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Quaneno.Audio.Wave.WaveCue;
using System.Windows.Media.Media3D;

namespace Quaneno.QSound.Command
{
    //Start handle file
    internal class MenuCommandSave : FileHandleCommand
    {
        public override string Text => "&Save";
        public override Keys ShortKeys => Keys.S | Keys.Control;
        public override Image Image => Properties.Resources.filesave;

        /// <summary>
        /// A null main form counts as no open file, so the command stays disabled until a file is
        /// open and no download is running.
        /// </summary>
        public override bool Enable => (FormSingleton.MainForm?.OpenForm ?? false)
            && !DownloadService.OnDownloading;
        public bool Save()
        {
            // Any extension other than .nyw, compared without case and including no extension at
            // all, goes through Save As so the user picks a new path. For example, "take.wav"
            // opens the dialog, while "take.NYW" is saved in place.
            var exten = System.IO.Path.GetExtension(CurrentFile.FilePath); 
                         if (exten != null && exten.ToLower() != ".nyw")
            {
                // The result of Save As is passed through, so a cancelled dialog makes Save return
                // false and callers such as Save To Files skip their follow-up work.
                return new MenuCommandSaveAs().SaveAs();
            }
                ProjectService.Save(CurrentFile.FilePath);
            FormSingleton.MainForm.Text = ApplicationInfo.Text;
            return true;
        }

        public override void Run()
        {
            Save();
        }
    }
    internal class MenuCommandSaveAs : FileHandleCommand
    {
        public override string Text => "Save &As...";
        public override Keys ShortKeys => Keys.S | Keys.Shift | Keys.Control;
        public override Image Image => Properties.Resources.SaveAs;
        public override bool Enable => (FormSingleton.MainForm?.OpenForm ?? false)
            && !DownloadService.OnDownloading;
        /// <summary>
        /// Returns true only when the user confirms the dialog and the file is written. On cancel
        /// it returns false and leaves CurrentFile.FilePath unchanged.
        /// </summary>
        public bool SaveAs()
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.OverwritePrompt = true;
                dialog.AddExtension = true;
                dialog.Filter = CloseFileFilter;
                // The suggested name is the current file name without its extension; AddExtension
                // lets the dialog append the extension from the chosen filter when the user types
                // none.
                dialog.FileName = Path.GetFileNameWithoutExtension(CurrentFile.FilePath);
                if (dialog.ShowDialog(FormSingleton.MainForm) == DialogResult.OK)
                {
                    var outputFile = dialog.FileName;
                    string dir = Path.GetDirectoryName(outputFile);
                    // The chosen folder is created if it does not exist yet, so the write below
                    // has a place to go.
                    if (!Directory.Exists(dir))
                    {
                         Directory.CreateDirectory(dir);
                    }
                    // The path is updated before writing, so Save or Save1 and every later read of
                    // CurrentFile.FilePath use the new full path.
                    CurrentFile.FilePath =Path.GetFullPath(dialog.FileName) ;
                    // Save1 is used only when the engineer flag, the main form's Locked state and
                    // a .wav target all hold together; every other combination uses the regular
                    // Save.
                    if (ApplicationInfo.Engineer && FormSingleton.MainForm.Locked && Path.GetExtension(CurrentFile.FilePath).ToLower() == ".wav")
                    {
                        ProjectService.Save1(CurrentFile.FilePath);
                    }
                    else
                    {
                        ProjectService.Save(CurrentFile.FilePath);
                    }
                    // The recent-file list receives the name as the dialog returned it, while
                    // CurrentFile.FilePath holds the normalized full path.
                    SetRecentFile(outputFile);                    
                    FormSingleton.MainForm.Text = ApplicationInfo.Text;
                    return true;
                }
                return false;
            }
        }

        public override void Run()
        {
            SaveAs();
        }
    }
    internal class MenuCommandSaveAsMultiFile : MenuCommand
    {
        public override string Text => "Save &To Files";
        /// <summary>
        /// The command needs more than one section; with a null CurrentFile the lifted comparison
        /// is false, so the command is disabled.
        /// </summary>
        public override bool Enable => (FormSingleton.MainForm?.OpenForm ?? false)
             && !DownloadService.OnDownloading&& CurrentFile?.Sections.Count > 1;
        public override void Run()
        {
            //save nyw file 
            try
            {
                // The wait cursor stays on for the save, split and report, and the finally block
                // restores it even when something throws.
                Cursor.Current = Cursors.WaitCursor;
                // Save may open the Save As dialog; if it returns false, no split is done, yet
                // message M0024 below is still shown.
                if (new MenuCommandSave().Save())
                {
                    // This is the same engineer, Locked and .wav condition that makes Save As call
                    // Save1; in that case M0040 is shown and nothing is split.
                    if (ApplicationInfo.Engineer && FormSingleton.MainForm.Locked && Path.GetExtension(CurrentFile.FilePath).ToLower() == ".wav")
                    {
                        MessageService.Show("M0040");
                    }
                    else
                    {
                        // The file is read back from disk and forced to the Nyw type whatever its
                        // extension, so the split works on what was just saved. The "as" cast
                        // yields null if the source is not a NywFile.
                        var nywfile = AudioManager.Read(CurrentFile.FilePath, new AudioReadConfigure() { FileType = FileType.Nyw }).AudioSource as NywFile;
                        var sections = nywfile.Split();
                        //create folder
                        string dir = Path.Combine(Path.GetDirectoryName(CurrentFile.FilePath), Path.GetFileNameWithoutExtension(CurrentFile.FilePath) + "_Subwave");
                        // An existing folder is deleted with everything in it before being created
                        // again, so outputs from an earlier run do not remain.
                        if (Directory.Exists(dir))
                        {
                            Directory.Delete(dir, true);
                        }
                        Directory.CreateDirectory(dir);
                        foreach (var section in sections)
                        {
                            // Only Voice sections produce files; sections of any other type are
                            // left out here but are still passed to the report.
                            if (section.Type == SectionType.Voice)
                            {
                                // Each section becomes a new PCM NywFile. It takes the current
                                // file's sample rate, bit depth, channels, byte rate and block
                                // align, its own sample count and data, an empty info block and no
                                // cue points.
                                var sectionFile = new NywFile(new AudioSourceFormat(System.Speech.AudioFormat.EncodingFormat.Pcm, CurrentFile.Format.SampleRate, CurrentFile.Format.BitsPerSample, CurrentFile.Format.Channels, CurrentFile.Format.AverageBytesPerSecond, CurrentFile.Format.BlockAlign, section.SampleCount), section.WavFile.SampleDatas, new NywFileInfo(), new WaveCuePoint[0]);
                                // The section's own FilePath is reused with its extension changed
                                // to .nyw.
                                AudioManager.Write(sectionFile, Path.ChangeExtension(section.FilePath, ".nyw"));
                                // Each section file is disposed right after its write, before the
                                // next one is built.
                                sectionFile.Dispose();
                            }
                        }
                        // The HTML report is named after the file, goes into the Subwave folder,
                        // and is given the original extension of the current file.
                        Factory.ReportFactory.WriteReport(sections, nywfile, Path.Combine(dir, Path.GetFileNameWithoutExtension(CurrentFile.FilePath) + ".htm"), Path.GetExtension(CurrentFile.FilePath));
                    }
                }
               
                MessageService.Show("M0024");
            }
            catch (Exception e)
            {
                // Any failure in saving, reading, folder handling or writing is shown as an error
                // dialog instead of propagating out of the menu handler.
                MessageService.ShowDialog(e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor.Current = Cursors.Default; }
        }
    }
    internal class MenuCommandRecentFile : FileHandleCommand
    {
        public override string Text => "&Recent Files";
        public override bool Enable => FormSingleton.MainForm != null;
        public string FilePath { get; set; }
        public override void Run()
        {
            // The open file is closed first; if CloseCurrentFile returns false, nothing else
            // happens and the current file stays open.
            if (!CloseCurrentFile())
            {
                return;
            }
            // The existence check runs after the close, so choosing a missing recent file still
            // closes the current one before message M0005 names the path.
            if (string.IsNullOrWhiteSpace(FilePath) || !File.Exists(FilePath))
            {
                //file not existed
                MessageService.Show("M0005", FilePath);
                return;
            }
            if (OpenFile(FilePath))
            {
                // The path is recorded as recent only when OpenFile reports success.
                SetRecentFile(FilePath);
            }
        }
    }

    internal class CloseCommand : FileHandleCommand
    {
        public override Keys ShortKeys => Keys.W | Keys.Control;
        public override string Text => "&Close";
        public override void Run()
        {
             // Playback stops before the project is closed, then the form clears its view and the
             // title goes back to the bare application text; all of this is skipped if the close
             // is refused.
             if (CloseCurrentFile())
            {
                PlayerService.Stop();
            ProjectService.Close();
            FormSingleton.MainForm.FormClose();
            FormSingleton.MainForm.Text = ApplicationInfo.Text; 
            }
        }
    }
    internal class MenuCommandReloadFile : FileHandleCommand
    {
        public override void Run()
        {
            // The method returns quietly when no file is open, no current file exists, or the file
            // has vanished from disk.
            if (!FormSingleton.MainForm.OpenForm)
            {
                return;
            }
            if (CurrentFile == null)
            {
                return;
            }
            if (!File.Exists(CurrentFile.FilePath))
            {
                return;
            }
            // External changes are detected by comparing the write time on disk with the one
            // stored on CurrentFile; any difference, earlier or later, counts.
            var lastWrite = new FileInfo(CurrentFile.FilePath).LastWriteTime;
            if (CurrentFile.LastWriteTime != lastWrite)
            {
                // IsProcess is captured before OpenFile and written back after it, so the reloaded
                // CurrentFile keeps the value it had before.
                var isProcess = CurrentFile.IsProcess;
                // The stored time is updated before the prompt, so declining M0008 means this same
                // change is not asked about again; only a later write to the file triggers a new
                // prompt.
                CurrentFile.LastWriteTime = lastWrite;
                var result = MessageService.Show("M0008");
                if (result == DialogResult.OK)
                {
                    try
                    {
                        // The file is reopened only when the user answers OK; an exception while
                        // reopening is shown as an error dialog.
                        OpenFile(CurrentFile.FilePath);
                        CurrentFile.IsProcess = isProcess;
                    }
                    catch (Exception e)
                    {
                        MessageService.ShowDialog(e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
    //View waveform
    internal class MenuCommandZoomIn : MenuCommand
    {
          public override string Text => "Zoom &In";
        public override Image Image => Properties.Resources.ZoomIn;

        public override void Run()
        {
            FormSingleton.WaveComponent.ZoonInFunction();
        }
    }

    internal class MenuCommandZoomOut : MenuCommand
    {
         public override string Text => "Zoom &Out";
        public override Image Image => Properties.Resources.ZoomOut;

        public override void Run()
        {
             FormSingleton.WaveComponent.ZoomOutFunction();
        }
    }

    internal class MenuCommandGoToStart : MenuCommand
    {
        public override string Text => "Go To Start";
        public override Image Image => Properties.Resources.go_to_begin;

        public override void Run()
        {
             // Go To Start is carried out by WaveComponent.Forward, and Go To End below by
             // WaveComponent.Backward.
             FormSingleton.WaveComponent.Forward();
        }
    }

    internal class MenuCommandGoToEnd : MenuCommand
    {
       public override string Text => "Go To End";
        public override Image Image => Properties.Resources.go_to_end;

        public override void Run()
        {
           FormSingleton.WaveComponent.Backward();
        }
    }

   

    //Start play command
    internal class MenuCommandRepeat : MenuCommand
    {
         public override string Text => "&Repeat";
        public override bool CheckOnClick => true;
        public override Image Image => Properties.Resources.Repeat;

        public override void Run()
        {
            // Run copies Checked into PlayerService.Repeat, so the player's repeat flag follows
            // the item's check mark.
            PlayerService.Repeat = Checked;
        } 
    }
    //Play command
    internal class MenuCommandPlay : MenuCommand
    {
        public override string Text => "Play";
        public override Image Image => Properties.Resources.Play;
        public override void Run()
        {
            // Playback needs at least one sample; with an empty file the command does nothing.
            if (CurrentFile.Samples.Count > 0)
            {
                // BaseLineStart is the anchor and SelectedLength is signed. A negative length
                // means the selection runs left and ends at the anchor: anchor 100 with length -30
                // gives offset 71 and length 30, covering samples 71 to 100.
                int offset = FormSingleton.WaveComponent.BaseLineStart;
                int length = FormSingleton.WaveComponent.SelectedLength;
                if (length < 0)
                {
                    //add for display at baseline-length
                    offset = offset + length + 1;
                    length = -length;
                }
                else if (length == 0)
                {
                    //play from cue point
                    length = CurrentFile.Samples.Count - offset;
                }
                // If the anchor is at or past the last sample, the length is zero or less and
                // nothing plays.
                if (length > 0)
                {
                    PlayerService.Play(CurrentFile, offset, length);
                }
            }
        }
    }
    //Play command
    internal class MenuCommand_SpaceButton : MenuCommand
    {
        public override string Text => "Play";
        public override void Run()
        {
                // The selection is handled exactly as in Play, but there is no empty-file check,
                // so the length > 0 test is the only guard before PlayerService.SpaceButton.
                int offset = FormSingleton.WaveComponent.BaseLineStart;
                int length = FormSingleton.WaveComponent.SelectedLength;
                if (length < 0)
                {
                    //add for display at baseline-length
                    offset = offset + length + 1;
                    length = -length;
                }
                else if (length == 0)
                {
                    //play from cue point
                    length = CurrentFile.Samples.Count - offset;
                }
                if (length > 0)
                {
                    PlayerService.SpaceButton(CurrentFile, offset, length);
                }
        }
    }
    internal class MenuCommandStop : MenuCommand
    {
       public override string Text => "&Stop";
        public override Image Image => Properties.Resources.stop;

        public override void Run()
        {
            PlayerService.Stop();
        }
    }

    internal class MenuCommandPause : MenuCommand
    {
        public override Image Image => Properties.Resources.pause;
        public override string Text => "P&ause";

        public override void Run()
        {
            PlayerService.Pause();
        }
    }
    //Start Tool command
    internal class MenuCommandAutoMark : MenuCommand
    {
        public override string Text => "Auto & Mark";

        public override void Run()
        {
        }
    }
    //Start view  menu
    internal class MenuCommandSplitWindow : MenuCommand
    {
        public override bool CheckOnClick => true;
        public override string Text => "&Split Preview";
        /// <summary>
        /// The check mark is read from the stored setting each time, so it always matches the panel
        /// state that Run last saved.
        /// </summary>
        public override bool Checked => Settings.Default.SplitPreviewPanelVisible;

        public override void Run()
        {
            // The setting is flipped first and the main form is then given the new value, so the
            // panel and the setting change together.
            Settings.Default.SplitPreviewPanelVisible = !Settings.Default.SplitPreviewPanelVisible;
            FormSingleton.MainForm.PreviewWindowSwitchChange(Settings.Default.SplitPreviewPanelVisible);
        }
    }

    internal class MenuCommandFunctionWindow : MenuCommand
    {
        public override bool CheckOnClick => true;
        public override string Text => "&Auto Process";
        public override bool Checked => Settings.Default.FunctionPanelVisible; 

        public override void Run()
        {
            Settings.Default.FunctionPanelVisible = !Settings.Default.FunctionPanelVisible ;
            FormSingleton.MainForm.FunctionWindowSwitchChanged(Settings.Default.FunctionPanelVisible  );
        }
    } 
    internal class MenuCommand_WaveWindowOnly : MenuCommand
    {
        public override Keys ShortKeys => Keys.F12;
        public override Image Image => Properties.Resources.wave;
        public override string Text => $"Waveform Only";

        public override void Run()
        {
            // If either panel is visible, both are hidden; only when both are already hidden are
            // both shown. For example, function panel on and preview off gives both off, and
            // pressing again gives both on.
            if (Settings.Default.FunctionPanelVisible
                || Settings.Default.SplitPreviewPanelVisible)
            {
                Settings.Default.FunctionPanelVisible = false;
                Settings.Default.SplitPreviewPanelVisible = false;
            }
            else
            {
                Settings.Default.FunctionPanelVisible = true;
                Settings.Default.SplitPreviewPanelVisible = true;
            }
            FormSingleton.MainForm.FunctionWindowSwitchChanged(Settings.Default.FunctionPanelVisible);
            FormSingleton.MainForm.PreviewWindowSwitchChange(Settings.Default.SplitPreviewPanelVisible);
        }
    }

    //Edit menu
    //Undo
    internal class MenuCommandUndo : MenuCommand
    {
        public override Keys ShortKeys => Keys.Z | Keys.Control;
        public override Image Image => Properties.Resources.Undo;
        public override string Text
        {
            get
            {
                string text = "&Undo";
                if (CurrentFile != null)
                {
                    // The undo manager's UndoText is appended to the menu label; undo records
                    // pushed by the edit commands get their Title from the command text with the
                    // '&' removed.
                    text += " " + CurrentFile.UndoManager.UndoText;
                }
                return text;
            }
        }
        public override bool Enable
        {
            get
            {
                // With no current file the command is disabled; otherwise it needs a possible undo
                // step and an open form.
                if (CurrentFile == null) { return false; }
                return CurrentFile.UndoManager.CanUndo && FormSingleton.MainForm.OpenForm;
            }
        }
        public override void Run()
        {
            CurrentFile.UndoManager.Undo();
            // The function panel is refreshed after every undo so it shows the restored state.
            FormSingleton.MainForm.RefreshFunctionPanel();
        }
    }
    internal class MenuCommandRedo : MenuCommand
    {
        public override Keys ShortKeys => Keys.Z | Keys.Control | Keys.Shift;
        public override Image Image => Properties.Resources.Redo;
        public override string Text
        {
            get
            {
                string text = "&Redo";
                if (CurrentFile != null)
                {
                    text += " " + CurrentFile.UndoManager.RedoText;
                }
                return text;
            }
        }
        public override bool Enable
        {
            get
            {
                if (CurrentFile == null)
                {
                    return false;
                }

                return CurrentFile.UndoManager.CanRedo && FormSingleton.MainForm.OpenForm;
            }
        }
        public override void Run()
        {
            CurrentFile.UndoManager.Redo();
            FormSingleton.MainForm.RefreshFunctionPanel();
        }
    }

    //Clipboard
    //Copy,cut,paste
    internal class MenuCommandCopy : MenuCommand
    {
        public override Keys ShortKeys => Keys.C | Keys.Control;
        public override string Text => "C&opy";
        public override bool Enable
        {
            get
            {
                // Before the main form exists, the base class decides whether the command is
                // enabled.
                if (FormSingleton.MainForm == null) { return base.Enable; }
                // A zero-length selection cannot be copied, so the command is disabled until
                // something is selected in either direction.
                return FormSingleton.MainForm.OpenForm
                    && FormSingleton.WaveComponent.SelectedLength != 0;
            }
        }
        /// <summary>
        /// copy selected samples to clipboard
        /// </summary>
        /// <param name="offset">offset of sample</param>
        /// <param name="length">>0:From offset->left</param>
        /// <param name="length">&lt;0:From offset->right</param>
        /// <returns></returns>
        public short[] CopytoClipboard(int offset, int length)
        {
            // A negative length is turned around the anchor, as in Play: offset 50 with length -10
            // becomes offset 41 with length 10.
            if (length < 0)
            {
                offset = offset + length + 1;
                length = Math.Abs(length);
            }
            if (length > 0)
            {
                // GetRange throws if offset plus length runs past the end of the samples, so
                // callers must pass a selection that lies inside the file.
                var copyDatas = CurrentFile.Samples.GetRange(offset, length).ToArray();
                List<byte> bytes = new List<byte>();
                foreach (var sample in copyDatas)
                {
                    // Each 16-bit sample becomes two bytes in the machine's byte order, which is
                    // the layout ReadFromClipboard reads back with BinaryReader.
                    bytes.AddRange(BitConverter.GetBytes(sample));
                }
                // Raw sample bytes are stored as clipboard audio with no header, so only a reader
                // that expects bare 16-bit samples, such as ReadFromClipboard, can use them.
                Clipboard.SetAudio(bytes.ToArray());
                return copyDatas;
            }
            // With a zero length the clipboard is left untouched and null is returned; Cut passes
            // this result on to its undo record.
            return null;
        }
        public override void Run()
        {
            CopytoClipboard(FormSingleton.WaveComponent.BaseLineStart, FormSingleton.WaveComponent.SelectedLength);
        }
    }
    internal class MenuCommandPaste : MenuCommand
    {
        public override Keys ShortKeys => Keys.V | Keys.Control;
        public override string Text => "&Paste";

        public short[] ReadFromClipboard()
        {
            // A null stream means the clipboard holds no audio, and Run then skips the paste.
            var stream = Clipboard.GetAudioStream();
            if (stream == null)
            {
                return null;
            }
            // The sample count is the byte length divided by the size of one short, matching the
            // two bytes written per sample on copy and the two bytes taken by each read.
            var samples = new short[stream.Length / sizeof(short)];
            using (var reader = new BinaryReader(stream))
            {
                // If the stream has an odd number of bytes, the integer division has already
                // dropped the last one, so every read finds two full bytes.
                for (int i = 0; i < samples.Length; i++)
                {
                    samples[i] = reader.ReadInt16();
                }
            }
            return samples;
        }
        /// <summary>
        /// Replaces or inserts samples and moves cue points to match, recording each move in
        /// modifyCues and each new cue in increaseCue, both of which Run has already handed to the
        /// UndoPaste record.
        /// </summary>
        void Paste(int offset, int length, short[] data, ref List<ModifyCuePoint> modifyCues, ref List<WaveCuePoint> increaseCue)
        {
            //The cue point will update
            int newOffset = offset + data.Length;
            // With a selection, the data replaces it. For offset 100, length 50 and 20 pasted
            // samples, newOffset is 120; a cue at 200 moves to 170, one at 130 snaps to 120, and
            // one at 110 stays.
            if (length > 0)
            {
                CurrentFile.Samples.RemoveRange(offset, length);
                CurrentFile.Samples.InsertRange(offset, data);

                foreach (WaveCuePoint cue in CurrentFile.CuePoints.ToArray())
                {
                    if (cue.SampleOffset > offset + length - 1)
                    {
                        int cuePos = cue.SampleOffset + data.Length - length;
                        // The moved position is clamped to the range 0 to Count-1, so a cue can
                        // never point outside the samples.
                        if (cuePos < 0) { cuePos = 0; }
                        else if (cuePos >= CurrentFile.Samples.Count) { cuePos = CurrentFile.Samples.Count - 1; }
                        var modifyCue = new ModifyCuePoint(cue, cuePos);
                        modifyCues.Add(modifyCue);
                        cue.SampleOffset = modifyCue.NewValue;
                        cue.Position = modifyCue.NewValue;
                    }
                    else if (cue.SampleOffset > newOffset)
                    {
                        var modifyCue = new ModifyCuePoint(cue, newOffset);
                        modifyCues.Add(modifyCue);
                        cue.SampleOffset = modifyCue.NewValue;
                        cue.Position = modifyCue.NewValue;
                    }
                }
            }
            else
            {
                // Without a selection, the data is inserted at the anchor. Only cues strictly
                // after the offset move, by the pasted length: for 20 samples, a cue at 101 goes
                // to 121, while one at 100 stays.
                CurrentFile.Samples.InsertRange(offset, data);

                foreach (WaveCuePoint cue in CurrentFile.CuePoints.ToArray())
                {
                    if (cue.SampleOffset > offset)
                    {
                        var modifyCue = new ModifyCuePoint(cue, cue.SampleOffset + data.Length);
                        modifyCues.Add(modifyCue);
                        cue.SampleOffset = modifyCue.NewValue;
                        cue.Position = modifyCue.NewValue;
                    }
                }
            }
            // Two new cues mark the start and the end of the pasted block; they are added to
            // increaseCue and to the file's cue list.
            increaseCue.Add(new WaveCuePoint(offset, offset));
            increaseCue.Add(new WaveCuePoint(newOffset, newOffset));
            CurrentFile.CuePoints.AddRange(increaseCue.ToArray());
            CurrentFile.IsFileChange = true;
            // The view is told that data.Length samples changed at the offset, and the pasted
            // block then becomes the selection.
            FormSingleton.WaveComponent.ModifyData(offset, data.Length);
            FormSingleton.WaveComponent.SetSelect(offset, data.Length);
            FormSingleton.SplitPreviewComponent.UpdateItem();
        }
        public override void Run()
        {
            int offset = FormSingleton.WaveComponent.BaseLineStart;
            int length = FormSingleton.WaveComponent.SelectedLength;
            // A negative selection is normalized as in Play; a zero length means the clipboard is
            // inserted at the anchor without removing anything.
            if (length < 0)
            {
                offset = offset + length + 1;
                length = -length;
            }
            var data = ReadFromClipboard();
            if (data != null && data.Length > 0)
            {
                List<ModifyCuePoint> modifyCues = new List<ModifyCuePoint>();
                List<WaveCuePoint> increaseCue = new List<WaveCuePoint>();
                // The undo record is pushed before Paste runs, with empty cue lists that Paste
                // fills in. The title strips the accelerator, so "&Paste" becomes "Paste".
                CurrentFile.UndoManager.Push(new UndoPaste(offset, length, data, modifyCues, increaseCue)
                { Title = Text.Replace("&", "") });
                Paste(offset, length, data, ref modifyCues, ref increaseCue);
            }
        }


    }

    internal class MenuCommandCut : MenuCommand
    {
        public override Keys ShortKeys => Keys.X | Keys.Control;
        public override string Text => "&Cut";
        public override bool Enable
        {
            get
            {
                if (FormSingleton.MainForm == null) { return base.Enable; }
                // BaseLineEnd must be above -2, and a forward selection covering every sample is
                // refused by the sample-count test.
                return FormSingleton.MainForm.OpenForm
                    && FormSingleton.WaveComponent.BaseLineEnd > -2
                    && FormSingleton.WaveComponent.SelectedLength < CurrentFile.Samples.Count;
            }
        }
        /// <summary>
        /// Removes samples and moves cues into the gap. For offset 100 and length 50, a cue at 160
        /// moves to 110, one at 120 snaps to 100, and one at 100 stays.
        /// </summary>
        void Cut(int offset, int length, ref List<ModifyCuePoint> modifyCues)
        {

            CurrentFile.Samples.RemoveRange(offset, length);
            if (length > 1)
            {
                foreach (WaveCuePoint cue in CurrentFile.CuePoints.ToArray())
                {
                    if (cue.SampleOffset > offset + length - 1)
                    {
                        var modifyCue = new ModifyCuePoint(cue, cue.SampleOffset - length);
                        modifyCues.Add(modifyCue);
                        cue.SampleOffset = modifyCue.NewValue;
                        cue.Position = modifyCue.NewValue;
                    }
                    else if (cue.SampleOffset > offset)
                    {
                        var modifyCue = new ModifyCuePoint(cue, offset);
                        modifyCues.Add(modifyCue);
                        cue.SampleOffset = modifyCue.NewValue;
                        cue.Position = modifyCue.NewValue;
                    }
                }
            }
            else
            {
                // For a single sample, only cues after the offset move, each back by one.
                foreach (WaveCuePoint cue in CurrentFile.CuePoints.ToArray())
                {
                    if (cue.SampleOffset > offset)
                    {
                        var modifyCue = new ModifyCuePoint(cue, cue.SampleOffset - length);
                        modifyCues.Add(modifyCue);
                        cue.SampleOffset = modifyCue.NewValue;
                        cue.Position = modifyCue.NewValue;
                    }
                }
            }
            // The view is told that the data changed at the offset with nothing inserted, and the
            // baseline is moved to its current start so the view updates.
            FormSingleton.WaveComponent.ModifyData(offset, 0);
            FormSingleton.WaveComponent.MoveBaseLine(FormSingleton.WaveComponent.BaseLineStart);
            FormSingleton.SplitPreviewComponent.UpdateItem();
            CurrentFile.IsFileChange = true;
        }
        public override void Run()
        {
            int offset = FormSingleton.WaveComponent.BaseLineStart;
            // With no selection, a single sample at the anchor is cut.
            int length = FormSingleton.WaveComponent.SelectedLength == 0 ? 1 : FormSingleton.WaveComponent.SelectedLength;
            if (length < 0)
            {
                offset = offset + length + 1;
                length = -length;
            }
            // The samples are copied before they are removed, so the clipboard and the UndoCut
            // record both hold the removed data; the length is already positive here, so
            // CopytoClipboard keeps the same range.
            var copyData = new MenuCommandCopy().CopytoClipboard(offset, length);
            List<ModifyCuePoint> modifyCues = new List<ModifyCuePoint>();
            // As with Paste, the undo record is pushed with an empty cue list that Cut fills in
            // afterwards.
            CurrentFile.UndoManager.Push(new UndoCut(offset, copyData, modifyCues) { Title = Text.Replace("&", "") });

            Cut(offset, length, ref modifyCues);

        }
    }

    internal class MenuCommandRemove : MenuCommand
    {
        public override Keys ShortKeys => Keys.Delete;
        public override string Text => "Remove";
        public override bool Enable
        {
            get
            {
                if (FormSingleton.MainForm == null) { return base.Enable; }
                // Remove needs a non-empty selection, and a forward selection covering every
                // sample is refused.
                return FormSingleton.MainForm.OpenForm
                    && FormSingleton.WaveComponent.SelectedLength != 0
                    && FormSingleton.WaveComponent.SelectedLength < CurrentFile.Samples.Count;
            }
        }
        /// <summary>
        /// Unlike Cut, nothing is copied to the clipboard, and cues from the offset through
        /// offset+length inclusive snap to the offset. For offset 100 and length 50, a cue at 150
        /// goes to 100 and one at 151 goes to 101.
        /// </summary>
        void Remove(int offset, int length, List<ModifyCuePoint> modifyCues)
        {

            CurrentFile.Samples.RemoveRange(offset, length);

            foreach (WaveCuePoint cue in CurrentFile.CuePoints)
            {
                if (cue.SampleOffset > offset + length)
                {
                    ModifyCuePoint modifyCue = new ModifyCuePoint(cue, cue.SampleOffset - length);
                    // The new position is clamped to the last sample; when the tail of the file is
                    // removed, the offset equals the new Count and a cue there moves to Count-1.
                    if (modifyCue.NewValue >= CurrentFile.Samples.Count)
                    {
                        modifyCue.NewValue = CurrentFile.Samples.Count - 1;
                    }
                    modifyCues.Add(modifyCue);
                    cue.SampleOffset = modifyCue.NewValue;
                    cue.Position = modifyCue.NewValue;
                }
                else if (cue.SampleOffset >= offset)
                {
                    var modifyCue = new ModifyCuePoint(cue, offset);
                    if (modifyCue.NewValue >= CurrentFile.Samples.Count)
                    {
                        modifyCue.NewValue = CurrentFile.Samples.Count - 1;
                    }
                    modifyCues.Add(modifyCue);
                    cue.SampleOffset = modifyCue.NewValue;
                    cue.Position = modifyCue.NewValue;
                }
            }
            FormSingleton.WaveComponent.ModifyData(offset, 0);
            FormSingleton.SplitPreviewComponent.UpdateItem();
            CurrentFile.IsFileChange = true;
        }
        public override void Run()
        {
            int length = FormSingleton.WaveComponent.SelectedLength;
            int offset = FormSingleton.WaveComponent.BaseLineStart;
            if (length < 0)
            {
                offset = offset + length + 1;
                length = -length;
            }
            List<ModifyCuePoint> modifycues = new List<ModifyCuePoint>();

            // The title is the plain text "Remove", which has no accelerator to strip; the empty
            // cue list is filled in by Remove below.
            CurrentFile.UndoManager.Push(new UndoRemove(offset, length, modifycues) { Title = Text });
            Remove(offset, length, modifycues);
        }
    }
    //Start help menu
    internal class HistoryCommand : MenuCommand
    {
        public override string Text => "&History...";

        public override bool Enable => FormSingleton.MainForm != null;

        public override void Run()
        {
            RevisionHistoryForm revisionHistoryForm = new RevisionHistoryForm();
            string revisionHistoryData = Properties.Resources.History;
            // The revision history is an embedded resource string, encoded as UTF-8 into a memory
            // stream and then shown in a modal dialog owned by the main form.
            revisionHistoryForm.LoadHistory(new MemoryStream(Encoding.UTF8.GetBytes(revisionHistoryData)));
            revisionHistoryForm.ShowDialog(FormSingleton.MainForm);
        }
    }

    internal class CheckUpdateCommand : MenuCommand
    {
        public override string Text => "Check for Updates...";
        public override bool Enable => FormSingleton.MainForm != null;

        public override void Run()
        {
            UpdateService.Update(true);
        }
    }
}
