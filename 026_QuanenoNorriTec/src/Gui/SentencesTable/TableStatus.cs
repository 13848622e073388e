#region Using namespaces

#endregion

namespace Quaneno.NorriTec.Gui.SentencesTable
{
    /// <summary>
    /// Sentence table Status.
    /// </summary>
    public enum TableStatus
    {
        /// <summary>
        /// Changing marks an edit in progress, so change events can be held back until it ends.
        /// </summary>
        None,

        Changing,
    }
}
