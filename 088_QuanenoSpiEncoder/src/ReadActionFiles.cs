/*
 * Implements undoable edits to a project's action-section list and its sentence/step list. Each
 * class does its work in its constructor in a fixed order: snapshot the current state for undo
 * (CopySections(UndoSections) and/or CopyUndoSteps), apply the change through a private Execute,
 * then snapshot again for redo. For that reason the public Execute overrides are empty. The step
 * classes place action sections, chosen by index, into sentences without exceeding MaxStepCount
 * and MaxSentenceCount. They also preserve a trailing step whose Section is null, and may fill it
 * or give up its slot when the limits are reached.
 */
#region using
using Microsoft.Win32;
using Quaneno.Action.Core;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;
#nullable enable
#endregion

namespace Quaneno.SpiEncoder;

/// <summary>
/// Adds action sections loaded from files; the undo and redo snapshots enclose exactly the
/// additions made by Execute.
/// </summary>
internal class ActionSection_AddAction : Abstract_ActionSectionAction
{
    /// <summary>
    /// The window whose Dispatcher runs UI-bound callbacks from AddActionSection and the final
    /// AutoAddStep.
    /// </summary>
    protected System.Windows.Window Window;

    public ActionSection_AddAction(
        Gui.ViewModel viewModel,
        string[] files,
        int offset,
        IProgressHandler handler,
        CancellationTokenSource cancellationTokenSource,
        System.Windows.Window mainWindow,
        List<SpiEncoderMessage> messages)
        : base(viewModel)
    {
        Window = mainWindow;
        // The undo snapshot must be taken before Execute; taking it afterwards would record the
        // changed state as the undo point.
        CopySections(UndoSections);
        CopyUndoSteps();
        Execute(files, offset, handler, cancellationTokenSource, messages);
        CopySections(RedoSections);
        CopyRedoSteps();
    }

