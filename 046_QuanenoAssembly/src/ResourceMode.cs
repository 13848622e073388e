/*
 * Rewrites text through ResourceModeHelper and can map a replaced value back. The shared Instance
 * starts as NullResourceMode, so nothing is rewritten until it is reassigned.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.Globalization;

namespace Quaneno.Assembly
{
    public class ResourceMode : IResourceMode
    {
        private ResourceModeHelper rh = new ResourceModeHelper();

        private Regex re_ic = new Regex(@"^NY\d\w{5,6}$");

        public static IResourceMode Instance = new NullResourceMode();

        public string InvertReplace(string text)
        {
            foreach (var item in rh.Items)
            {
                // Only entries whose OldValue is NY, a digit and five or six word characters can
                // be reversed; the first exact NewValue match wins.
                if(re_ic.IsMatch(item.OldValue) && text == item.NewValue)
                {
                    return item.OldValue;
                }
            }
            return text;
        }

        public string Replace(string text)
        {
            return rh.Replace(text);
        }
    }
}
