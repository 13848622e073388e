using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum KeyPriorityType
    {
        [Description("First Key")]
        FirstKey,
        [Description("Last Key")]
        LastKey
    }
}
