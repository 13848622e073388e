using System.Linq;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Script text of an option, for messages.
    /// </summary>
    static class OptionIdExtension
    {
        /// <summary>
        /// The name a script writes for the option (its OptionAttribute name); an option without
        /// one gives the text QcText gives any enum value.
        /// </summary>
        public static string QcText(this OptionId id)
        {
            var attr = AttributeUtils.GetAttributes<OptionAttribute>(id).FirstOrDefault();
            return attr != null && !string.IsNullOrEmpty(attr.Name) ? attr.Name : QcTextExtension.QcText((object)id);
        }
    }
}
