/*
 * Gives names to bin-file OptionItem values that say what the rules use them for, and provides two
 * ITypeResult implementations. Result wraps an Option read from the file and falls back to the
 * default value, empty text and 0 when the option is null. TypeResult holds a value together with
 * a number and text given directly.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 規則讀取的選項：以用途命名，對應到 bin 檔讀出的 OptionItem
    /// </summary>
    internal static class OptionHelper
    {
        /// <summary>
        /// Aliases only: each constant equals the OptionItem it names, so it can be passed wherever
        /// an OptionItem is expected.
        /// </summary>
        internal static class BasicOption
        {
            public const OptionItem IOTypeHM = OptionItem.PinIOMode;
            public const OptionItem P2ControlType = OptionItem.Internal_Connection_Type;
            public const OptionItem Frame = OptionItem.FrameRate;
        }

        internal static class P2Option
        {
            public const OptionItem Sink = OptionItem.Amps_Type;
        }

        internal static class Ny8Option
        {
            public const OptionItem SystemClockPin = OptionItem.ExternalClockInputPin;
            public const OptionItem ResetPin = OptionItem.ExternalReset;
        }
    }

    /// <summary>
    /// 選項結果
    /// </summary>
    /// <typeparam name="TOptionType">資料型別</typeparam>
    internal class Result<TOptionType> : ITypeResult<TOptionType>
    {
        private readonly Option<TOptionType?> _option;

        /// <summary>
        /// A null option is accepted; every member below checks for it before reading.
        /// </summary>
        public Result(Option<TOptionType?> option)
        {
            _option = option;
        }

        public TOptionType? Value
        {
            get
            {
                if (_option == null)
                {
                    return default;
                }
                return _option.Value;
            }

        }

        public string GetRawText()
        {
            if (_option == null)
            {
                return "";
            }
            // The raw text is the digital value in lower-case hex without a prefix; for example,
            // 26 becomes "1a".
            return $"{_option.Digital:x}";
        }

        public string GetText()
        {
            if (_option == null)
            {
                return "";
            }
            return _option.Text;
        }

        public int GetValue()
        {
            if (_option == null)
            {
                return 0;
            }
            return (int)_option.Digital;
        }
    }

    /// <summary>
    /// 選項類型結果
    /// </summary>
    internal class TypeResult<T> : ITypeResult<T>
    {
        private readonly int _num;

        private readonly string? _text;

        /// <summary>
        /// Text defaults to an empty string, but null may be passed, and then GetText returns null.
        /// </summary>
        public TypeResult(T value, int num, string? text = "")
        {
            _num = num;
            _text = text;
            Value = value;
        }

        public T Value { get; private set; }

        /// <summary>
        /// The number is shown in lower-case hex, so 255 gives "ff".
        /// </summary>
        public string GetRawText() => $"{_num:x}";

        public string? GetText() => _text;

        public int GetValue() => _num;
    }
}
