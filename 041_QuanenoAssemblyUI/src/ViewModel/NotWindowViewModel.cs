/*
 * Windowless view model used on the legacy and bypass paths and before the window exists. It
 * rebuilds a plain list of InputFile entries from the model's source list and writes status,
 * executing state and IC body straight into the model.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.UI.Model;
using Quaneno.Core;

namespace Quaneno.Assembly.UI.ViewModel
{
	internal class NotWindowViewModel : IProjectViewModel
	{
		readonly ProjectModel _model;
		List<InputFile> _inputList = new List<InputFile>();

		public NotWindowViewModel(ProjectModel model)
		{
			_model = model;
			UpdateViewModelList();
		}

		public void UpdateViewModelList()
		{
			_inputList.Clear();
			foreach (string s in _model.SourceList)
			{
				_inputList.Add(new InputFile(s));
			}

			// The output name follows the first source, e.g. src/main.asm gives main, unless the
			// name was forced.
			if (_model.SourceList.Count > 0 && !_model.ForceFileName)
			{
				_model.OutputFilename = Path.GetFileNameWithoutExtension(_model.SourceList[0]);
			}
		}

		public void AllFileError()
		{
			foreach (InputFile f in _inputList)
			{
				// Unlike the window view model, every file gets another error, even one that
				// already has errors.
				f.ErrorCount++;
			}
		}

		public void SetAbortFile(int index)
		{
			_inputList[index].Status = InputFileStatus.Abort;
		}

		public void SetExecuting(bool executing)
		{
			_model.Executing = executing;
		}

		public void InitFileStatus()
		{
			foreach (InputFile i in _inputList)
			{
				i.Init();
			}
		}

		public InputFile GetInputFileViewModel(int index)
		{
			if (_inputList.Count > index)
				return _inputList[index];

			return null;
		}

		public void SetStatus(string text)
		{
			_model.StatusText = text;
		}

		public void SetIcBody(MaskRomId body)
		{
			_model.IcBody = body;
		}
	}
}
