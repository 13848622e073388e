namespace Quaneno.CALVAVO.Core.Util
{
    using Quaneno.Globalization;
    using Quaneno.CALVAVO.Core.Collection;

    /// <summary>
    /// オプションユーティリティを提供します
    /// </summary>
    public static class OptionUtil
    {
        /// <summary>
        /// 選択可能一覧が登録されているコレクション
        /// </summary>
        private static readonly OptionListCollection OPTION = new OptionListCollection();

        /// <summary>
        /// 選択肢に文字表現を格納しているコレクション
        /// </summary>
        private static readonly OptionTextCollection OPTION_TEXT = new OptionTextCollection();

        /// <summary>
        /// ISPコードのサイズ
        /// </summary>
        internal const int ISP_CODE_SIZE = 0x1E00;

        /// <summary>
        /// オプション値の文字表現を取得する
        /// </summary>
        /// <typeparam name="T">変換体の型</typeparam>
        /// <param name="value">オプション値</param>
        /// <returns>オプション値の文字表現</returns>
        internal static string GetOptionText<T>(this T value)
        {
            // The text is looked up in one shared collection, so all callers see the same texts.
            return OPTION_TEXT.GetText<T>(value);
        }

        /// <summary>
        /// オプション値配列情報を取得
        /// </summary>
        /// <typeparam name="T">返す配列の要素型</typeparam>
        /// <param name="type">オプションタイプ</param>
        /// <returns>オプション値配列情報</returns>
        internal static T[] GetList<T>(this ItemType type)
        {
            // An item type with no registered choices gives null, not an empty array, so callers
            // must check for null.
            if (!OPTION.ContainsKey(type))
            {
                return null;
            }

            // T must match the element type registered for this item type.
            return OPTION.GetItems<T>(type);
        }
    }
}
