/*
 * Attaches an error message text and its language to an enum field. Several may sit on one field,
 * and each either applies to every chip or is limited to one chip family, series or mask ROM id,
 * which the base class's IsMatch checks.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Util
{
    [AttributeUsage(
    AttributeTargets.Field,
    AllowMultiple = true)]
    internal class ErrorMessageAttribute: QCodeAttributeBase
    {
        public ErrorMessageAttribute(string message,Lang lang = Lang.EN_US)            
            : base()
        {
            this.Message = message;
            this.Lang = lang;
        }

        public ErrorMessageAttribute(ChipFamily family,string message,Lang lang = Lang.EN_US)            
            : base(family)
        {
            this.Message = message;
            this.Lang = lang;
        }

        public ErrorMessageAttribute(ChipSeries series, string message, Lang lang = Lang.EN_US)
            : base(series)
        {
            this.Message = message;
            this.Lang = lang;
        }

        public ErrorMessageAttribute(MaskRomId body, string message, Lang lang = Lang.EN_US)
            : base(body)
        {
            this.Message = message;
            this.Lang = lang;
        }

        /// <summary>
        /// Message and Lang are set only by the constructors; Lang is EN_US unless one is given.
        /// </summary>
        public string Message
        {
            get; private set;
        }

        public Lang Lang
        {
            get; private set;
        }
    }
}
