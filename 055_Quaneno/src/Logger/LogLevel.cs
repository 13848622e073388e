/*
 * Declares the four levels that log output can be tagged with.
 */
namespace Quaneno.Logger
{
    public enum LogLevel
    {
        /// <summary>
        /// Values are implicit, from ERROR = 0 to DEBUG = 3, so reordering renumbers them.
        /// </summary>
        ERROR, WARNING, MESSAGE, DEBUG
    }
}
