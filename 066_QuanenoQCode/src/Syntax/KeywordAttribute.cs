/*
 * Attaches a keyword text to an enum field, optionally tied to a section. One field can carry
 * several of these, and the one-argument form uses SectionId.UNKNOWN, which means the keyword
 * applies in any section.
 */
using System;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Syntax
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    class KeyWordAttribute : Attribute
    {
        public string Text { get; set; }
        public SectionId Section { get; set; }

        public KeyWordAttribute(string text)
        {
            Text = text;
            this.Section = SectionId.UNKNOWN;
        }

        public KeyWordAttribute(string text, SectionId section)
        {
            Text = text;
            this.Section = section;
        }
    }
}
