/*
 * Maps VALNEBEX console lines to progress. Fixed marker lines set 0, 10 and 100, and preparation
 * percentages go to a handler built over 10–20. Each Building file line steps a handler built over
 * 20–99, up to the expected file count. ParseImpl returns true for lines it recognises and false
 * otherwise.
 */
using Quaneno.Core;
using System.Text.RegularExpressions;
using System;

namespace Quaneno.Tools.VALNEBEX
{
    internal class VALNEBEXConsoleProgressParser : AbstractConsoleMessageParser
    {
        protected IProgressHandler Handler { get; }

        protected IProgressHandler IncrementProgressHandler { get; }
        protected RangeProgressHandler PrepareProgressHandler { get; }

        protected int MaxFileCount { get; }
        protected int FileCount { get; set; }

        protected Regex BuildingRegex = new Regex(@"^Building file .*$");
        protected Regex PrepareRegex = new Regex(@"^Prepare for build process...(\d+)%$");

        public VALNEBEXConsoleProgressParser(IProgressHandler handler, int maxCFileCount = 0)
        {
            Handler = handler;
            MaxFileCount = maxCFileCount;

            // With a file count of 0 both sub-handlers are null, so preparation and building lines
            // are still accepted but report nothing.
            PrepareProgressHandler = MaxFileCount == 0 ? null :
            new RangeProgressHandler(Handler, 10, 20);

            IncrementProgressHandler = MaxFileCount == 0 ? null :
            new IncrementProgressHandler(
                new RangeProgressHandler(Handler, 20, 99), MaxFileCount);
        }

        protected override bool ParseImpl(string text)
        {
            if (text.Contains("Init VALNEBEX"))
            {
                Handler.ProgressChange(0);
                return true;
            }

            if (text.Contains("Start Convert Resource"))
            {
                Handler.ProgressChange(10);
                return true;
            }

            // Unlike the other markers, this one must match the whole line.
            if (text == "Close VALNEBEX...")
            {
                Handler.ProgressChange(100);
                return true;
            }

            Match building_msg = BuildingRegex.Match(text);
            Match prepare_msg = PrepareRegex.Match(text);

            if (!building_msg.Success && !prepare_msg.Success)
            {
                return false;
            }

            // FileCount caps the steps at MaxFileCount, so extra Building lines are accepted
            // without moving progress further.
            if (building_msg.Success && FileCount < MaxFileCount)
            {
                IncrementProgressHandler?.ProgressChange(1);
                FileCount++;
            }

            if (prepare_msg.Success && StringUtils.TryParseInteger(prepare_msg.Groups[1].Value, out int number, 1024))
            {
                PrepareProgressHandler?.ProgressChange(number);
            }

            return true;
        }
    }
}
