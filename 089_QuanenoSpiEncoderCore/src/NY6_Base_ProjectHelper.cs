/*
 * Loads an NY6 project's saved XML settings into the Project by overriding the reading hooks of
 * Abstract_ProjectHelper. For the tone file, each action source and each user-defined resource, it
 * reads a saved path and rebases it unless it is marked relative. It then loops: check that the
 * file exists, apply it, and on failure show an error box and pass the path to an overridable
 * error hook, which can supply a replacement or end the retries. Base-class state (ShowMessage,
 * IsNotShowMessageChangePath, LastMessageBox, OnlySave) carries the user's last dialog answer
 * across files. OnlySave is also set when a file's write time is two or more seconds from its
 * stored ageStamp, or when the resolved path differs from songFileBackground. Several hooks are
 * overridden with empty bodies, so loading reads nothing for them.
 */
using Quaneno.Action.Core;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Quaneno.SpiEncoder.Core;

public class NY6_Base_ProjectHelper: Abstract_ProjectHelper
{
	public NY6_Base_ProjectHelper(SpiEncoderProject project): base(project)
	{
	}

	/// <summary>
	/// Left empty, so no voice option is read from the document.
	/// </summary>
	protected override void SetVoiceOption(XmlDocument xmlDocument) {
	}

	/// <summary>
	/// Left empty, so no LED strip option is read from the document.
	/// </summary>
	protected override void SetLEDStripOption(XmlDocument xmlDocument) {
	}

	protected override void SetMidiOption(XmlDocument xmlDocument) {
		// Copies the Information/ToneFileConfig value into the MIDI config option through the base
		// SetValue helper.
		Abstract_ProjectHelper.SetValue(Project.ToneFile.MIDIConfig, xmlDocument, "Information", "ToneFileConfig");
	}

	protected override void SetActionOption(XmlDocument xmlDocument) {
		Abstract_ProjectHelper.SetValue(Project.ActionSection.TimeBase, xmlDocument, "Information", "TimeBase");
		// FrameRate is applied only when it parses as an integer; an absent or non-numeric value
		// leaves the current frame rate unchanged.
		string value = GetValue(xmlDocument, "Information", "FrameRate");
		if (string.IsNullOrEmpty(value) || !int.TryParse(value, out var frameRate)) {
			return;
		} else {
			Project.ActionSection.FrameRate.Value = frameRate;
		}
	}

