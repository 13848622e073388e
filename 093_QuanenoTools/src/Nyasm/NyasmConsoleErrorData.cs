/*
 * The plain form of a console error. GetBase64Data encodes its text and locations for output on
 * the console as JSON.
 */
using System;
using System.Text;

namespace Quaneno.Tools.Nyasm
{
    internal class NyasmConsoleErrorData
    {
        public bool IsError { get; set; }

        public NyasmLocationData[] Locations { get; set; }

        public int MsgCode { get; set; }

        public string MsgText { get; set; }

        public NyasmConsoleErrorBase64Data GetBase64Data()
        {
            var data = new NyasmConsoleErrorBase64Data();
            data.IsError = this.IsError;
            data.MsgCode = this.MsgCode;
            // Encoding.UTF8.GetBytes throws on null, so MsgText must be set.
            data.MsgTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.MsgText));

            data.Locations = new NyasmLocationBase64Data[this.Locations.Length];
            for (int i = 0; i < this.Locations.Length; i++)
            {
                data.Locations[i] = this.Locations[i].GetBase64Data();
            }
            return data;
        }
    }
}
