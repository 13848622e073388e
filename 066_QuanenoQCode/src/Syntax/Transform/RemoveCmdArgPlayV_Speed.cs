/*
 * Removes a speed-like argument from commands whose name contains playv in any letter case. It
 * picks the index from the argument types and removes it through the golden finger, not by editing
 * the list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax.Transform
{
    /// <summary>
    /// Remove the speed argument of play-v commands
    /// </summary>
    internal class RemoveCmdArgPlayV_Speed : IRemoveCmdArgSetting
    {
        private Regex re = new Regex("playv(s)?", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <see cref="IRemoveCmdArgSetting"/>
        public void ModifyCmdArg(string cmdName, List<CmdArgType> argList, IRemoveCmdArgGoldenFinger goldenFinger)
        {
            if (!re.IsMatch(cmdName)) { return; }

            // With three arguments led by a channel, a frequency or number in third place is
            // dropped. For example, CH, x, Number removes index 2.
            if (argList.Count == 3 && argList[0] == CmdArgType.CH)
            {
                if (argList[2] == CmdArgType.Frequency || argList[2] == CmdArgType.Number)
                {
                    goldenFinger.RemoveAt(2);
                }
            }

            // With two arguments and no leading channel, only a frequency in second place is
            // dropped.
            if (argList.Count == 2 && argList[0] != CmdArgType.CH && argList[1] == CmdArgType.Frequency)
            {
                goldenFinger.RemoveAt(1);
            }
        }
    }
}
