/*
 * Rewrites the output-state section so that each state's values follow the remapped pin order.
 * Each statement's name and values are recorded on entry. On leaving the section, every statement
 * is replaced by aligned lines built from stateList, and the collected state is cleared. Pins left
 * unused after remapping are added to each state as "X" columns.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class IoRemappingOutputStateTransform : SyntaxTransformRule
    {
        private readonly IOutputStateRemappingSetting outputStateSetting;
        private readonly IPinRemappingService remapping;

        public IoRemappingOutputStateTransform(IOutputStateRemappingSetting outputStateSetting, IPinRemappingService remapping)
        {
            this.outputStateSetting = outputStateSetting;
            this.remapping = remapping;
        }

        #region OUTPUT STATE

        /// <summary>
        /// Loaded lazily from the setting and cleared after each section, so each section reads it
        /// again.
        /// </summary>
        private List<PinName> _directOutputPinList;
        [DebuggerDisplay("OutputItem {OutputValue} {OriginalPin} -> {ConvertedPin}")]
        struct OutputItem
        {
            public string OutputValue;
            public PinName OriginalPin;
            public PinName ConvertedPin;
        }

        [DebuggerDisplay("OutputState Name={Name}")]
        struct OutputState
        {
            public List<OutputItem> Items;

            public string Name;
        }

        class CompareByConvertedPin : IComparer<OutputItem>
        {
            Compiler.PinNameComparer c = new Compiler.PinNameComparer();
            public int Compare(OutputItem x, OutputItem y)
            {
                return c.Compare(x.ConvertedPin, y.ConvertedPin);
            }
        }

        private List<PinName> DirectOutputPinList
        {
            get
            {
                if (_directOutputPinList == null)
                {
                    _directOutputPinList = outputStateSetting.GetDirectOutputList();
                }

                return _directOutputPinList;
            }
        }

        private List<OutputState> stateList = new List<OutputState>();

        public override void EnterOutput_state_stmt([NotNull] QCodeParser.Output_state_stmtContext context)
        {
            string name = context.ID().GetText();

            var outList = new List<string>();

            foreach (var o in context.output_state_value())
            {
                outList.Add(o.GetText());
            }

            SaveOutputState(name, outList);
        }

        public override void ExitOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context)
        {
            var iface_nlist = context.output_state_stmt();

            // A section with no statements is left unchanged.
            if (iface_nlist.Length == 0)
            {
                return;
            }

            var firstToken = iface_nlist[0].Start;

            var lastToken = iface_nlist[iface_nlist.Length - 1].Stop;

            var sb = new StringBuilder();

            var sb2 = new StringBuilder();

            foreach (var state in stateList)
            {
                sb2.Clear();

                sb2.AppendFormat("{0,-8}", state.Name + ":");

                foreach (var o in state.Items)
                {
                    // Each value is padded to 3 characters after a space; the line's trailing
                    // padding is trimmed.
                    sb2.AppendFormat(" {0,-3}", o.OutputValue);
                }

                sb.AppendLine(sb2.ToString().Trim());
            }

            // Replaces everything from the first statement's start to the last one's stop,
            // including hidden text between them; the final newline is trimmed away.
            Rewriter.Replace(firstToken, lastToken, sb.ToString().Trim());

            ReleaseResource();
        }

        private void ReleaseResource()
        {
            _directOutputPinList = null;

            stateList.Clear();
        }

        private void SaveOutputState(string name, List<string> outputValueList)
        {
            var ostate = new OutputState();

            ostate.Name = name;

            ostate.Items = new List<OutputItem>();

            for (int i = 0; i < DirectOutputPinList.Count; i++)
            {
                var orgPin = DirectOutputPinList[i];

                var newPin = remapping.GetRemappingPin(orgPin);

                var item = new OutputItem();

                item.OriginalPin = orgPin;
                item.ConvertedPin = newPin;

                // Values line up with the direct output pins by index, and missing values become
                // "X". A pin whose remapped pin is null is dropped with its value.
                if (i < outputValueList.Count)
                {
                    item.OutputValue = outputValueList[i];
                }
                else
                {
                    item.OutputValue = "X";
                }

                if (item.ConvertedPin != null)
                {
                    ostate.Items.Add(item);
                }
            }

            // Pins the service reports as unused after conversion get an "X" column with no
            // original pin, so every converted pin appears in each state.
            foreach (var notUsed in remapping.NotUsedPinAfterConvert)
            {
                var item = new OutputItem();

                item.OriginalPin = null;

                item.ConvertedPin = notUsed;

                item.OutputValue = "X";

                ostate.Items.Add(item);
            }

            // Sorting by converted pin makes the columns follow the new pin order.
            ostate.Items.Sort(new CompareByConvertedPin());

            stateList.Add(ostate);
        }
        #endregion
    }
}
