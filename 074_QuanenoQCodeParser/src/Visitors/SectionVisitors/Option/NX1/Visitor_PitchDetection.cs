/*
 * Reads the pitch detection options into ParseInfo.Options.PitchDetection. The PitchType token
 * selects the detected signal type, and the DetectRnage token selects the range. Any accepted
 * value of either token also sets Enable, so one valid assignment is enough to turn detection on.
 * An unrecognised value is reported and leaves Enable untouched.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using Quaneno.QCode.Core.Project.Option;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_PitchDetection : OptionItemVisitor
    {
        public Visitor_PitchDetection(OptionAndIOPinSectionsVisitor visitor): base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[]{
               Tokens_PitchDetection.PitchType

              ,Tokens_PitchDetection.DetectRnage
               });
        }

        public override void Visit()
        {
            Visit(this.Type, Tokens_PitchDetection.PitchType);
            Visit(this.HighThreshold, Tokens_PitchDetection.DetectRnage);
        }

        /// <summary>
        /// Human maps to PitchType.Human and Tone to PitchType.PureTone. The anchored patterns
        /// require the whole value to match, so text such as Humanoid is rejected.
        /// </summary>
        private void Type(CodeVariableAssignStatement stmt)
        {
            string value;

            if (!GetValue(stmt, out value))
                return;

            if (IsMatch(value, "^Human$"))
            {
                ParseInfo.Options.PitchDetection.Enable = true;
                ParseInfo.Options.PitchDetection.Type = PitchType.Human;
                return;
            }
            else if (IsMatch(value, "^Tone$"))
            {
                ParseInfo.Options.PitchDetection.Enable = true;
                ParseInfo.Options.PitchDetection.Type = PitchType.PureTone;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Handles the DetectRnage token and stores Low, Middle or High as the PitchRange. Like
        /// Type, it enables pitch detection on its own, so a script that gives only a range still
        /// turns detection on with whatever Type was already set.
        /// </summary>
        private void HighThreshold(CodeVariableAssignStatement stmt)
        {
            string value;

            if (!GetValue(stmt, out value))
                return;

            if (IsMatch(value, "^Low$"))
            {
                ParseInfo.Options.PitchDetection.Enable = true;
                ParseInfo.Options.PitchDetection.Range = PitchRange.Low;
                return;
            }

            if (IsMatch(value, "^Middle$"))
            {
                ParseInfo.Options.PitchDetection.Enable = true;
                ParseInfo.Options.PitchDetection.Range = PitchRange.Middle;
                return;
            }

            if (IsMatch(value, "^High$"))
            {
                ParseInfo.Options.PitchDetection.Enable = true;
                ParseInfo.Options.PitchDetection.Range = PitchRange.High;
                return;
            }

            ERROR_INVALID_VALUE(stmt);
        }
    }
}
