using System;
using System.Linq;
using System.Reflection;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Message texts from the ErrorMessage attributes of the id enums: the one in the build's
    /// language, else the English one. An id without any gives its name.
    /// </summary>
    internal class MessageProvider : IMessageProvider
    {
        private readonly Lang lang;

        public MessageProvider(Lang lang)
        {
            this.lang = lang;
        }

        public string GetMessage(QCodeErrorId errorId)
        {
            return this.getMessage(errorId);
        }

        public string GetMessage(QCodeWarningId warningId)
        {
            return this.getMessage(warningId);
        }

        public string GetMessage(QCodeInfoId infoId)
        {
            return this.getMessage(infoId);
        }

        public string GetMessage(QCodeLogId logId)
        {
            return this.getMessage(logId);
        }

        public string GetMessage(QCodeConvInfoId qcId)
        {
            return this.getMessage(qcId);
        }

        private string getMessage(Enum id)
        {
            // Several names may share the value of an id; the attributes sit on one of them.
            var attrs = id.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.GetValue(null).Equals(id))
                .SelectMany(f => f.GetCustomAttributes(typeof(ErrorMessageAttribute), false).OfType<ErrorMessageAttribute>())
                .ToList();
            var attr = attrs.FirstOrDefault(o => o.Lang == this.lang) ?? attrs.FirstOrDefault(o => o.Lang == Lang.EN_US) ?? attrs.FirstOrDefault();
            return attr != null ? attr.Message : id.ToString();
        }
    }
}
