/*
 * Refers to an action file by name for a play step. TryFind looks the name up, ignoring case,
 * among the vio file service's files and, when found, adds the Cc2VirtualVdx play mode to it.
 * EnableLoop then marks that file looping, doing nothing if TryFind found nothing, while
 * GetAsmLabel needs no lookup.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Resources;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
	[System.Diagnostics.DebuggerDisplay("VDX: {ActionFileName}")]
	class VdxTarget : IPlayATarget
	{
		private QCodeActionFile target;

		public VdxTarget(string actionFileName) {
			this.ActionFileName = actionFileName;
		}

		public bool IsSingle { get { return false; } }

		public string ActionFileName { get; private set; }

		public void TryFind(System.IServiceProvider provider) {
			var vioFileService = provider.GetService<IVioFileService> ();
			var found = vioFileService.AllVioFiles.FirstOrDefault (kvp => string.Compare(kvp.Item1, this.ActionFileName, true) == 0);
			if (found != null) {
				this.target = found.Item2;
				// The |= adds this mode while keeping modes already set.
				this.target.UserPlayMode |= QCodeActionFile.ActionPlayMode.Cc2VirtualVdx;
			}
		}

		public bool Exists { get { return this.target != null; } }

		public void EnableLoop() {
			if (this.target == null)
				return;
			this.target.UserPlayLoop = true;
		}

		public string GetAsmLabel() {
			return RenderFormat.ACTION_PREFIX + this.ActionFileName;
		}
	}
}
