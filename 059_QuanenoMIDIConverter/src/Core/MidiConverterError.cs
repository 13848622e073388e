/*
 * Carries one conversion message, with a flag that tells a warning from an error. Its display text
 * is built from a warning or error format in MessageServices. If formatting throws for any reason,
 * the plain Description is shown instead, and ToString returns that same text.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    public class MidiConverterError
    {
        internal MidiConverterError(string description, bool isWarning = false)
        {
            IsWarning = isWarning;
            Description = description;
        }

        public List<string> Descriptions
        {
            get;
            private set;
        } = new List<string>();

        public string Description
        {
            get;
            private set;
        }

        internal virtual string InternalDescription
        {
            get
            {
                try
                {
                    // The argument array is built explicitly here, while FullDescription passes
                    // Description as a single params argument.
                    return MessageServices.GetMaessage(IsWarning ? MidiErrorCode.MidiConverterErrorFormatWarning : MidiErrorCode.MidiConverterErrorFormat, new object[] { Description });
                }
                catch (Exception)
                {
                    return Description;
                }
            }
        }

        public virtual string FullDescription
        {
            get
            {
                try
                {
                    return MessageServices.GetMaessage(IsWarning ? MidiErrorCode.MidiConverterErrorFormatWarning : MidiErrorCode.MidiConverterErrorFormat, Description);
                }
                catch (Exception)
                {
                    return Description;
                }
            }
        }

        public bool IsWarning
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the other properties, this one can be set by any caller after construction.
        /// </summary>
        public bool IsCpuLoading
        {
            get;
            set;
        }

        public override string ToString()
        {
            return FullDescription;
        }
    }
}
