/*
 * Wraps one pin's option source and pin type, and exposes its display name and its option values
 * as typed results. The constructor stores both and then fixes the full name once, taking the
 * pin-type option text from the option source when it is present and otherwise the pin type's
 * description. GetName trims that full name at the first slash. GetOption maps each supported
 * option item to the value type it is read as, and GetFileOption does the lookup for every such
 * case.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.File20;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.BinWarp.ExProperty;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Util;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    /// <summary>
    /// PINクラスラッパー
    /// </summary>
    internal abstract class AbstractPin : IPinWarp, IGetOptionable
    {
        //--------------------------------------------
        // プロパティ

        /// <summary>
        /// PIN種別
        /// </summary>
        private readonly PinType _pinType;

        /// <summary>
        /// 実体化したオプション情報
        /// </summary>
        private readonly IOption _p;

        /// <summary>
        /// エクステンドオプションプロパティ
        /// </summary>
        public bool HideOption { get; set; }

        /// <summary>
        /// Set only in the constructor and returned unchanged by GetFullName; it may hold several
        /// parts separated by '/', which GetName cuts down to the first part.
        /// </summary>
        private readonly string fullName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pinType"></param>
        /// <param name="pin"></param>
        protected AbstractPin(PinType pinType, IOption pin)
        {
            // 保存
            this._pinType = pinType;
            // This assignment must come before the GetFileOption call below, because that method
            // reads _p; moving it later would make the name lookup use an unset field.
            this._p = pin;

            // PinType から表示名用の名称を取得する。
            var pinTypeExt = GetFileOption<PinType>(OptionItem.RST_PIN_TYPE);
            // GetFileOption returns null when the option source has no RST_PIN_TYPE entry, so the
            // text stored with the pin takes priority and the enum description is only the
            // fallback.
            if (pinTypeExt != null)
            {
                // ファイルにあればそっちを優先する。
                fullName = pinTypeExt.GetText();
            }
            else
            {
                // 種別から検索してみる。
                fullName = pinType.GetDescription();
            }
        }

        /// <summary>
        /// 名称を取得する
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            // GetFullName is virtual, so a derived class that overrides it also changes what
            // GetName returns.
            var fullName = GetFullName();
            var i = fullName.IndexOf('/');
            // With a full name of "A/B/C", i is 1 and the result is "A". With no slash, i is -1
            // and the whole name is returned, including an empty one.
            return i == -1 ? fullName : fullName.Substring(0, i);
        }
        public virtual string GetFullName()
        {
            // The value was fixed in the constructor and does not change if the option source
            // changes later.
            return fullName;
        }

        /// <summary>
        /// PIN種別を取得する
        /// </summary>
        /// <returns>PIN種別</returns>
        public PinType GetPinType()
        {
            return _pinType;
        }

        /// <summary>
        /// 拡張オプションの値を取得する。
        /// 
        /// 拡張オプションとは内部で持ってる値やらを、外部に見せる為のもの。
        /// </summary>
        /// <param name="option">オプション情報</param>
        /// <returns>結果情報</returns>
        public IResult GetExtOption(ExtOptionItem option)
        {
            return null;
        }

        /// <summary>
        /// オプションの値を取得する
        /// </summary>
        /// <param name="option">オプション情報</param>
        /// <returns>結果情報</returns>
        public virtual IResult GetOption(OptionItem option)
        {
            // Each item selects the type its value is read as. The plain, QIO and numbered
            // variants of a setting share one type, for example all the LED items use SwitchType.
            // A listed item whose value is absent still yields null, not an exception.
            switch (option)
            {
                case OptionItem.RST_PIN_TYPE:               return GetFileOption<PinType>(option);
                case OptionItem.RST_IOMODE:
                case OptionItem.RST_QIO_IOMODE:
                case OptionItem.RST_QIO_IOMODE2:            return GetFileOption<PinIoModeType>(option);
                case OptionItem.RST_TRIG_MODE1:
                case OptionItem.RST_TRIG2_MODE1:
                case OptionItem.RST_QIO_TRIG_MODE1:
                case OptionItem.RST_QIO_TRIG2_MODE1:        return GetFileOption<PinTriggerMode1>(option);
                case OptionItem.RST_TRIG_MODE2:
                case OptionItem.RST_TRIG2_MODE2:
                case OptionItem.RST_QIO_TRIG_MODE2:
                case OptionItem.RST_QIO_TRIG2_MODE2:        return GetFileOption<PinTriggerMode2>(option);
                case OptionItem.RST_TRIG_MODE3:
                case OptionItem.RST_TRIG2_MODE3:
                case OptionItem.RST_QIO_TRIG_MODE3:
                case OptionItem.RST_QIO_TRIG2_MODE3:        return GetFileOption<PinTriggerMode3>(option);
                case OptionItem.RST_DEBOUNCE_MODE:
                case OptionItem.RST_DEBOUNCE_MODE2:
                case OptionItem.RST_QIO_DEBOUNCE_MODE:      return GetFileOption<DebounceType>(option);
                case OptionItem.RST_TRIG_MODE_DETAIL:
                case OptionItem.RST_QIO_TRIG_MODE_DETAIL:
                case OptionItem.RST_QIO_TRIG_MODE_DETAIL2:  return GetFileOption<PinTriggerFunciton>(option);
                case OptionItem.RST_INPUT_TYPE:
                case OptionItem.RST_QIO_INPUT_TYPE:         return GetFileOption<PinInputType>(option);
                case OptionItem.RST_INPUT_TYPE_OKY:         return GetFileOption<OKYResetSwitch>(option);
                case OptionItem.RST_OUTPUT_TYPE:
                case OptionItem.RST_QIO_OUTPUT_TYPE:        return GetFileOption<PinOutputType>(option);
                case OptionItem.RST_SINK_CURRENT:
                case OptionItem.RST_QIO_SINK_CURRENT:       return GetFileOption<SinkCurrentType>(option);
                case OptionItem.RST_PULSE_VALUE1:
                // The two pulse values are the only items here read as a plain int rather than an
                // enum type.
                case OptionItem.RST_PULSE_VALUE2:           return GetFileOption<int>(option);
                case OptionItem.RST_STEP_TABLE:
                case OptionItem.RST_STEP_TABLE2:            return GetFileOption<StepTableType>(option);
                case OptionItem.RST_OUTPUT_CURRENT_SET:     return GetFileOption<OutputCurrentType>(option);
                case OptionItem.RST_INIT_OUTPUT:
                case OptionItem.RST_INITIAL_OUT:            return GetFileOption<OutputInitialType>(option);
                case OptionItem.RST_LED_SET1:
                case OptionItem.RST_LED_SET2:
                case OptionItem.RST_LED_SET3:
                case OptionItem.RST_LED_SET4:
                case OptionItem.RST_LED_SET5:
                case OptionItem.RST_LED_SET6:
                case OptionItem.RST_LED_SET7:
                case OptionItem.RST_LED_SET8:
                case OptionItem.RST_LED_SET9:
                case OptionItem.RST_LED_SET10:
                case OptionItem.RST_QIO_LED_SET1:
                case OptionItem.RST_QIO_LED_SET2:
                case OptionItem.RST_QIO_LED_SET3:
                case OptionItem.RST_QIO_LED_SET4:
                case OptionItem.RST_QIO_LED_SET5:
                case OptionItem.RST_QIO_LED_SET6:
                case OptionItem.RST_QIO_LED_SET7:
                case OptionItem.RST_QIO_LED_SET8:
                case OptionItem.RST_QIO_LED_SET9:
                case OptionItem.RST_QIO_LED_SET10:
                case OptionItem.RST_QIO_LED_SET11:
                case OptionItem.RST_QIO_LED_SET12:          return GetFileOption<SwitchType>(option);
                case OptionItem.RST_OUTPUT_TYPE2:           return GetFileOption<QioOutputType>(option);
                // Only items missing from this switch throw. Callers can therefore tell an
                // unsupported item, which throws, from a supported item with no stored value,
                // which returns null. Overrides may handle more items before this point.
                default: throw new UndefineOptionItemException(option);
            }
        }
        /// <summary>
        /// オプションの値を取得する(ジェネリック型)
        /// </summary>
        /// <typeparam name="T">オプション型</typeparam>
        /// <param name="option">オプション名</param>
        /// <returns>ジェネリック型オプション結果値</returns>
        protected ITypeResult<T> GetFileOption<T>(OptionItem option)
        {
            Option<T> parameters;
            // The lookup is keyed by the item and typed by T, so the type chosen in GetOption sets
            // the Option type that is requested.
            if (_p.TryGetOption(option, out parameters))
            {
                return new Result<T>(parameters);
            }
            // Null is the "not present" result that the constructor and GetOption's callers test
            // for.
            return null;
        }
    }
}
