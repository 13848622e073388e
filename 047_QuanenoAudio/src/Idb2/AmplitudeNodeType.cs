#region using
#endregion

namespace Quaneno.Audio.Idb2
{
    #region AmplitudeNodeType
    /// <summary>
    /// Amplitude evelope node type
    /// </summary>
    public enum AmplitudeNodeType : int
    {
        /// <summary>
        /// The implicit values are Line = 0 and Curve = 1, so the member order matters.
        /// </summary>
        Line,
        Curve,
    }
    #endregion
}
