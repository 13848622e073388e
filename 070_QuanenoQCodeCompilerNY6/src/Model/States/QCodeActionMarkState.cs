using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.States
{
	/// <summary>
	/// Action list whose entries name paths; counting references here keeps those paths in the
	/// reference count.
	/// </summary>
	internal class QCodeActionMarkState : QCodeElement, IQCodeMarkState
	{
		public QCodeActionMarkState()
		{
		}

		private string name;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public int Id { get; set; }

		private readonly List<QCodeStatePath> paths = new List<QCodeStatePath>();

		public List<QCodeStatePath> Paths
		{
			get { return paths; }
		}

		public override void AddRefCount(IServiceProvider provider)
		{
			base.AddRefCount(provider);

			IPathService pathService = provider.GetService<IPathService>();

			// Each name is looked up in FG first, then BG1, then BG2, so a name that exists in
			// several threads is counted only in the first one.
			for (int i = 0; i < paths.Count; i++)
			{
				if (paths[i].IsNoPath) continue;

				var pathName = paths[i].Name;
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

		public void validate(IErrorCollect ec, IServiceProvider provider)
		{
			if (QCodeReservedNames.Exists(Name)) ec.Add(Location, QCodeErrorId.ReservedWordUsed, Name);

			// The list length must fit in one byte, so at most 255 entries; larger lists are
			// reported but still checked.
			if (paths.Count > 255)
			{
				ec.Add(Location, QCodeErrorId.ActionListTooLarge, 255);
			}

			for (int i = 0; i < paths.Count; i++)
			{
				QCodeStatePath caPath = paths[i];

				// Entries marked "no path" are placeholders and need no target.
				if (!caPath.IsNoPath)
				{
					IPathService pathService = provider.GetService<IPathService>();
					ThreadType dummy = ThreadType.UNKNOWN;
					// A name found in any thread counts as existing, so validation passes here.
					if (!(pathService.TryGetThreadType(caPath.Name, out dummy)))
					{
						ec.Add(caPath.Location, QCodeErrorId.PathDoesNotExist, caPath.Name);
					}
				}
			}
		}
	}
}
