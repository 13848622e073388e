/*
 * Sorts action sections by the first number in each label inside groups that share an action
 * source, and records path and label pairs before and after so the sort can be undone. The
 * constructor groups and sorts the sections and joins the groups into one list. It takes the
 * section and step snapshots around the reorder. Undo and Redo look up each recorded pair in the
 * live list and move the matching sections back into the stored order.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.SpiEncoder
{
    class ActionLabelSortAction : Abstract_StepAction
    {
        protected List<Tuple<string, string>> UndoSections = new List<Tuple<string, string>>();
        protected List<Tuple<string, string>> RedoSections = new List<Tuple<string, string>>();

        public ActionLabelSortAction(ViewModel viewModel)
            : base(viewModel, false)
        {
            var tmp = new List<Action_Section>();
            // Sections are bucketed by ActionSource, and each sorted bucket is then appended to
            // tmp in turn.
            var dict = new Dictionary<ActionSource, List<Action_Section>>();

            foreach (var section in ViewModel.Project.ActionSection.Items)
            {
                if (!dict.ContainsKey(section.ActionSource))
                    dict.Add(section.ActionSource, new List<Action_Section>());

                dict[section.ActionSource].Add(section);
            }

            foreach (var keyPair in dict)
            {
                // Two unnumbered labels keep their index order, and a numbered label sorts before
                // an unnumbered one; otherwise the numbers decide, so "B2" sorts before "A10"
                // because 2 is less than 10.
                keyPair.Value.Sort(new Comparison<Action_Section>((Action_Section x, Action_Section y) =>
                {
                    if (x.Equals(y))
                        return 0;
                    else
                    {
                        // Only the first run of digits counts, so "L2x9" sorts as 2.
                        var xMatch = Regex.Match(x.ActionLabel, @"(\d+)");
                        var yMatch = Regex.Match(y.ActionLabel, @"(\d+)");

                        int xi = 0;
                        int yi = 0;
                        bool xp = false;
                        bool yp = false;

                        // A digit run too large for int fails TryParse and is treated as having no
                        // number.
                        if (xMatch.Success)
                            xp = int.TryParse(xMatch.Groups[1].Value, out xi);

                        if (yMatch.Success)
                            yp = int.TryParse(yMatch.Groups[1].Value, out yi);

                        if ((string.IsNullOrEmpty(x.ActionLabel) && string.IsNullOrEmpty(y.ActionLabel)) || ((!xMatch.Success && !yMatch.Success) || (!xp && !yp)))
                        {
                            if (x.Index < y.Index)
                                return -1;
                            else if (x.Index > y.Index)
                                return 1;
                            else
                                return 0;
                        }
                        else if ((!string.IsNullOrEmpty(x.ActionLabel) && string.IsNullOrEmpty(y.ActionLabel)) || ((xMatch.Success && !yMatch.Success) || (xp && !yp)))
                            return -1;
                        else if ((string.IsNullOrEmpty(x.ActionLabel) && !string.IsNullOrEmpty(y.ActionLabel)) || ((!xMatch.Success && yMatch.Success) || (!xp && yp)))
                            return 1;
                        else if (xi < yi)
                            return -1;
                        else if (xi > yi)
                            return 1;
                        else
                            return 0;
                    }
                }));

                tmp.AddRange(keyPair.Value);
            }

            UndoSections.Clear();

            foreach (var section in ViewModel.Project.ActionSection.Items)
                UndoSections.Add(Tuple.Create(section.Path, section.ActionLabel));

            // CopyUndoSteps must run before the reorder and CopyRedoSteps after it, so the step
            // snapshots bracket the change.
            CopyUndoSteps();

            Execute(tmp);

            CopyRedoSteps();

            RedoSections.Clear();

            foreach (var section in ViewModel.Project.ActionSection.Items)
                RedoSections.Add(Tuple.Create(section.Path, section.ActionLabel));
        }

        private void Execute(IList<Action_Section> sections)
        {
            for (int index = 0; index < sections.Count; index++)
            {
                // Entries no longer in the list are skipped, as are nulls from a failed lookup,
                // and their target index is left unchanged.
                if (ViewModel.Project.ActionSection.Items.Contains(sections[index]))
                    ViewModel.Project.ModifyActionSection(index, sections[index]);
            }
        }

        public override void Undo()
        {
            UpdateActions(UndoSections);

            base.Undo();
        }

        public override void Redo()
        {
            UpdateActions(RedoSections);

            base.Redo();
        }

        private void UpdateActions(IEnumerable<Tuple<string, string>> lists)
        {
            var tmp = new List<Action_Section>();

            foreach (var tuple in lists)
            {
                tmp.Add(null);

                foreach (var item in ViewModel.Project.ActionSection.Items)
                {
                    // Sections are matched by path and label, so if two share both, each lookup
                    // finds the first one. An unmatched pair stays null and Execute skips it.
                    if (item.Path == tuple.Item1 && item.ActionLabel == tuple.Item2)
                    {
                        tmp[tmp.Count - 1] = item;

                        break;
                    }
                }
            }

            Execute(tmp);
        }

        public override void Execute()
        {

        }
    }
}
