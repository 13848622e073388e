/*
 * Turns one option field into another; further rules can be appended.
 */
using System;

namespace Quaneno.Bin.Html
{
    interface IRule
    {
        IOptionField Convert(IOptionField orig);
        void Append(IRule rule);
    }
}
