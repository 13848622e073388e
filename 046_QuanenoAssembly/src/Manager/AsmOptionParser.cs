/*
 * Scans an assembly source line by line for a list directive with a p= value and stops at the
 * first line whose value parses, case-insensitively, as a MaskRomId. IcBody keeps the
 * (MaskRomId)(-1) unset marker when no line does.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.Assembly.Manager
{
    //nyasmでlistオプションが指定されているかチェック
    internal class AsmOptionParser
    {
        private readonly string _filename;

        /// <summary>
        /// Group 1 is the p= value up to the next comma, space or tab; e.g. "list r=dec, p=abc"
        /// captures "abc".
        /// </summary>
        private Regex listOptionRegex = new Regex(@"[ \t]*list[ \t]+.*p[ \t]*=[ \t]*([^, \t]+)",
            RegexOptions.IgnoreCase);
        
        public AsmOptionParser(string filename)
        {
            _filename = filename;
            IcBody = (MaskRomId)(-1);
        }
        
        public MaskRomId IcBody { get; private set; }

        public void Parse()
        {
            using (StreamReader sr = new StreamReader(_filename))
            {
                while (!sr.EndOfStream)
                {
                    if(ProcessLine(sr.ReadLine())) break;
                }
            }
        }

        private bool ProcessLine(string line)
        {
            Match match = listOptionRegex.Match(line);
            if(!match.Success) return false;
            if(!Enum.TryParse(match.Groups[1].Value, true, out MaskRomId id)) return false;
            IcBody = id;
            return true;
        }
    }
}
