/*
 * Backs a single-file picker: Browse opens a one-file dialog using Filter and the last folder,
 * then stores the chosen path and remembers its folder. Only FilePath raises change notification;
 * Filter, Title (default "File") and InitDirectory are plain properties, so changes to them after
 * binding do not refresh the view.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Wpf.Service;
using System.IO;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.SingleFile
{
				/// <summary>
				/// 單檔顯示與操作
				/// </summary>
				public class SingleFileViewModel : ViewModelBase
				{
								private string _filePath = string.Empty;

								public string FilePath
								{
												get
												{
																return _filePath;
												}
												set
												{
																if ( _filePath != value )
																{
																				_filePath = value;
																				RaisePropertyChanged("FilePath");
																}
												}
								}

								public string Filter
								{
												get;
												set;
								}

								/// <summary>
								/// 視窗標題文字
								/// </summary>
								public string Title
								{
												get;
												set;
								} = "File";

								public string InitDirectory
								{
												get;
												set;
								}

								private ICommand _browserCommand;
								public ICommand BrowserCommand
								{
												get
												{
																return _browserCommand ?? ( _browserCommand = new RelayCommand(BrowserFile) );
												}
								}

								private void BrowserFile()
								{
												if ( ShowDialogService.OpenFileDialog(new OpenFileInfo { InitialDirectory = InitDirectory, Multiselect = false, Filter = this.Filter }, out var filePath) )
												{
																// The first returned entry is the single selection;
																// its folder seeds the next browse.
																InitDirectory = Path.GetDirectoryName(filePath[0]);
																FilePath = filePath[0];
												}
								}
				}
}
