using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// A sentence range of a step table: its size and the table it points into.
    /// </summary>
    public interface IRange
    {
        int Range { get; set; }
        StepTableType StepTableType { get; set; }
    }
}
