/*
 * Gathers a reader's verbose messages into one string, keeping only messages whose category starts
 * with one of the prefixes given at construction. Commands pass it to NyasmDbgReader.Read and then
 * print GetText().
 */
using System;
using System.Linq;
using System.Text;
using Quaneno.QFile;

namespace Quaneno.ReadElf.Commands
{
    class BufferedVerboseOutput : IVerboseOutput
    {
        StringBuilder sb = new StringBuilder();

        private readonly string[] allowCategoryPrefix;
        
        /// <summary>
        /// With no prefixes, every message is dropped, because the filter flag is never cleared.
        /// </summary>
        public BufferedVerboseOutput(params string[] allowCategoryPrefix)
        {
            this.allowCategoryPrefix = allowCategoryPrefix;
        }

        public string GetText()
        {
            return sb.ToString();
        }

        #region IVerboseOutput Members

        /// <summary>
        /// Passes a null argument array, so the message is used literally and braces in it are
        /// never read as format items.
        /// </summary>
        void IVerboseOutput.Verbose(string category, string message)
        {
            ((IVerboseOutput)this).Verbose(category, message, null);
        }

        void IVerboseOutput.Verbose(string category, string messageFormat, params object[] args)
        {
            bool filter = true;
            foreach (string s in allowCategoryPrefix)
            {
                if (category.StartsWith(s, StringComparison.Ordinal))
                    filter = false;
            }
            if (filter)
                return ;

            string s2 = messageFormat;
            if (args != null)
                s2 = string.Format(messageFormat, args);

            // lns-addr messages get no line break, so the next message continues on the same
            // output line.
            if (category == "lns-addr")
                sb.Append(s2);
            else
                sb.AppendLine(s2);
        }

        #endregion
    }
}
