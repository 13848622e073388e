/*
 * Writes sync play options into the LED strip section: colour order, the two code options and a
 * bracketed pin list with counts.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Command;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.LED.Codegen
{
    class SyncPlayCodegen : AbsLEDStripCodegen
    {
        public IList<PinData> CSV { get; } = new List<PinData>();
        protected override void CodegenItem(CodeSection section)
        {
            AddStatement(section, Tokens_LEDStrip.Sync_RGB, RGB);
            AddStatement(section, Tokens_LEDStrip.Sync_CODE0, CODE0);
            AddStatement(section, Tokens_LEDStrip.Sync_CODE1, CODE1);
            // Entries are written as "name:amount" joined by ", "; with an empty CSV list the
            // existing pin statement is left as it is.
            if (CSV.Count > 0)
            {
                var pins = $"{CSV[0].Pin.ToString("F")}:{CSV[0].Amount}";
                for (int i = 1; i < CSV.Count; i++)
                    pins += $", {CSV[i].Pin.ToString("F")}:{CSV[i].Amount}";
                AddStatement(section, Tokens_LEDStrip.Sync_CSV_DATA, "[" + pins + "]");
            }
        }
    }
}
