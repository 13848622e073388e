/*
 * Validates an NY2 project for this build variant before building, returning true when every check
 * passes and false after showing an error. The sentence checks walk enabled pin ranges, matrix
 * cells and the POP and Jump sentences. Any value of -1 counts as unassigned and stops the check;
 * each valid value sets a flag in SentencesUsedStatus or SentencesUsedStatus_2nd.
 * POP_JUMP_SentenceFail then fails if any flag in either map is still false, so the flags must be
 * set before it runs, and Sentences_2ndSentenceFail calls it as its last step. ChangedRange resets
 * selections whose value is no longer in their SentenceList to -1, and the checks then report
 * those selections.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.QTone.Command
{
	/// <summary>
	/// Build command variant whose checks depend on NY2Option's MatrixCombination and ModeSwitch
	/// settings; a project whose Option is not an NY2Option fails both sentence checks with no
	/// message shown.
	/// </summary>
	internal class NY2CABuildCommand : NY2BuildCommand
	{
		public NY2CABuildCommand(ViewModel viewModel) : base(viewModel)
		{
		}

		/// <summary>
		/// Checks first-mode pin ranges and, when a matrix combination is set, the first-mode
		/// matrix cells, marking each referenced sentence as used. Returns false at the first
		/// unassigned entry, so entries after it are left unmarked.
		/// </summary>
		protected override bool SentencesSentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
		{
			NY2Option nY2Option = qToneProject.Option as NY2Option;
			bool passed;
			if (nY2Option == null)
			{
				passed = false;
			}
			else
			{
				// Only pins whose first-mode range is enabled take part; disabled ranges neither
				// fail nor mark anything.
				IEnumerator<KeyValuePair<PinType, IPin>> pinEnumerator = (from pin in qToneProject.Pins
				where pin.Value.Range.Enabled
				select pin).GetEnumerator();
				while (pinEnumerator.MoveNext())
				{
					KeyValuePair<PinType, IPin> pinEntry = pinEnumerator.Current;
					// -1 means no sentence has been chosen for this range.
					if (pinEntry.Value.Range.Value == -1)
					{
						// Focuses the matrix tab and calls ReLoadEmpty before the message box;
						// every failure in this class follows this order, each with its own tab.
						this.TabItemFocus(window, MenuItemType.Alone_Matrix);
						this.ReLoadEmpty(qToneProject, result);
						// The message depends on the pin kind: output pins get E0033 with their
						// description, the two input pins get E011B or E0025, and any other pin
						// type fails with no message.
						switch (pinEntry.Value.PinType)
						{
						case PinType.Buzzer1:
						case PinType.Buzzer2:
						case PinType.LED1:
						case PinType.LED2:
						{
							MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, new object[]
							{
								pinEntry.Value.PinType.GetDescription(),
								string.Empty
							});
							break;
						}
						case PinType.OKY1:
						case PinType.YOUON1:
						{
							// If the pin is not an NY2Pin, no message appears, yet the check still
							// returns false below.
							NY2Pin nY2Pin = pinEntry.Value as NY2Pin;
							if (nY2Pin != null)
							{
								// With a matrix combination active, the error names the pin and
								// the matrix (E011B); otherwise E0025 names the pin and the text
								// of its selected trigger function.
								if (nY2Option.MatrixCombination.Value != MatrixCombinationType.Disable)
								{
									MessageBoxFactory.MessageBoxShow(window, ErrorCode.E011B, new object[]
									{
										this.GetPinTypeName(pinEntry.Value.PinType),
										this.GetPinTypeName(PinType.Matrix),
										string.Empty
									});
								}
								else
								{
									// The trigger text is read from TriggerFunction.List at the
									// index held in TriggerFunction.Value.
									MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0025, new object[]
									{
										this.GetPinTypeName(pinEntry.Value.PinType),
										nY2Pin.InputOption.TriggerFunction.List[nY2Pin.InputOption.TriggerFunction.Value].Text,
										string.Empty
									});
								}
							}
							break;
						}
						}
						passed = false;
						return passed;
					}
					// Marks the sentences this pin refers to, so that POP_JUMP_SentenceFail does
					// not report them as unused.
					switch (pinEntry.Value.PinType)
					{
					case PinType.OKY1:
						// OKY1 covers a prefix of the Sounder table, marking every index from 0 to
						// Range.Value inclusive; for example, Range.Value 2 with five Sounder
						// entries marks indexes 0, 1 and 2.
						if (this.SentencesUsedStatus.ContainsKey(StepTableType.Sounder))
						{
							// The Count check keeps index Range.Value inside the list; when it
							// fails, no flag in the table is set, not even the lower ones.
							if (this.SentencesUsedStatus[StepTableType.Sounder].Count > qToneProject.Pins[pinEntry.Value.PinType].Range.Value)
							{
								for (int i = 0; i < qToneProject.Pins[pinEntry.Value.PinType].Range.Value + 1; i++)
								{
									this.SentencesUsedStatus[StepTableType.Sounder][i] = true;
								}
							}
						}
						break;
					case PinType.Buzzer1:
					case PinType.Buzzer2:
					case PinType.LED1:
					case PinType.LED2:
						// Output pins mark a single entry: index Range.Value in the table named by
						// the range's own SentenceType, skipped if that table is absent or too
						// short.
						if (this.SentencesUsedStatus.ContainsKey(qToneProject.Pins[pinEntry.Value.PinType].Range.SentenceType.Value) && this.SentencesUsedStatus[qToneProject.Pins[pinEntry.Value.PinType].Range.SentenceType.Value].Count > qToneProject.Pins[pinEntry.Value.PinType].Range.Value)
						{
							this.SentencesUsedStatus[qToneProject.Pins[pinEntry.Value.PinType].Range.SentenceType.Value][qToneProject.Pins[pinEntry.Value.PinType].Range.Value] = true;
						}
						break;
					case PinType.YOUON1:
						// YOUON1 marks the External table from 0 to Range.Value inclusive, the
						// same way OKY1 marks the Sounder table.
						if (this.SentencesUsedStatus.ContainsKey(StepTableType.External))
						{
							if (this.SentencesUsedStatus[StepTableType.External].Count > qToneProject.Pins[pinEntry.Value.PinType].Range.Value)
							{
								for (int j = 0; j < qToneProject.Pins[pinEntry.Value.PinType].Range.Value + 1; j++)
								{
									this.SentencesUsedStatus[StepTableType.External][j] = true;
								}
							}
						}
						break;
					}
				}
				// Matrix cells are checked only when a combination is selected. Rows are the pins
				// listed by GetMatrixCombinationToRows, and columns are the MatrixRange keys
				// listed by GetMatrixCombinationTocCloums.
				if (nY2Option.MatrixCombination.Value != MatrixCombinationType.Disable)
				{
					IEnumerator<KeyValuePair<PinType, IPin>> rowEnumerator = (from pin in qToneProject.Pins
					where GuiFactory.GetMatrixCombinationToRows(nY2Option.MatrixCombination.Value).Any((PinType row) => row == pin.Value.PinType)
					select pin).GetEnumerator();
					while (rowEnumerator.MoveNext())
					{
						KeyValuePair<PinType, IPin> rowPin = rowEnumerator.Current;
						// Only enabled cells in the selected columns are read; other entries of
						// MatrixRange are ignored.
						IEnumerator<KeyValuePair<PinType, RuleOption_PinSentenceRange<int>>> cellEnumerator = (from matrixRange in rowPin.Value.MatrixRange
						where matrixRange.Value.Enabled && GuiFactory.GetMatrixCombinationTocCloums(nY2Option.MatrixCombination.Value).Any((PinType coloum) => coloum == matrixRange.Key)
						select matrixRange).GetEnumerator();
						while (cellEnumerator.MoveNext())
						{
							KeyValuePair<PinType, RuleOption_PinSentenceRange<int>> cell = cellEnumerator.Current;
							// An empty cell fails with E011B naming its row pin and its column.
							if (cell.Value.Value == -1)
							{
								this.TabItemFocus(window, MenuItemType.Alone_Matrix);
								this.ReLoadEmpty(qToneProject, result);
								MessageBoxFactory.MessageBoxShow(window, ErrorCode.E011B, new object[]
								{
									this.GetPinTypeName(rowPin.Value.PinType),
									this.GetPinTypeName(cell.Key),
									string.Empty
								});
								passed = false;
								return passed;
							}
							// A filled cell marks one sentence in the table named by its
							// SentenceType, under the same Count guard as the output pins.
							if (this.SentencesUsedStatus.ContainsKey(cell.Value.SentenceType.Value) && this.SentencesUsedStatus[cell.Value.SentenceType.Value].Count > cell.Value.Value)
							{
								this.SentencesUsedStatus[cell.Value.SentenceType.Value][cell.Value.Value] = true;
							}
						}
					}
				}
				// Reached only when no enabled range or cell held -1.
				passed = true;
			}
			return passed;
		}

		/// <summary>
		/// Second-mode counterpart of SentencesSentenceFail, working on Range_2nd, MatrixRange_2nd
		/// and SentencesUsedStatus_2nd and appending " (2nd Mode)" to messages. It finishes by
		/// running POP_JUMP_SentenceFail and returns that result.
		/// </summary>
		protected override bool Sentences_2ndSentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
		{
			NY2Option nY2Option = qToneProject.Option as NY2Option;
			bool passed;
			if (nY2Option == null)
			{
				passed = false;
			}
			else
			{
				// Second-mode pin ranges are checked and marked only while ModeSwitch is Disable;
				// otherwise this whole block is skipped.
				if (nY2Option.ModeSwitch.Value == SwitchType.Disable)
				{
					IEnumerator<KeyValuePair<PinType, IPin>> pinEnumerator = (from pin in qToneProject.Pins
					where pin.Value.Range_2nd.Enabled
					select pin).GetEnumerator();
					while (pinEnumerator.MoveNext())
					{
						KeyValuePair<PinType, IPin> pinEntry = pinEnumerator.Current;
						if (pinEntry.Value.Range_2nd.Value == -1)
						{
							this.TabItemFocus(window, MenuItemType.Alone_Matrix);
							this.ReLoadEmpty(qToneProject, result);
							switch (pinEntry.Value.PinType)
							{
							case PinType.Buzzer1:
							case PinType.Buzzer2:
							case PinType.LED1:
							case PinType.LED2:
							{
								MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, new object[]
								{
									pinEntry.Value.PinType.GetDescription(),
									" (2nd Mode)"
								});
								break;
							}
							case PinType.OKY1:
							case PinType.YOUON1:
							{
								NY2Pin nY2Pin = pinEntry.Value as NY2Pin;
								if (nY2Pin != null)
								{
									if (nY2Option.MatrixCombination.Value != MatrixCombinationType.Disable)
									{
										MessageBoxFactory.MessageBoxShow(window, ErrorCode.E011B, new object[]
										{
											this.GetPinTypeName(pinEntry.Value.PinType),
											this.GetPinTypeName(PinType.Matrix),
											" (2nd Mode)"
										});
									}
									else
									{
										MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0025, new object[]
										{
											this.GetPinTypeName(pinEntry.Value.PinType),
											nY2Pin.InputOption.TriggerFunction.List[nY2Pin.InputOption.TriggerFunction.Value].Text,
											" (2nd Mode)"
										});
									}
								}
								break;
							}
							}
							passed = false;
							return passed;
						}
						switch (pinEntry.Value.PinType)
						{
						case PinType.OKY1:
							if (this.SentencesUsedStatus_2nd.ContainsKey(StepTableType.Sounder))
							{
								if (this.SentencesUsedStatus_2nd[StepTableType.Sounder].Count > qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.Value)
								{
									// Uses the same inclusive prefix marking as first mode,
									// against the second-mode flags.
									for (int i = 0; i < qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.Value + 1; i++)
									{
										this.SentencesUsedStatus_2nd[StepTableType.Sounder][i] = true;
									}
								}
							}
							break;
						case PinType.Buzzer1:
						case PinType.Buzzer2:
						case PinType.LED1:
						case PinType.LED2:
							if (this.SentencesUsedStatus_2nd.ContainsKey(qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.SentenceType.Value) && this.SentencesUsedStatus_2nd[qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.SentenceType.Value].Count > qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.Value)
							{
								this.SentencesUsedStatus_2nd[qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.SentenceType.Value][qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.Value] = true;
							}
							break;
						case PinType.YOUON1:
							if (this.SentencesUsedStatus_2nd.ContainsKey(StepTableType.External))
							{
								if (this.SentencesUsedStatus_2nd[StepTableType.External].Count > qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.Value)
								{
									for (int j = 0; j < qToneProject.Pins[pinEntry.Value.PinType].Range_2nd.Value + 1; j++)
									{
										this.SentencesUsedStatus_2nd[StepTableType.External][j] = true;
									}
								}
							}
							break;
						}
					}
				}
				// Unlike the pin ranges above, second-mode matrix cells are checked whenever a
				// combination is set, whatever ModeSwitch holds.
				if (nY2Option.MatrixCombination.Value != MatrixCombinationType.Disable)
				{
					IEnumerator<KeyValuePair<PinType, IPin>> rowEnumerator = (from pin in qToneProject.Pins
					where GuiFactory.GetMatrixCombinationToRows(nY2Option.MatrixCombination.Value).Any((PinType row) => row == pin.Value.PinType)
					select pin).GetEnumerator();
					while (rowEnumerator.MoveNext())
					{
						KeyValuePair<PinType, IPin> rowPin = rowEnumerator.Current;
						IEnumerator<KeyValuePair<PinType, RuleOption_PinSentenceRange<int>>> cellEnumerator = (from matrixRange in rowPin.Value.MatrixRange_2nd
						where matrixRange.Value.Enabled && GuiFactory.GetMatrixCombinationTocCloums(nY2Option.MatrixCombination.Value).Any((PinType coloum) => coloum == matrixRange.Key)
						select matrixRange).GetEnumerator();
						while (cellEnumerator.MoveNext())
						{
							KeyValuePair<PinType, RuleOption_PinSentenceRange<int>> cell = cellEnumerator.Current;
							if (cell.Value.Value == -1)
							{
								this.TabItemFocus(window, MenuItemType.Alone_Matrix);
								this.ReLoadEmpty(qToneProject, result);
								MessageBoxFactory.MessageBoxShow(window, ErrorCode.E011B, new object[]
								{
									this.GetPinTypeName(rowPin.Value.PinType),
									this.GetPinTypeName(cell.Key),
									" (2nd Mode)"
								});
								passed = false;
								return passed;
							}
							if (this.SentencesUsedStatus_2nd.ContainsKey(cell.Value.SentenceType.Value) && this.SentencesUsedStatus_2nd[cell.Value.SentenceType.Value].Count > cell.Value.Value)
							{
								this.SentencesUsedStatus_2nd[cell.Value.SentenceType.Value][cell.Value.Value] = true;
							}
						}
					}
				}
				// The unused-sentence check runs last so that it sees the flags this method has
				// just set.
				if (!this.POP_JUMP_SentenceFail(window, qToneProject, result))
				{
					passed = false;
				}
				else
				{
					passed = true;
				}
			}
			return passed;
		}

		/// <summary>
		/// Checks the POP and Jump sentences of both pages and marks them used, then fails with
		/// E0018 if any flag in either used-status map is still false. Flags from
		/// SentencesSentenceFail only count if that method ran before this one.
		/// </summary>
		protected override bool POP_JUMP_SentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
		{
			// Page-one POP and Jump mark SentencesUsedStatus; the page-two ones mark
			// SentencesUsedStatus_2nd.
			if (qToneProject.Sentences.POPSentence.Enabled)
			{
				if (qToneProject.Sentences.POPSentence.Value == -1)
				{
					this.TabItemFocus(window, MenuItemType.Alone_Matrix);
					this.ReLoadEmpty(qToneProject, result);
					MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, new object[]
					{
						this.GetPOPSentenceName(qToneProject),
						string.Empty
					});
					return false;
				}
				if (this.SentencesUsedStatus.ContainsKey(qToneProject.Sentences.POPSentence.SentenceType.Value) && this.SentencesUsedStatus[qToneProject.Sentences.POPSentence.SentenceType.Value].Count > qToneProject.Sentences.POPSentence.Value)
				{
					this.SentencesUsedStatus[qToneProject.Sentences.POPSentence.SentenceType.Value][qToneProject.Sentences.POPSentence.Value] = true;
				}
			}
			if (qToneProject.Sentences.JumpSentence.Enabled)
			{
				if (qToneProject.Sentences.JumpSentence.Value == -1)
				{
					this.TabItemFocus(window, MenuItemType.Alone_Matrix);
					this.ReLoadEmpty(qToneProject, result);
					// The Jump entry is named by the fixed label "Jump", while POP uses
					// GetPOPSentenceName.
					MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, new object[]
					{
						"Jump",
						string.Empty
					});
					return false;
				}
				if (this.SentencesUsedStatus.ContainsKey(qToneProject.Sentences.JumpSentence.SentenceType.Value) && this.SentencesUsedStatus[qToneProject.Sentences.JumpSentence.SentenceType.Value].Count > qToneProject.Sentences.JumpSentence.Value)
				{
					this.SentencesUsedStatus[qToneProject.Sentences.JumpSentence.SentenceType.Value][qToneProject.Sentences.JumpSentence.Value] = true;
				}
			}
			// Page-two POP and Jump are checked here regardless of ModeSwitch.
			if (qToneProject.Sentences_Page2.POPSentence.Enabled)
			{
				if (qToneProject.Sentences_Page2.POPSentence.Value == -1)
				{
					this.TabItemFocus(window, MenuItemType.Alone_Matrix);
					this.ReLoadEmpty(qToneProject, result);
					MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, new object[]
					{
						this.GetPOPSentenceName(qToneProject),
						" (2nd Mode)"
					});
					return false;
				}
				if (this.SentencesUsedStatus_2nd.ContainsKey(qToneProject.Sentences_Page2.POPSentence.SentenceType.Value) && this.SentencesUsedStatus_2nd[qToneProject.Sentences_Page2.POPSentence.SentenceType.Value].Count > qToneProject.Sentences_Page2.POPSentence.Value)
				{
					this.SentencesUsedStatus_2nd[qToneProject.Sentences_Page2.POPSentence.SentenceType.Value][qToneProject.Sentences_Page2.POPSentence.Value] = true;
				}
			}
			if (qToneProject.Sentences_Page2.JumpSentence.Enabled)
			{
				if (qToneProject.Sentences_Page2.JumpSentence.Value == -1)
				{
					this.TabItemFocus(window, MenuItemType.Alone_Matrix);
					this.ReLoadEmpty(qToneProject, result);
					MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, new object[]
					{
						"Jump",
						" (2nd Mode)"
					});
					return false;
				}
				if (this.SentencesUsedStatus_2nd.ContainsKey(qToneProject.Sentences_Page2.JumpSentence.SentenceType.Value) && this.SentencesUsedStatus_2nd[qToneProject.Sentences_Page2.JumpSentence.SentenceType.Value].Count > qToneProject.Sentences_Page2.JumpSentence.Value)
				{
					this.SentencesUsedStatus_2nd[qToneProject.Sentences_Page2.JumpSentence.SentenceType.Value][qToneProject.Sentences_Page2.JumpSentence.Value] = true;
				}
			}
			// Flattens every table's flag list, and a single false anywhere fails; an empty map,
			// or tables with empty lists, pass.
			if ((from thisSentences in this.SentencesUsedStatus
			select thisSentences.Value).SelectMany((List<bool> sentences) => sentences).Any((bool sentencesUsed) => !sentencesUsed))
			{
				this.TabItemFocus(window, MenuItemType.Sentences);
				this.ReLoadEmpty(qToneProject, result);
				MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0018, new object[0]);
				return false;
			}
			// Second-mode flags are checked after first-mode ones, so when both pages have unused
			// sentences only the Sentences tab is focused.
			if ((from thisSentences in this.SentencesUsedStatus_2nd
			select thisSentences.Value).SelectMany((List<bool> sentences) => sentences).Any((bool sentencesUsed) => !sentencesUsed))
			{
				this.TabItemFocus(window, MenuItemType.Sentences_2nd);
				this.ReLoadEmpty(qToneProject, result);
				MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0018, new object[0]);
				return false;
			}
			return true;
		}

		/// <summary>
		/// This variant adds no special checks and passes unconditionally.
		/// </summary>
		protected override bool SpecialFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
		{
			return true;
		}

		/// <summary>
		/// Checks size limits in this order: section item total, per-table sentence count on each
		/// page, then total step count. The first limit exceeded shows its error and returns false.
		/// </summary>
		protected override bool OverMaxSentencesFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
		{
			// Voice and MIDI items share the single limit VoiceSection.Max; for example, 30 voice
			// items plus 5 MIDI items against a Max of 32 fails with E0054.
			if (qToneProject.VoiceSection.Items.Count + qToneProject.MidiSection.Items.Count > qToneProject.VoiceSection.Max)
			{
				this.TabItemFocus(window, MenuItemType.Sections);
				this.ReLoadEmpty(qToneProject, result);
				MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0054, new object[]
				{
					Convert.ToString(qToneProject.VoiceSection.Max)
				});
				return false;
			}
			// Only the first enabled page-one table whose SentenceCount exceeds its
			// MaxSentenceCount is reported, with that table's maximum in E0052.
			using (IEnumerator<KeyValuePair<StepTableType, NY2StepTable>> tableEnumerator = (from sentences in qToneProject.Sentences.Items
			where sentences.Value.Enabled
			select sentences).Where((KeyValuePair<StepTableType, NY2StepTable> sentences) => sentences.Value.SentenceCount > sentences.Value.MaxSentenceCount).GetEnumerator())
			{
				KeyValuePair<StepTableType, NY2StepTable> overLimitTable;
				if (tableEnumerator.MoveNext())
				{
					overLimitTable = tableEnumerator.Current;
					this.TabItemFocus(window, MenuItemType.Sentences);
					this.ReLoadEmpty(qToneProject, result);
					MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0052, new object[]
					{
						Convert.ToString(overLimitTable.Value.MaxSentenceCount)
					});
					return false;
				}
			}
			// The two filters run in the opposite order here, but they select the same tables:
			// enabled page-two tables over their own limit.
			using (IEnumerator<KeyValuePair<StepTableType, NY2StepTable>> page2Enumerator = (from sentences in qToneProject.Sentences_Page2.Items
			where sentences.Value.SentenceCount > sentences.Value.MaxSentenceCount
			select sentences).Where((KeyValuePair<StepTableType, NY2StepTable> sentences) => sentences.Value.Enabled).GetEnumerator())
			{
				KeyValuePair<StepTableType, NY2StepTable> page2OverLimitTable;
				if (page2Enumerator.MoveNext())
				{
					page2OverLimitTable = page2Enumerator.Current;
					this.TabItemFocus(window, MenuItemType.Sentences_2nd);
					this.ReLoadEmpty(qToneProject, result);
					MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0052, new object[]
					{
						Convert.ToString(page2OverLimitTable.Value.MaxSentenceCount)
					});
					return false;
				}
			}
			// The step limit comes from the page-one Sounder table and is applied to the steps of
			// both pages together.
			int maxStepCount = qToneProject.Sentences[StepTableType.Sounder].MaxStepCount;
			// Adds the Count of every enabled table on both pages; for example, page-one tables of
			// 10 and 20 steps plus a page-two table of 15 give 45, which fails against a
			// MaxStepCount of 40.
			int stepCount = (from sentences in qToneProject.Sentences.Items
			where sentences.Value.Enabled
			select sentences).Sum((KeyValuePair<StepTableType, NY2StepTable> sentences) => sentences.Value.Count) + (from sentences in qToneProject.Sentences_Page2.Items
			where sentences.Value.Enabled
			select sentences).Sum((KeyValuePair<StepTableType, NY2StepTable> sentences) => sentences.Value.Count);
			if (stepCount > maxStepCount)
			{
				this.TabItemFocus(window, MenuItemType.Sentences);
				this.ReLoadEmpty(qToneProject, result);
				MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0053, new object[]
				{
					Convert.ToString(maxStepCount)
				});
				return false;
			}
			return true;
		}

		/// <summary>
		/// After the base range update, sets to -1 any selection whose value is no longer in its
		/// SentenceList, so the build checks report it as unassigned instead of using an index that
		/// is out of date.
		/// </summary>
		protected override void ChangedRange(QToneProject qToneProject)
		{
			base.ChangedRange(qToneProject);
			NY2Option nY2Option = qToneProject.Option as NY2Option;
			if (nY2Option != null && nY2Option.MatrixCombination.Value != MatrixCombinationType.Disable)
			{
				// Collects, across all row pins, the enabled cells in the selected columns whose
				// value is missing from their SentenceList.
				IEnumerator<KeyValuePair<PinType, RuleOption_PinSentenceRange<int>>> cellEnumerator = (from pin in qToneProject.Pins
				where GuiFactory.GetMatrixCombinationToRows(nY2Option.MatrixCombination.Value).Any((PinType row) => row == pin.Value.PinType)
				select pin).SelectMany((KeyValuePair<PinType, IPin> pin) => from matrixRange in pin.Value.MatrixRange
				where matrixRange.Value.Enabled && GuiFactory.GetMatrixCombinationTocCloums(nY2Option.MatrixCombination.Value).Any((PinType coloum) => coloum == matrixRange.Key)
				select matrixRange).Where((KeyValuePair<PinType, RuleOption_PinSentenceRange<int>> matrixRange) => !matrixRange.Value.SentenceList.Contains(matrixRange.Value.Value)).GetEnumerator();
				while (cellEnumerator.MoveNext())
				{
					KeyValuePair<PinType, RuleOption_PinSentenceRange<int>> staleCell = cellEnumerator.Current;
					staleCell.Value.Value = -1;
				}
			}
			// Second-mode pin ranges and page-two POP and Jump are reset only while ModeSwitch is
			// Disable.
			if (nY2Option != null && nY2Option.ModeSwitch.Value == SwitchType.Disable)
			{
				// A pin's second-mode range is reset when its value is not listed or when the
				// range is disabled, so a disabled range also ends at -1.
				IEnumerator<KeyValuePair<PinType, IPin>> pinEnumerator = (from pin in qToneProject.Pins
				where !pin.Value.Range_2nd.SentenceList.Contains(pin.Value.Range_2nd.Value) || !pin.Value.Range_2nd.Enabled
				select pin).GetEnumerator();
				while (pinEnumerator.MoveNext())
				{
					KeyValuePair<PinType, IPin> stalePin = pinEnumerator.Current;
					qToneProject.Pins[stalePin.Key].Range_2nd.Value = -1;
				}
				// Page-two POP and Jump, unlike the pin ranges, are reset only while enabled.
				if (!qToneProject.Sentences_Page2.POPSentence.SentenceList.Contains(qToneProject.Sentences_Page2.POPSentence.Value) && qToneProject.Sentences_Page2.POPSentence.Enabled)
				{
					qToneProject.Sentences_Page2.POPSentence.Value = -1;
				}
				if (!qToneProject.Sentences_Page2.JumpSentence.SentenceList.Contains(qToneProject.Sentences_Page2.JumpSentence.Value) && qToneProject.Sentences_Page2.JumpSentence.Enabled)
				{
					qToneProject.Sentences_Page2.JumpSentence.Value = -1;
				}
			}
			// Second-mode matrix cells are reset only when a combination is set and ModeSwitch is
			// Disable.
			if (nY2Option != null && nY2Option.MatrixCombination.Value != MatrixCombinationType.Disable && nY2Option.ModeSwitch.Value == SwitchType.Disable)
			{
				IEnumerator<KeyValuePair<PinType, RuleOption_PinSentenceRange<int>>> cellEnumerator = (from pin in qToneProject.Pins
				where GuiFactory.GetMatrixCombinationToRows(nY2Option.MatrixCombination.Value).Any((PinType row) => row == pin.Value.PinType)
				select pin).SelectMany((KeyValuePair<PinType, IPin> pin) => from matrixRange in pin.Value.MatrixRange_2nd
				where matrixRange.Value.Enabled && GuiFactory.GetMatrixCombinationTocCloums(nY2Option.MatrixCombination.Value).Any((PinType coloum) => coloum == matrixRange.Key)
				select matrixRange).Where((KeyValuePair<PinType, RuleOption_PinSentenceRange<int>> matrixRange) => !matrixRange.Value.SentenceList.Contains(matrixRange.Value.Value)).GetEnumerator();
				while (cellEnumerator.MoveNext())
				{
					KeyValuePair<PinType, RuleOption_PinSentenceRange<int>> staleCell = cellEnumerator.Current;
					staleCell.Value.Value = -1;
				}
			}
		}

		/// <summary>
		/// Returns the fixed label "OKY1" for OKY1 and the enum description for every other pin
		/// type.
		/// </summary>
		private string GetPinTypeName(PinType pinType)
		{
			string result;
			if (pinType == PinType.OKY1)
			{
				result = "OKY1";
			}
			else
			{
				result = pinType.GetDescription();
			}
			return result;
		}
	}
}
