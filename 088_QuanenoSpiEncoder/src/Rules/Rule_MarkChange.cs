/*
 * Sets the Mark of each selected non-virtual-path voice section to the rule's boolean Value,
 * between the add command's BackupSections and PushAction calls.
 */
using System.Linq;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Rules
{
    internal class Rule_MarkChange : AbstractGuiRule<bool>
    {
        #region Constructors

        public Rule_MarkChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion Constructors

        #region Methods

        public override void Excuse()
        {
            // Without the command, marks still change but backup and push are skipped.
            var command = ViewModel.GetVoiceSection_AddCommand;
            if (command != null)
                command.BackupSections();
            // Non-Voice_Section items and virtual-path sections keep their marks.
            if (ViewModel.VoiceSectionSelectedItems != null)
                foreach (var section in ViewModel.VoiceSectionSelectedItems.OfType<Voice_Section>()
                                                 .Where(section => !section.IsVirtualPath))
                    section.Mark.Value = Value;
            if (command != null)
                command.PushAction(true);
        }

        #endregion Methods
    }
}
