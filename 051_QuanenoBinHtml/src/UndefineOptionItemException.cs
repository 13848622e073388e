/*
 * Exception for an OptionItem that is not defined. It stores the item, and both Message and
 * ToString return "undefine option" followed by the item.
 */
using Quaneno.Bin.Core;
using System;

namespace Quaneno.Bin.Html
{
    internal class UndefineOptionItemException : Exception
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
                return string.Format($"undefine option {_option}");
            }
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
