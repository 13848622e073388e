/*
 * Field attribute holding the text that QcText returns for an enum value, ahead of any keyword or
 * description attribute.
 */
using System;

namespace Quaneno.QCode.Compiler.Util
{
    [AttributeUsage(
    AttributeTargets.Field,
    AllowMultiple = true)]
    internal class QcTextAttribute : Attribute
    {
        private string text = string.Empty;
        public QcTextAttribute(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
        }
    }
}
