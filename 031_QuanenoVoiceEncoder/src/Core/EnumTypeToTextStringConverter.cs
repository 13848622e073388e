/*
 * Turns any enum value into localized text. It keeps one MessageCollection per enum type, created
 * on first use from GuiFactory's resource string for that type. On every call it re-checks the
 * collection's culture against the thread culture. The text found under the member name is
 * returned, otherwise the enum description; non-enum input or any exception gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Quaneno.Globalization;
using Quaneno.Util;
using Quaneno.VoiceEncoder;
using Quaneno.VoiceEncoder.Core;

namespace Quaneno.VoiceEncoder.Core
{
    internal class EnumTypeToTextStringConverter : IValueConverters
    {
        #region 成員宣告

        /// <summary>
        /// The cache gains one entry per distinct enum type converted and is never cleared.
        /// </summary>
        private readonly Dictionary<string, MessageCollection> _collections;

        #endregion

        #region 建構函式

        public EnumTypeToTextStringConverter()
            : base(string.Empty)
        {
            _collections = new Dictionary<string, MessageCollection>();
        }

        #endregion

        #region 轉換函式

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值

            if (!VerifyValue(value)) return DefaultValue;

            #endregion

            try
            {
                #region 初始化變數

                // The Enum cast throws for non-enum values, and the catch returns the empty
                // string.
                var source = (Enum)value;
                // For a SectionType value, the key is SectionType's full name followed by a dot.
                // Its member Mute is then looked up as "Mute".
                var key = value.GetType().FullName + ".";

                #endregion

                #region 驗證列舉語言集合是否存取

                MessageCollection collection;
                if (_collections.ContainsKey(key))
                {
                    // A cached collection is re-cultured only when it has no culture or its LCID
                    // differs from the current thread culture's.
                    if (_collections[key].CultureInfo == null || _collections[key].CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                        _collections[key].ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
                    collection = _collections[key];
                }
                else
                {
                    // A new collection is culture-set before it is cached, so later calls only hit
                    // the LCID check above.
                    collection = new MessageCollection(GuiFactory.GetResourcesString(key));
                    collection.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
                    _collections.Add(key, collection);
                }

                #endregion

                #region 回傳轉換結果

                return (collection.Items.ContainsKey(source.ToString())) ? collection.Items[source.ToString()] : source.GetDescription();

                #endregion
            }
            catch
            {
                return DefaultValue;
            }
        }

        #endregion
    }
}
