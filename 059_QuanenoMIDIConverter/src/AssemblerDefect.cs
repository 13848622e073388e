/*
 * Builds a name from only the letters, digits and underscores of the input, placed after a leading
 * underscore; a null input throws NullReferenceException when its length is read.
 */
using System;
using System.IO;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter
{
    class AssemblerDefect
    {
        public static string RegenFileName(string fileName)
        {
            var window = string.Empty;

            const string underline = "_";
            window = underline;      

            string str = fileName;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                // All other characters, such as spaces, dots and hyphens, are dropped, so "My
                // Song-1.mid" becomes "_MySong1mid".
                if (Char.IsLetterOrDigit(c) || c == '_')
                {
                    window += c;
                }
            }
            if (window.Length <= 0)
            {
                window = Path.GetRandomFileName();
            }
            return window;
        }
    }
}
