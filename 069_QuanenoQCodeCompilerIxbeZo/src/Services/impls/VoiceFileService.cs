using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System.Linq;
using System.Runtime.CompilerServices;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	class VoiceFileService:IVoiceFileService
	{
		public VoiceFileService (QCodeProgram prog)
		{
			this.prog = prog;
		}

		QCodeProgram prog;

		#region IVoiceFileService implementation

		public int Count {
			get {
				return prog.VoiceFiles.Count;
			}
		}

		public IEnumerable<IQCodeVoiceFile> Items {
			get {
				return prog.VoiceFiles.Select (o => o.Value);
			}
		}

		public bool Any ()
		{
			return prog.VoiceFiles.Any ();
		}

		/// <summary>
		/// Looks for the lowered, trimmed name as a key first, then compares it case-insensitively
		/// to each voice file's bare file name.
		/// </summary>
		public bool Exists (string voiceName)
		{
			// Throws if voiceName is null.
			if (prog.VoiceFiles.ContainsKey (voiceName.ToLower ().Trim ())) {
				return true;
			}
			var vfs = prog.VoiceFiles.Select (o => o.Value);
			foreach (var i in vfs) {
				string fileName = Path.GetFileName (i.FileName.Text);
				if (string.Compare (voiceName, fileName, true) == 0) {
					return true;
				}
			}
			return false;
		}

		public IQCodeVoiceFile Get (string voiceName)
		{
			// Same lookup order as Exists, so the two always agree on a name.
			if (prog.VoiceFiles.ContainsKey (voiceName.ToLower ().Trim ())) {
				return prog.VoiceFiles [voiceName.ToLower ().Trim ()];
			}
			var vfs = prog.VoiceFiles.Select (o => o.Value);
			foreach (var i in vfs) {
				string fileName = Path.GetFileName (i.FileName.Text);
				if (string.Compare (voiceName, fileName, true) == 0) {
					return i;
				}
			}
			// Null means no match; TryGet relies on this.
			return null;
		}

		public bool TryGet (string voiceName, out IQCodeVoiceFile voice)
		{
			var vv = Get (voiceName);
			if (vv == null) {
				voice = null;
				return false;
			}
			voice = vv;
			return true;
		}

		#endregion
	}
}
