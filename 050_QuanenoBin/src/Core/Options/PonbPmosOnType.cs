/*
 * Two-way choice, NotCoding as 0 and Coding as 1, each shown by its own name.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PonbPmosOnType
{
    [Description("NotCoding")]
    NotCoding = 0,

    [Description("Coding")]
    Coding = 1
}
