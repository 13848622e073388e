/*
 * Walks an argument array once, sorting each word into a long option (--name), a short flag group
 * (-abc, or -pX with a registered prefix) or a bare value. Parsed values go into a caller-supplied
 * model object through the OptionTable built from the model type's attributes. Messages go to an
 * IMessageWriter, and parsing stops at the first word that fails. PrintHelp renders the same
 * table, so option syntax and help come from one source.
 */
using System;
using Quaneno.Core.Getopt.details;

namespace Quaneno.Core.Getopt
{
    public class CommandLineReader
    {
        private readonly Type modelType;
        private readonly OptionTable optionTable;

        /// <summary>
        /// Replaced on every Getopt call. Option handlers advance this shared cursor themselves
        /// when they take a value, so the word after an option can be consumed as its argument.
        /// </summary>
        private ArgumentString args;

        private object model;

        public CommandLineReader(Type modelType)
        {
            this.modelType = modelType;
            optionTable = new OptionTable(modelType);
        }

        /// <summary>
        /// Words are consumed left to right. The result is false at the first failing word, and
        /// options applied to the model before that word stay set.
        /// </summary>
        public bool Getopt(IMessageWriter output, object model, string[] args)
        {
            this.args = new ArgumentString(args);
            this.model = model;

            var ret_val = true;
            while (this.args.HasNext())
            {
                // The "--" test has to come first, because every long option also starts with "-".
                // A bare "--" gives an empty name that no option matches, so it is reported as
                // unknown.
                if (this.args.Peek().StartsWith("--", StringComparison.Ordinal))
                {
                    ret_val &= ParseLongOption(output);
                }
                else
                {
                    // A lone "-" leaves an empty flag string, so no flag is parsed and the word is
                    // accepted with no effect.
                    if (this.args.Peek().StartsWith("-", StringComparison.Ordinal))
                    {
                        ret_val &= ParseShortOption(output);
                    }
                    else
                    {
                        ret_val &= ParseValueOnly(output);
                    }
                }

                // &= keeps ret_val false once any parse fails, and this break ends the walk there;
                // remaining words are never read.
                if (ret_val == false) break;
            }
            return ret_val;
        }

        /// <summary>
        /// For a field with several spellings, every spelling but the last prints on its own
        /// indented line. The last one fills an 18-character column beside the first help line, and
        /// later help lines leave that column blank. For example, -v and --verbose with help
        /// "Verbose" print "    -v", then --verbose padded to 18 characters followed by Verbose. A
        /// field with no help text never prints its last spelling.
        /// </summary>
        public void PrintHelp(IMessageWriter output)
        {
            foreach (DisplayField info in optionTable.OptionList)
            {
                int count = info.Field.Count;
                string code = "";
                for (int column = 0; column < count; column++)
                {
                    bool last_one = column == count - 1;
                    OptionField field = info.Field[column];
                    string text = field.GetSyntaxExample();
                    if (field.ArgAlias != "")
                    {
                        text += " " + field.ArgAlias;
                    }
                    if (last_one)
                    {
                        code = text;
                    }
                    else
                    {
                        output.WriteLine(string.Format("    {0}", text));
                    }
                }
                count = info.HelpText.Count;
                for (int i = 0; i < count; i++)
                {
                    string text = info.HelpText[i];
                    // {0,-18} pads but does not cut, so a longer spelling pushes its help text to
                    // the right.
                    output.WriteLine(string.Format("    {0,-18} {1}", code, text));
                    code = "";
                }
            }
        }

        private bool ParseLongOption(IMessageWriter output)
        {
            // Substring(2) drops the dashes. The lookup is exact and case-sensitive, and an option
            // that needs a value takes the next word.
            var word = args.Next().Substring(2);
            OptionField option = optionTable.GetLongOption(word);
            if (option == null)
            {
                output.WriteLine("error: unknown option " + word);
                return false;
            }
            return option.SetOptionToModel(output, model, args);
        }

        /// <summary>
        /// A word such as -pX counts as prefix p plus flags only if it has more than one character
        /// after the dash and p is some option's prefix. Otherwise each character is its own flag,
        /// so -abc sets -a, -b and -c.
        /// </summary>
        private bool ParseShortOption(IMessageWriter output)
        {
            var option = args.Next().Substring(1);
            if (option.Length > 1 && optionTable.IsMatchAnyPrefix(option[0]))
                return ParseShortOptionWithPrefix(option, output);
            else
                return ParseShortOptionWithoutPrefix(option, output);
        }

        /// <summary>
        /// A flag that needs a value pulls the next word from args. In -ab with both needing
        /// values, -a takes the first following word and -b the second.
        /// </summary>
        private bool ParseShortOptionSingleChar(char c, char prefix, IMessageWriter output)
        {
            OptionField option = optionTable.GetShortOption(c, prefix);
            if (option == null)
            {
                output.WriteLine("error: unknown option flag " + c);
                return false;
            }
            return option.SetOptionToModel(output, model, args);
        }

        private bool ParseShortOptionWithoutPrefix(string option, IMessageWriter output)
        {
            bool retVal = true;
            foreach (char c in option)
            {
                // Unlike Getopt, this loop keeps parsing the remaining flags after one fails; only
                // the combined result turns false.
                retVal &= ParseShortOptionSingleChar(c, '-', output);
            }
            return retVal;
        }

        private bool ParseShortOptionWithPrefix(string option, IMessageWriter output)
        {
            //因为已经确定是 prefix 了，有 prefix 的话表示这是个有多个 <字母> 的组合
            bool retVal = true;
            // Every flag after the prefix shares it: with prefix p, -pxy looks up (x, p) and then
            // (y, p).
            char prefix = option[0];
            for (int i = 1; i < option.Length; i++)
            {
                retVal &= ParseShortOptionSingleChar(option[i], prefix, output);
            }
            return retVal;
        }

        /// <summary>
        /// A word without a leading dash goes to the model's AddDefaultOption. A model that does
        /// not implement ICLIModelSupportDefaultOption rejects every bare word.
        /// </summary>
        private bool ParseValueOnly(IMessageWriter output)
        {
            var value = args.Next();
            ICLIModelSupportDefaultOption supportableModel = (model as ICLIModelSupportDefaultOption);
            if (supportableModel == null || supportableModel.AddDefaultOption(value) == false)
            {
                output.WriteLine(string.Format("error: not allow argument '{0}'", value));
                return false;
            }
            return true;
        }
    }
}
