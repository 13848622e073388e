/*
 * Holds where the target stopped, parsed from GDB text into address, function, arguments, source
 * file and line. ReceiveInfo acts as the switch: turning it on clears Data so lines can be
 * appended, and turning it off parses Data.
 */
using System.Text.RegularExpressions;
using System.Globalization;

namespace Quaneno.USBClassLibrary
{
    public class StopLocationInfo
    {
        bool _receiveInfo;

        /// <summary>
        /// Only a real change acts, so setting the same value again neither clears nor re-parses.
        /// </summary>
        public bool ReceiveInfo
        {
            get { return _receiveInfo; }
            set
            {
                if (_receiveInfo != value)
                {
                    _receiveInfo = value;
                    if (value)
                        Data = string.Empty;
                    else
                    {
                        Parse();
                    }
                }
            }
        }

        public string Data
        {
            get;
            set;
        }

        public int Address
        {
            get;
            private set;
        }

        public string FunctionName
        {
            get;
            private set;
        }

        public string Argument
        {
            get;
            private set;
        }

        public string File
        {
            get;
            private set;
        }

        public int Line
        {
            get;
            private set;
        }

        public void Parse()
        {
            Regex regex = new Regex("(0x([0-9a-z]+) in )?(\\w+) \\(([^\\)]*)\\)[ \\t\\r\\n]+at ([^:]+):([0-9]+)", RegexOptions.Singleline);
            Match match = regex.Match(Data);
            if (match.Success)
            {
                Address = -1;
                if (match.Groups[2].Success)
                    Address = int.Parse(match.Groups[2].Value, NumberStyles.HexNumber);

                FunctionName = match.Groups[3].Value;
                Argument = match.Groups[4].Value;
                File = match.Groups[5].Value;
                Line = int.Parse(match.Groups[6].Value);
            }
        }
    }
}
