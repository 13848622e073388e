/*
 * Lets the user pick a file or produce one with the external SPI encoder tool. Browsing opens a
 * single-file dialog and stores the chosen path and its folder. Invoking the tool looks up its
 * installed info, rejects a missing tool or a version below 1.50 with a message, and then starts
 * it with either the current file or the current chip family. When the tool returns a project
 * file, the handler writes that path back into FilePath and InitDirectory. The handler is detached
 * when the tool's process exits.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service;
using Quaneno.Tools;
using Quaneno.Tools.SPI_Encoder;
using Quaneno.Util;
using System;
using System.IO;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.SPIFile.NX1
{
				internal class FileViewModel : ViewModelBase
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
																				// EnabledInvokeTool is announced with the path even
																				// though its getter returns true.
																				RaisePropertyChanged(nameof(EnabledInvokeTool));
																}
												}
								}

								public bool IsEnabled
								{
												get;
												set;
								}

								public string Filter
								{
												get;
												set;
								}

								public string InitDirectory
								{
												get;
												set;
								}

								public IProject CurrentProject
								{
												get;
												set;
								}

								private ICommand _browserCommand;

								public ICommand BrowserCommand
								{
												get
												{
																return _browserCommand ?? ( _browserCommand = new RelayCommand(OnFileChange) );
												}
								}

								private void OnFileChange()
								{
												if ( ShowDialogService.OpenFileDialog(new OpenFileInfo { InitialDirectory = InitDirectory, Multiselect = false, Filter = this.Filter }, out var filePath) )
												{
																// The dialog allows one file, so the first entry is
																// the selection; its folder becomes the start folder
																// for the next browse.
																InitDirectory = Path.GetDirectoryName(filePath[0]);
																FilePath = filePath[0];
												}
								}

								private SpiEncoder_QCode_InvokeParameter Arg
								{
												get;
												set;
								}

								private ToolId InvokeTool
								{
												get
												{
																return ToolId.SpiEncoder_QCode;
												}
								}

								public string ToolTip
								{
												get
												{
																return InvokeTool.GetDescription();
												}
								}

								public bool EnabledInvokeTool
								{
												get
												{
																return true;
												}
								}

								private ICommand _invokeToolCommand;
								public ICommand InvokeToolCommand
								{
												get
												{
																return _invokeToolCommand ?? ( _invokeToolCommand = new RelayCommand(OnInvokeTool) );
												}
								}

								void OnInvokeTool()
								{
												try
												{
																// Shows the wait cursor while the tool is looked up
																// and started; the finally block restores it on
																// every path, including the early returns.
																Mouse.OverrideCursor = Cursors.Wait;
																IToolInfo info = ToolInfoManager.GetInfo(InvokeTool);
																if ( info == null )
																{
																				MessageService.Show("M0050", InvokeTool.GetDescription());
																				return;
																}

																// 低於1.50, 工具不直接支援scode
																if ( info.Version.CompareTo(1, 50) < 0 )
																{
																				MessageService.Show("M0039", InvokeTool.GetDescription());
																				return;
																}

																// With no file chosen, the tool starts from the chip
																// family, so CurrentProject and its CurrentChip must
																// be set at this point.
																if ( string.IsNullOrWhiteSpace(FilePath) == true )
																{
																				Arg = new SpiEncoder_QCode_InvokeParameter(CurrentProject.CurrentChip.Family, CultureService.CultureInfo);
																}
																else
																{
																				Arg = new SpiEncoder_QCode_InvokeParameter(FilePath, CultureService.CultureInfo);
																}
																// Attached before the tool starts, so a path the
																// tool reports updates FilePath and InitDirectory.
																Arg.ReturnFilePath += Arg_ReturnFilePath;
																info.Invoke(Arg);
																info.ProcessExited += Info_ProcessExited;
												}
												finally
												{
																Mouse.OverrideCursor = null;
												}
								}

								private void Info_ProcessExited(object sender, EventArgs e)
								{
												// Detaches the return-path handler from the last
												// built argument once the tool process exits.
												Arg.ReturnFilePath -= Arg_ReturnFilePath;
								}


								private void Arg_ReturnFilePath(object sender,SpiEncoderConsoleReturnFile e)
								{
												FilePath = e.ProjectFilePath;
												InitDirectory = Path.GetDirectoryName(e.ProjectFilePath);
								}
				}
}
