/*
 * Holds the settings of a touchkey file and an optional restriction to one mask ROM body. SetBody
 * records the restriction from a body name, and Supports then answers whether a given body may use
 * the file. While no recognised name has been set, every body is accepted.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Files
{
	internal class NY9TQCodeTouchkeyFile : QCodeTouchkeyFile {
		/// <summary>
		/// Null means no body restriction, so Supports returns true for any body.
		/// </summary>
		private MaskRomId? suitableBody;
		public int TouchkeyCount { get; set; }
		public bool IsManualEdited { get; set; }
		public string InternalFileName { get; set; }
		public Quaneno.QFile.ScanMode ScanMode { get; set; }
		public bool IsScanTimeEnlarged { get; set; }
		public bool Deprecated { get; internal set; }

		public bool Supports(MaskRomId body)
		{
			if (false == suitableBody.HasValue)
			{
				return true;
			}
			else
			{
				return body == suitableBody.Value;
			}
		}

		internal void SetBody(string bodyName) {
			// A null or empty name returns early and keeps any restriction set earlier.
			if (string.IsNullOrEmpty(bodyName))
			{
				return;
			}
			
			// Lower-casing and trimming let a name such as " NY9T004A " match; an unknown name
			// falls to default and leaves the previous value unchanged.
			switch(bodyName.ToLower().Trim()){
				case "ny9t001a":
                    suitableBody = MaskRomId.NY9T001A;
					break;
				case "ny9t004a":
                    suitableBody = MaskRomId.NY9T004A;
					break;
				case "ny9t004b":
                    suitableBody = MaskRomId.NY9T004B;
					break;
				case "ny9t008a":
                    suitableBody = MaskRomId.NY9T008A;
					break;
				case "ny9t016a":
                    suitableBody = MaskRomId.NY9T016A;
					break;
				default:
					break;
			}
		}
	}
}
