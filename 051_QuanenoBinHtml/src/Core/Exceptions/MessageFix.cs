/*
 * Defines two exceptions that build their message text from one stored field each time it is read.
 * Their ToString returns only that message, so logs show neither the type name nor a stack trace.
 * Neither passes a message or an inner exception to the base class.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.Exceptions
{
    internal class NoRecommendedIcException : System.Exception
    {
        public enum IcType { Mask, Otp }
        private readonly IcType _icType;

        public NoRecommendedIcException(IcType icType)
        {
            _icType = icType;
        }

        public override string Message
        {
            get
            {
                // The enum is formatted by its name, so IcType.Otp gives "not found recommended
                // Otp".
                return string.Format("not found recommended {0}", _icType);
            }
        }

        public override string ToString()
        {
            return Message;
        }
    }
}

namespace Quaneno.Bin.Html.Core.Exceptions
{
    internal class UndefineOptionItemException : System.Exception
    {
        private readonly OptionItem _option;

        public UndefineOptionItemException(OptionItem option)
        {
            _option = option;
        }

        public override string Message
        {
            get
            {
                return string.Format("undefine option {0}", _option);
            }
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
