/*
 * Describes one conversion problem that is fixed at construction as either a warning or a failure.
 * Its text form prefixes the description with "Warning" or "Error", as in "Error : bad patch".
 */
using System;

namespace Quaneno.MIDIConverter
{
    public class Md3ConverterError
    {
        private readonly bool _isWarning;
        private readonly String _description = String.Empty;

        public Md3ConverterError(String description, bool isWarning)
        {
            _isWarning = isWarning;
            _description = description;
            ResultType = isWarning ? ResultType.Warning : ResultType.Failure;
        }
        public ResultType ResultType { get; private set; }
        public String Description { get { return _description; } }
        /// <summary>
        /// Virtual, so a subclass can change the text that ToString returns.
        /// </summary>
        public virtual String FullDescription { get { var s=IsWarning?"Warning":"Error"; return string.Format("{0} : {1}",s, Description); } }
        public bool IsWarning { get { return _isWarning; } }
        public override string ToString()
        {
            return FullDescription;
        }
    }
}
