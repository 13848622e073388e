/*
 * Holds the ordered list of record sections together with the SBC1 and ADPCM options they share.
 * Changes to erase or talk-back in either option set resize every section. The sections reach back
 * into this collection for those options, for the storage list and for the current
 * multi-selection. The collection raises its own notifications for the computed total and selected
 * byte counts. It also exposes commands to add, delete, reorder and invert the selection of
 * sections, with each command enabled according to what is selected.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.Record.NX1;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Record.NX1
{
				class RecordSectionCollection : ObservableCollection<RecordSection>
				{
								/// <summary>
								/// A binding-side selection stored separately from each section's
								/// IsSelected flag; SelectedItems and CurrentItem read only the
								/// flags.
								/// </summary>
								object _SelectedItem;
								public IList<StorageType> Storages
								{
												get;
								} = new List<StorageType> { StorageType.NORFLASH};

								public RecordSectionCollection(RecordOption_SBC1 sbc1, RecordOption_ADPCM adpcm)
								{
												SBC1 = sbc1;
												ADPCM = adpcm;
												// Erase and talk-back both change how GetSize rounds
												// and pads, so any change to them resizes every
												// section; a rate change instead reaches only the
												// ADPCM5 sections, through their own subscriptions.
												this.ADPCM.EreaseChanged += o => Resize();
												this.ADPCM.TalkBackChanged += o => Resize();
												this.SBC1.EreaseChanged += o => Resize();
								}

								public RecordOption_SBC1 SBC1
								{
												get;
								}

								public RecordOption_ADPCM ADPCM
								{
												get;
								}
								/// <summary>
								/// Lets the computed string properties of this class, such as
								/// TotalLength, raise change notification by name through the
								/// collection's protected OnPropertyChanged.
								/// </summary>
								private void RaisePropertyChanged(string name)
								{
												this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(name));
								}

								public bool MIC
								{
												get;
												set;
								}

								string GenerateLabel()
								{
												// Tries Rec0, Rec1 and so on, and returns the first
												// name that matches no existing label when case is
												// ignored; for example, existing labels "rec0" and
												// "Rec1" give "Rec2".
												for ( ushort i = 0; i <= ushort.MaxValue; i++ )
												{
																string lable = "Rec" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
																if ( this.FirstOrDefault(o => System.Text.RegularExpressions.Regex.IsMatch(o.Label, "^" + lable + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)) == null )
																{
																				return lable;
																}
												}
												return null;
								}

								public object SelectedItem
								{
												get
												{
																return _SelectedItem;
												}
												set
												{
																if ( _SelectedItem != value )
																{
																				_SelectedItem = value;
																				RaisePropertyChanged("SelectedItem");
																}
												}
								}

								public IList<RecordSection> SelectedItems
								{
												get
												{
																// Builds a new list on every call, so callers can
																// remove or change sections while they iterate over
																// it.
																return this.Where(o => o.IsSelected).ToList();
												}
								}

								public RecordSection CurrentItem
								{
												get
												{
																// Null unless exactly one section is selected, which
																// keeps the move commands disabled during a
																// multi-selection.
																if ( SelectedItems.Count != 1 )
																{
																				return null;
																}
																return SelectedItems[0];
												}
								}

								public void Resize()
								{
												foreach ( var item in this )
												{
																item.ReSize();
												}
												RaisePropertyChanged(nameof(SelectedLength));
												RaisePropertyChanged(nameof(TotalLength));
								}

								public string TotalLength
								{
												get
												{
																int size = 0;
																foreach ( var item in this )
																{
																				size += item.Size;
																}
																return string.Format("{0} bytes", size);
												}
								}

								public string SelectedLength
								{
												get
												{
																int size = 0;
																foreach ( var item in SelectedItems )
																{
																				size += item.Size;
																}
																return string.Format("{0} bytes", size);
												}
								}


								ICommand _inverseSelectionCommand;
								public ICommand InverseSelectionCommand
								{
												get
												{
																if ( _inverseSelectionCommand == null )
																{
																				// Inverting is offered only while something is
																				// selected; it flips every section's flag, so all
																				// sections that were unselected become selected.
																				_inverseSelectionCommand = new RelayCommand(this.InverseSelection, () => SelectedItems.Count > 0);
																}
																return _inverseSelectionCommand;
												}
								}

								void InverseSelection()
								{
												foreach ( var item in this )
												{
																item.IsSelected = !item.IsSelected;
												}
								}

								ICommand _moveUpCommand;
								public ICommand MoveUpCommand
								{
												get
												{
																if ( _moveUpCommand == null )
																{
																				// Enabled only for a single selected section that is
																				// not already first.
																				_moveUpCommand = new RelayCommand(this.MoveUp, () => CurrentItem != null && this.IndexOf(CurrentItem) > 0);
																}
																return _moveUpCommand;
												}
								}

								void MoveUp()
								{
												var index = this.IndexOf(CurrentItem);
												this.MoveItem(index, index - 1);
								}

								ICommand _moveDownCommand;
								public ICommand MoveDownCommand
								{
												get
												{
																if ( _moveDownCommand == null )
																{
																				// Enabled only for a single selected section that is
																				// not already last.
																				_moveDownCommand = new RelayCommand(this.MoveDown, () => CurrentItem != null && this.IndexOf(CurrentItem) < this.Count - 1);
																}
																return _moveDownCommand;
												}
								}

								void MoveDown()
								{
												var index = this.IndexOf(CurrentItem);
												this.MoveItem(index, index + 1);
								}

								ICommand _addCommand;
								public ICommand AddCommand
								{
												get
												{
																if ( _addCommand == null )
																{
																				_addCommand = new RelayCommand(OnAdd);
																}
																return _addCommand;
												}
								}

								void OnAdd()
								{
												// The new section is built before it is added, so
												// its setters see the current selection. With MIC
												// on, Subband equals the default algorithm, so the
												// setter changes nothing and the rate stays 16000;
												// with MIC off, PCM sets the rate to -1.
												var item = new RecordSection(this) { Label = GenerateLabel(), Length = 10, IsSelected = true, Algorithm = MIC ? RecordAlgorithm.Subband : RecordAlgorithm.PCM };
												this.AddSection(item);
												SelectedItem = item;
												RaisePropertyChanged("SelectedLength");
												RaisePropertyChanged("TotalLength");
								}

								public void AddSection(RecordSection vm)
								{
												// Keeps the byte-count strings current when a
												// section's selection or length changes; sections
												// added with Add directly instead of AddSection get
												// no such handler.
												vm.PropertyChanged += (sender, e) =>
												{
																if ( e.PropertyName == "IsSelected" )
																{
																				RaisePropertyChanged("SelectedLength");
																}

																if ( e.PropertyName == "Length" )
																{
																				RaisePropertyChanged("SelectedLength");
																				RaisePropertyChanged("TotalLength");
																}

												};
												Add(vm);
								}

								ICommand _deleteCommand;
								public ICommand DeleteCommand
								{
												get
												{
																if ( _deleteCommand == null )
																{
																				_deleteCommand = new RelayCommand(this.Delete, () => SelectedItems.Count > 0);
																}
																return _deleteCommand;
												}
								}


								void Delete()
								{
												// SelectedItems is a fresh list, so removing
												// sections while looping over it is safe for the
												// enumeration.
												foreach ( var item in SelectedItems )
												{
																this.Remove(item);
												}
												RaisePropertyChanged("SelectedLength");
												RaisePropertyChanged("TotalLength");
								}

								ICommand _cellBeginningEditCommand;
								public ICommand CellBeginningEditCommand
								{
												get
												{
																if ( _cellBeginningEditCommand == null )
																{
																				_cellBeginningEditCommand = new RelayCommand<DataGridBeginningEditEventArgs>(
																								e => e.Cancel = (e.Column.DisplayIndex != 2)
																								);
																}
																return _cellBeginningEditCommand;
												}
								}
				}
}
