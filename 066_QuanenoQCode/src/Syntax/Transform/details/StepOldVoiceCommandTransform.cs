/*
 * Replaces old voice-control calls with their new spelling using a sorted lookup table. Each table
 * key is the lowercased old name, and a visited call's name is lowercased the same way before a
 * binary search, so matching ignores case. A match replaces the entire call, from its first to its
 * last token, with the new text.
 */
using Antlr4.Runtime.Misc;
using System;
using System.Diagnostics;

namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// 將舊式的發聲指令（例如 StopV0）轉換成新的寫法（例如 StopV(ch0)）。
    /// </summary>
    internal class StepOldVoiceCommandTransform : SyntaxTransformRule
    {
        /// <summary>
        /// OldName is the sort and search key; NewName is carried along and ignored by CompareTo.
        /// </summary>
        [DebuggerDisplay("CmdDef {OldName} -> {NewName}")]
        private struct CmdDef : IComparable<CmdDef>
        {
            public string NewName;

            public string OldName;

            public CmdDef(string oldName, string newName)
            {
                this.OldName = oldName.ToLower();
                this.NewName = newName;
            }

            public int CompareTo(CmdDef other)
            {
                return OldName.CompareTo(other.OldName);
            }
        }

        private CmdDef[] replaceCommandPattern;

        public StepOldVoiceCommandTransform()
        {
            replaceCommandPattern = new CmdDef[] {
                new CmdDef("StopV0", "StopV(ch0)"),
                new CmdDef("StopV1", "StopV(ch1)"),
                new CmdDef("StopV2", "StopV(ch2)"),
                new CmdDef("StopV3", "StopV(ch3)"),

                new CmdDef("PauseV0", "PauseV(ch0)"),
                new CmdDef("PauseV1", "PauseV(ch1)"),
                new CmdDef("PauseV2", "PauseV(ch2)"),
                new CmdDef("PauseV3", "PauseV(ch3)"),

                new CmdDef("ResumeV0", "ResumeV(ch0)"),
                new CmdDef("ResumeV1", "ResumeV(ch1)"),
                new CmdDef("ResumeV2", "ResumeV(ch2)"),
                new CmdDef("ResumeV3", "ResumeV(ch3)"),

                new CmdDef("RampDn", "RampDown")

            };
            // Array.BinarySearch in EnterCmd_func_call needs this ordering, and both rely on the
            // same CompareTo.
            Array.Sort(replaceCommandPattern);
        }

        public override void EnterCmd_func_call([NotNull] global::Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_func_callContext context)
        {
            string command = context.ID().GetText();
            // A probe with only OldName set. For example, "stopv2" finds the StopV2 entry and the
            // call becomes "StopV(ch2)", dropping anything that followed the name.
            var searchObj = new CmdDef(command, null);
            int index = Array.BinarySearch(replaceCommandPattern, searchObj);
            if (index >= 0)
            {
                string newName = replaceCommandPattern[index].NewName;
                Rewriter.Replace(context.Start, context.Stop, newName);
            }
        }
    }
}
