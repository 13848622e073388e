using System.IO;

namespace Quaneno.Assembly.Disa.Outputs
{
    /// <summary>
    /// Writes the listing: one line per instruction with its address, code bytes, text and the
    /// comment of its operands; labels on their own line; ORG lines where the output restarts.
    /// With FormatAsAsm the address and code columns are left out, so the text assembles again.
    /// </summary>
    internal abstract class AbstractDisaOutput : IDisaOutput
    {
        private const int CodeColumnWidth = 20;

        private readonly DisaConfig _config;
        private readonly TextWriter _writer;
        private readonly IInstTextConverter _instTextConverter;

        protected AbstractDisaOutput(DisaConfig config, TextWriter writer, IInstTextConverter instTextConverter)
        {
            _config = config;
            _writer = writer;
            _instTextConverter = instTextConverter;
        }

        public void OutInst(IDisaDataImp data)
        {
            var text = _instTextConverter.SingleLineToText(data);
            var comment = data.GetCommentText(_config);
            if (_config.FormatAsAsm)
            {
                _writer.WriteLine("\t{0}{1}", text, string.IsNullOrEmpty(comment) ? "" : "\t" + comment);
                return;
            }
            _writer.WriteLine("{0} {1} {2}{3}", GetAddrText(data), GetCodeText(data).PadRight(CodeColumnWidth), text,
                string.IsNullOrEmpty(comment) ? "" : "\t" + comment);
        }

        /// <summary>
        /// The offset is in bytes; word-mode outputs convert it first.
        /// </summary>
        public virtual void OutLabel(int offset, string name)
        {
            _writer.WriteLine("{0}:", name);
        }

        public void Close()
        {
            _writer.Flush();
        }

        public virtual void AddOrg(int address)
        {
            _writer.WriteLine("\torg 0x{0:X}", address);
        }

        /// <summary>
        /// The byte address in eight hex digits; a pseudo code (address -1) gets blanks.
        /// </summary>
        protected virtual string GetAddrText(IDisaDataImp data)
        {
            var addr = data.GetAddress();
            return addr == -1 ? "        " : string.Format("{0:x8}", addr);
        }

        protected abstract string GetCodeText(IDisaDataImp data);
    }
}