    private void Execute(
        string[] files,
        int offset,
        IProgressHandler handler,
        CancellationTokenSource cancellationTokenSource,
        List<SpiEncoderMessage> messages)
    {
        // Overall progress is split evenly across the files, and each file gets its own wrapper
        // handler.
        var progressProvider = new MultiTaskProgressProvider(files.Length, handler);
        foreach (var file in files)
        {
            // Cancellation is checked before and after each file; sections added before cancelling
            // stay, and the final AutoAddStep is skipped.
            if (cancellationTokenSource.Token.IsCancellationRequested)
                return;
            var progressHandler = progressProvider.CreateWrapperHandlerForTask();
            try
            {
                // A full list skips the file rather than stopping the loop; the check only
                // guarantees room for one more section.
                if (ViewModel.Project.ActionSection.Items.Count + 1 > ViewModel.Project.ActionSection.Max)
                    continue;
                try
                {
                    var preSectionCount = ViewModel.Project.ActionSection.Items.Count;
                    // A negative offset is resolved to the append position so the new sections can
                    // be located afterwards, e.g. 5 existing items with offset -1 gives offset_ 5
                    // and new items at 5, 6 and so on.
                    var offset_ = offset < 0 ? ViewModel.Project.ActionSection.Items.Count : offset;
                    // The callback runs each given action synchronously on the window's UI thread
                    // at Background priority.
                    ViewModel.Project.AddActionSection(file, offset, null, false, action => Window.Dispatcher?.Invoke(new System.Action(() => action()), System.Windows.Threading.DispatcherPriority.Background));
                    // The count is taken as a difference because one file may produce several
                    // sections or none.
                    var addSectionCount = ViewModel.Project.ActionSection.Items.Count - preSectionCount;
                    if (addSectionCount > 0)
                    {
                        // The quick-choice alignment and padding are applied to each new section
                        // only where its own maximum allows them; otherwise the section keeps its
                        // current value.
                        var alignment = OptionFactory.GetAlignment(ViewModel.ActionSectionQuickChoice.Alignment.Value);
                        var padding = OptionFactory.GetPadding(ViewModel.ActionSectionQuickChoice.Padding.Value);
                        for (var j = 0; j < addSectionCount; j++)
                        {
                            if (ViewModel.Project.ActionSection.Items[offset_ + j].MaxAlignment.Value >= alignment)
                                ViewModel.Project.ActionSection.Items[offset_ + j].Alignment.Value = alignment;
                            if (ViewModel.Project.ActionSection.Items[offset_ + j].MaxPadding.Value >= padding)
                                ViewModel.Project.ActionSection.Items[offset_ + j].Padding.Value = padding;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are collected into messages instead of being thrown, so the
                    // remaining files are still processed.
                    MessageBoxFactory.SetErrorMessage(messages, ex.Message);
                }
            }
            finally
            {
                // Reported in finally so a skipped or failing file still advances the total
                // progress.
                progressHandler.ProgressChange(100);
            }
            if (cancellationTokenSource.Token.IsCancellationRequested)
                return;
        }
        // Runs once after all files, on the UI thread.
        Window.Dispatcher?.Invoke(new System.Action(() =>
        {
            GuiFactory.AutoAddStep(ViewModel.Project);
        }), System.Windows.Threading.DispatcherPriority.Background);
    }
}

/// <summary>
/// Appends each chosen action section as a step, using the sentence count at that moment as the
/// sentence number.
/// </summary>
internal class ActionSection_AddSteptoSentencesbySentenceAction : Abstract_StepAction
{
    public ActionSection_AddSteptoSentencesbySentenceAction(
        Gui.ViewModel viewModel,
        IEnumerable<int> steps)
        : base(viewModel, false)
    {
        CopyUndoSteps();
        Execute(steps);
        CopyRedoSteps();
    }

    private void Execute(IEnumerable<int> steps)
    {
        // A trailing step with no section is treated as a placeholder.
        Step? lastEmptyStep = ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
            ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
            : null;
        bool lastSentenceHasSteps = false;
        if (lastEmptyStep != null)
        {
            // True when the placeholder shares its SentenceNO with the step before it, i.e. it sat
            // inside an existing sentence rather than being a sentence of its own.
            if (ViewModel.Project.Sentences.StepCount >= 2 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].SentenceNO == ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 2].SentenceNO)
                lastSentenceHasSteps = true;
            // Removing the placeholder first frees its slot and keeps the new steps ahead of it.
            ViewModel.Project.RemoveStep(ViewModel.Project.Sentences.Items.Count - 1);
        }
        foreach (var item in steps)
        {
            // A step that would break either limit is skipped, not fatal; SentenceCount is re-read
            // on every iteration.
            if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount && ViewModel.Project.Sentences.SentenceCount + 1 <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount, ViewModel.Project.ActionSection.Items[item]);
        }
        if (lastEmptyStep != null)
        {
            // Restores the placeholder as its own sentence when it was alone and both limits
            // allow. Otherwise it is appended to the last sentence if the step limit allows, and
            // it is dropped when neither branch applies.
            if (!lastSentenceHasSteps && ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount && ViewModel.Project.Sentences.SentenceCount + 1 <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount, null);
            else if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount)
                ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount - 1, null);
        }
    }

    /// <summary>
    /// Intentionally empty; the work runs in the constructor so the snapshots enclose it.
    /// </summary>
    public override void Execute()
    {
    }
}

/// <summary>
/// Adds the chosen sections as steps to the current last sentence, or in front of the placeholder
/// if one exists.
/// </summary>
internal class ActionSection_AddSteptoSentencesbyStepAction : Abstract_StepAction
{
    public ActionSection_AddSteptoSentencesbyStepAction(
        Gui.ViewModel viewModel,
        IEnumerable<int> steps)
        : base(viewModel, false)
    {
        CopyUndoSteps();
        Execute(steps);
        CopyRedoSteps();
    }

