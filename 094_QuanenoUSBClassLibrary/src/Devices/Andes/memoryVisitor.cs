/*
 * Reads a GDB MI memory array into a new MemoryInfo on the shared result. IsNeedParsing is set
 * only while that array is walked, and the begin, offset, end and contents pairs found inside fill
 * the one MemoryInfo.
 */
using Quaneno.Core; 

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    internal class memoryVisitor : GdbMiOutputWalker
    {
        /// <summary>
        /// Each byte is written as two hex characters in the contents text.
        /// </summary>
        private const int BYTE_DATA_SIZE = 2;
        private bool IsNeedParsing;

        private readonly ParseResult _info;

        public memoryVisitor(ParseResult info)
        {
            _info = info;
        }

        public override void VisitArray(GdbMiOutputArrayNode map)
        {
            if (map.Name == "memory")
            {
                IsNeedParsing = true;
                // Replaces any earlier MemoryInfo. When the array holds several entries, later
                // pairs overwrite the fields, so the last entry wins.
                _info.Memory = new MemoryInfo();
                base.VisitArray(map);
                IsNeedParsing = false;
            }
            else
            {
                base.VisitArray(map);
            }
        }

        public override void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            if (IsNeedParsing)
            {
                switch (kvp.Name)
                {
                    case "begin":
                        _info.Memory.Begin = StringUtils.ParseInteger(kvp.Value.ToString());
                        return;
                    case "offset":
                        _info.Memory.Offset = StringUtils.ParseInteger(kvp.Value.ToString());
                        return;
                    case "end":
                        _info.Memory.End = StringUtils.ParseInteger(kvp.Value.ToString());
                        return;
                    case "contents":
                        _info.Memory.Contents = GetContents(kvp.Value);
                        return;
                    default:
                        return;
                }
            }
            else
            {
                base.VisitKeyValuePair(kvp);
            }
        }

        /// <summary>
        /// Converts hex pairs to bytes: "0a1bff" gives {0x0A, 0x1B, 0xFF}. An odd trailing
        /// character is dropped, as in "abc" giving {0xAB}; blank text gives null, and non-hex
        /// characters throw.
        /// </summary>
        private byte[] GetContents(IGdbMiOutputNode node)
        {
            var text = node.ToString();
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            var length = text.Length / BYTE_DATA_SIZE;
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; i++)
            {
                var tmp = text.Substring(i * BYTE_DATA_SIZE, BYTE_DATA_SIZE);
                bytes[i] = System.Convert.ToByte(tmp, 16);
            }
            return bytes;
        }
    }
}
