/*
 * Minimal option contract: a settable enabled flag and display text.
 */
using System;

namespace Quaneno.QTone.Core
{
    public interface IOptionBase
    {
        Boolean Enabled { get; set; }
        String Text { get; set; }
    }
}
