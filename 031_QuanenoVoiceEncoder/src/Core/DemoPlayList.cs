/*
 * Keeps a demo play list's sections together with the built binary file and the XML it was built
 * from, so a rebuild happens only when needed. UpdateBinFile records the path, the XML and the
 * file's write time after a build. NeedBuildBin later compares these against the disk and the
 * current XML. Delete removes the file and its companion files only when it was marked temporary.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;




namespace Quaneno.VoiceEncoder.Core
{
	public class DemoPlayList : NotifyData
	{
		public ObservableCollection<Quaneno.Audio.Gui.Core.Section> Section { get; private set; }
		private string _binFilePath;
		private Boolean _isTempBinFile;
		private System.Xml.XmlDocument _xmlDocument;
		private DateTime _lastWriteTime;

		internal Boolean NeedBuildBin(System.Xml.XmlDocument xmlDocument, VoiceEncoderProject project)
		{
			if (string.IsNullOrEmpty(BinFilePath)) return true;

			if (!System.IO.File.Exists(BinFilePath)) return true;

			if (_xmlDocument == null || xmlDocument == null) return true;

			// A write time that differs from the recorded one by two seconds or more forces a
			// rebuild.
			if (System.Math.Abs(new TimeSpan(System.IO.File.GetLastWriteTime(BinFilePath).Ticks - _lastWriteTime.Ticks).TotalSeconds) >= 2.0) return true;

			if (_xmlDocument.OuterXml != xmlDocument.OuterXml) return true;

			// All cached data matches, so the decision rests on the project's section check.
			return !project.VerifySection();
		}

		internal string BinFilePath
		{
			get { return _binFilePath; }
			private set { _binFilePath = value; }
		}

		internal void UpdateBinFile(String binFilePath, System.Xml.XmlDocument xmlDocument, Boolean isTempBinFile)
		{
			// Removes the previous temporary file first, so replacing the path does not leave it
			// on disk.
			Delete();

			_binFilePath = binFilePath;
			_isTempBinFile = isTempBinFile;
			_xmlDocument = xmlDocument;
			_lastWriteTime = System.IO.File.GetLastWriteTime(binFilePath);
		}

		internal DemoPlayList()
		{
			Section = new ObservableCollection<Quaneno.Audio.Gui.Core.Section>();
		}

		internal void Sort()
		{
			// Assigns a new collection sorted by the sections' default ordering rather than
			// sorting in place.
			Section = new ObservableCollection<Quaneno.Audio.Gui.Core.Section>(Section.OrderBy(Sentence => Sentence));
		}

		internal void Delete()
		{
			if (_isTempBinFile && !string.IsNullOrEmpty(BinFilePath) && System.IO.File.Exists(BinFilePath))
			{
				Factory.OptionFactory.SecurityDeleteFilePath(BinFilePath);

				// Companion files share the bin file's name and differ only in these extensions.
				string[] vl_Extensions = { "qc", "prj", "htm", Quaneno.Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.PlayList) };
				foreach (var vl_Extension in vl_Extensions)
				{
					Factory.OptionFactory.SecurityDeleteFilePath(System.IO.Path.ChangeExtension(BinFilePath, vl_Extension));
				}
			}
			// The path is cleared even for non-temporary files, so NeedBuildBin then asks for a
			// rebuild.
			_binFilePath = string.Empty;
		}
	}
}