	protected override void SetTone(XmlDocument xmlDocument) {
		// The ToneFile element supplies the path (text), the pathRelatively flag and
		// songFileBackground; a missing element yields an empty path, which clears the tone file
		// below.
		XmlElement xmlElement = Abstract_ProjectHelper.GetXmlElement(xmlDocument.DocumentElement, "Information", "ToneFile", true);
		string savedPath = ((xmlElement != null) ? Abstract_ProjectHelper.GetValue("text", xmlElement) : string.Empty);
		// A missing attribute, or one that is not a boolean string, falls back to false, so the
		// path is then treated as absolute and rebased.
		if (!bool.TryParse(((xmlElement != null) ? Abstract_ProjectHelper.GetValue("pathRelatively", xmlElement) : null) ?? "false", out var pathRelatively))
		{
			pathRelatively = false;
		}
		string songFileBackground = ((xmlElement != null) ? Abstract_ProjectHelper.GetValue("songFileBackground", xmlElement) : null);

		// ToneFileAgeStamp holds a DateTime tick count; zero or empty text falls back to
		// DateTime.Now, the value later compared with the file's last write time.
		XmlElement ageStampElement = Abstract_ProjectHelper.GetXmlElement(xmlDocument.DocumentElement, "Information", "ToneFileAgeStamp", true);
		string ageStampText = ((ageStampElement != null) ? Abstract_ProjectHelper.GetValue("text", ageStampElement) : string.Empty);
		DateTime ageStamp = ((!string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0L)
			? new DateTime(Convert.ToInt64(ageStampText))
			: DateTime.Now);

		bool setMessage = true;

		if (string.IsNullOrEmpty(savedPath))
		{
			Project.ToneFile.Value = string.Empty;
		}
		else
		{
			// The saved path is made relative to BasePath and then combined with the local path of
			// the loaded document's BaseURI, so it resolves beside the document actually being
			// opened.
			if (!string.IsNullOrEmpty(BasePath) && !pathRelatively)
			{
				var relativePath = ProjectFactory.GetRelativePath(BasePath, savedPath); savedPath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, relativePath);
			}

			string tempPath = string.Empty;
			bool isDone = false;
			bool showMessage = false;
			// This retries until a pass completes. ToneErrorAction can also end it by setting isDone
			// through its ref parameter, and can supply a new path through tempPath/savedPath.
			while (!isDone)
			{
				SaveMouse();
				try
				{
					// The first pass checks savedPath; after a failure tempPath holds the path in
					// use, which the error hook may replace. A missing file raises E0002, which
					// the outer catch handles.
					if (!File.Exists((!string.IsNullOrEmpty(tempPath) ? tempPath : savedPath)))
					{
						tempPath = savedPath;
						throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(tempPath)));
					}
					SaveMouse();
					MouseWait();

					// Kept so the inner catch can restore the previous tone selection if applying
					// the new file fails.
					string? orgPath = Project.ToneFile.Value;
					string filePath = ((tempPath != string.Empty) ? tempPath : savedPath);

					bool isSuccess = true;
					try
					{
						// Any exception from the support check or the steps after it goes to the
						// inner catch, which rolls back the tone file instead of retrying.
						EncodeFactory.IsSupportToneFile(filePath, ChipSeries.NY6, false);

						// Drops the blank entry before the real path is registered, so the list
						// does not offer an empty choice next to the loaded file.
						if (Project.ToneFile.List.ContainsKey(string.Empty))
						{ Project.ToneFile.List.Remove(string.Empty); }

						if (!Project.ToneFile.List.ContainsKey(filePath))
						{ Project.ToneFile.List.Add(filePath, new BaseOption<ToneFileInfo>(new ToneFileInfo(filePath), true)); }

						Project.ToneFile.Value = filePath;
						Project.ToneFile.Sort();

						// ToneFileSort is a comma-separated list of original MIDI indexes, for
						// example "2,0,1".
						XmlElement? sortElement = Abstract_ProjectHelper.GetXmlElement(xmlDocument.DocumentElement, "Information", "ToneFileSort", true);
						string[] sortValueArray = ((sortElement != null) ? Abstract_ProjectHelper.GetValue("text", sortElement) : string.Empty).Split(new char[1] { ',' });

						// Only when no on-change rule exists for ToneFile are placeholder sections
						// created here, named by their index and holding empty data. Parsing stops
						// at the first non-integer entry, so empty sort text adds none.
						if ((Project.RuleTable?.GetOnValueChangeRule(ItemType.ToneFile) ?? new NullRule()) is NullRule)
						{
							foreach (string sortValue in sortValueArray)
							{
								if (!int.TryParse(sortValue, out var index)) { break; } else {
									Project.AddMidiSection($"{index}", 0, new byte[0], index);
								}
							}
						}

						// Reordering runs only when the section count matches the sort list.
						// Example: sections with OriginalIndex 0,1,2 and sort "2,0,1": slot 0
						// expects 2, so the section with OriginalIndex 2 is moved there with
						// ModifyMidiSection, and later slots are compared against the list as
						// modified.
						if (Project.MidiSection.Items.Count == sortValueArray.Length)
						{
							bool isInOrder = true;
							for (int k = 0; k < Project.MidiSection.Items.Count; k++)
							{
								if (!int.TryParse(sortValueArray[k], out var index)) { break; }
								if (Project.MidiSection.Items[k].OriginalIndex != index) { isInOrder = false; break; }
							}

							if (!isInOrder)
							{
								for (int l = 0; l < sortValueArray.Length; l++)
								{
									if (!int.TryParse(sortValueArray[l], out var index)) { break; }
									if (Project.MidiSection.Items[l].OriginalIndex != index)
									{
										foreach (Midi_Section section in Project.MidiSection.Items)
										{
											if (section.OriginalIndex == index)
											{
												Project.ModifyMidiSection(l, section);
												break;
											}
										}
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						// Failure removes the new path from the list and restores orgPath,
						// re-adding an empty entry when the project previously had no tone file.
						isSuccess = false;
						if (Project.ToneFile.List.ContainsKey(filePath))
						{ Project.ToneFile.List.Remove(filePath); }
						if (orgPath == string.Empty && !Project.ToneFile.List.ContainsKey(orgPath)) { Project.ToneFile.List.Add(orgPath, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true)); }
						Project.ToneFile.Value = orgPath;
						Project.ToneFile.Sort();

						var cs = 0;
						// With ShowMessage on, the error box is shown unless the user already
						// chose to stop being asked, in which case the last answer is reused. With
						// ShowMessage off, the local flag makes the loop exit after this pass.
						if (ShowMessage) { cs = !IsNotShowMessageChangePath ? ErrorMessageBoxShow(ex.Message) : LastMessageBox; } else { showMessage = true; }
						// Answering No or Cancel suppresses further error boxes for the rest of
						// the load, and later failures reuse that answer.
						if (ShowMessage && !IsNotShowMessageChangePath) { IsNotShowMessageChangePath = (cs == NoMessageBox || cs == CancelMessageBox)  ; }
						LastMessageBox = cs;
						// A suppressed Cancel still builds placeholder MIDI sections from the sort
						// list, so the Section/Midi nodes read later have sections to apply to.
						if (ShowMessage && IsNotShowMessageChangePath && LastMessageBox == CancelMessageBox) { SetMidiSections(xmlDocument); }
					}

					LoadMouse();

					// Warns when the file's write time is two or more seconds from the stored
					// stamp. For example, a file written 5 s after its ageStamp gives |5| >= 2, so
					// the warning is shown and OnlySave is set. A true result from the box clears
					// setMessage.
					if (setMessage & isSuccess && !string.IsNullOrEmpty(Project.ToneFile.Value) && File.Exists(Project.ToneFile.Value) && Math.Abs(new TimeSpan(File.GetLastWriteTime(Project.ToneFile.Value).Ticks - ageStamp.Ticks).TotalSeconds) >= 2.0)
					{
						if (MessageBoxShow(new ErrorCode[] { ErrorCode.W0009, ErrorCode.I0005 })) { setMessage = false; }
						OnlySave = true;
					}

					isDone = true;
				}
				catch (Exception ex)
				{
					LoadMouse();
					var cs = 0;
					if (ShowMessage) { cs = !IsNotShowMessageChangePath ? ErrorMessageBoxShow(ex.Message) : LastMessageBox; } else { showMessage = true; }
					// The hook receives tempPath, savedPath and isDone by reference; the base
					// version is empty and changes none of them.
					ToneErrorAction(xmlDocument, cs, ref tempPath, ref savedPath, ref isDone);
					if (ShowMessage && !IsNotShowMessageChangePath) { IsNotShowMessageChangePath = (cs == NoMessageBox || cs == CancelMessageBox); }
					LastMessageBox = cs;
					if (ShowMessage && IsNotShowMessageChangePath && LastMessageBox == CancelMessageBox) { SetMidiSections(xmlDocument); }
				}
				// When messages are disabled, one pass is made and the loop ends even if the file
				// was not found.
				if (showMessage && !ShowMessage) { break; }
			}

			// A tone path that differs from the recorded songFileBackground marks the project as
			// needing a save.
			if (!string.IsNullOrEmpty(songFileBackground) && Project.ToneFile.Value != songFileBackground) { OnlySave = true; }
		}
	}

