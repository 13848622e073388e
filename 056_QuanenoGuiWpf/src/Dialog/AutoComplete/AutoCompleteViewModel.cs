/*
 * Drives an autocomplete popup for a WinForms text editor from a tree of completion items, loaded
 * from XML or passed in as lists. InputHandler finds the word before the cursor and a context item
 * (a structure, pointer or function the cursor follows). It then opens an AutoCompletePopupWindow
 * whose list GenerateAutoCompleteModels filters and sorts. KeyHandler, MouseDownHandler and
 * MouseWheelHander have to be fed from the editor's own events to move through, confirm or close
 * that list. Confirming raises AutoCompleteCallback and, for a function with parameters, opens a
 * signature tooltip that ParsingFunctionItem updates as arguments are typed. The current text,
 * context item, separator and open windows are shared fields that these steps read and reset.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
	internal class AutoCompleteViewModel : ViewModelBase
	{
		/// <summary>
		/// Raised by ConfirmSelectItem, before the context item changes, with the fragment to
		/// replace and its replacement.
		/// </summary>
		public event EventHandler<AutoCompleteCallbackEventArgs> AutoCompleteCallback;

		/// <summary>
		/// Full item tree; top-level entries are matched against typed text, and Childs and
		/// Parameters hold nested entries.
		/// </summary>
		public ObservableCollection<AutoCompleteModel> ModelList
		{
			get
			{
				return _modelList;
			}
		}

		/// <summary>
		/// The filtered, sorted subset shown in the popup list; SelectedIndex indexes into this
		/// collection.
		/// </summary>
		public ObservableCollection<AutoCompleteModel> AutoCompleteModels
		{
			get
			{
				return _autoCompleteModels;
			}
		}

		public AutoCompleteModel SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				if (_selectedItem == value)
					return;

				_selectedItem = value;
				RaisePropertyChanged("SelectedItem");
			}
		}

		/// <summary>
		/// No equality guard, so assigning the current value still raises the change and re-runs
		/// ShowTooltip.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				return _selectedIndex;
			}
			set
			{
				_selectedIndex = value;
				RaisePropertyChanged("SelectedIndex");
				ShowTooltip();
			}
		}

		/// <summary>
		/// Each row is taken as 23 units high, so 8 items give a MaxListHeight of 184.
		/// </summary>
		public int MaxItemNumber
		{
			get
			{
				return _maxItemNumber;
			}
			set
			{
				_maxItemNumber = value;
				RaisePropertyChanged("MaxItemNumber");
				MaxListHeight = _maxItemNumber * 23;
			}
		}

		public double MaxListHeight
		{
			get
			{
				return _maxListHeight;
			}
			set
			{
				if (_maxListHeight == value)
					return;

				_maxListHeight = value;
				RaisePropertyChanged("MaxListHeight");
			}
		}

		public System.Windows.Visibility ScrollBarVisibility
		{
			get
			{
				return _scrollBarVisibility;
			}
			set
			{
				if (_scrollBarVisibility == value)
					return;

				_scrollBarVisibility = value;
				RaisePropertyChanged("ScrollBarVisibility");
			}
		}

		/// <summary>
		/// The load result goes to IsLoadSuccessfully instead of throwing; a null stream gives
		/// false.
		/// </summary>
		public AutoCompleteViewModel(Stream fileStream, System.Windows.Forms.Control parentControl)
		{
			IsLoadSuccessfully = Load(fileStream);
			_parentControl = parentControl;
		}

		/// <summary>
		/// Copies the given items into the model list as is, with no duplicate-name filtering.
		/// </summary>
		public AutoCompleteViewModel(List<AutoCompleteModel> models, System.Windows.Forms.Control parentControl)
		{
			_modelList.Clear();

			foreach (var model in models)
			{
				_modelList.Add(model);
			}

			IsLoadSuccessfully = true;
			 _parentControl = parentControl;
		}

		public bool IsShowAutoCompleteWindow()
		{
			return _autoCompleteWindow != null;
		}
		
		/// <summary>
		/// Returns false on a null stream or an XML document with no root element; malformed XML
		/// raises from XmlDocument.Load, which is not caught here.
		/// </summary>
		public bool Load(Stream xmlStream)
		{
			if (xmlStream == null)
				return false;
			
			var xmlDoc = new XmlDocument();
			// Without a resolver, the parser does not fetch external DTDs or entities named by the
			// document.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(xmlStream);
			var documentElement = xmlDoc.DocumentElement;

			if (documentElement == null)
				return false;

			return LoadItems(documentElement);
		}

		/// <summary>
		/// Expects the root to have an Items child; the first item that fails aborts the load with
		/// false, and items already added stay in the list.
		/// </summary>
		private bool LoadItems(XmlElement rootElement)
		{
			var itemsElement = rootElement["Items"];
			if (itemsElement == null)
				return false;

			foreach (var itemElement in ChildElements(itemsElement))
			{
				if (!LoadItem(itemElement, _modelList))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Reads one item element, with its Parameters and Children subtrees, into parentList.
		/// Returns true for an item skipped as a duplicate and false only when a nested item fails.
		/// </summary>
		private bool LoadItem(XmlElement itemElement, ObservableCollection<AutoCompleteModel> parentList)
		{
			var item = new AutoCompleteModel();
			item.Name = itemElement.GetAttribute("name");
			
			if (item.Name == null)
				return false;

			// Names match case-insensitively. A duplicate is dropped unless both are functions,
			// the existing one has IsDefinition false and the new one true; then the existing one
			// is removed and the new one is appended in its place.
			AutoCompleteModel existItem = null;
			foreach (AutoCompleteModel model in parentList)
			{
				if (string.Compare(model.Name, item.Name, true) == 0)
				{
					if (model.Type != AutoCompleteModelType.Function)
						return true;

					bool definitionInfo = false;

					try
					{
						// A missing attribute reads as an empty string, which Convert.ToBoolean
						// rejects with a FormatException, so absent or unparsable values count as
						// false.
						definitionInfo = Convert.ToBoolean(itemElement.GetAttribute("IsDefinition"));
					}
					catch
					{
						definitionInfo = false;
					}

					if (model.IsDefinition == false && definitionInfo == true)
					{
						existItem = model;
						break;
					}

					return true;
				}
			}

			// The replaced declaration leaves the list only after the new definition is confirmed,
			// and the definition is added at the end, not at the old position.
			if (existItem != null)
				parentList.Remove(existItem);

			// A type string that cannot be converted to an AutoCompleteModelType leaves the item
			// as Unknown.
			try 
			{
				string itemType = itemElement.GetAttribute("type");

				if (itemType == null)
				{
					item.Type = AutoCompleteModelType.Unknown;
				}
				else
				{
					item.Type = (AutoCompleteModelType)EnumEx.GetValueFromDescription(itemType, typeof(AutoCompleteModelType));
				}
			}
			catch
			{
				item.Type = AutoCompleteModelType.Unknown;
			}

			item.ReturnType = itemElement.GetAttribute("returnType");

			if (item.ReturnType == null)
				item.ReturnType = string.Empty;

			item.Tooltip = itemElement.GetAttribute("tooltip");

			if (item.Tooltip == null)
				item.Tooltip = string.Empty;

			item.ChildSeparator = itemElement.GetAttribute("ChildSeparator");

			if (item.ChildSeparator == null)
				item.ChildSeparator = string.Empty;

			item.PreSeparator = itemElement.GetAttribute("PrefixSeparator");

			if (item.PreSeparator == null)
				item.PreSeparator = string.Empty;

			try
			{
				item.FileName = itemElement.GetAttribute("FileName");
			}
			catch
			{
				item.FileName = string.Empty;
			}
			
			try
			{
				// A missing LineNumber reads as "" and fails to convert, so it becomes 0; the same
				// holds for StartLine and EndLine.
				item.LineNumber = Convert.ToUInt32(itemElement.GetAttribute("LineNumber"));
			}
			catch
			{
				item.LineNumber = 0;
			}

			try
			{
				item.StartLineNumber = Convert.ToUInt32(itemElement.GetAttribute("StartLine"));
			}
			catch
			{
				item.StartLineNumber = 0;
			}

			try
			{
				item.EndLineNumber = Convert.ToUInt32(itemElement.GetAttribute("EndLine"));
			}
			catch
			{
				item.EndLineNumber = 0;
			}

			try
			{
				item.IsDefinition = Convert.ToBoolean(itemElement.GetAttribute("IsDefinition"));
			}
			catch
			{
				item.IsDefinition = false;
			}

			// Parameters and Children are loaded recursively through LoadItem, so the duplicate
			// rules also apply within each nested list.
			var parameters = itemElement["Parameters"];
			if (parameters != null)
			{
				if (!LoadParameters(parameters, item))
				{
					return false;
				}
			}
			
			var children = itemElement["Children"];
			if (children != null)
			{
				if (!LoadChildren(children, item))
				{
					return false;
				}
			}

			// The item is added only after its whole subtree has loaded, so a failing child leaves
			// the parent out.
			lock (_modelUpdateLock)
			{
				parentList.Add(item);
			}

			return true;
		}

		private bool LoadParameters(XmlElement parametersElement, AutoCompleteModel currentItem)
		{
			foreach (var itemElement in ChildElements(parametersElement))
			{
				if (!LoadItem(itemElement, currentItem.Parameters))
					return false;
			}

			return true;
		}

		private bool LoadChildren(XmlElement childrenElement, AutoCompleteModel currentItem)
		{
			foreach (var itemElement in ChildElements(childrenElement))
			{
				if (!LoadItem(itemElement, currentItem.Childs))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Yields only element children, so text and comment nodes between items are skipped.
		/// </summary>
		private IEnumerable<XmlElement> ChildElements(XmlElement parentElement)
		{
			if (parentElement == null)
				return null;

			return parentElement.ChildNodes.OfType<XmlElement>();
		}

		/// <summary>
		/// Adds only items whose name is not already a top-level name, compared case-insensitively.
		/// </summary>
		public void AppendModels(List<AutoCompleteModel> models)
		{
			lock (_modelUpdateLock)
			{
				foreach (var model in models)
				{
					if (_modelList.Any(a => (string.Compare(a.Name, model.Name, true) == 0)) == false)
					{
						_modelList.Add(model);
					}
				}
			}
		}

		/// <summary>
		/// Goes through the XML loading rules, so function definitions can replace declarations;
		/// the load result is discarded.
		/// </summary>
		public void AppendModels(Stream sourceStream)
		{
			Load(sourceStream);
		}

		/// <summary>
		/// Each given model that Equals an entry in the list is removed from it; models not found
		/// are ignored.
		/// </summary>
		public void SubstractModels(List<AutoCompleteModel> models)
		{
			lock (_modelUpdateLock)
			{
				foreach (var model in models)
				{
					bool contains = false;

					foreach (var item in _modelList)
					{
						if (item.Equals(model))
						{
							contains = true;
							break;
						}
					}

					if (contains)
						_modelList.Remove(model);
				}
			}
		}

		/// <summary>
		/// Returns false only for Up, Down and Enter while the popup is visible; every other path
		/// returns true.
		/// </summary>
		public bool KeyHandler(Key input)
		{
			if (_autoCompleteWindow != null && _autoCompleteWindow.Visibility == System.Windows.Visibility.Visible)
			{
				// Backspace shortens the tracked word by one character, e.g. "str" to "st", and
				// refilters; removing the last character closes the popup.
				if (input == Key.Back)
				{
					if (string.IsNullOrEmpty(_currentText) == false)
					{
						_currentText = _currentText.Substring(0, _currentText.Length - 1);
					}

					if (string.IsNullOrEmpty(_currentText) == true)
					{
						CloseAutoCompleteWindow();
						return true;
					}

					GenerateAutoCompleteModels();
				}
				else if (input == Key.Escape)
				{
					CloseAutoCompleteWindow();
					CloseFunctionTooltipWindow();
				}
				else if (input == Key.Up)
				{
					// Moving stops at either end of the list, and each change runs ShowTooltip
					// through the SelectedIndex setter.
					if (SelectedIndex != 0)
					{
						SelectedIndex--;
					}

					if (_autoCompleteWindow == null)
					{
						CloseFunctionTooltipWindow();
					}

					return false;
				}
				else if (input == Key.Down)
				{
					if (SelectedIndex != _autoCompleteModels.Count - 1)
					{
						SelectedIndex++;
					}

					if (_autoCompleteWindow == null)
					{
						CloseFunctionTooltipWindow();
					}

					return false;
				}
				else if (input == Key.Left || input == Key.Right)
				{
					CloseAutoCompleteWindow();
					CloseFunctionTooltipWindow();
					return true;
				}
				else if (input == Key.Enter)
				{
					// The callback is raised from the current selection before the popup is
					// closed.
					ConfirmSelectItem();

					CloseAutoCompleteWindow();
					return false;
				}
				else if (input == Key.Space)
				{
					// Space confirms the same way as Enter but returns true.
					ConfirmSelectItem();

					CloseAutoCompleteWindow();
					return true;
				}
			}

			// With only the signature tooltip open, Escape and the arrow keys close it.
			if (_autoCompleteFuncTooltipWindow != null && _autoCompleteFuncTooltipWindow.Visibility == System.Windows.Visibility.Visible)
			{
				if (input == Key.Escape || input == Key.Left || input == Key.Right)
				{
					CloseFunctionTooltipWindow();
					return true;
				}
			}

			return true;
		}

		/// <summary>
		/// column has to lie within lineText, since only the text before the cursor is examined.
		/// </summary>
		public void InputHandler(string inputText, string lineText, int column, System.Drawing.Point startPosition)
		{
			string text = lineText.Substring(0, column);
			
			_currentText = GetCurrentText(text);
			
			// While the popup is open, each keystroke only refilters the list; the context item
			// stays fixed until the popup closes.
			if (_autoCompleteWindow != null)
			{
				GenerateAutoCompleteModels();
				return;
			}

			AutoCompleteModel currentModel;
			// The context item's ChildSeparator is what GenerateAutoCompleteModels later strips
			// from the front of the typed fragment.
			_currentItem = FindCurrentItem(text, out currentModel) ? currentModel : null;

			if (_currentItem != null)
				_currentSeparator = _currentItem.ChildSeparator;

			// Opens on a case-insensitive prefix of a top-level name, a "." after a Structure
			// context, or a line ending in "->" after a Pointer context.
			if (ModelsContainFirstChar(inputText) || CheckShowStructureChildItem(inputText) || CheckShowPointerChildItem(text))
			{
				_autoCompleteWindow = new AutoCompletePopupWindow();
				_autoCompleteWindow.DataContext = this;
				
				_parentListView = _autoCompleteWindow.ListView;
				GenerateAutoCompleteModels();

				// GenerateAutoCompleteModels closes the window and nulls this field when nothing
				// matches.
				if (_autoCompleteWindow == null)
					return;
				_currentCursorPosition = startPosition;

				// When a signature tooltip is open below the line, the popup is pushed below it as
				// well, with a 2-unit gap.
				double functionToolTipHeight = 0;

				if (_autoCompleteFuncTooltipWindow != null)
				{
					functionToolTipHeight = _autoCompleteFuncTooltipWindow.ActualHeight + 2;
				}

				// Positions are the editor control's Left/Top plus the caret point, and one font
				// height lower so the popup sits under the typed line.
				_autoCompleteWindow.Left = _parentControl.Left + startPosition.X;
				_autoCompleteWindow.Top = _parentControl.Top + startPosition.Y + _parentControl.Font.Height + functionToolTipHeight;
				// The popup is shown without activation and focus goes back to the editor, so
				// typing keeps reaching the editor.
				_autoCompleteWindow.ShowActivated = false;
				_autoCompleteWindow.Show();
				
				_parentControl.Focus();
				
				// Re-assigning the same index re-runs ShowTooltip now that the popup is shown and
				// its item containers can be found.
				SelectedIndex = _selectedIndex;

				// A fragment that is only the separator, such as ".", is cleared so it is not
				// reported as typed text.
				if (_realCurrentText == _currentSeparator)
				{
					_realCurrentText = string.Empty;
				}
			}
		}

		/// <summary>
		/// Positive amounts scroll the list up; nothing happens unless its vertical scroll bar is
		/// showing.
		/// </summary>
		public void MouseWheelHander(int scrollAmount)
		{
			if (_parentListView != null)
			{
				var scrollViewer = GetScrollViewer(_parentListView) as ScrollViewer;

				if (scrollViewer == null)
					return;

				if (scrollViewer.ComputedVerticalScrollBarVisibility != System.Windows.Visibility.Visible)
					return;

 			    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - scrollAmount);
			}
		}

		/// <summary>
		/// x and y are compared with the popup's Left/Top/Width/Height, so they need to be in the
		/// same screen units.
		/// </summary>
		public void MouseDownHandler(int x, int y)
		{
			if (_autoCompleteWindow == null)
				return;

			if (_autoCompleteWindow.Top <= y && _autoCompleteWindow.Top + _autoCompleteWindow.Height >= y &&
				_autoCompleteWindow.Left <= x && _autoCompleteWindow.Left + _autoCompleteWindow.Width >= x)
				return;

			CloseAutoCompleteWindow();
			CloseFunctionTooltipWindow();
		}

		/// <summary>
		/// Takes the text after the last space or tab. With a function context named foo, "x =
		/// foo(a,b" gives "foo(a,b", then "(a,b", then "a,b", and finally the last argument "b".
		/// </summary>
		private string GetCurrentText(string lineText)
		{
			int wordIndex = -1;
			int containSpaceIndex = -1;
			int containTabIndex = -1;

			if (lineText.Contains(" "))
			{
				containSpaceIndex = lineText.LastIndexOf(' ');
			}

			if (lineText.Contains("\t"))
			{
				containTabIndex = lineText.LastIndexOf("\t");
			}

			// With neither a space nor a tab, both indexes stay -1, so the whole text is used.
			wordIndex = Math.Max(containSpaceIndex, containTabIndex) + 1;

			var current = lineText.Substring(wordIndex);

			if (_currentItem != null && _currentItem.Type == AutoCompleteModelType.Function)
			{
				current = current.Replace(_currentItem.Name, "");
				current = current.TrimStart('(');
				current = current.TrimEnd(')');

				var parameterList = current.Split(',');
				current = parameterList[parameterList.Length - 1];
			}

			return current;
		}

		/// <summary>
		/// Finds the context item for the text before the cursor: first a function call being
		/// typed, otherwise the name before a trailing "." or "-&gt;".
		/// </summary>
		private bool FindCurrentItem(string lineText, out AutoCompleteModel currentModel)
		{
			currentModel = null;

			if (FindIsFunctionItem(lineText, out currentModel))
				return true;

			// Strips one trailing "." or "-" and then a trailing "->": "obj." gives "obj" and
			// "ptr->" gives "ptr".
			string searchText = _currentText;

			if (searchText.Length > 0)
			{
				if (searchText[searchText.Length - 1] == '.' ||
					searchText[searchText.Length - 1] == '-')
				{
					searchText = searchText.Substring(0, searchText.Length - 1);
				}
			}

			if (searchText.EndsWith("->"))
			{
				searchText = searchText.Substring(0, searchText.Length - 2);
			}

			int containDotIndex = -1;
			int containArrowIndex = -1;
			int textIndex = -1;

			// Only the segment after the last "." or "->" is searched, so "a.b" looks up "b".
			if (searchText.Contains("."))
			{
				containDotIndex = searchText.LastIndexOf('.');
				containDotIndex = containDotIndex + 1;
			}

			if (searchText.Contains("->"))
			{
				containArrowIndex = searchText.LastIndexOf("->");
				containArrowIndex = containArrowIndex + 2;
			}

			textIndex = Math.Max(containDotIndex, containArrowIndex);

			if (-1 == textIndex)
			{
				textIndex = 0;
			}

			lock (_modelUpdateLock)
			{
				var foundText = searchText.Substring(textIndex).ToLower();

				// Each top-level item's subtree is searched before the next top-level item, so a
				// nested match under an earlier item wins over a later top-level one.
				foreach (var item in _modelList)
				{
					if (item.Name.ToLower().CompareTo(foundText) == 0)
					{
						// Inside a function call, only a Structure or Pointer match replaces the
						// function as context; any other match keeps the function.
						if (_currentItem != null && _currentItem.Type == AutoCompleteModelType.Function)
						{
							if (item.Type == AutoCompleteModelType.Structure || item.Type == AutoCompleteModelType.Pointer)
							{
								currentModel = item;
							}
							else
							{
								currentModel = _currentItem;
							}
						}
						else
						{
							currentModel = item;
						}

						return true;
					}
					else if (FindItemInSubItems(item, foundText, out currentModel))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Tests whether the text holds a "(" followed by at least one character, as in an
		/// unfinished call.
		/// </summary>
		private bool FindIsFunctionItem(string lineText, out AutoCompleteModel currentItem)
		{
			currentItem = null;
			
			// Greedy matching splits at the last such "(": "x = foo(a, b" gives "x = foo" and "a,
			// b", while "foo(" does not match.
			Regex regex = new Regex(@"(.+)\((.+)");
			Match inputMatch = regex.Match(lineText);

			if (inputMatch.Success == true && ParsingFunctionItem(inputMatch.Groups[1].Value, inputMatch.Groups[2].Value, out currentItem))
				return true;

			return false;
		}
		
		/// <summary>
		/// Takes the function name as the last word before "(" and, unlike the other lookups,
		/// matches it case-sensitively among top-level Function items only.
		/// </summary>
		private bool ParsingFunctionItem(string namePart, string parameterPart, out AutoCompleteModel currentItem)
		{
			currentItem = null;

			int containSpaceIndex = namePart.LastIndexOf(' ');
			int containTabIndex = namePart.LastIndexOf('\t');
			int wordIndex = Math.Max(containSpaceIndex, containTabIndex) + 1;

			if (wordIndex <= 0)
				wordIndex = 0;

			string functionName = namePart.Substring(wordIndex);
			AutoCompleteModel currentFunctionItem = null;

			lock (_modelUpdateLock)
			{
				foreach (var item in _modelList)
				{
					if (item.Type == AutoCompleteModelType.Function && item.Name == functionName)
					{
						currentFunctionItem = item;
						break;
					}
				}
			}

			AutoCompleteModel currentParameterItem = null;
			var parameterCount = 0;

			// The last argument is resolved as context, with _currentText swapped for it during
			// the lookup and restored afterwards.
			if (currentFunctionItem != null && currentFunctionItem.Parameters.Count > 0)
			{
				string[] parameters = parameterPart.Split(',');
				parameterCount = parameters.Length;

				string currentParameterText = parameters[parameters.Length - 1].Trim();

				string tempCurrentText = _currentText;
				_currentText = currentParameterText;
				FindCurrentItem(currentParameterText, out currentParameterItem);
				_currentText = tempCurrentText;
			}

			if (currentFunctionItem != null || currentParameterItem != null)
			{
				if (_autoCompleteFuncTooltipWindow != null)
				{
					var dataContext = _autoCompleteFuncTooltipWindow.DataContext as AutoCompleteTooltipViewModel;
					
					if (dataContext == null)
						return false;

					// Typing more arguments than the function declares closes the signature
					// tooltip.
					if (parameterCount > currentFunctionItem.Parameters.Count)
					{
						_autoCompleteFuncTooltipWindow.Close();
						_autoCompleteFuncTooltipWindow = null;
						return false;
					}

					// Highlights the argument being typed: for "foo(a, b" the count is 2, so
					// parameter 1 is DarkRed and the others are DarkBlue.
					for (int index = 0; index < currentFunctionItem.Parameters.Count; index++)
					{
					  	dataContext.ParameterForeground[index] = (index == parameterCount - 1 ? Brushes.DarkRed : Brushes.DarkBlue);
					}

					if (parameterCount > 0)
						dataContext.ParametersTooltip = currentFunctionItem.Parameters[parameterCount - 1].Tooltip;
				}

				// A Structure or Pointer found in the current argument takes priority over the
				// function as context.
				currentItem = currentParameterItem != null ? currentParameterItem : currentFunctionItem;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Depth-first search of the children, in list order; matchText is expected in lower case
		/// already.
		/// </summary>
		private bool FindItemInSubItems(AutoCompleteModel item, string matchText, out AutoCompleteModel targetItem)
		{
			targetItem = null;

			if (item.Childs.Count == 0)
				return false;

			foreach (var child in item.Childs)
			{
				if (child.Name.ToLower().CompareTo(matchText) == 0)
				{
					targetItem = child;
					return true;
				}
				else if (FindItemInSubItems(child, matchText, out targetItem))
				{
					 return true; 
				}
			}

			return false;
		}

		/// <summary>
		/// Both this check and the pointer check close an open popup and report false.
		/// </summary>
		private bool CheckShowStructureChildItem(string input)
		{
			bool show = input == "." && _currentItem != null && _currentItem.Type == AutoCompleteModelType.Structure;

			if (_autoCompleteWindow != null)
			{
				CloseAutoCompleteWindow();
				return false;
			}

			return show;
		}

		/// <summary>
		/// Lines shorter than two characters cannot end in "-&gt;".
		/// </summary>
		private bool CheckShowPointerChildItem(string lineInput)
		{
			if (lineInput.Length - 2 < 0)
				return false;

			bool show = lineInput.Substring(lineInput.Length - 2) == "->" && _currentItem != null && _currentItem.Type == AutoCompleteModelType.Pointer;

			if (_autoCompleteWindow != null)
			{
				CloseAutoCompleteWindow();
				return false;
			}

			return show;
		}

		/// <summary>
		/// Also clears the tracked word and closes the per-item tooltip.
		/// </summary>
		private void CloseAutoCompleteWindow()
		{
			if (_autoCompleteWindow != null)
			{
				_autoCompleteWindow.Close();
				_autoCompleteWindow = null;

				_currentText = string.Empty;
			}

			if (_autoCompleteItemTooltipWindow != null)
			{
				_autoCompleteItemTooltipWindow.Close();
				_autoCompleteItemTooltipWindow = null;
			}
		}

		private void CloseFunctionTooltipWindow()
		{
			if (_autoCompleteFuncTooltipWindow != null)
			{
				_autoCompleteFuncTooltipWindow.Close();
				_autoCompleteFuncTooltipWindow = null;

				// Sets the backing field directly, so no SelectedItem change notification is
				// raised.
				_selectedItem = null;
			}
		}

		/// <summary>
		/// Expects SelectedItem to be set, since the callback arguments and the new context are
		/// read from it.
		/// </summary>
		private void ConfirmSelectItem()
		{
			if (AutoCompleteCallback != null)
			{
				AutoCompleteCallback(this, CreateCallbackEventArgs());
			}

			// While a function is the context, the selection does not replace it, so argument
			// completion keeps the signature tooltip.
			if (_currentItem != null && _currentItem.Type != AutoCompleteModelType.Function
				|| _currentItem == null)
			{
				_currentItem = SelectedItem;
				_currentSeparator = SelectedItem.ChildSeparator;

				if (_currentItem.Type == AutoCompleteModelType.Function)
				{
					ShowFunctionToolTip();
				}
			}
		}

		/// <summary>
		/// True when any top-level name starts with input, ignoring case; null or empty input gives
		/// false.
		/// </summary>
		private bool ModelsContainFirstChar(string input)
		{
			if (string.IsNullOrEmpty(input))
				return false;

			lock (_modelUpdateLock)
			{
				foreach (var item in _modelList)
				{
					if (item.Name.StartsWith(input, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the visible list from the tracked word and the context item, then picks a
		/// selection; an empty result closes the popup.
		/// </summary>
		private void GenerateAutoCompleteModels()
		{
			_realCurrentText = _currentText;

			if (_currentItem != null)
			{
				// The fragment is what follows the last occurrence of the context name: "obj.na"
				// with context "obj" gives ".na".
				var containIndex = _currentText.LastIndexOf(_currentItem.Name);
				var realIndex = containIndex + _currentItem.Name.Length;

				if (containIndex >= 0 && realIndex < _currentText.Length)
				{
					_realCurrentText = _currentText.Substring(realIndex);
				}
			}

			// Measured before the separator is stripped. A one-character fragment such as "s" or
			// "." lists every candidate instead of filtering.
			var findOne = _realCurrentText.Length != 1;

			if (_currentSeparator != null && _realCurrentText.StartsWith(_currentSeparator))
			{
				_realCurrentText = _realCurrentText.Substring(_currentSeparator.Length);
			}

			var realText = _realCurrentText.ToLower();

			ObservableCollection<AutoCompleteModel> tempModels;

			// A non-function context offers its children; no context, or a function context,
			// offers the top-level items.
			if (_currentItem != null && _currentItem.Type != AutoCompleteModelType.Function)
			{
				tempModels = _currentItem.Childs;
			}
			else 
			{
				tempModels = _modelList;
			}
			
			_autoCompleteModels.Clear();

			foreach (var item in tempModels)
			{
				if (findOne)
				{
					if (item.Name.ToLower().Contains(realText))
					{
						_autoCompleteModels.Add(item);
					}
				}
				else
				{
					_autoCompleteModels.Add(item);
				}
			}

			if (_autoCompleteModels.Count == 0)
			{
				CloseAutoCompleteWindow();
				return;
			}

			SortModels();

			// When unfiltered, the selection jumps to the first name starting with the fragment;
			// when filtered, the first sorted item is selected.
			var index = 0;

			foreach (var item in _autoCompleteModels)
			{
				if (item.Name.ToLower().StartsWith(realText))
				{
					index = _autoCompleteModels.IndexOf(item);
					break;
				}
			}

			SelectedIndex = findOne ? 0 : index;
		}

		/// <summary>
		/// Orders by where the fragment occurs in each name, then by the rest of the name after it:
		/// for "na", "name" comes before "rename", and "name" before "navy" by comparing "me" with
		/// "vy". An empty fragment gives plain name order.
		/// </summary>
		private void SortModels()
		{
			var tempList = _autoCompleteModels.ToList();

			tempList.Sort((a, b) => 
			{
				var aName = a.Name.ToLower();
				var bName = b.Name.ToLower();

				var realText = _realCurrentText.ToLower();

				var aIndexOf = aName.IndexOf(realText);
				var bIndexOf = bName.IndexOf(realText);

				if (aIndexOf != bIndexOf)
				{
					return aIndexOf.CompareTo(bIndexOf);
				}

				var indexChar = aIndexOf + realText.Length;

				aName = aName.Substring(indexChar);
				bName = bName.Substring(indexChar);

				return aName.CompareTo(bName);
			});

			_autoCompleteModels.Clear();

			foreach (var item in tempList)
			{
				_autoCompleteModels.Add(item);
			}
		}
		
		/// <summary>
		/// Scrolls the selected row into view and shows its tooltip to the right of the popup,
		/// replacing any earlier one; an item without a tooltip closes the existing one.
		/// </summary>
		private void ShowTooltip()
		{
			if (_parentListView != null && _selectedIndex != -1)
			{
				_parentListView.ScrollIntoView(_autoCompleteModels[_selectedIndex]);
				_parentListView.InvalidateVisual();

				if (!string.IsNullOrEmpty(_autoCompleteModels[_selectedIndex].Tooltip))
				{
					// The container can be null before the list has laid out its rows, in which
					// case no tooltip is shown.
					var itemLayout = _parentListView.ItemContainerGenerator.ContainerFromIndex(_selectedIndex) as FrameworkElement;

					if (itemLayout == null)
						return;

					// Translating the popup's own Left/Top from the row into the popup adds the
					// row's offset, which gives the row's on-screen top-left.
					Point windowStartPosition = itemLayout.TranslatePoint(new Point(_autoCompleteWindow.Left, _autoCompleteWindow.Top), _autoCompleteWindow);

					if (_autoCompleteItemTooltipWindow != null)
					{
						_autoCompleteItemTooltipWindow.Close();
						_autoCompleteItemTooltipWindow = null;
					}

					_autoCompleteItemTooltipWindow = new AutoCompleteTooltipWindow();

					var viewModel = new AutoCompleteTooltipViewModel
					{
						TooltipText = _autoCompleteModels[_selectedIndex].Tooltip,
						BackgroundBrush = Brushes.White
					};
					viewModel.ShowToolTip = !string.IsNullOrEmpty(viewModel.TooltipText);

					// The tooltip is moved right by the scroll bar width when the list shows a
					// vertical scroll bar, so the scroll bar does not cover it.
					double scrollWidth = ((System.Windows.Visibility)_parentListView.GetValue(ScrollViewer.ComputedVerticalScrollBarVisibilityProperty) == System.Windows.Visibility.Visible ? SystemParameters.VerticalScrollBarWidth : 0.0);

					_autoCompleteItemTooltipWindow.DataContext = viewModel;
					_autoCompleteItemTooltipWindow.Top = windowStartPosition.Y;
					_autoCompleteItemTooltipWindow.Left = windowStartPosition.X + itemLayout.ActualWidth + scrollWidth + 3;
					_autoCompleteItemTooltipWindow.Topmost = true;
					_autoCompleteItemTooltipWindow.ShowActivated = false;
					_autoCompleteItemTooltipWindow.Show();

					_parentControl.Focus();
				}
				else
				{
					if (_autoCompleteItemTooltipWindow != null)
					{
						_autoCompleteItemTooltipWindow.Close();
						_autoCompleteItemTooltipWindow = null;
					}
				}
			}
		}

		/// <summary>
		/// Shows the function's signature under the caret position recorded when the popup opened,
		/// with the first parameter highlighted; functions without parameters get no tooltip.
		/// </summary>
		private void ShowFunctionToolTip()
		{
			if (_currentItem != null && _currentItem.Type == AutoCompleteModelType.Function && _currentItem.Parameters.Count > 0)
			{
				_autoCompleteFuncTooltipWindow = new AutoCompleteTooltipWindow();

				var viewModel = new AutoCompleteTooltipViewModel();
				// The return type, when present, is prefixed with a space, e.g. "int foo", and the
				// parameters follow as "a", ", b".
				viewModel.TooltipText = (string.IsNullOrEmpty(_currentItem.ReturnType) ? string.Empty : _currentItem.ReturnType + " ") + _currentItem.Name;
				viewModel.LeftBracket = "(";
				viewModel.RightBracket = ")";
				viewModel.BackgroundBrush = Brushes.LightGray;

				for (int index = 0; index < _currentItem.Parameters.Count; index++)
				{
					var item = _currentItem.Parameters[index];
					viewModel.ParameterTooltip[index] = (index == 0 ? item.Name : ", " + item.Name);
				}

				viewModel.ParameterForeground[0] = Brushes.DarkRed;
				viewModel.ParametersTooltip = _currentItem.Parameters[0].Tooltip;

				_autoCompleteFuncTooltipWindow.DataContext = viewModel;
				_autoCompleteFuncTooltipWindow.Left = _parentControl.Left + _currentCursorPosition.X;
				_autoCompleteFuncTooltipWindow.Top = _parentControl.Top + _currentCursorPosition.Y + _parentControl.Font.Height;
				_autoCompleteFuncTooltipWindow.ShowActivated = false;
				_autoCompleteFuncTooltipWindow.Show();

				_parentControl.Focus();
			}
		}

		/// <summary>
		/// For a function, "foo" becomes "foo()" with the cursor at 4, between the parentheses;
		/// other items are inserted as is, with the cursor at the end.
		/// </summary>
		private AutoCompleteCallbackEventArgs CreateCallbackEventArgs()
		{
			if (SelectedItem.Type == AutoCompleteModelType.Function)
			{
				return new AutoCompleteCallbackEventArgs(_realCurrentText, SelectedItem.Name + "()", SelectedItem.Name.Length + 1);
			}
			else
			{
				return new AutoCompleteCallbackEventArgs(_realCurrentText, SelectedItem.Name, SelectedItem.Name.Length);
			}
		}

		/// <summary>
		/// Depth-first search of the visual tree that returns the first ScrollViewer, o itself
		/// included.
		/// </summary>
		private static DependencyObject GetScrollViewer(DependencyObject o)
		{
			if (o is ScrollViewer)
				return o;

			for (int index = 0; index < VisualTreeHelper.GetChildrenCount(o); index++)
			{
				var child = GetScrollViewer(VisualTreeHelper.GetChild(o, index));

				if (child != null)
					return child;
			}

			return null;
		}

		/// <summary>
		/// Dispatcher.CurrentDispatcher belongs to the calling thread, so the action runs
		/// synchronously on that thread's dispatcher.
		/// </summary>
		private void InvokeInMainThread(System.Action action)
		{
			Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Normal, action);
		}

		private ObservableCollection<AutoCompleteModel> _modelList = new ObservableCollection<AutoCompleteModel>();
		private ObservableCollection<AutoCompleteModel> _autoCompleteModels = new ObservableCollection<AutoCompleteModel>();

		private List<AutoCompleteModel> _tempSubstractModels = new List<AutoCompleteModel>();
		private List<AutoCompleteModel> _tempAppendModels = new List<AutoCompleteModel>();

		private AutoCompleteTooltipWindow _autoCompleteItemTooltipWindow = null;
		private AutoCompleteTooltipWindow _autoCompleteFuncTooltipWindow = null;

		/// <summary>
		/// Non-null exactly while a popup is open; several methods use this to test whether the
		/// popup is showing.
		/// </summary>
		private AutoCompletePopupWindow _autoCompleteWindow = null;
		/// <summary>
		/// The context item whose children or parameters are being completed; null means top-level
		/// completion.
		/// </summary>
		private AutoCompleteModel _currentItem = null;
		private AutoCompleteModel _selectedItem = null;
		private System.Windows.Forms.Control _parentControl = null;
		/// <summary>
		/// Starts at int.MinValue until a list is first generated.
		/// </summary>
		private int _selectedIndex = int.MinValue;
		private string _currentText = string.Empty;
		/// <summary>
		/// The fragment after the context name with the separator removed; it is the text reported
		/// as replaced.
		/// </summary>
		private string _realCurrentText = string.Empty;
		private string _currentSeparator = string.Empty;
		private int _maxItemNumber = 0;
		private double _maxListHeight = 0;

		private Visibility _scrollBarVisibility = Visibility.Visible;

		private System.Drawing.Point _currentCursorPosition;

		private ListView _parentListView = null;

		/// <summary>
		/// Held by the loading, append, subtract and lookup methods while they touch the model
		/// lists.
		/// </summary>
		private object _modelUpdateLock = new object();
		public bool IsLoadSuccessfully;
	}
}
