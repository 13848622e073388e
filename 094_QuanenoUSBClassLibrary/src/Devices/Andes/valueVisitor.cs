/*
 * Stores the text of a value pair in the shared Data field, with a later value pair overwriting an
 * earlier one.
 */
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class valueVisitor : GdbMiOutputWalker
    {
        private readonly ParseResult _info;

        public valueVisitor(ParseResult model)
        {
            _info = model;
        }
        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (kvp.Name == "value")
            {
                _info.Data = kvp.Value.ToString();
            }
        }
        /// <summary>
        /// Splits on spaces and reads each token as a hex byte, so "ff 00" gives {0xFF, 0x00}.
        /// Blank text gives null, and a bad token throws.
        /// </summary>
        public byte[] GetOPcode(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            string[] arrayString = text.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            byte[] bytes = new byte[arrayString.Length];
            for (int i = 0; i < (arrayString.Length); i++)
            {
                bytes[i] = System.Convert.ToByte(arrayString[i], 16);
            }
            return bytes;
        }
    }
}