	/// <summary>
	/// Builds placeholder MIDI sections from ToneFileSort, named "M" plus a three-digit index
	/// (index 2 gives "M002"), stopping at the first entry that is not an integer.
	/// </summary>
	private void SetMidiSections(XmlDocument xmlDocument)
	{
		Project.ToneFile.Sort();

		XmlElement? sortElement = Abstract_ProjectHelper.GetXmlElement(xmlDocument.DocumentElement, "Information", "ToneFileSort", true);
		string[] map = ((sortElement != null) ? Abstract_ProjectHelper.GetValue("text", sortElement) : string.Empty).Split(new char[1] { ',' });

		foreach (string sortValue in map)
		{
			if (!int.TryParse(sortValue, out var index)) { break; } else {
				Project.AddMidiSection($"M{index:D3}", 0, new byte[0], index);
			}
		}
	}

	/// <summary>
	/// Applies alignment and padding from each Section/Midi Node to the MIDI section at the same
	/// position; nodes beyond the existing section count are ignored.
	/// </summary>
	protected override void SetMidiSection(XmlDocument xmlDocument) {
		XmlNodeList? nodeList = Abstract_ProjectHelper.GetXmlElement(xmlDocument.DocumentElement, "Section", "Midi", true)?.SelectNodes("Node");
		if (nodeList == null || nodeList.Count == 0) { return; }
		for ( int i = 0; i < nodeList.Count; i++ ) {
			if (nodeList[i] is XmlElement xmlNode && Project.MidiSection.Items.Count > i) {
				SetBeforeMidiOption(Project.MidiSection.Items[i], xmlNode);
			}
		}
	}

