/*
 * Base for pseudo lines that carry only comment text: they have no name, bytes or operands, and
 * address -1, which WordModeOutput renders as a blank address column.
 */
using Quaneno.Assembly.Disa;
using Quaneno.Core;

namespace Quaneno.Assembly.Disa.Insts
{
    abstract class AbstractPseudoCode : IPseudoCode
    {
        public abstract string GetCommentText(DisaConfig config);

        public string GetName()
        {
            return string.Empty;
        }

        public int GetAddress()
        {
            return -1;
        }

        public byte[] GetByteData()
        {
            return new byte[0];
        }

        public int[] GetParams()
        {
            return new int[0];
        }

        public string FormatParam(int idx)
        {
            return string.Empty;
        }
    }
}
