/*
 * Moves a code-version letter forward to the nearest letter whose alphabet index modulo 7 equals
 * the index of the given vdd level.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.Config.details
{
    class CodeVerRule : ICodeVerRule
    {
        public char GetCodeVer(char ch, CodeVerRuleData extraInfo)
        {
            var vddi = new Dictionary<VoltageType, int>()
            {
                {VoltageType.Low, 0},
                {VoltageType.Middle,1},
                {VoltageType.High,2},
                {VoltageType.V4_5, 3 },
            }[extraInfo.Vdd];
            // Example: 'F' with Low gives chi 5 and vddi 0, so vddi becomes 7 and the result is
            // 'H'. A letter whose index already matches is returned unchanged.
            var chi = (char.ToUpper(ch) - 'A') % 7;
            if (chi != vddi)
            {
                if (chi > vddi)
                {
                    vddi += 7;
                }
                ch = (char)(ch + (vddi - chi));
            }

            return ch;
        }
    }
}
