using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Handler for an option whose enabled state or text has changed; the option itself is passed.
    /// </summary>
    public delegate void EnabledChangedEventHandle<T>(BaseOption<T> option);

    /// <summary>
    /// Any option shown with a text, whatever its value type.
    /// </summary>
    public interface IOptionBase
    {
        bool Enabled { get; set; }

        string Text { get; set; }
    }

    /// <summary>
    /// A group of options bound to a rules table, such as the information options of one chip
    /// series.
    /// </summary>
    public interface IOption
    {
        void ChangeRuleTable(RulesTable ruleTable);
    }

    /// <summary>
    /// The chip-specific options of one section.
    /// </summary>
    public interface IOption<out T> : IOption
    {
        T Section { get; }

        /// <summary>
        /// Play time of the section in milliseconds for this chip series.
        /// </summary>
        int GetVoicePlayTime(Voice_Section section);
    }

    /// <summary>
    /// Option whose value can be saved and restored, for dialogs that can be cancelled.
    /// </summary>
    public interface IUndoOption<T>
    {
        void OptionInitialization();

        void OptionCancel();

        void OptionVerify(T defaultValue);
    }
}
