/*
 * Binds rename text boxes to the static RenameService settings. The three string settings pass
 * text through unchanged. The three numeric ones show the number as text and accept new text only
 * when it parses as an int.
 */
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    internal class RenameCommand_ReplaceString : absTextboxCommand
    {
        public override string Text
        {
            get { return RenameService.ReplaceString; }
            set { RenameService.ReplaceString = value; }
        }
    }
    internal class RenameCommand_BeReplaceString : absTextboxCommand
    {
        public override string Text
        {
            get { return RenameService.BeReplaceString; }
            set { RenameService.BeReplaceString = value; }
        }
    }
    internal class RenameCommand_NameString : absTextboxCommand
    {
        public override string Text
        {
            get { return RenameService.NameString; }
            set { RenameService.NameString = value; }
        }
    }
    internal class RenameCommand_AutoNumberZeroFill : absTextboxCommand
    {
        public override string Text
        {
            get { return RenameService.ZeroFill.ToString(); }
            set
            {
                int x;
                // Text that does not parse, such as abc or an empty box, is ignored and the
                // previous ZeroFill stays. Text of 007 is stored as 7 and then shown as 7.
                if (int.TryParse(value, out x))
                {
                    RenameService.ZeroFill = int.Parse(value);
                }
            }
        }
    }

    internal class RenameCommand_AutoNumberIncrement : absTextboxCommand
    {
        public override string Text
        {
            get { return RenameService.NumberIncrease.ToString(); }
            set
            {
                int x;
                if (int.TryParse(value, out x))
                {
                    RenameService.NumberIncrease = int.Parse(value);
                }
            }
        }
    }

    internal class RenameCommand_AutoNumberStart : absTextboxCommand
    {
        public override string Text
        {
            get { return RenameService.NumberStart.ToString(); }
            // Leading signs and surrounding spaces parse under the int.TryParse defaults, so -2
            // sets a start of -2.
            set
            {
                int x;
                if (int.TryParse(value, out x))
                {
                    RenameService.NumberStart = x;
                }
            }
        }
    }
}
