/*
 * Finds and replaces literal text in the active editor document. Its settings, the last patterns
 * and their history lists live in ApplicationSetting. FindNext, Replace and ReplaceAll each run
 * their scan on a new background thread, aborting any earlier one. They read the document, caret
 * and selection, and apply edits, through Application.Current.Dispatcher.Invoke. Each scan first
 * copies the document text into CurrentText, which InternalFindNext and Compare both read, so
 * CurrentText must be refreshed before every search. CanFindNext is false while a worker runs and
 * becomes true again when it finishes or Cancel is called.
 */
namespace Quaneno.QCode.Wpf.Editor.SearchAndReplace
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using ICSharpCode.AvalonEdit;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Editing;
    using Quaneno.QCode.Parser;
    using Quaneno.QCode.Utils;
    using Quaneno.QCode.Wpf.View;
    using Quaneno.QCode.Wpf.ViewModel.FindAndReplace;

    class SearchAndReplaceManager
    {
        /// <summary>
        /// Seeds the dialog with the editor's selected text, or with the last stored find pattern
        /// when nothing is selected; the mode only sets IsReplceaMode on the new view model.
        /// </summary>
        public static void ShowWindow(SearchAndReplaceMode mode)
        {
            var selected = Service.HelpService.GetSelectedText();
            if (string.IsNullOrEmpty(selected))
            {
                selected = ApplicationSetting.FindPattern;
            }
            Service.ShowDialogService.Show<FindAndReplaceWindow>(new ViewModel.FindAndReplace.FindAndReplaceViewModel()
            {
                IsReplceaMode = mode == SearchAndReplaceMode.Replace,
                FindPattern = selected
            },true);
        }

        public static bool CanShowWindow()
        {
            return LayoutManager.Content != null;
        }

        public static string FindPattern
        {
            get {
                return ApplicationSetting.FindPattern;
            }
            // A new value is also moved to the front of the history list: Remove drops any earlier
            // copy, so a repeated pattern appears once. Assigning the current value leaves the
            // history untouched.
            set {
                if (ApplicationSetting.FindPattern != value)
                {
                    ApplicationSetting.FindPattern = value;
                    ApplicationSetting.FindPatterns.Remove(value);
                    ApplicationSetting.FindPatterns.Insert(0, value);
                }
            }
        }
        public static string ReplacePattern
        {
            get {
                return ApplicationSetting.ReplacePattern;
            }
            set {
                // Same history rule as FindPattern: the new value moves to the front of
                // ReplacePatterns without duplicates.
                if (value != ApplicationSetting.ReplacePattern)
                {
                    ApplicationSetting.ReplacePattern = value;
                    ApplicationSetting.ReplacePatterns.Remove(value);
                    ApplicationSetting.ReplacePatterns.Insert(0, value);
                }
            }
        }
        public static SearchAndReplaceDirection Direction
        {
            get {
                // Stored in settings as a number and cast to the enum on every read.
                return (SearchAndReplaceDirection)ApplicationSetting.Direction;
            }
        }

        ///<summary>
        /// Searches the specified pattern.
        ///</summary>
        ///<param name="type">enum of type Forward or Backward.</param>
        ///<param name="start">the offset to start from.</param>
        ///<param name="end">the offset to stop at.</param>
        static SearchResult InternalFindNext(SearchAndReplaceDirection type, int start, int end)
        {
            #region Backward
            // Backward scan from start down to end + 1. Start is first clamped to the last
            // position where the whole pattern still fits, so Substring cannot run past the text.
            if (type == SearchAndReplaceDirection.Backward)
            {
                if (start > CurrentText.Length - FindPattern.Length)
                {
                    start = CurrentText.Length - FindPattern.Length;
                }
                // End is exclusive; callers pass -1 here so that position 0 is still tested.
                while (start > end)
                {
                    var content = CurrentText.Substring(start, FindPattern.Length);
                    if (Compare(content, FindPattern, start))
                    {
                        return new SearchResult(start, FindPattern.Length);
                    }
                    start--;
                }
            }
            #endregion
            #region Forward
            else
            {
                // Forward scan also stops before end. Callers pass text length minus pattern
                // length plus one, so with 10 characters and a 3-character pattern positions up to
                // 7 are tested.
                while (start < end)
                {
                    var content = CurrentText.Substring(start, FindPattern.Length);
                    if (Compare(content, FindPattern, start))
                    {
                        return new SearchResult(start, FindPattern.Length);
                    }
                    start++;
                }
            }
            #endregion
            // Null when no position in the range matches.
            return null;
        }
        public static bool CanFindNext { get; private set; } = true;
        static string CurrentText { get; set; }
        public static void Cancel()
        {
            // Aborts the worker thread of whichever search or replace is running and re-enables
            // searching.
            CurrentThraed?.Abort();
            CanFindNext = true;
        }
        static Thread CurrentThraed { get; set; }
        public static void FindNext(Window w)
        {
            // There is nothing to search without an open editor or with an empty pattern.
            if (LayoutManager.Content == null || FindPattern.Length <= 0)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            CanFindNext = false;
            // Only one worker exists at a time: a new search aborts any search, replace or
            // replace-all still running.
            CurrentThraed?.Abort();
            CurrentThraed = new Thread(() =>
            {
               var result= InternalFindNext();
                // Cursor, flag and the not-found dialog are handled back on the UI thread, with w
                // as the dialog owner.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = null;
                    CanFindNext = true;
                    if (result == false)
                    {
                        var message = MessageService.GetQuanenoMessage((int)QuanenoMessageCode.NotFoundText);
                        MessageService.ShowDialog(string.Format(message.Text, FindPattern), message.Buttons, message.Icon, w);
                    }
                }));
            });
            CurrentThraed.Start();
        }
        static bool? InternalFindNext()
        {
           // One find step with wrap-around. It searches from the start point to the document edge
           // in the current direction, then wraps to the other edge and stops short of the start
           // point. It returns true after selecting a match, false otherwise.
           int offset = 0;

            // Text, caret and selection belong to the editor, so they are read on the UI thread;
            // the scan itself then runs on the worker.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                CurrentText = LayoutManager.Content.Document.Text;
                offset = LayoutManager.Content.Caret.Offset;
                var selection = LayoutManager.Content?.Selection;
                if (selection != null && selection.Length > 0)
                {
                    if (Direction == SearchAndReplaceDirection.Forward)
                    {
                        // With a selection, a forward search starts at its end and a backward one
                        // just before its start, so the selected match is not found again.
                        offset = selection.SurroundingSegment.EndOffset;
                    }
                    else
                    {
                        offset = selection.SurroundingSegment.Offset - 1;
                    }
                }
                else {
                    if(Direction== SearchAndReplaceDirection.Backward)
                    {
                        // Without a selection, a backward search starts one before the caret,
                        // skipping a match that begins at the caret.
                        offset--;
                    }
                }
            }));
           int end = Direction==SearchAndReplaceDirection.Backward? -1: CurrentText.Length - FindPattern.Length + 1;
           SearchResult result = InternalFindNext(Direction,offset,end);

            if (result != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    LayoutManager.JumpToSelection(result.Offset, result.Offset + result.Length);
                }));
                return true;
            }
            else
            {
                // Wrap pass. Forward example: with a 10-character text, a 3-character pattern and
                // the caret at 5, the first pass tests 5 to 7 and this pass tests 0 to 4.
                // Backward, this pass runs from the last fitting position down to offset + 1,
                // since the first pass covered offset and below.
                var start = Direction == SearchAndReplaceDirection.Backward ? CurrentText.Length - FindPattern.Length : 0;
                var wrapEnd = Direction == SearchAndReplaceDirection.Backward ? offset : Math.Min(offset, end);
                result = InternalFindNext(Direction, start, wrapEnd);
                if (result != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        LayoutManager.JumpToSelection(result.Offset, result.Offset + result.Length);

                    }));
                    return true;
                }
            }
            return false;
        }
        public static void Replace(Window w)
        {
            if (LayoutManager.Content == null)
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            CanFindNext = false;
            CurrentThraed?.Abort();
            CurrentThraed = new Thread(() =>
            {
                // Records whether the selection was replaced, so the not-found dialog appears only
                // when there was neither a replacement nor a further match.
                bool replace = false;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    CurrentText = LayoutManager.Content.Document.Text;
                    var selection = LayoutManager.Content.Selection;
                    if (selection != null)
                    {
                        if (selection.Length > 0)
                        {
                            var doc = LayoutManager.Content.Document;
                            int start = doc.GetOffset(selection.StartPosition.Location);
                            int end = doc.GetOffset(selection.EndPosition.Location);
                            // The selection is replaced only when its whole text matches under the
                            // current case and whole-word settings; CurrentText was just refreshed
                            // for the whole-word check.
                            replace = Compare(selection.GetText(), FindPattern, start);
                            if (replace)
                            {
                                doc.Replace(start, selection.Length, ReplacePattern);


                                // Selecting the inserted text makes the next search start after it
                                // going forward, or before it going backward.
                                LayoutManager.Content.Selected(start, start + ReplacePattern.Length);


                            }
                        }
                    }
                }));
                // Then moves on to the next match exactly as FindNext does.
                var result = InternalFindNext();
                bool find = result == true;

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = null;
                    CanFindNext = true;
                    if (!find && !replace)
                    {
                        var message = MessageService.GetQuanenoMessage((int)QuanenoMessageCode.NotFoundText);
                        MessageService.ShowDialog(string.Format(message.Text, FindPattern), message.Buttons, message.Icon, w);
                    }
                }));
            });
            CurrentThraed.Start();
        }
        public static void ReplaceAll(Window w)
        {
            if (LayoutManager.Content == null || FindPattern.Length <= 0)
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            CanFindNext = false;
            // Start is written inside the UI-thread callback and read by the worker; it moves past
            // each inserted replacement.
            int start = 0;
            CurrentThraed?.Abort();
            CurrentThraed = new Thread(() =>
            {

                int count = 0;
                while (true)
                {
                    // Text is re-read on every pass because each replacement changes it, and end
                    // is recomputed from the new length.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CurrentText = LayoutManager.Content.Document.Text;
                    }));

                    var end = CurrentText.Length - FindPattern.Length + 1;
                    var result = InternalFindNext(SearchAndReplaceDirection.Forward, start, end);
                    if (result == null)
                    {
                        break;
                    }
                    else {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            LayoutManager.Content.Document.Replace(result.Offset, result.Length, ReplacePattern);
                            LayoutManager.Content.Caret.Position = new TextViewPosition(LayoutManager.Content.Document.GetLocation(result.Offset + ReplacePattern.Length));
                            // Continuing after the inserted text keeps it from being matched
                            // again. Replacing "a" with "aa" in "a" leaves start at 2 in a
                            // 2-character text, so the loop ends.
                            start = result.Offset + ReplacePattern.Length;
                        }));
                        count++;
                    }
                }

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = null;
                    CanFindNext = true;

                    var message = MessageService.GetQuanenoMessage((int)QuanenoMessageCode.ReplaceAllCompleted);
                    // The pattern is formatted into the message only when at least one replacement
                    // was made.
                    MessageService.ShowDialog(count > 0 ? string.Format(message.Text, FindPattern) : message.Text, message.Buttons, message.Icon, w);
                }));
            });
            CurrentThraed.Start();
        }
        /// <summary>
        /// Equality is case-insensitive unless MatchCase is set. Whole-word mode then runs a
        /// \b-bounded regex over the match plus up to one neighbouring character on each side,
        /// taken from CurrentText at offset. For example, in "cat scatter" the match "cat" at 5
        /// gives the window "scatt", and the "s" before it fails the check.
        /// </summary>
        static bool Compare(string content, string pattern, int offset)
        {
            if (string.Compare(pattern, content, !ApplicationSetting.MatchCase) == 0)
            {
                if (ApplicationSetting.MatchWholeWord)
                {
                    // The window is clamped to the text at both ends so Substring stays in range.
                    int start = offset - 1 < 0 ? 0 : offset - 1;
                    int end = offset + pattern.Length < CurrentText.Length ? offset + pattern.Length : CurrentText.Length - 1;

                    var match = Regex.Match(CurrentText.Substring(start, end - start + 1), "\\b" + Regex.Escape(pattern) + "\\b", RegexOptions.IgnoreCase);

                    return match.Success;
                }
                return true;
            }

            return false;
        }
    }

}
