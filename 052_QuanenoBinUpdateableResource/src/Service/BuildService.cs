/*
 * Runs a build from a project path or from project info that is already loaded. The path overload
 * reads the project through ReadProject, which reports its outcome through a callback, and returns
 * early unless that outcome is success. The info overload picks a builder by chip family, where
 * only NX1EF has one. It keeps the builder so Cancel can reach it, forwards the builder's stage
 * and progress events to this service's events, and returns the builder's result. Error texts come
 * from a message dictionary chosen by the current thread's culture.
 */
using Quaneno.Bin.UpdateableResource.Build;
using Quaneno.Bin.UpdateableResource.Build.Config;
using Quaneno.Bin.UpdateableResource.Build.Result;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Bin.UpdateableResource.File.Project;
using Quaneno.Bin.UpdateableResource.Utils;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Quaneno.Bin.UpdateableResource.Service
{
	public class BuildService
	{
		/// <summary>
		/// Most recently started builder; Cancel acts on it, and it is null until the first build.
		/// </summary>
		private IBuild Builder { get; set; }

		public event ProgressValueChangedEventHandler? ProgressValueChanged;
		public event PresentStageChangedEventHandler? PresentStageChanged;

		public IBuildResult Build(string udrFilePath, IBuildConfig config, CancellationTokenSource cancellationToken = null)
		{
			var resultType = ResultType.UnKnow;
			var message = string.Empty;
			// ReadProject invokes this callback on every path, so resultType and message are set
			// before the check below.
			var projectInfo = ReadProject((r, m) =>
				{
					resultType = r;
					message = m;
				}, udrFilePath);
			if (resultType != ResultType.Success) return new BuildResultDefault() { ResultType = resultType, Message = message };
			else return Build(projectInfo, config, cancellationToken);
		}

		public IBuildResult Build(ProjectFileInfo projectInfo, IBuildConfig config, CancellationTokenSource cancellationToken = null)
		{
			var builder = GetBuilder(config);
			if (builder == null)
			{
				// The chip family's display string fills the placeholder of the localized message.
				var message = string.Format(GetMessageDictionary()["UDRBuildM0023"].ToString(), EnumHelp.GetString(config.ChipFamily));
				return new BuildResultDefault()
				{
					ResultType = ResultType.Error,
					Message = message
				};
			}

			Builder = builder;
			// A new builder is created per call, so these forwarding handlers never pile up on one
			// instance.
			builder.PresentStageChanged += (s, v) => PresentStageChanged?.Invoke(s, v);
			builder.ProgressValueChanged += (s, v) => ProgressValueChanged?.Invoke(s, v);
			return builder.Build(projectInfo, config, cancellationToken);
		}

		private IBuild GetBuilder(IBuildConfig config)
		{
			if (config.ChipFamily == ChipFamily.NX1EF) return new BuildNx1EF();
			return null;
		}

		public ProjectFileInfo ReadProject(Action<ResultType, string> action, string projectPath)
		{
			try
			{
				var project = projectPath;
				var source = new File.Project.ProjectFile();
				var fileResult = source.Read(project, null);
				var result = fileResult?.FileInfo as ProjectFileInfo;
				var message = fileResult?.Message;
				// Error is reported only when there is no project info and a non-empty message; a
				// null info with an empty message is reported as Success and null is returned.
				if (result == null && !string.IsNullOrEmpty(message))
				{
					action(ResultType.Error, message);
					return default;
				}
				action(ResultType.Success, string.Empty);
				return result;
			}
			catch (Exception ex)
			{
				var message = string.Format(GetMessageDictionary()["UDRBuildM0023"].ToString(), projectPath);
				action(ResultType.Error, message);
				return default;
			}
		}

		public void Cancel()
		{
			// Does nothing when no build has been started.
			Builder?.Cancel();
		}

		private Dictionary<string, string> GetMessageDictionary()
		{
			var language = LocalizationService.ConvertLanguage(Thread.CurrentThread.CurrentCulture.Name);
			var dictionary = new LocalizationService().GetLocalizationDictionary(language, LocalizationService.MessageLanguageFileHead);
			return dictionary;

		}
	}
}
