namespace Quaneno.Core.Getopt
{
    /// <summary>
    /// Interface for models that default option could be applied to.
    /// </summary>
    /// <remarks>
    /// It should only be used in CLI operations.
    /// </remarks>
    public interface ICLIModelSupportDefaultOption
    {
        /// <summary>
        /// Writes the given default parameter and returns its acceptance.
        /// Returns false indicating refusal from the action.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool AddDefaultOption(string value);
    }
}
