#region Using namespaces

#endregion

namespace Quaneno.NorriTec.ExceptionHandle
{
    /// <summary>
    /// This enumeration provides selections for how dialogs should appear.
    /// </summary>
    public enum MyExceptionType
    {
        /// <summary>
        /// Information
        /// </summary>
        Information,
        /// <summary>
        /// Warning
        /// </summary>
        Warning,
        /// <summary>
        /// Error
        /// </summary>
        Error,
    }
}
