/*
 * Holds the Subband recording options: DRC, EQ, an erase flag and a sector-erase time, with the
 * sample rate fixed at 16000. Only a real change of Erase fires EreaseChanged, which the section
 * collection uses to recompute every section's size; the other setters only notify bindings.
 */
using System;

namespace Quaneno.QCode.Wpf.ViewModel.Record.NX1
{
				class RecordOption_SBC1 : GalaSoft.MvvmLight.ViewModelBase
				{
								int _DRC = 1;
								public int DRC
								{
												get
												{
																return _DRC;
												}
												set
												{
																if ( _DRC != value )
																{
																				_DRC = value;
																				RaisePropertyChanged("DRC");
																}
												}
								}

								int _EQ;
								public int EQ
								{
												get
												{
																return _EQ;
												}
												set
												{
																if ( _EQ != value )
																{
																				_EQ = value;
																				RaisePropertyChanged("EQ");
																}
												}
								}

								bool _erase;
								public bool Erase
								{
												get
												{
																return _erase;
												}
												set
												{
																if ( _erase != value )
																{
																				_erase = value;
																				RaisePropertyChanged("Erase");
																				// The erase flag picks GetSize's rounding block
																				// (4096 bytes when on, 65536 when off), so the
																				// listening collection resizes all sections.
																				EreaseChanged?.Invoke(this);
																}
												}
								}

								/// <summary>
								/// Has no setter; RecordSection copies 16000 into a section
								/// whenever that section's algorithm is Subband.
								/// </summary>
								public int SampleRate
								{
												get
												{
																return 16000;
												}
								}

								int _SectorEraseMaxTime = 700;
								public int SectorEraseMaxTime
								{
												get
												{
																return _SectorEraseMaxTime;
												}
												set
												{
																if ( _SectorEraseMaxTime != value )
																{
																				_SectorEraseMaxTime = value;
																				RaisePropertyChanged("SectorEraseMaxTime");
																}
												}
								}

								public event Action<RecordOption_SBC1> EreaseChanged;
				}
}
