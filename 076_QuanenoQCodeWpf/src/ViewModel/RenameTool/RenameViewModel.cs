/*
 * Holds two bindable rename settings, an integer Mode and a UnifiedName string. Each setter raises
 * change notification only when the value differs, and neither setter checks the value it
 * receives.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.RenameTool
{
				internal class RenameViewModel : ViewModelBase
				{
								private int _Mode;
								private string _UnifiedName;
								public int Mode
								{
												get
												{
																return _Mode;
												}
												set
												{
																if ( _Mode != value )
																{
																				_Mode = value;
																				RaisePropertyChanged("Mode");
																}
												}
								}

								public string UnifiedName
								{
												get
												{
																return _UnifiedName;
												}
												set
												{
																if ( _UnifiedName != value )
																{
																				_UnifiedName = value;
																				RaisePropertyChanged("UnifiedName");
																}
												}
								}
				}
}