	/// <summary>
	/// Works in three passes: it matches action Nodes to ResourceSource elements by sourceIndex,
	/// loads each referenced source file with retries, then creates one action section per node on
	/// its loaded source. Sources no section uses are removed at the end.
	/// </summary>
	protected override void SetActionSection(XmlDocument xmlDocument) {
		bool setMessage = true;
		ActionSource? actionSource = null;
		XmlElement? xmlElement = Abstract_ProjectHelper.GetXmlElement(xmlDocument.DocumentElement, "Section", "Action", true);
		XmlNodeList? sourceNodeList = xmlElement?.SelectNodes("ResourceSource");
		XmlNodeList? nodeList = xmlElement?.SelectNodes("Node");
		if (nodeList == null || nodeList.Count == 0 || sourceNodeList == null || sourceNodeList.Count == 0) { return; }

		// Each ResourceSource element is paired with the list of (label, alignment, padding)
		// entries that nodes assign to it.
		List<Tuple<XmlElement, List<Tuple<string, int, int>>>> sourceList = sourceNodeList.OfType<XmlElement>().Select(xmlNode => Tuple.Create<XmlElement, List<Tuple<string, int, int>>>(xmlNode, new List<Tuple<string, int, int>>())).ToList();
		List<Tuple<XmlElement, List<Tuple<string, int, int>>>> nodeSources = new List<Tuple<XmlElement, List<Tuple<string, int, int>>>>();

		foreach (XmlElement xmlNode in nodeList.OfType<XmlElement>()) {
			// At most ActionSection.Max nodes are considered; any further nodes are ignored.
			if (Project.ActionSection.Max > nodeSources.Count) {
				string? sourceIndex = GetValue("sourceIndex", xmlNode);
				string? label = GetValue("label", xmlNode);
				int alignment = 0;
				string? value = GetValue("alignment", xmlNode);
				if ( !string.IsNullOrEmpty( value ) && int.TryParse( value, out var parsedAlignment ) ) { alignment = parsedAlignment; }
				int padding = 0;
				value = GetValue("padding", xmlNode);
				if ( !string.IsNullOrEmpty( value ) && int.TryParse( value, out var parsedPadding ) ) { padding = parsedPadding; }

				// A node is valid only if it has a parseable sourceIndex within range and a label
				// not already used for that source. Otherwise a placeholder with a null element is
				// added, so positions in nodeSources still follow node order.
				if (
					!(
						!string.IsNullOrEmpty(sourceIndex) && !string.IsNullOrEmpty(label)
						&& int.TryParse(sourceIndex, out var parsedSourceIndex) && parsedSourceIndex < sourceNodeList.Count
						&& !sourceList[parsedSourceIndex].Item2.Any((Tuple<string, int, int> item) => item.Item1 == label)
					)
					)
				{
					nodeSources.Add(Tuple.Create<XmlElement, List<Tuple<string, int, int>>>(null, new List<Tuple<string, int, int>>()));
				}
				else
				{
					// The valid node reuses the source's tuple object, so the label appended here
					// is also seen through sourceList and keeps later duplicate labels for that
					// source out.
					nodeSources.Add(sourceList[parsedSourceIndex]);
					nodeSources[nodeSources.Count - 1].Item2.Add(Tuple.Create(label, alignment, padding));
				}
			}
		}

		string acceptedPath = string.Empty;
		// Per source: the loaded ActionSource (null until loaded), its ageStamp, and whether the
		// age warning has already been shown for it.
		Tuple<ActionSource, DateTime, bool>[] loadedSources = new Tuple<ActionSource, DateTime, bool>[sourceList.Count];
		for (int index = 0; index < sourceList.Count; index++)
		{
			loadedSources[index] = Tuple.Create<ActionSource, DateTime, bool>(null, DateTime.Now, false);
			Tuple<XmlElement, List<Tuple<string, int, int>>> tuple = sourceList[index];
			// Sources that no valid node references are not loaded and keep a null ActionSource.
			if (tuple.Item2.Count <= 0) { continue; }

			string? ageStampText = GetValue("ageStamp", tuple.Item1);
			DateTime ageStamp = ((!string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0L)
				? new DateTime(Convert.ToInt64(ageStampText))
				: DateTime.Now);
			string? songFile = GetValue("songFile", tuple.Item1);
			if (!bool.TryParse(((tuple.Item1 != null) ? Abstract_ProjectHelper.GetValue("pathRelatively", tuple.Item1) : null) ?? "false", out var pathRelatively))
			{
				pathRelatively = false;
			}
			string songFileBackground = ((tuple.Item1 != null) ? Abstract_ProjectHelper.GetValue("songFileBackground", tuple.Item1) : null);


			if (string.IsNullOrEmpty(songFile)) { continue; }

			if (!string.IsNullOrEmpty(BasePath) && !pathRelatively)
			{
				var relativePath = ProjectFactory.GetRelativePath(BasePath, songFile); songFile = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, relativePath);
			}

			// Once the user has accepted a replacement location, a later missing file is looked
			// for by its file name in that directory.
			if (!File.Exists(songFile) && !string.IsNullOrEmpty(acceptedPath)) { songFile = Path.Combine(Path.GetDirectoryName(acceptedPath), Path.GetFileName(songFile)); }

			string tempPath = string.Empty;
			bool isDone = false;
			bool isSetNewData = false;
			string currentPath = string.Empty;
			bool showMessage = false;

			// The source is created with an empty path before the retry loop; its path is set only
			// after the file is found.
			ActionSource? newSource = Project.ActionSection.Add(currentPath, false);

			// Without an on-change rule for the action path, the source is seeded with one
			// DefaultChannel per label that nodes reference.
			if ((Project.RuleTable?.GetOnValueChangeRule(ItemType.ActionSectionPath) ?? new NullRule()) is NullRule && newSource != null)
			{
				newSource.ModifyActionSourceData(tuple.Item2.Select(
					item => new DefaultChannel() { Label = item.Item1 }).Cast<IChannel>().ToList(), 80, 0.256);
			}

			while (!isDone)
			{
				SaveMouse();
				try
				{
					if (!File.Exists((!string.IsNullOrEmpty(tempPath) ? tempPath : songFile)))
					{
						tempPath = songFile;
						currentPath = tempPath;
						throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(tempPath)));
					}
					SaveMouse();
					MouseWait();

					currentPath = ((tempPath != string.Empty) ? tempPath : songFile);
					newSource.Path.Value = currentPath;

					// Every label referenced by the nodes must be among the source's channels;
					// otherwise E0012 is raised and goes through the error hook like a missing
					// file.
					if (!string.IsNullOrEmpty(newSource.Path.Value))
					{
						List<string> labels = newSource.ActionChannels.Select((IChannel channel) => channel.Label).ToList();
						if (tuple.Item2.Any((Tuple<string, int, int> item) => !labels.Contains(item.Item1)))
						{
							throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0012, Path.GetFileName(currentPath)));
						}
					}

					LoadMouse();

					// isSetNewData is true only when the previous failure was E0002 for this path.
					// If the user confirms I0009, this path's directory is used for later missing
					// sources.
					if (isSetNewData && YesNoMessageBoxShow(ErrorCode.I0009)) { acceptedPath = currentPath; }

					isDone = true;
					loadedSources[index] = Tuple.Create(newSource, ageStamp, false);
				}
				catch (Exception ex)
				{
					LoadMouse();
					// Matching the exact E0002 text tells a missing file apart from other failures
					// such as a label mismatch.
					isSetNewData = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(currentPath));
					var cs = 0;
					if (ShowMessage) { cs = !IsNotShowMessageChangePath ? ErrorMessageBoxShow(ex.Message) : LastMessageBox; } else { showMessage = true; }
					ActionSectionErrorAction(xmlDocument, newSource, cs, ref tempPath, ref songFile, ref isDone);
					if (ShowMessage && !IsNotShowMessageChangePath) { IsNotShowMessageChangePath = (cs == NoMessageBox || cs == CancelMessageBox); }
					LastMessageBox = cs;
					// A suppressed Cancel still records the source, so its nodes are attached to
					// it rather than to the shared empty source.
					if (ShowMessage && IsNotShowMessageChangePath && LastMessageBox == CancelMessageBox) { loadedSources[index] = Tuple.Create(newSource, ageStamp, false); }
				}
				if (showMessage && !ShowMessage) { break; }
			}

			if (!string.IsNullOrEmpty(songFileBackground) && newSource.Path.Value != songFileBackground) { OnlySave = true; }
		}

		foreach (var nodeSource in nodeSources)
		{
			// Nodes are matched to their source by element reference; placeholder nodes have a
			// null element and stay at -1.
			int sourceListIndex = -1;
			for (int j = 0; j < sourceList.Count; j++)
			{
				Tuple<XmlElement, List<Tuple<string, int, int>>> candidate = sourceList[j];
				if (nodeSource.Item1 != null && nodeSource.Item1.Equals(candidate.Item1))
				{
					sourceListIndex = j;
					break;
				}
			}

			ActionSource? sectionSource;
			// Placeholder nodes and nodes whose source failed to load all share one empty-path
			// ActionSource, created the first time it is needed.
			if (sourceListIndex == -1 || loadedSources[sourceListIndex].Item1 == null)
			{
				if (actionSource == null) { actionSource = Project.ActionSection.Add(string.Empty, false); }
				sectionSource = actionSource;
			}
			else
			{
				sectionSource = loadedSources[sourceListIndex].Item1;
			}

			// The label is taken from the first queued entry only when the source has a path; with
			// an empty path no entry is read.
			Project.AddActionSection(sectionSource, string.IsNullOrEmpty(sectionSource.Path.Value) ? string.Empty : nodeSource.Item2[0].Item1);
			// Entries are consumed in order. Two nodes labelled "A" then "B" on one source get "A"
			// and then "B", each with its own alignment and padding.
			if (nodeSource.Item2.Count > 0)
			{
				Project.ActionSection.Items[Project.ActionSection.Items.Count - 1].Alignment.Value = nodeSource.Item2[0].Item2;
				Project.ActionSection.Items[Project.ActionSection.Items.Count - 1].Padding.Value = nodeSource.Item2[0].Item3;
				nodeSource.Item2.RemoveAt(0);
			}

			// The age warning is shown at most once per source, which the third tuple item
			// records, and not again once a warning box has returned true.
			if (setMessage && !string.IsNullOrEmpty(sectionSource.Path.Value) && File.Exists(sectionSource.Path.Value) && !loadedSources[sourceListIndex].Item3 && Math.Abs(new TimeSpan(File.GetLastWriteTime(sectionSource.Path.Value).Ticks - loadedSources[sourceListIndex].Item2.Ticks).TotalSeconds) >= 2.0)
			{
				loadedSources[sourceListIndex] = Tuple.Create(loadedSources[sourceListIndex].Item1, loadedSources[sourceListIndex].Item2, true);
				if (MessageBoxShow(new ErrorCode[] { ErrorCode.W0000, ErrorCode.I0005 }, Project.ActionSection.Items[Project.ActionSection.Items.Count - 1].Label)) { setMessage = false; }
				OnlySave = true;
			}
		}

		// Removes every ActionSource that no action section refers to, such as sources created but
		// never attached to a node.
		foreach (ActionSource item in Project.ActionSection.ActionSources.Where(actionSource => !Project.ActionSection.Items.Any(section => actionSource.Equals(section.ActionSource))).ToList())
		{
			Project.ActionSection.ActionSources.Remove(item);
		}
	}

	/// <summary>
	/// Creates one user-defined section per Section/Resource node until UserDefinedSection.Max is
	/// reached, then stops reading. Each section's alignment and padding are set, and then its file
	/// is resolved with the same retry loop used for action sources.
	/// </summary>
	protected override void SetUserDefinedSection(XmlDocument xmlDocument) {
		bool setMessage = true;
		
		XmlNodeList? nodeList = Abstract_ProjectHelper.GetXmlElement(xmlDocument.DocumentElement, "Section", "Resource", true)?.SelectNodes("Node");
		if (nodeList == null || nodeList.Count == 0) { return; }

		string acceptedPath = string.Empty;

		for ( int i = 0; i < nodeList.Count; i++ ) {
			if (Project.UserDefinedSection.Max > Project.UserDefinedSection.Items.Count) {
				Project.AddUserDefinedSection(null);
			} else { return; }
			XmlElement xmlElement = (XmlElement)nodeList[i];
			// The section just added by AddUserDefinedSection is the last item, and this node's
			// settings are applied to it.
			var userDefinedSection = Project.UserDefinedSection.Items[Project.UserDefinedSection.Items.Count - 1];
			SetBeforeUserDefinedSectionOption(userDefinedSection, xmlElement);

			string? ageStampText = GetValue("ageStamp", xmlElement);
			DateTime ageStamp = ((!string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0L)
				? new DateTime(Convert.ToInt64(ageStampText))
				: DateTime.Now);
			string? songFile = GetValue("songFile", xmlElement);
			if (!bool.TryParse(((xmlElement != null) ? Abstract_ProjectHelper.GetValue("pathRelatively", xmlElement) : null) ?? "false", out var pathRelatively))
			{
				pathRelatively = false;
			}
			string songFileBackground = ((xmlElement != null) ? Abstract_ProjectHelper.GetValue("songFileBackground", xmlElement) : null);


			// A node without a songFile gets an empty path and no file check.
			if (!string.IsNullOrEmpty(songFile))
			{
				if (!string.IsNullOrEmpty(BasePath) && !pathRelatively)
				{
					var relativePath = ProjectFactory.GetRelativePath(BasePath, songFile); songFile = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, relativePath);
				}

				if (!File.Exists(songFile) && !string.IsNullOrEmpty(acceptedPath)) { songFile = Path.Combine(Path.GetDirectoryName(acceptedPath), Path.GetFileName(songFile)); }

				string tempPath = string.Empty;
				bool isDone = false;
				bool isSetNewData = false;
				string currentPath = string.Empty;
				bool showMessage = false; 

				while (!isDone)
				{
					SaveMouse();
					try
					{
						if (!File.Exists((!string.IsNullOrEmpty(tempPath) ? tempPath : songFile)))
						{
							tempPath = songFile;
							currentPath = tempPath;
							throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(currentPath)));
						}
						SaveMouse();
						MouseWait();

						currentPath = ((tempPath != string.Empty) ? tempPath : songFile);
						userDefinedSection.Path.Value = currentPath;
						LoadMouse();
						// Confirming I0008 after a replacement path records its directory for
						// resolving later missing resource files.
						if (isSetNewData && YesNoMessageBoxShow(ErrorCode.I0008)) { acceptedPath = currentPath; }
						// The age check runs inside the loop here, so it compares the path finally
						// accepted with this node's ageStamp.
						if (setMessage && !string.IsNullOrEmpty(userDefinedSection.Path.Value) && File.Exists(userDefinedSection.Path.Value) && Math.Abs(new TimeSpan(File.GetLastWriteTime(userDefinedSection.Path.Value).Ticks - ageStamp.Ticks).TotalSeconds) >= 2.0)
						{
							if (MessageBoxShow(new ErrorCode[] { ErrorCode.W0000, ErrorCode.I0005 }, userDefinedSection.Label)) { setMessage = false; }
							OnlySave = true;
						}

						isDone = true;
					}
					catch (Exception ex)
					{
						LoadMouse();
						isSetNewData = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(currentPath));
						var cs = 0;
						if (ShowMessage) { cs = !IsNotShowMessageChangePath ? ErrorMessageBoxShow(ex.Message) : LastMessageBox; } else { showMessage = true; }
						UserDefinedSectionErrorAction(xmlDocument, userDefinedSection, cs, ref tempPath, ref songFile, ref isDone);
						if (ShowMessage && !IsNotShowMessageChangePath) { IsNotShowMessageChangePath = (cs == NoMessageBox || cs == CancelMessageBox); }
						LastMessageBox = cs;
					}
					if (showMessage && !ShowMessage) { break; }
				}

				// A resolved path that differs from the recorded songFileBackground marks the
				// project as needing a save.
				if (!string.IsNullOrEmpty(songFileBackground) && userDefinedSection.Path.Value != songFileBackground) { OnlySave = true; }
			}
			else { userDefinedSection.Path.Value = string.Empty; }
		}
	}

	/// <summary>
	/// A value that does not parse, or that exceeds the section's maximum, is ignored and the
	/// current setting is kept.
	/// </summary>
	protected internal void SetBeforeMidiOption(Midi_Section section, XmlElement xmlNode) {
		string? value = Abstract_ProjectHelper.GetValue("alignment", xmlNode);
		if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var alignment) && alignment <= section.MaxAlignment.Value) { section.Alignment.Value = alignment; }
		value = Abstract_ProjectHelper.GetValue("padding", xmlNode);
		if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var padding) && padding <= section.MaxPadding.Value) { section.Padding.Value = padding; }
	}

	/// <summary>
	/// Same rule as for MIDI sections: values above MaxAlignment or MaxPadding leave the setting
	/// unchanged.
	/// </summary>
	protected internal void SetBeforeUserDefinedSectionOption(Abstract_UserDefined_Section<UserDefined_Section> section, XmlElement xmlNode) {
		string? value = Abstract_ProjectHelper.GetValue("alignment", xmlNode);
		if ( !string.IsNullOrEmpty( value ) && int.TryParse( value, out var alignment ) && alignment <= section.MaxAlignment.Value ) { section.Alignment.Value = alignment; }
		value = Abstract_ProjectHelper.GetValue("padding", xmlNode);
		if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var padding) && padding <= section.MaxPadding.Value) { section.Padding.Value = padding; }
	}
	protected override void SetCyberonVoiceRecognitionSection(XmlDocument xmlDocument) {
	}
	
	protected override void SetRecordSection(XmlDocument xmlDocument) {
	}

	protected override void SetLEDStringSection(XmlDocument xmlDocument) {
	}

	protected override void SetVoiceTagSection(XmlDocument xmlDocument) {
	}

	protected override void SetReservedSections(XmlDocument xmlDocument) {
	}

	protected internal override void AddVoiceSection() {
		// New voice sections default to NY6_PWM encoding at Hz7812.
		Project.AddVoiceSection(null, VoiceEncodingFactor.NY6_PWM, PlaySpeed.Hz7812);
	}

	/// <summary>
	/// Reads the saved factor, then maps ADPCM to NY6_ADPCM and MaximumValue to NY6_PWM. Any result
	/// not in the option's list reverts to the factor held before reading.
	/// </summary>
	protected internal override void SetBeforeVoiceSectionOption(Voice_Section section, XmlElement xmlNode) {
		NY6Option? option = section.Options.GetOption<NY6Option>();
		if (option == null) { return; }
		VoiceEncodingFactor priorFactor = option.Factor.Value;
		Abstract_ProjectHelper.SetValue(option.Factor, "factor", xmlNode, showMessage: false);
		if (option.Factor.Value == VoiceEncodingFactor.ADPCM) { option.Factor.Value = VoiceEncodingFactor.NY6_ADPCM; }
		if (option.Factor.Value == VoiceEncodingFactor.MaximumValue) { option.Factor.Value = VoiceEncodingFactor.NY6_PWM; }
		if (!option.Factor.List.ContainsKey(option.Factor.Value)) { option.Factor.Value = priorFactor; }
		// noiseFilter is applied only when it parses as a boolean.
		if (bool.TryParse(Abstract_ProjectHelper.GetValue("noiseFilter", xmlNode), out var noiseFilter)) { section.NoiseFilter.Value = noiseFilter; }
		Abstract_ProjectHelper.SetValue(section.Optimizer, "optimizer", xmlNode, true);
	}
	protected internal override void SetAfterVoiceSectionOption(Voice_Section section, XmlElement xmlNode, ProductVersion product) {
		string? value = Abstract_ProjectHelper.GetValue("alignment", xmlNode);
		// Alignment and padding follow the same maximum-bounded rule as the other section types.
		if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var alignment) && alignment <= section.MaxAlignment.Value) { section.Alignment.Value = alignment; }
		value = Abstract_ProjectHelper.GetValue("padding", xmlNode);
		if (!string.IsNullOrEmpty(value) && int.TryParse(value, out var padding) && padding <= section.MaxPadding.Value) { section.Padding.Value = padding; }
	}

	/// <summary>
	/// These error hooks are empty here; the loading loops rely on overrides to supply a new path
	/// or end their retries through the ref parameters.
	/// </summary>
	protected virtual void ActionSectionErrorAction(XmlDocument xmlDocument, ActionSource actionSource, int result, ref string filePath, ref string pathName, ref bool isSetNewData) { }
	protected virtual void ToneErrorAction(XmlDocument xmlDocument, int result, ref string filePath, ref string pathName, ref bool isSetNewData) { }
	protected virtual void UserDefinedSectionErrorAction(XmlDocument xmlDocument, Abstract_UserDefined_Section<UserDefined_Section> section, int result, ref string filePath, ref string pathName, ref bool isSetNewData) { }

	protected override void SetLEDStripSection(XmlDocument xmlDocument) {
	}
}
