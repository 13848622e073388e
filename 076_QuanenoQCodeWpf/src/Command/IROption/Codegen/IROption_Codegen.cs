/*
 * Maps infrared option settings onto text values and hands them to
 * LayoutManager.ReplaceOptionStatements in one call. Each property is converted to its written
 * form, with null standing for a setting that has no value, so ReplaceStatements should run after
 * all properties are set.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command.IROption.Codegen
{
    class IROption_Codegen
    {
        public bool TX_Mode { get; set; }
        public bool RX_Mode { get; set; }

        public IoPin TX { get; set; }
        public IoPin RX { get; set; }

        public int Bit { get; set; } = -1;
        /// <summary>
        /// Hz
        /// </summary>
        public int Carrier { get; set; } = -1;
        /// <summary>
        /// None leaves the Active option without a value; only Active_High and Active_Low produce
        /// "High" or "Low".
        /// </summary>
        public ShutDownLevelType Acive { get; set; } = ShutDownLevelType.None;
        /// <summary>
        /// 0 is disable CRC
        /// </summary>
        public int CRC { get; set; } = -1;

        public bool Wakeup { get; set; }
        public string Wakeup_Type { get; set; }
        public string Wakeup_Timer { get; set; }
        public IoPin Wakeup_Pin { get; set; }
        /// <summary>
        /// The three wake-up timings default to -1 and are written only when 0 or more, with
        /// Wakeup_Sleep in ms and the other two in us.
        /// </summary>
        public int Wakeup_Sleep { get; set; } = -1;
        public int Wakeup_Stabilization { get; set; } = -1;
        public int Wakeup_Active { get; set; } = -1;

        public void ReplaceStatements()
        {
            // Mode combines both flags: both set gives "TX + RX", one alone gives "RX" or "TX",
            // and neither gives null.
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent(Tokens_IR.Mode, RX_Mode && TX_Mode ? "TX + RX" : RX_Mode ? "RX" : TX_Mode ? "TX" : null),
                new VariableAssignStatementContent(Tokens_IR.TX_Pin, TX?.ToString("F")),
                new VariableAssignStatementContent(Tokens_IR.RX_Pin, RX?.ToString("F")),
                new VariableAssignStatementContent(Tokens_IR.Bit, Bit >= 0 ? $"{Bit}" : null),
                new VariableAssignStatementContent(Tokens_IR.FREQ, null, false),
                new VariableAssignStatementContent(Tokens_IR.CarrierFREQ, Carrier > 0 ? $"{Carrier / 1000f}K" : Carrier == 0 ? "Disable" : null),
                new VariableAssignStatementContent(Tokens_IR.Carry, null, false),
                new VariableAssignStatementContent(Tokens_IR.Carrier, null, false),
                new VariableAssignStatementContent(Tokens_IR.Active, Acive == ShutDownLevelType.Active_High ? "High" : Acive == ShutDownLevelType.Active_Low ? "Low" : null),
                new VariableAssignStatementContent(Tokens_IR.CRC, CRC > 0 ? $"{CRC}" : CRC == 0 ? "Disable" : null),

                new VariableAssignStatementContent(Tokens_IR.Wakeup, Wakeup ? "Enable" : null),
                new VariableAssignStatementContent(Tokens_IR.Wakeup_Type, Wakeup_Type),
                new VariableAssignStatementContent(Tokens_IR.Wakeup_Timer, Wakeup_Timer),
                new VariableAssignStatementContent(Tokens_IR.Wakeup_Pin, Wakeup_Pin?.ToString("F")),
                new VariableAssignStatementContent(Tokens_IR.Wakeup_Standby, Wakeup_Sleep >= 0 ? $"{Wakeup_Sleep}ms" : null),
                new VariableAssignStatementContent(Tokens_IR.Wakeup_Stable, Wakeup_Stabilization >= 0 ? $"{Wakeup_Stabilization}us" : null),
                new VariableAssignStatementContent(Tokens_IR.Wakeup_Enpower, Wakeup_Active >= 0 ? $"{Wakeup_Active}us" : null)
                );
        }
    }
}
