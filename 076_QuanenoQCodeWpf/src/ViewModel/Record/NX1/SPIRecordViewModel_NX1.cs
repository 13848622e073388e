/*
 * Backs the record-settings dialog: it creates one shared SBC1 option set and one ADPCM option
 * set, hands both to a new section collection, and exposes timeout, tail and title settings. When
 * SPI1 is supported, SPI1FLASH is added to the collection's storage list, which every section
 * reads. The OK command closes the passed window with a positive result, but only while at least
 * one section exists.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Record.NX1
{
				internal class SPIRecordViewModel_NX1 : ViewModelBase
				{
								public SPIRecordViewModel_NX1(bool supportSPI1)
								{
												// SBC1 and ADPCM are set by property initializers,
												// which run before this constructor body, so the
												// collection receives the same instances the dialog
												// binds to.
												Section = new RecordSectionCollection(SBC1, ADPCM);
												if ( supportSPI1 )
												{
																// Changes the shared list in place, so every
																// section's Storage setter now accepts SPI1FLASH.
																Section.Storages.Add(QCode.Core.StorageType.SPI1FLASH);
												}
								}

								public RecordSectionCollection Section
								{
												get;
								}

								public RecordOption_SBC1 SBC1
								{
												get;
								} = new RecordOption_SBC1();

								public RecordOption_ADPCM ADPCM
								{
												get;
								} = new RecordOption_ADPCM();

								/// <summary>
								/// Forwards to the collection, where OnAdd reads it to choose
								/// Subband or PCM for new sections; it raises no change
								/// notification.
								/// </summary>
								public bool MIC
								{
												get
												{
																return Section.MIC;
												}
												set
												{
																Section.MIC = value;
												}
								}

								int _KeyboardRecordTimeout = 20000;
								public int KeyboardRecordTimeout
								{
												get
												{
																return _KeyboardRecordTimeout;
												}
												set
												{
																if ( _KeyboardRecordTimeout != value )
																{
																				_KeyboardRecordTimeout = value;
																				RaisePropertyChanged("KeyboardRecordTimeout");
																}
												}
								}


								int _skipTail = 200;
								public int SkipTail
								{
												get
												{
																return _skipTail;
												}
												set
												{
																if ( _skipTail != value )
																{
																				_skipTail = value;
																				RaisePropertyChanged("SkipTail");
																}
												}
								}

								string _Title = "Q-Code";
								public string Title
								{
												get
												{
																return _Title;
												}
												set
												{
																if ( _Title != value )
																{
																				_Title = value;
																				RaisePropertyChanged("Title");
																}
												}
								}

								ICommand _OKCommand;
								public ICommand OKCommand
								{
												get
												{
																if ( _OKCommand == null )
																{
																				// The window arrives as the command parameter;
																				// setting DialogResult closes a dialog shown
																				// modally, and the command is enabled only when the
																				// collection holds at least one section.
																				_OKCommand = new RelayCommand<Window>(
																								w => w.DialogResult = true,
																								w => this.Section.Count > 0
																								);
																}
																return _OKCommand;
												}
								}
				}
}
