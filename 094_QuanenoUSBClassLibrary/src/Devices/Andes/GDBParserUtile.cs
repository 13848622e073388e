using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.USBClassLibrary.Devices.Andes.GDBParser;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    /// <summary>
    /// Hands every output line of the debugger to the parsers waiting for a reply, and to the
    /// pattern that a command waits for: a line matching the pattern sets Success and ends the
    /// wait, a "(gdb)" prompt ends it without (after IgnoreGdbCount prompts are skipped). A
    /// *stopped record is reported through OnStop with the frame it names.
    /// </summary>
    internal class GDBParserUtile
    {
        private readonly object syncRoot = new object();

        private readonly List<IParser> parsers = new List<IParser>();

        private readonly ManualResetEvent executed = new ManualResetEvent(false);

        private Regex pattern;

        public event Action<LocationInfo, bool> OnStop;

        public bool Success { get; private set; }

        /// <summary>
        /// How many prompts to skip before a prompt ends the wait, e.g. 1 for a step, whose first
        /// prompt comes before the *stopped record.
        /// </summary>
        public int IgnoreGdbCount { get; set; }

        public void Add(IParser parser)
        {
            lock (this.syncRoot)
            {
                this.parsers.Add(parser);
            }
        }

        public void Remove(IParser parser)
        {
            lock (this.syncRoot)
            {
                this.parsers.Remove(parser);
            }
        }

        /// <summary>
        /// Waits until the parser is done (or its time is up, or the process ends), then takes it
        /// off.
        /// </summary>
        public void WaitForParse(IParser parser, Process process = null)
        {
            parser.Wait(process);
            this.Remove(parser);
        }

        /// <summary>
        /// Starts waiting for a line that matches; an empty pattern matches any line.
        /// </summary>
        public void SetPattern(string value)
        {
            lock (this.syncRoot)
            {
                this.pattern = new Regex(value ?? string.Empty);
                this.Success = false;
                this.IgnoreGdbCount = 0;
                this.executed.Reset();
            }
        }

        public bool WaitForExcute(int millisecondsTimeout)
        {
            return this.executed.WaitOne(millisecondsTimeout);
        }

        /// <summary>
        /// The target is lost: the wait ends without success.
        /// </summary>
        public void TargetError()
        {
            lock (this.syncRoot)
            {
                this.Success = false;
                this.executed.Set();
            }
        }

        public void Parse(string line)
        {
            if (line == null)
            {
                return;
            }
            IParser[] current;
            lock (this.syncRoot)
            {
                current = this.parsers.ToArray();
            }
            foreach (var parser in current)
            {
                parser.Parse(line);
            }

            var trimmed = line.Trim();
            if (trimmed.StartsWith("*stopped"))
            {
                var location = GDBInforParserFactory.CreatePraser(DebugInfoType.Location, false);
                location.Parse(trimmed);
                this.OnStop?.Invoke(location.Info.Location, trimmed.Contains("breakpoint-hit") || trimmed.Contains("watchpoint-trigger"));
            }

            lock (this.syncRoot)
            {
                if (this.pattern == null)
                {
                    return;
                }
                if (trimmed == "(gdb)")
                {
                    if (this.IgnoreGdbCount > 0)
                    {
                        this.IgnoreGdbCount--;
                        return;
                    }
                    this.pattern = null;
                    this.executed.Set();
                    return;
                }
                if (this.pattern.IsMatch(trimmed))
                {
                    this.Success = true;
                    this.pattern = null;
                    this.executed.Set();
                }
            }
        }
    }
}
