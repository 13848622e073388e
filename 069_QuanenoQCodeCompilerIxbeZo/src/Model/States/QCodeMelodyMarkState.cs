/*
 * Mark state for melodies. Its AddRefCount forwards a reference to each named path, using the same
 * lookup order as the action mark state: foreground, then background 1, then background 2.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.States
{
	internal class QCodeMelodyMarkState : IQCodeMarkState
	{
		public QCodeMelodyMarkState()
		{
		}

		readonly List<QCodeStatePath> paths = new List<QCodeStatePath>();

		/// <summary>
		/// This class is not a QCodeElement, so the state counts no reference of its own; only the
		/// paths it names are counted.
		/// </summary>
		public void AddRefCount(IServiceProvider provider)
		{
			IPathService pathService = provider.GetService<IPathService>();

			for (int i = 0; i < this.Paths.Count; i++)
			{
				if (this.Paths[i].IsNoPath) continue;

				var pathName = this.Paths[i].Name;
				// Each thread's entry is cast to its concrete type, so a registered object of
				// another type throws InvalidCastException.
				if (pathService.Exists(pathName, ThreadType.FG))
				{
					((QCodePath)pathService.Get(pathName, ThreadType.FG)).AddRefCount(provider);
				}
				else if (pathService.Exists(pathName, ThreadType.BG1))
				{
					((QCodeBgPath1)pathService.Get(pathName, ThreadType.BG1)).AddRefCount(provider);
				}
				else if (pathService.Exists(pathName, ThreadType.BG2))
				{
					((QCodeBgPath2)pathService.Get(pathName, ThreadType.BG2)).AddRefCount(provider);
				}
			}
		}

		public string Name
		{
			get; set;
		}

		public int Id
		{
			get; set;
		}

		public List<QCodeStatePath> Paths
		{
			get { return paths; }
		}

		public Quaneno.Core.ITextLocation Location
		{
			get; set;
		}
	}
}
