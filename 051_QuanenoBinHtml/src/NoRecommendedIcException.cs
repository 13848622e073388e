/*
 * Exception for when no recommended IC of a kind, mask or OTP, is found. It stores the kind, and
 * both Message and ToString give "not found recommended" followed by the kind's name.
 */
using System;

namespace Quaneno.Bin.Html
{
    internal class NoRecommendedIcException : Exception
    {
        public enum IcType
        {
            Mask,
            Otp
        }

        private readonly IcType _icType;

        public NoRecommendedIcException(IcType icType)
        {
            _icType = icType;
        }

        public override string Message
        {
            get
            {
                return string.Format($"not found recommended {_icType}");
            }
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
