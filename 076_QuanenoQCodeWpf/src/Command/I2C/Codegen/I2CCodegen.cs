/*
 * Collects I2C settings and turns them into option assignments by passing one content entry per
 * token to LayoutManager.ReplaceOptionStatements. Callers set the properties first and then call
 * ReplaceOptionStatements; nothing is written before that call.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command.I2C.Codegen
{
    class I2CCodegen
    {
        /// <summary>
        /// TimeOut, Address and AddressBit default to -1, which the write step treats as unset.
        /// </summary>
        public int TimeOut { get; set; } = -1;

        public I2CMode Mode { get; set; }
        public int Address { get; set; } = -1;
        public int AddressBit { get; set; } = -1;

        public string Speed { get; set; }
        public string Data { get; set; } = string.Empty;
        public string Clock { get; set; } = string.Empty;

        public bool Enabled { get; set; }

        public void ReplaceOptionStatements()
        {
            // The last argument of each entry is a condition: Mode needs only Enabled, the numbers
            // also need a value of 0 or more, and the strings need non-empty text; a TimeOut of 20
            // becomes "20ms".
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent(Tokens_I2C.Mode, Mode.GetDescription(), Enabled),
                new VariableAssignStatementContent(Tokens_I2C.TimeOut, string.Format("{0}ms", TimeOut), Enabled && TimeOut >= 0),
                new VariableAssignStatementContent(Tokens_I2C.Address, Address.ToString(), Enabled && Address >= 0),
                new VariableAssignStatementContent(Tokens_I2C.AddressBit, AddressBit.ToString(), Enabled && AddressBit >= 0),
                new VariableAssignStatementContent(Tokens_I2C.Speed, Speed, Enabled && !string.IsNullOrEmpty(Speed)),
                new VariableAssignStatementContent(Tokens_I2C.Data, Data, Enabled && !string.IsNullOrEmpty(Data)),
                new VariableAssignStatementContent(Tokens_I2C.Clock, Clock, Enabled && !string.IsNullOrEmpty(Clock))
                );
        }
    }
}
