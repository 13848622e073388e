namespace Quaneno.Core
{
    /// <summary>
    /// Relevant to IClickableNode.
    /// </summary>
    public interface INode
    {
        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        int Abscissa { get; set; }
        /// <summary>
        /// Gets orr sets the row.
        /// </summary>
        int Ordinate { get; set; }
    }
}
