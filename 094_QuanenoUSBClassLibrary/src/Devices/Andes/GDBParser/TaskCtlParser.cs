/*
 * Reads a printed TaskCtl structure line by line. The echoed print command creates a fresh
 * TaskInfo and sets success. Each later line before the prompt fills one field by splitting on '='
 * and then on spaces.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class TaskCtlParser : ParserBase
    {
        public TaskInfo Task
        {
            get;
            private set;
        }

        protected override void ParseItem(string value)
        {

            // Example: '"wait=3"' loses its quotes and splits into 'wait' and '3', so Wait becomes
            // 3.
            if (value.Contains("wait"))
            {
                var temp = value.Trim('"').Split('=');
                this.Task.Wait = int.Parse(temp[1]);
                return;
            }

            // Any line containing "return_func_state" also contains "return_func", so such lines
            // are excluded here and left to the later branch.
            if (value.Contains("return_func") && !value.Contains("return_func_state"))
            {
                var temp = value.Trim('"').Split('=');
                // Takes the third piece split on single spaces and strips angle brackets. Example:
                // 'return_func = 0x1234 <foo>' gives ' 0x1234 <foo>' after '=', which splits into
                // '', '0x1234' and '<foo>', yielding 'foo'.
                temp = temp[1].Split(' ');
                this.Task.Return_Func = temp[2].Trim( '<', '>');
                return;
            }
            if (value.Contains("return_func_state"))
            {
                var temp = value.Trim('"').Split('=');
                temp = temp[1].Split(' ');
                // Only the first space-separated piece is parsed, so the number must directly
                // follow '=' with no space between.
                this.Task.Return_Func_State = int.Parse(temp[0]);
                return;
            }
            if (value.Contains("func_state"))
            {
                var temp = value.Trim('"').Split('=');
                temp = temp[1].Split(' ');
                // Lines holding only func_state write Return_Func_State too, using the same
                // parsing.
                this.Task.Return_Func_State = int.Parse(temp[0]);
                return;
            }
        }

        protected override bool ParseKey(string value)
        {
            if (value.Contains("&\"p TaskCtl"))
            {
                this.Task = new TaskInfo();
                Success = true;
                return true;
            }
            return false;
        }
    }
}
