/*
 * Refreshes the label list of every registered vio entry from the file on disk. Each entry's file
 * name is resolved to an absolute path. If that file exists, it is loaded and each of its channels
 * becomes one label holding the channel's label and name. Entries whose file is not found keep
 * their current labels.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
	class ActionInfoCollector : IProgramInfoCollector
	{
		System.IServiceProvider provider;

		public Quaneno.Core.IProgressHandler ProgressHandler { get; set; } = new Quaneno.Core.NullProgressHandler();
		public ActionInfoCollector( System.IServiceProvider provider ) {
			this.provider = provider;
		}
		public void CollectInfo() {
			var vioserv = provider.GetService<IVioFileService>();
			var finder = provider.GetService<IFindFileService>();
			foreach ( var tuple in vioserv.AllVioFiles ) {
				var vio = tuple.Item2;
				var target = finder.FindAbsoluteFileName( vio.FileName );
				if ( File.Exists( target ) ) {
					var vioObj = new Quaneno.Action.VioFile( target );
					// Clearing first means the labels reflect only the file just read, and a
					// repeated run does not add duplicates.
					vio.Labels.Clear();
					foreach ( var ch in vioObj.Channels ) {
						vio.Labels.Add( new QCodeActionEntry( ch.Label, ch.Name ) );
					}
				}
			}
		}
	}
}
