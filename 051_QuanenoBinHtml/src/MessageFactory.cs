/*
 * Looks up display text from an embedded XML message resource. The static constructor parses
 * Lang.Message once into a ResourceModeHelper, and every GetText overload ends in its Replace
 * call. A MessageCode uses its enum name as the key, any other enum first goes through
 * EnumEx.GetDescription, and a string is passed on as it is.
 */
using Quaneno.Globalization;
using Quaneno.Util;
using Lang = Quaneno.Bin.Html.Languages.Lang;
using System;
using System.IO;
using System.Xml;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 正體中文Message Factory
    /// </summary>
    internal static class MessageFactory
    {
        #region ResourceMode 

        private static readonly ResourceModeHelper Collection;
        
        /// <summary>
        /// 初始化
        /// </summary>
        static MessageFactory()
        {
            Collection = new();

            //由內嵌XML生成 Document
            XmlDocument xDocCollection = new XmlDocument();
            xDocCollection.Load(new StringReader(Lang.Message));
            //丟進集合，生成Resource檔
            Collection.AddResource(xDocCollection);
        }

        /// <summary>
        /// 取得訊息。
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetText(MessageCode code)
        {
            // The enum member name from ToString is the lookup key.
            return Collection.Replace(code.ToString());
        }

        /// <summary>
        /// 取得訊息
        /// </summary>
        /// <param name="obj"></param>
        public static string GetText(Enum obj)
        {
            return GetText(EnumEx.GetDescription(obj));
        }

        /// <summary>
        /// 取得轉換過的文字
        /// </summary>
        /// <param name="origText">原始文字</param>
        public static string GetText(string origText)
        {
            return Collection.Replace(origText);
        }
        #endregion
    }
}
