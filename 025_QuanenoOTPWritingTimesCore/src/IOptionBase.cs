/*
 * Defines an option's enabled flag and text, plus an enabled-change callback that receives the
 * option.
 */
namespace Quaneno.OTP_Writing_Times.Core
{
    public delegate void EnabledChangedEventHandle<T>(BaseOption<T> sender);

    public interface IOptionBase
    {
        bool Enabled { get; set; }
        string Text { get; set; }
    }

}
