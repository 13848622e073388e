/*
 * Marks public fields of a command-line model: CmdArgAttribute gives one option spelling per use,
 * and CmdHelpAttribute adds help lines to the option read just before it.
 */
using System;

namespace Quaneno.Core.Getopt
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class CmdArgAttribute : Attribute
    {
        public String Name;

        public CmdArgAttribute(string name)
        {
            this.Name = name;
        }

        public CmdArgAttribute(string name, string additionalInfo)
        {
            this.Name = name;
            this.AdditionalInfo = additionalInfo;
        }

        /// <summary>
        /// Shown after the spelling in help, for example "--out FILE".
        /// </summary>
        public String AdditionalInfo = "";
        /// <summary>
        /// For a bool field, the option stores false instead of true.
        /// </summary>
        public bool Invert = false;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class CmdHelpAttribute : Attribute
    {
        public String Text;

        public CmdHelpAttribute(String text)
        {
            this.Text = text;
        }
    }
}
