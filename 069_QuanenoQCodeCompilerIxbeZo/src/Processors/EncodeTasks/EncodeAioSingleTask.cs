/*
 * Builds a background task that converts the single file behind a configuration's first item and
 * picks out one of the files the conversion produces. Create works as in the multi-file variant:
 * it captures the caller's culture and returns an unstarted, cancellable Task that restores it
 * before Execute. Execute looks up the item's label among the action files and resolves the user
 * file. It converts that file with timebase, compression and frame-rate settings, then selects the
 * produced file whose key matches the item's signal name and records it under the configuration
 * label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.IxbeZo;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.EncodeTasks
{
	internal class EncodeAioSingleTask
	{
		private readonly IErrorCollect ec;

		private readonly IProgressHandler progress;

		private Service.IMessageProvider messageProvider;

		private IServiceProvider provider;
		
		private QCodeAioConfig source;
		
		private CancellationToken cancel;
		
		private EncodeAioSingleTask(IErrorCollect ec, IProgressHandler progress, IServiceProvider provider, QCodeAioConfig config, CancellationToken cancel)
		{
			this.ec = ec;
			this.progress = progress;
			this.source = config;
			this.provider = provider;
			this.cancel = cancel;
			this.messageProvider = provider.GetService<Service.IMessageProvider>();
		}

		internal static Task Create(IErrorCollect ec, IProgressHandler progress, IServiceProvider provider, QCodeAioConfig config, CancellationToken cancel)
		{
			var dllculture = Thread.CurrentThread.CurrentCulture;
			var me = new EncodeAioSingleTask(ec, progress, provider, config, cancel);
			return new Task(()=>
			{
				Thread.CurrentThread.CurrentCulture = dllculture;
				me.Execute();
			},cancel);
		}

		private void Execute()
		{
			var fileService = provider.GetService<IActionFileService>();
			var finder = provider.GetService<Service.IFindUserFileService>();
			// Only the first item is used, and First throws if Items is empty.
			var item = source.Items.First();

			var fileLabel = item.VioFile.Text;
			// The file label is compared case-insensitively, and FirstOrDefault yields null when
			// no action file carries it.
			var fileSetItem = fileService.ActionFiles.FirstOrDefault(f => string.Compare(f.Item1, fileLabel, true) == 0);
			// If the label is not found, the failure is reported and Execute returns before the start progress message.
			if(fileSetItem == null)
			{
				this.progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.SC1002), source.Label));
				return;
			}

			this.progress.ProgressChange(0, string.Format(this.messageProvider.GetMessage(QCodeLogId.SC1000), source.Label));
			
			var filePath = finder.FindUserFile(fileSetItem.Item2.FileName);
			var fs = new SingleVioResource(filePath);
			var action = provider.GetService<IActionService>();
			var option = provider.GetService<IOptionService>();
			var vdxConfig = new VixConvertConfig();
			vdxConfig.Timebase = (int)option.GetValue(OptionId.TIMEBASE_IN_US);
			vdxConfig.Compression = action.Compression;
			vdxConfig.Resolution = action.FrameRate;
			
			var context = new Quaneno.Resources.ConvertContext()
			{
				Provider = provider,
				Cancel = cancel,
			};
			
			var result = provider.GetService<IResourceConverter>().ConvertOrGetResult(fs, vdxConfig, context);
			if (result.Success)
			{
				// Signal names are compared to the InternalFiles keys case-insensitively. With no
				// match, FirstOrDefault returns a default pair whose key and value are null, and
				// the next check treats that as failure.
				var file = (result as VixConvertResult).InternalFiles.FirstOrDefault(ent => string.Compare(item.SignalName.Text, ent.Key, true) == 0);
				if(file.Equals(default(KeyValuePair<string, string>)))
				{
					this.progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.SC1002), source.Label));
					return;
				}
				
				var to = file.Value;
				// The path recorded as the result is the value of the matched entry.
				action.SetResultFile(source.Label, to);
				this.progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.SC1001), source.Label));
			}
			else
			{
				this.progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.SC1002), source.Label));
			}
		}
	}
}
