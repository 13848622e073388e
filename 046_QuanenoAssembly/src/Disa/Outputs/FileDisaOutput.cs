/*
 * Collects disassembly text in memory and writes it to a file only when Close is called. Each
 * instruction, label and origin call goes to a ByteModeOutput with a default DisaConfig, which
 * writes into a StringWriter over a StringBuilder. Close closes that inner output, then the
 * writer, and saves the buffered text as UTF-8 without a byte-order mark.
 */
using System.IO;
using System.Text;

namespace Quaneno.Assembly.Disa.Outputs
{
    internal class FileDisaOutput : IDisaOutput
    {
        private readonly string _filename;
        private readonly ByteModeOutput _other;
        private readonly StringBuilder _sb;
        private readonly StringWriter _sw;

        public FileDisaOutput(string filename)
        {
            _filename = filename;
            _sb = new StringBuilder();
            _sw = new StringWriter(_sb);
            _other = new ByteModeOutput(new DisaConfig(), _sw, new InstTextConverter());
        }

        public void OutInst(IDisaDataImp data)
        {
            _other.OutInst(data);
        }

        public void OutLabel(int offset, string name)
        {
            _other.OutLabel(offset, name);
        }

        public void AddOrg(int addressInByte)
        {
            _other.AddOrg(addressInByte);
        }

        public void Close()
        {
            _other.Close();
            _sw.Close();
            var utf8 = new UTF8Encoding(false);
            File.WriteAllText(_filename, _sb.ToString(), utf8);
        }
    }
}