    private void Execute(IEnumerable<int> steps)
    {
        Step? lastEmptyStep = ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
            ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
            : null;
        if (lastEmptyStep != null)
        {
            foreach (var item in steps)
            {
                // At exactly the step limit, the placeholder itself receives the section instead
                // of a new step being inserted, which ends the loop.
                if (ViewModel.Project.Sentences.StepCount == ViewModel.Project.Sentences.Items.MaxStepCount)
                {
                    lastEmptyStep.Section.Value = ViewModel.Project.ActionSection.Items[item];
                    break;
                }
                if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                    break;
                // Inserting at the placeholder's StepIndex, in its sentence, puts each new step
                // before it.
                ViewModel.Project.InsertStep(lastEmptyStep.StepIndex, ViewModel.Project.ActionSection.Items[item], lastEmptyStep.SentenceNO, lastEmptyStep.SentenceIndex, false);
            }
        }
        else
        {
            // With no placeholder, steps go into the last sentence; this is clamped to 0 so an
            // empty project starts sentence 0.
            var sentenceNo = ViewModel.Project.Sentences.SentenceCount - 1;
            if (sentenceNo < 0)
                sentenceNo = 0;
            foreach (var item in steps)
            {
                if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                    break;
                ViewModel.Project.AddStep(sentenceNo, ViewModel.Project.ActionSection.Items[item]);
            }
        }
    }

    public override void Execute()
    {
    }
}

/// <summary>
/// Inserts the chosen sections before every sentence that contains a selected step.
/// </summary>
internal class ActionSection_InsertSteptoSentencesbySentenceAction : Abstract_StepAction
{
    public ActionSection_InsertSteptoSentencesbySentenceAction(
        Gui.ViewModel viewModel,
        System.Collections.IEnumerable items,
        List<int> steps)
        : base(viewModel, false)
    {
        CopyUndoSteps();
        Execute(steps, items);
        CopyRedoSteps();
    }

    private void Execute(List<int> steps, System.Collections.IEnumerable items)
    {
        Step? lastEmptyStep = ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
            ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
            : null;
        // ss gathers the first step (SentenceIndex 0) of each sentence touched by the selection;
        // the Contains check keeps one entry per sentence when several selected steps share it.
        List<Step> ss = new List<Step>();
        foreach (Step one in items.OfType<Step>())
        {
            foreach (var two in ViewModel.Project.Sentences.Items)
            {
                if (two.SentenceNO == one.SentenceNO && two.SentenceIndex == 0)
                {
                    if (ss.Contains(two))
                        break;
                    ss.Add(two);
                    break;
                }
            }
        }
        // Ascending StepIndex order; the comparison returns 1, -1 or 0 directly.
        ss.Sort((a, b) => a.StepIndex > b.StepIndex ? 1 : a.StepIndex < b.StepIndex ? -1 : 0);
        foreach (var item in ss)
        {
            foreach (var s in steps)
            {
                // While both limits allow, each section is inserted at the start of the target
                // sentence.
                if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount && ViewModel.Project.Sentences.SentenceCount + 1 <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                    ViewModel.Project.InsertStep(item.StepIndex, ViewModel.Project.ActionSection.Items[s], item.SentenceNO, 0, true);
                else
                {
                    // Once a limit is hit without a placeholder, nothing more is inserted.
                    if (lastEmptyStep == null)
                        return;
                    // If the target sentence is the placeholder itself, the placeholder is filled
                    // in place and the action ends.
                    if (item.Equals(lastEmptyStep))
                    {
                        lastEmptyStep.Section.Value = ViewModel.Project.ActionSection.Items[s];
                        return;
                    }
                    else
                    {
                        // Otherwise the placeholder is given up to free one slot, at most one more
                        // insertion is tried, and the action ends.
                        ViewModel.Project.RemoveStep(ViewModel.Project.Sentences.Items.Count - 1);
                        if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount && ViewModel.Project.Sentences.SentenceCount + 1 <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                            ViewModel.Project.InsertStep(item.StepIndex, ViewModel.Project.ActionSection.Items[s], item.SentenceNO, 0, true);
                        return;
                    }
                }
            }
        }
    }

    public override void Execute()
    {
    }
}

/// <summary>
/// Inserts the chosen sections before each selected step, within that step's sentence.
/// </summary>
internal class ActionSection_InsertSteptoSentencesbyStepAction : Abstract_StepAction
{
    public ActionSection_InsertSteptoSentencesbyStepAction(
        Gui.ViewModel viewModel,
        System.Collections.IEnumerable items,
        List<int> steps)
        : base(viewModel, false)
    {
        CopyUndoSteps();
        Execute(steps, items);
        CopyRedoSteps();
    }

