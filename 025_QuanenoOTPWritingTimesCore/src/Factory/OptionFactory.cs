/*
 * Exposes the shared option table and text lookup as extension methods. GetList returns the typed
 * options for an ItemType, or null if there are none. GetOptionText routes any value through one
 * static CollectionText, so its cache of enum message sets is shared by all callers.
 */
using Quaneno.OTP_Writing_Times.Core.Collection;

namespace Quaneno.OTP_Writing_Times.Core.Factory
{
    public static class OptionFactory
    {
        static readonly OptionCollectionList OPTION = new OptionCollectionList();
        internal static readonly CollectionText OPTION_TEXT = new CollectionText();

        public static string GetOptionText<T>(this T value)
        {
            return OPTION_TEXT.GetText<T>(value);
        }

        internal static T[] GetList<T>(this ItemType type)
        {
            if (!OPTION.ContainsKey(type))
                return null;
            return OPTION.GetItems<T>(type);
        }
    }
}
