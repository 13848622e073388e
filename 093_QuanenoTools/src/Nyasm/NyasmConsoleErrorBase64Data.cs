/*
 * The JSON shape of a console error whose text is UTF-8 Base64. GetData decodes it into
 * NyasmConsoleErrorData, converting each location the same way.
 */
using System;
using System.Text;

namespace Quaneno.Tools.Nyasm
{
    internal class NyasmConsoleErrorBase64Data
    {
        public bool IsError { get; set; }

        public NyasmLocationBase64Data[] Locations { get; set; }

        public int MsgCode { get; set; }

        public string MsgTextBase64 { get; set; }

        public NyasmConsoleErrorData GetData()
        {
            var data = new NyasmConsoleErrorData();
            data.IsError = this.IsError;
            data.MsgCode = this.MsgCode;
            // Invalid Base64 throws here. NyasmConsoleErrorParser catches that and reports the
            // line as unparsed.
            data.MsgText = Encoding.UTF8.GetString(Convert.FromBase64String(this.MsgTextBase64));

            data.Locations = new NyasmLocationData[this.Locations.Length];
            for (int i = 0; i < this.Locations.Length; i++)
            {
                data.Locations[i] = this.Locations[i].GetData();
            }
            return data;
        }
    }
}