    private void Execute(List<int> actionIndexs, System.Collections.IEnumerable items)
    {
        Step? lastEmptyStep = ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
            ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
            : null;
        // Only Step objects in the selection are used, sorted by StepIndex.
        List<Step> ss = items.OfType<Step>().ToList();
        ss.Sort((a, b) => a.StepIndex > b.StepIndex ? 1 : a.StepIndex < b.StepIndex ? -1 : 0);
        if (lastEmptyStep != null)
        {
            foreach (var item in ss)
            {
                foreach (var s in actionIndexs)
                {
                    // At exactly the limit, the placeholder is filled when it is the target;
                    // otherwise it is traded for one final insertion. Either way the action then
                    // stops.
                    if (ViewModel.Project.Sentences.StepCount == ViewModel.Project.Sentences.Items.MaxStepCount)
                    {
                        if (lastEmptyStep.Equals(item))
                        {
                            lastEmptyStep.Section.Value = ViewModel.Project.ActionSection.Items[s];
                            return;
                        }
                        ViewModel.Project.RemoveStep(lastEmptyStep.StepIndex);
                        ViewModel.Project.InsertStep(item.StepIndex, ViewModel.Project.ActionSection.Items[s], item.SentenceNO, item.SentenceIndex, false);
                        return;
                    }
                    // Stops as soon as one more step would exceed the limit.
                    if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                        return;
                    ViewModel.Project.InsertStep(item.StepIndex, ViewModel.Project.ActionSection.Items[s], item.SentenceNO, item.SentenceIndex, false);
                }
            }
        }
        else
        {
            foreach (var item in ss)
            {
                foreach (var s in actionIndexs)
                {
                    // Stops at the step limit; without a placeholder there is no slot to reclaim.
                    if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                        return;
                    ViewModel.Project.InsertStep(item.StepIndex, ViewModel.Project.ActionSection.Items[s], item.SentenceNO, item.SentenceIndex, false);
                }
            }
        }
    }

    public override void Execute()
    {
    }
}

/// <summary>
/// Points an action section at a file, then reconciles all sections sharing its action source with
/// that source's channels.
/// </summary>
internal class ActionSection_MouseDoubleClickAction : Abstract_ActionSectionAction
{
    public ActionSection_MouseDoubleClickAction(
        Gui.ViewModel viewModel,
        Action_Section section,
        string file,
        object?[]? result,
        List<Tuple<Action_Section, int, string>> lists)
        : base(viewModel)
    {
        CopySections(UndoSections);
        CopyUndoSteps();
        Execute(file, section, result, lists);
        CopySections(RedoSections);
        CopyRedoSteps();
    }

