/*
 * Binds menu check marks to the static rename settings in RenameService, one class per option.
 * MatchCase maps its check state straight onto CaseMatch. Every other class belongs to one of
 * three groups: letter case, file-name rule or auto-number rule. Each of these reports checked
 * when the shared rule equals its own value. Because all instances read and write the same static
 * fields, checking one option in a group makes the others in that group report unchecked on their
 * next read.
 */
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    /// <summary>
    /// This is the only two-way option here: clearing the check sets CaseMatch to false.
    /// </summary>
    internal class RenameCommand_MatchCase : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.CaseMatch; }
            set { RenameService.CaseMatch = value; }
        }
    }
    internal class RenameCommand_LetterRulerFirst : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.LetterRule == LetterCase.First; }
            set
            {
                // A false value is ignored, so an option cannot be unchecked directly. The group
                // changes only when another of its options is checked, so it always shows the last
                // option chosen.
                if (value)
                {
                    RenameService.LetterRule = LetterCase.First;
                }
            }
        }
    }
    internal class RenameCommand_LetterRulerLower : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.LetterRule == LetterCase.Lower; }
            set
            {
                if (value)
                {
                    RenameService.LetterRule = LetterCase.Lower;
                }
            }
        }
    }
    internal class RenameCommand_LetterRulerUpper : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.LetterRule == LetterCase.Upper; }
            set
            {
                if (value)
                {
                    RenameService.LetterRule = LetterCase.Upper;
                }
            }
        }
    }
    /// <summary>
    /// Checking None is the only way to set LetterCase.None, since unchecking another option
    /// changes nothing.
    /// </summary>
    internal class RenameCommand_LetterRulerNone : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.LetterRule == LetterCase.None; }
            set
            {
                if (value)
                {
                    RenameService.LetterRule = LetterCase.None;
                }
            }
        }
    }

    /// <summary>
    /// Replace, Remove, None, InsertBefore and InsertAfter all write NameRule, so at most one of
    /// these five reports checked.
    /// </summary>
    internal class RenameCommand_ChangeFilenameRulerReplace : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.NameRule == NameCase.Replace; }
            set
            {
                if (value)
                {
                    RenameService.NameRule = NameCase.Replace;
                }
            }
        }
    }
    internal class RenameCommand_ChangeFilenameRulerRemove : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.NameRule == NameCase.Remove; }
            set
            {
                if (value)
                {
                    RenameService.NameRule = NameCase.Remove;
                }
            }
        }
    }
    internal class RenameCommand_ChangeFilenameRulerNone : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.NameRule == NameCase.None; }
            set
            {
                if (value)
                {
                    RenameService.NameRule = NameCase.None;
                }
            }
        }
    }

    /// <summary>
    /// InsertBefore and InsertAfter share NameRule with Replace and Remove, so choosing an insert
    /// position also clears any replace or remove choice.
    /// </summary>
    internal class RenameCommand_ChangeFilenameInsertBefore : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.NameRule == NameCase.InsertBefore; }
            set
            {
                if (value)
                {
                    RenameService.NameRule = NameCase.InsertBefore;
                }
            }
        }
    }
    internal class RenameCommand_ChangeFilenameInsertAfter : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.NameRule == NameCase.InsertAfter; }
            set
            {
                if (value)
                {
                    RenameService.NameRule = NameCase.InsertAfter;
                }
            }
        }
    }

    /// <summary>
    /// Before, After and None form the auto-number group. All three write NumberRule and follow the
    /// same ignore-false rule as the other groups.
    /// </summary>
    internal class RenameCommand_AutoNumberRulerBefore : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.NumberRule == NumberCase.Before; }
            set
            {
                if (value)
                {
                    RenameService.NumberRule = NumberCase.Before;
                }
            }
        }
    }

    internal class RenameCommand_AutoNumberRulerAfter : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.NumberRule == NumberCase.After; }
            set
            {
                if (value)
                {
                    RenameService.NumberRule = NumberCase.After;
                }
            }
        }
    }

    internal class RenameCommand_AutoNumberRulerNone : absCheckedCommand
    {
        public override bool Checked
        {
            get { return RenameService.NumberRule == NumberCase.None; }
            set
            {
                if (value)
                {
                    RenameService.NumberRule = NumberCase.None;
                }
            }
        }
    }
}
