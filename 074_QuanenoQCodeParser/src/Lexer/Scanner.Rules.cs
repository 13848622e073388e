/*
 * Builds, for each start condition of the scanner, the list of regular expressions tried at the
 * current buffer position, and chooses among their matches. CreatePatterns runs once, when the
 * class is first used. Every condition starts from a copy of the section headers, blanks and
 * comments, then gets its own patterns, each paired with the accept state whose action handles the
 * token. Match tries the whole list and keeps the first longest match, so the order of the Add
 * calls breaks ties. Inside brackets in path statements a separate bracket list replaces the
 * condition's list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Lexer
{
    /// <summary>
    /// The patterns of the scanner, by start condition. Each pattern names the accept state whose
    /// action in Scanner.cs handles its match; the longest match wins, the first pattern on a tie.
    /// </summary>
    public sealed partial class Scanner
    {
        /// <summary>
        /// A compiled regex paired with the accept state whose action in Scanner.cs handles its
        /// match.
        /// </summary>
        struct Pattern
        {
            public Regex Regex;
            public int Accept;
        }

        /// <summary>
        /// Length of the longest match at position in the start condition, 0 when none matches.
        /// </summary>
        int Match(int startCondition, int position, out int accept)
        {
            int length = 0;
            // When no pattern matches here, accept stays goStart and 0 is returned.
            accept = goStart;
            // In a path statement the states in brackets, as "PB=[0 1 x x]" or "&[BG1]", are names.
            var list = bracketDepth > 0 && startCondition >= PATH_STATEMENT ? bracketPatterns : patterns[startCondition];
            // A later pattern takes over only with a strictly longer match. In INITIAL, "abc" is
            // three characters for both Name (100) and the loose run (99), so Name, added first,
            // wins. "a-b" is three characters for the run but only one for Name, so 99 wins.
            foreach (var pattern in list)
            {
                // The whole buffer is passed with a start index rather than a substring, so a
                // multiline ^ still matches only at a real line start and a section header is
                // never taken mid-line.
                var match = pattern.Regex.Match(buffer, position);
                if (match.Success && match.Length > length)
                {
                    length = match.Length;
                    accept = pattern.Accept;
                }
            }
            return length;
        }

        /// <summary>
        /// A name starts with a letter or underscore and goes on with letters, digits, underscores
        /// and dots, so "Var.x1" is one name.
        /// </summary>
        const string Name = @"[A-Za-z_][\w.]*";
        const string PathName = @"@?[A-Za-z_][\w.]*";
        /// <summary>
        /// The blanks and colon after a label belong to its token, so "Start :" is one token; @ may
        /// appear anywhere in the label.
        /// </summary>
        const string LabelPattern = @"[A-Za-z_@][\w.@]*[ \t]*:";
        /// <summary>
        /// The hex branch is tried first, so "0x1F" is one number, while "0xG" leaves only "0".
        /// </summary>
        const string Number = @"0[xX][0-9A-Fa-f]+|[0-9]+";
        /// <summary>
        /// Runs from ';' to the end of the line but leaves the newline for the condition's own
        /// newline pattern.
        /// </summary>
        const string Comment = @";[^\n]*";

        /// <summary>
        /// Section headers, by the accept state of the section's action.
        /// </summary>
        static readonly string[,] sectionHeaders =
        {
            { "QFID", "5" }, { "QIO", "6" }, { "QIO[ _-]?Custom", "7" }, { "Wave[ _-]?Mark", "8" },
            { "PWM[ _-]?IO", "9" }, { "PWM[ _-]?Mark", "10" }, { "Path", "11" }, { "VR", "12" },
            { "Voice[ _-]?File", "13" }, { "Variable", "14" }, { "Variable[ _-]?Extern", "15" },
            { "Background[ _-]?3", "16" }, { "Background[ _-]?2", "17" }, { "Background[ _-]?1", "18" },
            { "Symbol", "19" }, { "SPI", "20" }, { "SPI[ _-]?Flash", "21" }, { "Subroutine", "22" },
            { "Sentence", "23" }, { "Storage[ _-]?Variable", "24" }, { "Record", "25" },
            { "Music[ _-]?File", "26" }, { "Memory", "27" }, { "Melody[ _-]?Database", "28" },
            { "Melody[ _-]?Mark", "29" }, { "Macro", "30" }, { "Envelope[ _-]?File", "31" },
            { "LED[ _-]?Strip", "32" }, { "LED[ _-]?String", "33" }, { "Note[ _-]?On", "34" },
            { "Option", "35" }, { "Output[ _-]?State", "36" }, { "I/?O", "41" }, { "I/?O[ _-]?Pin", "42" },
            { "I/?O[ _-]?Expander", "43" }, { "I2C", "44" }, { "IR[ _-]?Receive", "45" },
            { "Input[ _-]?State", "46" }, { "Instrument", "51" }, { "Interrupt", "52" },
            { "Touch[ _-]?Key[ _-]?File", "53" }, { "Table", "54" }, { "C[ _-]?Code", "55" }, { "Core", "56" },
            { "ASM", "57" }, { "Action", "58" }, { "Action[ _-]?Mark", "59" }, { "Action[ _-]?File", "60" },
        };

        /// <summary>
        /// Made after the section headers above: static fields are set in the order they are written.
        /// </summary>
        static readonly List<Pattern>[] patterns = CreatePatterns();
        /// <summary>
        /// Match uses this list in place of a condition's own list while inside brackets of a path
        /// statement.
        /// </summary>
        static readonly List<Pattern> bracketPatterns = CreateBracketPatterns();

        static List<Pattern> CreateBracketPatterns()
        {
            var list = new List<Pattern>();
            // This pattern comes first and the list has no number pattern, so in "[0 1 x x]"
            // digits and letters alike become name tokens with the path-name state 62.
            Add(list, @"[\w.]+", 62);
            // Newlines take the blank state 1 here, so a bracketed list may span lines.
            Add(list, @"[ \t\r\n]+", 1);
            Add(list, @"[/\[\]]", 868);
            Add(list, @",", 75);
            return list;
        }

        static List<Pattern>[] CreatePatterns()
        {
            // Every start condition begins with the section headers, blanks and comments; a regex
            // never changes once made, so they are made once and shared.
            var common = new List<Pattern>();
            for (int i = 0; i < sectionHeaders.GetLength(0); i++)
            {
                // Each header becomes ^[ \t]*\[[ \t]*(name)[ \t]*\] and is matched without case,
                // so " [ path ]" opens the Path section with accept 11.
                Add(common, @"^[ \t]*\[[ \t]*(" + sectionHeaders[i, 0] + @")[ \t]*\]", int.Parse(sectionHeaders[i, 1]), RegexOptions.IgnoreCase);
            }
            // Newlines are left out here, because each condition adds its own newline pattern with
            // the accept state a line end has there.
            Add(common, @"[ \t\r]+", 1);
            Add(common, Comment, 4);
            var all = new List<Pattern>[StartConditionCount];
            for (int sc = 0; sc < all.Length; sc++)
            {
                // Each condition gets its own list, so the Adds below change only that condition;
                // the Regex objects inside are shared.
                all[sc] = new List<Pattern>(common);
            }

            // Sections of "name = value" lines; file sections also take a bare file per line.
            foreach (int sc in new[] { ACTION_SECTION, ACTION_FILE_SECTION, ENVELOPE_FILE_SECTION, INSTRUMENT_SECTION,
                MUSIC_FILE_SECTION, MELODY_DATABASE_SECTION, TOUCHKEY_FILE_SECTION, VOICE_FILE_SECTION, LED_STRIP_SECTION,
                SPI_FLASH_SECTION, MEMORY_SECTION, IR_RECEIVE_SECTION, NULL_SECTION })
            {
                // This pattern (402) is added before Name (100). A bare file such as "voice.wav",
                // which Name also matches in full, wins the tie. The lookahead makes it give up on
                // "Vol = 3", so that line goes to the name patterns.
                Add(all[sc], "(?!" + Name + "[ \\t]*=)(\"[^\"\\n]*\"|[^\\s;=\\[\\]\"]+)", 402);
            }
            int[] assignSections = { INITIAL, ACTION_SECTION, ACTION_FILE_SECTION, ENVELOPE_FILE_SECTION, I2C_SECTION,
                INSTRUMENT_SECTION, IR_RECEIVE_SECTION, IO_SECTION, IOPIN_SECTION, IOEXPANDER_SECTION, MUSIC_FILE_SECTION,
                MELODY_DATABASE_SECTION, TOUCHKEY_FILE_SECTION, NULL_SECTION, OPTION_SECTION, VARIABLE_SECTION,
                VOICE_FILE_SECTION, LED_STRIP_SECTION, RECORD_SECTION, SPI_FLASH_SECTION, MEMORY_SECTION, SYMBOL_SECTION,
                VR_SECTION, PWMIO_SECTION, SPI_SECTION, STORAGE_VARIABLE_SECTION, GENERIC_PATH_SECTION };
            foreach (int sc in assignSections)
            {
                Add(all[sc], Name, 100);
                // Option names of more words, as "PWM Current" or "RampUp/Down", before their '='.
                Add(all[sc], Name + @"(?:[ \t]+" + Name + "|/" + Name + @")+(?=[ \t]*=)", 100);
                Add(all[sc], @"\n", 2);
            }
            foreach (int sc in new[] { INITIAL, I2C_SECTION, IO_SECTION, IOPIN_SECTION, IOEXPANDER_SECTION, OPTION_SECTION,
                VARIABLE_SECTION, SYMBOL_SECTION, STORAGE_VARIABLE_SECTION })
            {
                // A looser run for values. On a tie Name, added earlier, wins. "a-b" or "3.3V" is
                // longer here than Name's match, so it takes state 99.
                Add(all[sc], "[^\\s=;\\[\\]\"]+", 99);
            }

            // Labels that open a statement.
            foreach (int sc in new[] { PATH_SECTION, GENERIC_PATH_SECTION, INPUT_STATE_SECTION,
                OUTPUT_STATE_SECTION, QIO_SECTION, LED_STRING_SECTION, RECORD_SECTION, PWMIO_SECTION, VR_SECTION, QFID_SECTION })
            {
                // A label may open a line in these sections; the next four Adds give the same
                // label pattern other accept states for the mark, I2C, IR and SPI sections.
                Add(all[sc], LabelPattern, 396);
            }
            Add(all[MARK_STATE_SECTION], LabelPattern, 401);
            Add(all[I2C_SECTION], LabelPattern, 392);
            Add(all[IR_RECEIVE_SECTION], LabelPattern, 399);
            Add(all[SPI_SECTION], LabelPattern, 414);
            foreach (int sc in new[] { PATH_SECTION, MARK_STATE_SECTION, TABLE_SECTION, INPUT_STATE_SECTION,
                OUTPUT_STATE_SECTION, QIO_SECTION, LED_STRING_SECTION, QFID_SECTION })
            {
                Add(all[sc], @"\n", 2);
            }

            // I/O states: names, and "/" before the falling edge's name.
            foreach (int sc in new[] { INPUT_STATE_SECTION, OUTPUT_STATE_SECTION, QIO_SECTION, LED_STRING_SECTION })
            {
                // In these sections names take state 93, and '/' before a falling-edge name takes
                // 868.
                Add(all[sc], Name, 93);
                Add(all[sc], @"/", 868);
            }

            // The value after '='.
            Add(all[VARIABLE_STATEMENT], @"=", 68);
            Add(all[VARIABLE_STATEMENT], @"\n", 852);
            // Number comes before the run (93), so "12" is a number on the tie and "0x1F" ties too
            // and stays a number, while "12ab" is longer as a run and takes 93.
            Add(all[VARIABLE_EXPRESSION], Number, 64);
            Add(all[VARIABLE_EXPRESSION], "\"[^\"\\n]*\"", 402);
            Add(all[VARIABLE_EXPRESSION], @"[^\s,;=\[\]:""]+", 93);
            // '[' gives 865 and the line end 866, which differs from the statement's 852.
            Add(all[VARIABLE_EXPRESSION], @"\[", 865);
            Add(all[VARIABLE_EXPRESSION], @"\n", 866);
            Add(all[ARRAY_EXPRESSION], Number, 64);
            // Other array items take 891, ':' '|' and '[' share 868, and a newline takes the blank
            // state 1, so an array may span lines.
            Add(all[ARRAY_EXPRESSION], @"[^\s,;:\[\]]+", 891);
            Add(all[ARRAY_EXPRESSION], @"\]", 893);
            Add(all[ARRAY_EXPRESSION], @",", 75);
            Add(all[ARRAY_EXPRESSION], @"[:|]", 868);
            Add(all[ARRAY_EXPRESSION], @"\[", 868);
            Add(all[ARRAY_EXPRESSION], @"\n", 1);
            // A file path is one quoted string or one run without blanks, ';', ',' or quotes.
            Add(all[FILE_PATH_EXPRESSION], "\"[^\"\\n]*\"|[^\\s;,\"]+", 855);
            Add(all[FILE_PATH_EXPRESSION], @"\n", 856);
            Add(all[FILE_PATH_ARGS_EXPRESSION], @"[A-Za-z]+", 857);
            // An option as the writers put it after the file, "/5", "/i=-3" or "/s", is one argument.
            Add(all[FILE_PATH_ARGS_EXPRESSION], @"/[ \t]*[\w.-]+(?:[ \t]*=[ \t]*[\w.-]+)?", 857);
            // A ',' between arguments takes the blank state 1.
            Add(all[FILE_PATH_ARGS_EXPRESSION], @",", 1);
            // For "/i=-3" the option pattern takes five characters and this one only "/", because
            // 'i' is a letter. "/5" is two characters for both, and the option pattern, added
            // earlier, wins.
            Add(all[FILE_PATH_ARGS_EXPRESSION], @"[^\s;,A-Za-z]+", 859);
            Add(all[FILE_PATH_ARGS_EXPRESSION], @"\n", 864);

            // Pin modes and the key matrix of the I/O pin section.
            Add(all[IOPUT_MODE_STATEMENT], @"=", 68);
            Add(all[IOPUT_MODE_STATEMENT], @"\n", 852);
            Add(all[IOPUT_MODE_EXPRESSION], @"\[", 865);
            Add(all[IOPUT_MODE_EXPRESSION], @"\n", 852);
            Add(all[IO_MODE_ARRAY_EXPRESSION], Number, 64);
            // Same shape as the array expression, except that other runs take 892 and only ':' is
            // 868; there is no '|' or '['.
            Add(all[IO_MODE_ARRAY_EXPRESSION], @"[^\s,;:\[\]]+", 892);
            Add(all[IO_MODE_ARRAY_EXPRESSION], @"\]", 893);
            Add(all[IO_MODE_ARRAY_EXPRESSION], @",", 75);
            Add(all[IO_MODE_ARRAY_EXPRESSION], @":", 868);
            Add(all[IO_MODE_ARRAY_EXPRESSION], @"\n", 1);
            Add(all[MATRIX_STATEMENT], @"=", 68);
            Add(all[MATRIX_STATEMENT], @"\n", 852);
            // Matrix values are plain digits (64) and '*' (868); there is no hex and no ','.
            Add(all[MATRIX_EXPRESSION], @"[0-9]+", 64);
            Add(all[MATRIX_EXPRESSION], @"\*", 868);
            Add(all[MATRIX_EXPRESSION], @"\n", 852);

            // Path statements: a statement runs on over its lines up to the next label.
            foreach (int sc in new[] { PATH_STATEMENT, GENERIC_PATH_STATEMENT, MARK_STATE_STATEMENT, I2C_STATEMENT,
                IR_RECEIVE_STATEMENT, SPI_STATEMENT, RECORD_SECTION, PWMIO_SECTION, VR_SECTION })
            {
                var list = all[sc];
                // Only conditions numbered from PATH_STATEMENT up, the same test Match uses for
                // brackets, get these two patterns. A newline counts as a blank, so the statement
                // runs on, and a label at a line start (411) ends it.
                if (sc >= PATH_STATEMENT)
                {
                    Add(list, "^" + LabelPattern, 411);
                    Add(list, @"\n", 1);
                }
                Add(list, PathName, 62);
                Add(list, Number, 64);
                // "1.5" is one character for Number but three here, so decimals take 94; "15" ties
                // and stays a Number.
                Add(list, @"[0-9]+\.[0-9]+", 94);
                // A lone '=' is 449; "==" and "!=" are two characters in the next pattern and win
                // over it.
                Add(list, @"=", 449);
                // '-' stays 868 unless another '-' follows; the longer "--" (86), ">=" (89) and
                // "<=" (90) beat their one-character forms.
                Add(list, @"!=?|==|[-:\[\]*/@]", 868);
                Add(list, @">=", 89);
                Add(list, @"<=", 90);
                Add(list, @">", 80);
                Add(list, @"<", 81);
                Add(list, @"\+\+", 85);
                Add(list, @"--", 86);
                Add(list, @"\+", 77);
                Add(list, @"\?", 79);
                Add(list, @"\|", 78);
                Add(list, @"\^", 72);
                Add(list, @"\{", 73);
                Add(list, @"\}", 74);
                Add(list, @",", 75);
                Add(list, @"\(", 82);
                Add(list, @"\)", 67);
                Add(list, @"&", 83);
            }

            // Tables: Name: { {1, 2}, {3, 4} }; a row's '}' is followed by ',' or the table's '}'.
            Add(all[TABLE_SECTION], @"[A-Za-z_]\w*(?=[ \t]*:)", 844);
            Add(all[TABLE_SECTION], @":", 1);
            Add(all[TABLE_SECTION], @"\{", 870);
            Add(all[TABLE_EXPRESSION], Number, 64);
            Add(all[TABLE_EXPRESSION], Name, 871);
            Add(all[TABLE_EXPRESSION], @"\{", 73);
            // In "{ {1, 2}, {3, 4} }" the '}' after 2 is followed by ',' and the one after 4 by
            // '}', so both take 74. The last '}' is followed by neither and falls to 872. \s spans
            // newlines, so rows may end on separate lines.
            Add(all[TABLE_EXPRESSION], @"\}(?=\s*[,}])", 74);
            Add(all[TABLE_EXPRESSION], @"\}", 872);
            Add(all[TABLE_EXPRESSION], @"-", 868);
            Add(all[TABLE_EXPRESSION], @",", 75);
            Add(all[TABLE_EXPRESSION], @"\n", 1);

            // Storage variables and QFID options: the name comes with its '='.
            Add(all[STORAGE_VARIABLE_SECTION], @"[A-Za-z_]\w*=", 846);
            Add(all[STORAGE_VARIABLE_SECTION], @"=", 449);
            // A QFID option name may contain blanks, so "Tag Name =" is one 847 token, '='
            // included.
            Add(all[QFID_SECTION], @"[A-Za-z_][\w \t]*=", 847);
            Add(all[QFID_SECTION], Name, 93);
            Add(all[QFID_SECTION], @"/", 868);
            Add(all[QFID_SECTION_OPTION_VALUE], @"=", 897);
            // The value runs to ';' or the end of the line, with inner and trailing blanks
            // included.
            Add(all[QFID_SECTION_OPTION_VALUE], @"[^\s=;][^\n;]*", 896);
            Add(all[QFID_SECTION_OPTION_VALUE], @"\n", 852);

            // C code: only the text inside a function's braces reaches the parser.
            Add(all[C_CODE_SECTION], @"[A-Za-z_]\w*", 877);
            Add(all[C_CODE_SECTION], @"\{", 880);
            Add(all[C_CODE_SECTION], @"\}", 881);
            Add(all[C_CODE_SECTION], @"/\*", 882);
            Add(all[C_CODE_SECTION], @"//[^\n]*", 883);
            Add(all[C_CODE_SECTION], @"[ \t\r]+|[^\sA-Za-z_{}]", 874);
            Add(all[C_CODE_SECTION], @"\n", 879);
            // Removing the shared blank and comment patterns keeps ';' and blanks as C text (874);
            // the section-header patterns stay and still match in C code.
            all[C_CODE_SECTION].RemoveAll(p => p.Accept == 1 || p.Accept == 4);
            Add(all[C_COMMENT_ML], @"\*/", 889);
            Add(all[C_COMMENT_ML], @"[^*]+|\*", 885);
            all[C_COMMENT_ML].RemoveAll(p => p.Accept == 1 || p.Accept == 4);

            // Statement modes end with their line.
            foreach (int sc in new[] { VARIABLE_STATEMENT, ERROR_VARIABLE_STATEMENT, MATRIX_STATEMENT, IOPUT_MODE_STATEMENT })
            {
                // Leftover runs without blanks, '=' or ';' take the blank state 1.
                Add(all[sc], @"[^\s=;]+", 1);
            }
            Add(all[ERROR_VARIABLE_STATEMENT], @"\n", 852);
            return all;
        }

        static void Add(List<Pattern> list, string pattern, int accept, RegexOptions options = RegexOptions.None)
        {
            // \G pins each match to the given position. The group keeps alternations such as
            // Number's under that anchor; written as "\G0x..|[0-9]+", the second branch could
            // match further on. Multiline lets ^ match at line starts, and CultureInvariant makes
            // the case-insensitive header match the same in every locale.
            list.Add(new Pattern { Regex = new Regex(@"\G(?:" + pattern + ")", options | RegexOptions.Multiline | RegexOptions.CultureInvariant), Accept = accept });
        }
    }
}
