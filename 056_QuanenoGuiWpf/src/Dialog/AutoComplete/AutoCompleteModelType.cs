using System.ComponentModel;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
    /// <summary>
    ///  AutoCompleteModelType enum.
    /// </summary>
    public enum AutoCompleteModelType
    {
        /// <summary>
        ///  Keyword.
        /// </summary>
        [Description("Keyword")]
        Keyword,

        /// <summary>
        ///  Command.
        /// </summary>
        [Description("Command")]
        Command,

        /// <summary>
        ///  Function.
        /// </summary>
        [Description("Function")]
        Function,

        /// <summary>
        ///  Structure.
        /// </summary>
        [Description("Structure")]
        Structure,

        /// <summary>
        ///  Pointer.
        /// </summary>
        [Description("Pointer")]
        Pointer,

        /// <summary>
        ///  Variable.
        /// </summary>
        [Description("Variable")]
        Variable,

        /// <summary>
        ///  Constant.
        /// </summary>
        [Description("Constant")]
        Constant,

        /// <summary>
        /// Label.
        /// </summary>
        [Description("Label")]
        Label,

        /// <summary>
        ///  Enum.
        /// </summary>
        [Description("Enum")]
        Enum,

        /// <summary>
        ///  Union.
        /// </summary>
        [Description("Union")]
        Union,

        /// <summary>
        ///  Unknown.
        /// </summary>
        Unknown = -1
    }
}
