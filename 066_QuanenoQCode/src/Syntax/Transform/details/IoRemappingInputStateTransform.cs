/*
 * Rewrites the input-state section so that each state lists its matrix paths, followed by its
 * direct-input paths reordered by remapped pin. EnterInput_state_stmt records each state's name
 * and path texts in stateList. ExitInput_state_section then replaces all statements with
 * regenerated, column-aligned lines and clears the collected state. The matrix path count and the
 * direct input pin list are fetched lazily from the setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class IoRemappingInputStateTransform : SyntaxTransformRule
    {
        #region STATE

        private readonly IInputStateRemappingSetting inputStateSetting;
        private readonly IPinRemappingService remapping;

        public IoRemappingInputStateTransform(IInputStateRemappingSetting inputStateSetting, IPinRemappingService remapping)
        {
            this.inputStateSetting = inputStateSetting;
            this.remapping = remapping;
        }

        #endregion

        #region INPUT STATE
        /// <summary>
        /// -1 means not loaded yet. ReleaseResource does not reset it, so the count is fetched only
        /// once per instance.
        /// </summary>
        private int _matrixCount = -1;
        /// <summary>
        /// Null until first use, and reset after each section, so the next section queries the
        /// setting again.
        /// </summary>
        private List<PinName> _directInputPinList;

        private struct DirectKey_Path_Binding
        {
            public PinName ConvertedPin;
            public PinName OriginalPin;
            public string TargetPath;
        }

        private struct InputState
        {
            public List<DirectKey_Path_Binding> DirectPathBinding;
            public List<string> MatrixPath;
            public string Name;
        }

        private List<PinName> DirectInputPinList
        {
            get
            {
                if (_directInputPinList == null)
                {
                    _directInputPinList = inputStateSetting.GetDirectInputList();
                }

                return _directInputPinList;
            }
        }

        private int MatrixCount
        {
            get
            {
                if (_matrixCount == -1)
                {
                    _matrixCount = inputStateSetting.GetMatrixPathCount();
                }

                return _matrixCount;
            }
        }


        private List<InputState> stateList = new List<InputState>();

        public override void EnterInput_state_stmt([NotNull] QCodeParser.Input_state_stmtContext context)
        {
            var pathList = new List<string>();

            foreach (var p in context.input_state_path())
            {
                string path = Tokens.GetText(p);

                pathList.Add(path);
            }

            string name = context.ID().GetText();

            SaveInputState(name, pathList);
        }

        public override void ExitInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context)
        {
            var stmtList = context.input_state_stmt();


            // A section with no statements is left unchanged.
            if (stmtList.Length == 0)
            {
                return;
            }

            var sectionStartToken = stmtList[0].Start;

            var sectionEndToken = stmtList[stmtList.Length - 1].Stop;


            var sb = new StringBuilder();

            var sb2 = new StringBuilder();

            foreach (var state in stateList)
            {
                sb2.Clear();

                // Each field is left-aligned and padded to 8 characters ("S1:" becomes "S1:" plus
                // five spaces), and Trim drops the padding at the end of the line.
                sb2.AppendFormat("{0,-8}", state.Name + ":");

                if (state.MatrixPath != null)
                {
                    foreach (var p in state.MatrixPath)
                    {
                        sb2.AppendFormat(" {0,-8}", p);
                    }
                }

                foreach (var p in state.DirectPathBinding)
                {
                    sb2.AppendFormat(" {0,-8}", p.TargetPath);
                }

                sb.AppendLine(sb2.ToString().Trim());
            }


            // The range runs from the first statement's start to the last statement's stop, so any
            // hidden text between statements is replaced too.
            Rewriter.Replace(sectionStartToken, sectionEndToken, sb.ToString());

            ReleaseResource();
        }

        private void ReleaseResource()
        {
            stateList.Clear();

            _directInputPinList = null;
        }

        private void SaveInputState(string name, List<string> targetPathList)
        {
            var istate = new InputState();

            // MatrixPath stays null when there are no matrix paths, which is why the output loop
            // checks for null.
            if (MatrixCount > 0)
            {
                istate.MatrixPath = new List<string>();
            }

            istate.Name = name;

            // Paths are consumed in order, matrix columns first and direct pins after them;
            // missing ones become "X". Example: MatrixCount 2, paths [a,b,c], pins [P1,P2] gives
            // matrix a,b, then P1→c and P2→X.
            for (int i = 0; i < MatrixCount; i++)
            {
                if (i < targetPathList.Count)
                {
                    istate.MatrixPath.Add(targetPathList[i]);
                }
                else
                {
                    istate.MatrixPath.Add("X");
                }
            }

            istate.DirectPathBinding = new List<DirectKey_Path_Binding>();

            for (int i = 0; i < DirectInputPinList.Count; i++)
            {
                var orgPin = DirectInputPinList[i];

                var newPin = remapping.GetRemappingPin(orgPin);

                var binding = new DirectKey_Path_Binding();

                binding.OriginalPin = orgPin;

                binding.ConvertedPin = newPin;

                if (i + MatrixCount < targetPathList.Count)
                {
                    binding.TargetPath = targetPathList[i + MatrixCount];
                }
                else
                {
                    binding.TargetPath = "X";
                }

                // A pin with no remapped pin is dropped, so its column disappears from the output.
                if (binding.ConvertedPin != null)
                {
                    istate.DirectPathBinding.Add(binding);
                }
            }


            // Direct columns are reordered by the converted pin, using PinNameComparer.
            istate.DirectPathBinding.Sort(new CompareByConvertedPin());

            stateList.Add(istate);
        }


        class CompareByConvertedPin : IComparer<IoRemappingInputStateTransform.DirectKey_Path_Binding>
        {
            Compiler.PinNameComparer c = new Compiler.PinNameComparer();
            public int Compare(DirectKey_Path_Binding x, DirectKey_Path_Binding y)
            {
                return c.Compare(x.ConvertedPin, y.ConvertedPin);
            }
        }
        #endregion
    }
}
