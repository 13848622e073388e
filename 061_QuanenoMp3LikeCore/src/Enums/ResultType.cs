/*
 * Build outcome kinds; Success is zero, so a new build result reports Success until Result is set.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    /// <summary>
    /// 建構結果型態
    /// </summary>
    public enum ResultType
    {
        Success,
        Error,
        Warning
    }
}
