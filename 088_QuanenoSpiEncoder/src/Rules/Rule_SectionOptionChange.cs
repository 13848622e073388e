/*
 * Applies one value from the GUI to the sections selected in one list of the view model and
 * records the change on the undo stack. The value is an alignment, a padding, an LED strip format
 * or a colour order. Every Excuse keeps the same order: snapshot the sections, write the value
 * through SetSize or a direct loop, snapshot again, then push one undo entry. Voice rules rely on
 * the voice add command for both snapshots, MIDI and action rules let a Normal_*_Action take its
 * own undo and redo copies, and the rest build before and after lists of Undo* copies. In the
 * list-based rules, taking the first snapshot after the write would leave both lists identical.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;
using ProjectFactory = Quaneno.SpiEncoder.Factory.ProjectFactory;

namespace Quaneno.SpiEncoder.Rules
{
    /// <summary>
    /// Writes the chosen alignment or padding into each selected non-virtual section whose maximum
    /// allows it; the whole change undoes as a single step.
    /// </summary>
    internal abstract class Abstract_SectionSizeRule<T> : AbstractGuiRule<T>
    {
        protected Abstract_SectionSizeRule(ViewModel viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// The chosen value in bytes.
        /// </summary>
        protected abstract int Size { get; }

        /// <summary>
        /// Sets the size on every item of the selection that is of type TSection and not virtual.
        /// </summary>
        protected void SetSize<TSection>(IList selectedItems, System.Func<TSection, bool> isVirtualPath, System.Func<TSection, BaseOption<int>> option, System.Func<TSection, BaseOption<int>> maxOption)
        {
            // A null selection writes nothing, and the two snapshots the caller takes around this
            // call come out identical in content.
            if (selectedItems == null)
                return;
            // OfType drops selected items of any other section type, and the filter keeps a
            // section only when its path is real and its maximum is at least Size. Example: with
            // Size 8, a section whose maximum holds 4 is left as it is, and one holding 16 is set
            // to 8. ToList fixes the chosen sections before the first write, so changes raised by
            // the writes cannot alter which sections are visited.
            foreach (var section in selectedItems.OfType<TSection>().Where(section => !isVirtualPath(section) && maxOption(section).Value >= Size).ToList())
                option(section).Value = Size;
        }
    }

    internal abstract class Abstract_SectionAlignmentRule : Abstract_SectionSizeRule<AlignmentTypes>
    {
        protected Abstract_SectionAlignmentRule(ViewModel viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// Size is worked out again from the current Value through OptionFactory.GetAlignment each
        /// time it is read. SetSize reads it twice per section, once in the filter and once in the
        /// write.
        /// </summary>
        protected override int Size => OptionFactory.GetAlignment(Value);
    }

    internal abstract class Abstract_SectionPaddingRule : Abstract_SectionSizeRule<PaddingTypes>
    {
        protected Abstract_SectionPaddingRule(ViewModel viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// As for alignment, except that OptionFactory.GetPadding turns the PaddingTypes value into
        /// the byte count.
        /// </summary>
        protected override int Size => OptionFactory.GetPadding(Value);
    }

    /// <summary>
    /// Voice sections take their undo support from GetVoiceSection_AddCommand rather than from a
    /// separate action object.
    /// </summary>
    internal class Rule_VoiceSection_AlignmentChange : Abstract_SectionAlignmentRule
    {
        public Rule_VoiceSection_AlignmentChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // When the view model has no add command, the sizes still change but no backup is
            // taken and no undo step is made here.
            var command = ViewModel.GetVoiceSection_AddCommand;
            // The backup has to come before SetSize so the command holds the old alignments.
            // PushAction after the write then records the step.
            command?.BackupSections();
            SetSize<Voice_Section>(ViewModel.VoiceSectionSelectedItems, section => section.IsVirtualPath, section => section.Alignment, section => section.MaxAlignment);
            command?.PushAction(true);
        }
    }

    internal class Rule_VoiceSection_PaddingChange : Abstract_SectionPaddingRule
    {
        public Rule_VoiceSection_PaddingChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            var command = ViewModel.GetVoiceSection_AddCommand;
            command?.BackupSections();
            SetSize<Voice_Section>(ViewModel.VoiceSectionSelectedItems, section => section.IsVirtualPath, section => section.Padding, section => section.MaxPadding);
            command?.PushAction(true);
        }
    }

    internal class Rule_MidiSection_AlignmentChange : Abstract_SectionAlignmentRule
    {
        public Rule_MidiSection_AlignmentChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // The action copies the MIDI sections before the write and again after it. It reaches
            // the undo stack only when CompareSections returns false for those two copies.
            var action = new Normal_MidiSection_Action(ViewModel);
            action.BackupUndoSections();
            SetSize<Midi_Section>(ViewModel.MidiSectionSelectedItems, section => section.IsVirtualPath, section => section.Alignment, section => section.MaxAlignment);
            action.BackupRedoSections();
            if (!action.CompareSections())
                ViewModel.UndoManager.Push(action);
        }
    }

    internal class Rule_MidiSection_PaddingChange : Abstract_SectionPaddingRule
    {
        public Rule_MidiSection_PaddingChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // Padding follows the same backup, write, backup and compare order as the MIDI
            // alignment rule.
            var action = new Normal_MidiSection_Action(ViewModel);
            action.BackupUndoSections();
            SetSize<Midi_Section>(ViewModel.MidiSectionSelectedItems, section => section.IsVirtualPath, section => section.Padding, section => section.MaxPadding);
            action.BackupRedoSections();
            if (!action.CompareSections())
                ViewModel.UndoManager.Push(action);
        }
    }

    internal class Rule_ActionSection_AlignmentChange : Abstract_SectionAlignmentRule
    {
        public Rule_ActionSection_AlignmentChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // Action sections use their own action type, with the same backup, write, backup and
            // compare order as MIDI.
            var action = new Normal_ActionSection_Action(ViewModel);
            action.BackupUndoSections();
            SetSize<Action_Section>(ViewModel.ActionSectionSelectedItems, section => section.IsVirtualPath, section => section.Alignment, section => section.MaxAlignment);
            action.BackupRedoSections();
            if (!action.CompareSections())
                ViewModel.UndoManager.Push(action);
        }
    }

    internal class Rule_ActionSection_PaddingChange : Abstract_SectionPaddingRule
    {
        public Rule_ActionSection_PaddingChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            var action = new Normal_ActionSection_Action(ViewModel);
            action.BackupUndoSections();
            SetSize<Action_Section>(ViewModel.ActionSectionSelectedItems, section => section.IsVirtualPath, section => section.Padding, section => section.MaxPadding);
            action.BackupRedoSections();
            if (!action.CompareSections())
                ViewModel.UndoManager.Push(action);
        }
    }

    internal class Rule_UserDefinedSection_AlignmentChange : Abstract_SectionAlignmentRule
    {
        public Rule_UserDefinedSection_AlignmentChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // The before list copies every user-defined section, not only the selected ones, so
            // the undo action receives the state of the whole collection.
            var before = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
            SetSize<UserDefined_Section>(ViewModel.UserDefinedSectionSelectedItems, section => section.IsVirtualPath, section => section.Alignment, section => section.MaxAlignment);
            var after = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
            // The undo action receives both lists and is pushed only when
            // ProjectFactory.CompareSections returns false for them.
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_UserDefinedSection_Action(ViewModel, before, after));
        }
    }

    internal class Rule_UserDefinedSection_PaddingChange : Abstract_SectionPaddingRule
    {
        public Rule_UserDefinedSection_PaddingChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // Padding uses the same whole-collection snapshots as the alignment rule above.
            var before = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
            SetSize<UserDefined_Section>(ViewModel.UserDefinedSectionSelectedItems, section => section.IsVirtualPath, section => section.Padding, section => section.MaxPadding);
            var after = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_UserDefinedSection_Action(ViewModel, before, after));
        }
    }

    internal class Rule_CyberonVoiceRecognitionSection_AlignmentChange : Abstract_SectionAlignmentRule
    {
        public Rule_CyberonVoiceRecognitionSection_AlignmentChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // Voice-recognition sections follow the same before-and-after list pattern, with their
            // own undo copy type and undo action.
            var before = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
            SetSize<CyberonVoiceRecognition_Section>(ViewModel.CyberonVoiceRecognitionSectionSelectedItems, section => section.IsVirtualPath, section => section.Alignment, section => section.MaxAlignment);
            var after = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_CyberonVoiceRecognitionSection_Action(ViewModel, before, after));
        }
    }

    internal class Rule_CyberonVoiceRecognitionSection_PaddingChange : Abstract_SectionPaddingRule
    {
        public Rule_CyberonVoiceRecognitionSection_PaddingChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            var before = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
            SetSize<CyberonVoiceRecognition_Section>(ViewModel.CyberonVoiceRecognitionSectionSelectedItems, section => section.IsVirtualPath, section => section.Padding, section => section.MaxPadding);
            var after = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_CyberonVoiceRecognitionSection_Action(ViewModel, before, after));
        }
    }

    internal class Rule_LEDStripSection_AlignmentChange : Abstract_SectionAlignmentRule
    {
        public Rule_LEDStripSection_AlignmentChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // LED strip sizes follow the list pattern too. The format and colour-order rules below
            // use the same LED strip snapshots and undo action.
            var before = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            SetSize<LEDStrip_Section>(ViewModel.LEDStripSectionSelectedItems, section => section.IsVirtualPath, section => section.Alignment, section => section.MaxAlignment);
            var after = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_LEDStripSection_Action(ViewModel, before, after));
        }
    }

    internal class Rule_LEDStripSection_PaddingChange : Abstract_SectionPaddingRule
    {
        public Rule_LEDStripSection_PaddingChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            var before = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            SetSize<LEDStrip_Section>(ViewModel.LEDStripSectionSelectedItems, section => section.IsVirtualPath, section => section.Padding, section => section.MaxPadding);
            var after = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_LEDStripSection_Action(ViewModel, before, after));
        }
    }

    /// <summary>
    /// Writes the chosen format into each selected non-virtual LED strip section, as one undo step.
    /// </summary>
    internal class Rule_FormatChange : AbstractGuiRule<ActionEncodingLEDStripFormat>
    {
        public Rule_FormatChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            var before = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            // Unlike the size rules, no maximum limits this write. Every selected LED strip
            // section with a real path takes the chosen format, and a null selection changes
            // nothing.
            if (ViewModel.LEDStripSectionSelectedItems != null)
                foreach (var section in ViewModel.LEDStripSectionSelectedItems.OfType<LEDStrip_Section>().Where(section => !section.IsVirtualPath).ToList())
                    section.Format.Value = Value;
            var after = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_LEDStripSection_Action(ViewModel, before, after));
        }
    }

    /// <summary>
    /// Writes the chosen colour order into each selected non-virtual LED strip section, as one undo
    /// step.
    /// </summary>
    internal class Rule_FileColorOrderChange : AbstractGuiRule<ActionEncodingColorOrder>
    {
        public Rule_FileColorOrderChange(ViewModel viewModel) : base(viewModel)
        {
        }

        public override void Excuse()
        {
            // Same flow as the format rule, but writing FileColorOrder. Both lists cover every LED
            // strip section, so the comparison sees the whole collection.
            var before = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            if (ViewModel.LEDStripSectionSelectedItems != null)
                foreach (var section in ViewModel.LEDStripSectionSelectedItems.OfType<LEDStrip_Section>().Where(section => !section.IsVirtualPath).ToList())
                    section.FileColorOrder.Value = Value;
            var after = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_LEDStripSection_Action(ViewModel, before, after));
        }
    }
}
