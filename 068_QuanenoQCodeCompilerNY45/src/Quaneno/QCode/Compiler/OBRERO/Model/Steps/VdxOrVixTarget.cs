/*
 * Resolves a named play target on demand: TryFind picks a VixTarget from the one loaded vio file
 * or a VdxTarget, and the other members forward to that choice. Until TryFind finds a match they
 * report not found, return an empty label or do nothing.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	[System.Diagnostics.DebuggerDisplay("VDX or VIX?: {Name}")]
	class VdxOrVixTarget : IPlayATarget
	{
		#region Construction and disposal ---------------------------------
		public VdxOrVixTarget(string name)
		{
			Name = name;
		}

		#endregion

		#region IPlayATarget Members --------------------------------------
		
		/// <summary>
		/// Stays null until TryFind finds a match.
		/// </summary>
		private IPlayATarget target;

		public string Name
		{
			get;
			private set;
		}

		public bool Exists
		{
			get { return target != null; }
		}

		public bool IsSingle
		{
			get { return target != null && target.IsSingle; }
		}

		public void EnableLoop()
		{
			if (target != null)
				target.EnableLoop();
		}

		public string GetAsmLabel()
		{
			if (target != null)
				return target.GetAsmLabel();
			return String.Empty;
		}

		public void SetChannelMaxMark(int ch, IServiceProvider provider)
		{
			if (target != null)
				target.SetChannelMaxMark(ch, provider);
		}

		public void TryFind(IServiceProvider provider)
		{
			IVioFileService vioService = provider.GetService<IVioFileService>();

			// The label list is searched only when exactly one vio file is loaded.
			if (vioService.AllVioFiles.Count() == 1)
			{
				// Try Vio file
				var active = vioService.AllVioFiles.First();

				// Matches Name or Label ignoring case, but the VixTarget is always built from
				// entry.Name.
				QCodeActionEntry entry =
					active.Item2.Labels.FirstOrDefault(sig =>
						String.Compare(sig.Name, Name, true) == 0 ||
						String.Compare(sig.Label, Name, true) == 0);

				if (entry != null)
				{
					target = new VixTarget(active.Item1, entry.Name);
					target.TryFind(provider);
					// Returning here lets a vio match win over the later Contains check.
					return;
				}
			}

			if (vioService.Contains(Name))
			{
				target = new VdxTarget(Name);
				target.TryFind(provider);
			}
		}

		#endregion
	}
}
