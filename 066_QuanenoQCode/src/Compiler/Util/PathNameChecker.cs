/*
 * Flags path names that fit the time-unit, INT_, LVD_ or RTC_ patterns but are not one of the
 * known PathType names. Such names are reported as INVALID_PATH_NAME_NOT_RECOGNIZED, with a hint
 * of the expected form.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Util
{
    internal static class PathNameChecker
    {
        private static Regex regex;
        static PathNameChecker()
        {
            var pats = new[]
            {
                @"\d+us",@"\d+ms",@"\d+sec",
                @"int_[a-z]+", @"int_tmr\d+", 
                @"int_\d+s(ec)?", @"int_\d+ms", @"int_\d+us", @"int_\d+ns",
                @"lvd_\d+v\d+", @"lvd_lv\d+",
                @"rtc_\d+[kmg]?hz", @"rtc_\d+s(ec)?", @"rtc_\d+ms", @"rtc_\d+us", @"rtc_\d+ns",
            };
            // Each pattern is grouped, and the alternation is anchored with ^ and $, so the whole
            // name must match with case ignored. For example, 10ms and INT_TMR2 match, while x10ms
            // does not.
            regex = new Regex("^(" + string.Join("|", pats.Select(p => "(" + p + ")")) + ")$", RegexOptions.IgnoreCase);
        }

        public static void CheckSpecialPathName(IErrorCollect ec,string pathName,ITextLocation location)
        {
            // A name equal, ignoring case, to the QcText of any PathType value is accepted before
            // the pattern test.
            if (!string.IsNullOrEmpty(Enum.GetValues(typeof(PathType)).OfType<PathType>().Select(type => type.QcText()).FirstOrDefault(name => string.Compare(name, pathName, true) == 0))) { return; }
            if (regex.IsMatch(pathName))
            {
                // The hint is picked by prefix; names without int_, rtc_ or lvd_ are the plain
                // time-unit forms.
                var expect = @"XXus / XXms / xxSec";
                if (pathName.StartsWith("int_", StringComparison.OrdinalIgnoreCase))
                {
                    expect = @"INT_XX";
                }
                else if(pathName.StartsWith("rtc_", StringComparison.OrdinalIgnoreCase))
                {
                    expect = @"RTC_XX";
                }
                else if (pathName.StartsWith("lvd_", StringComparison.OrdinalIgnoreCase))
                {
                    expect = @"LVD_XX";
                }
                ec.Add(location,QCodeErrorId.INVALID_PATH_NAME_NOT_RECOGNIZED,expect);
            }
        }
    }
}
