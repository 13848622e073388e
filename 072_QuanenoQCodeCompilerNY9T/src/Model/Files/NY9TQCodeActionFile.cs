/*
 * Extends the base action file with settable NY9T values: a time limit in milliseconds, flags for
 * three extensions, and an internal PWM file name with a PWM-function switch.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY9T.Model.Files
{
	internal class NY9TQCodeActionFile : QCodeActionFile
	{
		public NY9TQCodeActionFile(string filename) : base(filename) { }

		public int MaxTimeInMs { get; set; }
		public bool UsesPwmExtension { get; set; }
        public bool UsesVdxExtension { get; set; }
        public bool UsesVixExtension { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null, so InternalPwmFile reads empty until
        /// something assigns it.
        /// </summary>
        private string internalPwm = string.Empty;
		internal string InternalPwmFile { get{return internalPwm;} set{internalPwm = value;} }
		internal bool UsePwmFunction { get; set; }
    }
}
