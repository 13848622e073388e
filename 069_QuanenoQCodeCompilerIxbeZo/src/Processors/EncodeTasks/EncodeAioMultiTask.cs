/*
 * Builds a background task that converts several output items of one configuration into a single
 * result file. Create reads the calling thread's culture and returns an unstarted Task whose body
 * restores that culture before running Execute. Execute first resolves each output item's label to
 * a user file path. It then builds the conversion settings from the option and action services,
 * runs the resource converter, and records the produced file under the configuration label.
 * Progress goes out as a 0-percent start message and a 100-percent success (SC1001) or failure
 * (SC1002) message, and the cancellation token reaches both the Task and the conversion context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Resources;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.EncodeTasks
{
	internal class EncodeAioMultiTask
	{
		private IServiceProvider provider;

		private readonly IErrorCollect ec;

		private readonly IProgressHandler progress;

		private Service.IMessageProvider messageProvider;
		
		private QCodeAioConfig source;
		
		private CancellationToken cancel;
		
		private EncodeAioMultiTask(IErrorCollect ec, IProgressHandler progress, IServiceProvider provider, QCodeAioConfig config, CancellationToken cancel)
		{
			this.ec = ec;
			this.progress = progress;
			this.provider = provider;
			this.source = config;
			this.cancel = cancel;
			
			this.messageProvider = provider.GetService<Service.IMessageProvider>();
		}

		internal static Task Create(IErrorCollect ec, IProgressHandler progress, IServiceProvider provider, QCodeAioConfig config, CancellationToken cancel)
		{
			// The culture is read here, on the caller's thread, so the task body formats its
			// messages with that culture on whatever thread the scheduler picks.
			var dllculture = Thread.CurrentThread.CurrentCulture;
			var me = new EncodeAioMultiTask(ec, progress, provider, config, cancel);
			// The Task is returned unstarted, so the caller must start it; if the token is
			// cancelled before it starts, the delegate never runs.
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
			
			//	複数ファイルなのでこういう保持の仕方
			var fsc = new MultiFileSource();
			foreach(var item in source.Items.Where(item => item.HasOutput()))
			{
				var fileLabel = item.VioFile.Text;
				// Labels match case-insensitively, and the key stored in the file set is the
				// action file's own label, not the item's text.
				var fileSetItem = fileService.ActionFiles.FirstOrDefault(f => string.Compare(f.Item1, fileLabel, true) == 0);
				// If any item's label has no action file, Execute reports the start and the failure
				// message and returns without converting.
				if(fileSetItem == null)
				{
					this.progress.ProgressChange(0, string.Format(this.messageProvider.GetMessage(QCodeLogId.SC1000), source.Label));
					this.progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.SC1002), source.Label));
					return;
				}
				var filePath = finder.FindUserFile(fileSetItem.Item2.FileName);
				fsc.Add(fileSetItem.Item1, filePath);
			}

			this.progress.ProgressChange(0, string.Format(this.messageProvider.GetMessage(QCodeLogId.SC1000), source.Label));

			var action = provider.GetService<IActionService>();
			var option = provider.GetService<IOptionService>();

			var vdxConfig = new AioConvertConfig();
			vdxConfig.TimebaseInUs = (int)option.GetValue(OptionId.TIMEBASE_IN_US);
			vdxConfig.Compression = action.Compression;
			vdxConfig.Resolution = action.FrameRate;
			foreach (var item in source.Items.Where(item =>item.HasOutput() && item.Pin != null))
			{
				// Each pin maps to "file text.signal text", so file A and signal S give "A.S"; a
				// later item with the same pin overwrites an earlier one.
				vdxConfig.PinLabels[item.Pin] = item.VioFile.Text + "." + item.SignalName.Text;
			}
			vdxConfig.Pins.AddRange(action.Pins.Select(p => p.Name));
			
			var context = new Quaneno.Resources.ConvertContext()
			{
				Provider = provider,
				Cancel = cancel,
			};
			// The converter gets the whole file set at once; on success the result is read as a
			// VdxConvertResult and its target file is registered under the configuration label.
			var result = provider.GetService<IResourceConverter>().ConvertOrGetResult(fsc, vdxConfig, context);
			if (result.Success)
			{
				var res = result as VdxConvertResult;
				action.SetResultFile(source.Label, res.TargetFileName);
				
				this.progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.SC1001), source.Label));
			}
			else
			{
				this.progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.SC1002), source.Label));
			}
		}
	}
}