    private void Execute(string file, Action_Section actionSection, object?[]? result, List<Tuple<Action_Section, int, string>> lists)
    {
        // Reconciliation happens only when the new path exists; the path is updated either way.
        actionSection.IsVirtualPath = false;
        actionSection.Path = file;
        if (File.Exists(actionSection.Path))
        {
            var action = actionSection.ActionSource;
            // Without a three-element result, matching is automatic. For example, channels A, B
            // and C with sections labelled A plus two unlabelled ones leave labels B and C to hand
            // out.
            if (result == null || result.Length != 3)
            {
                var labels = action.ActionChannels.Select(channel => channel.Label).ToList();
                // Labels already used by a section of this source are taken out of the pool.
                foreach (var one in ViewModel.Project.ActionSection.Items)
                {
                    if (action.Equals(one.ActionSource) && labels.Contains(one.ActionLabel))
                        labels.Remove(one.ActionLabel);
                }
                // Each remaining label goes to the first section of this source whose ActionLabel
                // is empty at that moment.
                foreach (var label in labels)
                {
                    foreach (var one in ViewModel.Project.ActionSection.Items)
                    {
                        if (action.Equals(one.ActionSource) && string.IsNullOrEmpty(one.ActionLabel))
                        {
                            for (int j = 0; j < action.ActionChannels.Count; j++)
                            {
                                if (action.ActionChannels[j].Label == label)
                                {
                                    one.ActionChannelIndex = j;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
                // Sections of this source that are still unlabelled are removed, walking backwards
                // so removals do not shift indices not yet visited.
                for (int i = ViewModel.Project.ActionSection.Items.Count - 1; i >= 0; i--)
                {
                    if (action.Equals(ViewModel.Project.ActionSection.Items[i].ActionSource) && string.IsNullOrEmpty(ViewModel.Project.ActionSection.Items[i].ActionLabel))
                    {
                        ViewModel.Project.RemoveActionSection(i);
                    }
                }
            }
            else
            {
                // The result holds labels to add, names of entries to remove and (old, new label)
                // pairs, in that order; an entry of the wrong type is treated as empty.
                var adds = result[0] as List<string> ?? new List<string>();
                var removes = result[1] as List<string>;
                if (removes == null)
                    removes = new List<string>();
                var changes = result[2] as List<Tuple<string, string>> ?? new List<Tuple<string, string>>();
                List<int> ns = new List<int>();
                // Each name is resolved to a section index through the first entry in lists whose
                // Item3 matches; all indices are collected before any removal.
                foreach (var remove in removes)
                {
                    foreach (var list in lists)
                    {
                        if (list.Item3 == remove)
                        {
                            ns.Add(list.Item1.Index);
                            break;
                        }
                    }
                }
                // Removal runs in reverse of the collected order, so ascending input removes later
                // positions first and keeps earlier indices valid.
                ns.Reverse();
                foreach (var n in ns)
                {
                    ViewModel.Project.RemoveActionSection(n);
                }
                List<Tuple<Action_Section, int>> ts = new List<Tuple<Action_Section, int>>();
                // Each new label must exist among the channels, or an exception carrying the
                // action path is thrown; a change whose old name matches no entry is ignored.
                foreach (var change in changes)
                {
                    int channelValue = -1;
                    foreach (var channel in action.ActionChannels)
                    {
                        if (channel.Label == change.Item2)
                        {
                            channelValue = action.ActionChannels.IndexOf(channel);
                            break;
                        }
                    }
                    if (channelValue == -1)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.APCorrespondingParameterDoesNotExist, action.Path.Value));
                    foreach (var list in lists)
                    {
                        if (list.Item3 == change.Item1)
                        {
                            ts.Add(Tuple.Create(list.Item1, channelValue));
                            break;
                        }
                    }
                }
                // Channel indices are applied only after every change has been resolved, so an
                // unknown label stops the action before any section is rebound, although removals
                // have already happened.
                foreach (var t in ts)
                {
                    t.Item1.ActionChannelIndex = t.Item2;
                }
                // Each added label creates a new section from this action.
                foreach (var add in adds)
                {
                    ViewModel.Project.AddActionSection(action, add);
                }
            }
        }
    }
}

/// <summary>
/// Removes sections at the given indices, in the order given.
/// </summary>
internal class ActionSection_RemoveAction : Abstract_ActionSectionAction
{
    public ActionSection_RemoveAction(Gui.ViewModel viewModel, IEnumerable<int> actionIndex)
        : base(viewModel)
    {
        CopySections(UndoSections);
        CopyUndoSteps();
        Execute(actionIndex);
        CopySections(RedoSections);
        CopyRedoSteps();
    }

    private void Execute(IEnumerable<int> actionIndex)
    {
        // Each removal sees the list as left by the previous one, so callers must pass indices in
        // an order, such as descending, that still points at the intended sections.
        foreach (var index in actionIndex)
        {
            ViewModel.Project.RemoveActionSection(index);
        }
    }
}

/// <summary>
/// Empties the action-section list as one undoable step.
/// </summary>
internal class ActionSection_RemoveAllAction : Abstract_ActionSectionAction
{
    public ActionSection_RemoveAllAction(Gui.ViewModel viewModel)
        : base(viewModel)
    {
        CopySections(UndoSections);
        CopyUndoSteps();
        // Removing index 0 repeatedly goes through RemoveActionSection for every section rather
        // than clearing the list directly.
        while (ViewModel.Project.ActionSection.Items.Count > 0)
        {
            ViewModel.Project.RemoveActionSection(0);
        }
        CopySections(RedoSections);
        CopyRedoSteps();
    }
}
