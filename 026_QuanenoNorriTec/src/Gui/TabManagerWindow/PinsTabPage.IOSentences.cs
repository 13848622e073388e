/*
 * Turns one chip's project settings and its OKY, OKY2 or POP scripts into the entries a pin's
 * sentence selector can offer. The path runs from the Io5 mode to the chip series, which fixes the
 * cap, then to the pin name, which fixes how many top numbers are held back, then through the
 * pin's input gate, and finally to the first matching script's sentence group. That group's
 * sentence count and end marker decide between listing every sentence from 1 and offering a single
 * capped number. projectData is only read, and the two fields are the only state written.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{

	public partial class PinsTabPage : TabPage
	{

		#region IO Sentences

		/// <summary>
		/// Builds the sentence entries a pin may trigger for the current chip, pin and mode.
		/// Entries read "N (OKY)" or "N (OKY2)" for numbered pins, or a bare "1" for the
		/// single-sentence chips. An empty list comes back when the chip or pin name is not
		/// matched, the gating option is off, or no matching script exists. Both fields are written
		/// as side effects, so callers reading them must call this first.
		/// </summary>
		private List<string> GetIOSelectSentencesCount(string PinName)
		{
			// Reset so a caller can tell whether a script's group was read: the count stays -1
			// unless an OKY or OKY2 script was found.
			this.editedSentenceCount = -1;
			// Stays 0 for chips not listed, which yields an empty list.
			this.sentencesMax = 0;
			// Every branch appends to this one list and none returns early, so all paths reach the
			// single return at the end. An unmatched pin name or a closed gate simply leaves the
			// list empty.
			List<string> list = new List<string>();
			// Normal mode gives each chip family a larger cap than the other mode. For example
			// NY1B005A gets 16 here and 8 below, and the 32-cap family gets 16 below.
			if (this.projectData.Settings.Io5.IsNormalMode)
			{
				// Every chip case except EV sets the cap before its pin switch, so a pin name that
				// case does not list still leaves the cap written while the list stays empty.
				switch (this.projectData.IcName)
				{

				case IcSeries.NY1A003A:
				case IcSeries.NY1A103A:
				case IcSeries.NY1A003B:
				case IcSeries.NY1A103B:
					// This family holds one sentence, so at most one entry, "1", is offered when
					// the page's group is not empty.
					this.sentencesMax = 1;
					switch (PinName)
					{
					// The group is found by its name, not by index, so group order does not
					// matter, and a script without OKY_Page0 gives an empty list rather than
					// throwing. This family never writes editedSentenceCount, so it stays -1 here
					// even when an OKY script is found.
					case "OKY_Page0":
						// OKY only offers a sentence while the OKY1 option is set as input.
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							// This break leaves only the pin switch; control then reaches the chip
							// case's own break with the list still empty.
							break;
						}
						// Only the first script named "OKY" is used. The outer break stops the
						// search whether or not its page group exists.
						foreach (IScript script in this.projectData.Pins)
						{
							if (script.Name == "OKY")
							{
								foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
								{
									if (sentenceGroup.Name == "OKY_Page0")
									{
										// An empty OKY_Page0 group yields an empty list rather
										// than "1".
										if (sentenceGroup.Sentences.Count > 0)
										{
											// With the cap at 1 this always adds the text "1",
											// however many sentences the group holds, so a group
											// of 5 sentences still gives one entry.
											list.Add(this.sentencesMax.ToString());
										}
										break;
									}
								}
								break;
							}
						}
						// Ends the OKY_Page0 case after the search, whether the group was found
						// with sentences, found empty or not found at all.
						break;
					case "POP_Page0":
						// POP is offered when OKY1 is an input or when every pin is an output.
						// Either condition alone is enough.
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							// Example: OKY1 as input offers POP at once without asking
							// ProjectServices; OKY1 not an input but every pin an output also
							// offers it; neither leaves the list empty.
							if (!ProjectServices.IsAllOutputPins())
							{
								break;
							}
						}
						// Unlike OKY_Page0, this looks up a script named "POP" and its "POP_Page0"
						// group by name, not by index.
						foreach (IScript popScript in this.projectData.Pins)
						{
							// Pins is searched for a script named POP, and only the first match is
							// examined, even if a later POP script holds the group.
							if (popScript.Name == "POP")
							{
								foreach (ISentenceGroup popPage0 in popScript.SentenceGroup)
								{
									if (popPage0.Name == "POP_Page0")
									{
										if (popPage0.Sentences.Count > 0)
										{
											list.Add(this.sentencesMax.ToString());
										}
										break;
									}
								}
								break;
							}
						}
						break;
					}
					break;

				// With a cap of 16, IO1 lists up to 14 sentences in full and otherwise gives "15",
				// while POP lists up to 15 and otherwise gives "16". This mode has no IO2 or Page1
				// case for this family, so those names give an empty list with the cap left at 16.
				case IcSeries.NY1B005A:
				case IcSeries.NY1B105A:
					this.sentencesMax = 16;
					switch (PinName)
					{
					case "IO1_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						// From here on, group 0 is page 0 and group 1 is page 1. The script must
						// hold those groups or the indexing throws.
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							// The explicit enumerator walks Pins in order as foreach would, and
							// the using block disposes it even when the loop stops at a break.
							while (enumerator.MoveNext())
							{
								IScript script = enumerator.Current;
								if (script.Name == "OKY")
								{
									// The count of sentences in the first group drives the entries
									// listed. It is also stored for callers.
									this.editedSentenceCount = script.SentenceGroup[0].Sentences.Count;
									// An end marker of "0" means no end sentence, so every edited
									// sentence is offered.
									if (script.SentenceGroup[0].EndSentenceName == "0")
									{
										// Numbers run from 1 up to the count inclusive; a count of
										// 0 adds nothing, so an empty group gives an empty list
										// but still sets the count to 0.
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
									else if (this.editedSentenceCount > this.sentencesMax - 2)
									{
										// Convert.ToInt32 throws a FormatException on a
										// non-numeric end marker and an OverflowException beyond
										// Int32. A null marker converts to 0 and so takes the
										// full-list branch.
										if (Convert.ToInt32(script.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 2)
										{
											// Only one entry is added here, the number just past
											// the allowed range, not a run from 1.
											list.Add((this.sentencesMax - 1) + " (OKY)");
										}
										else
										{
											// Reached when the count is over 14 but the marker is
											// 14 or less, so every edited sentence is listed even
											// past the cap. Example: count 20 with marker "5"
											// gives "1 (OKY)" to "20 (OKY)". A marker of "00" also
											// lands here, because it is not the string "0" yet
											// parses to 0.
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
									}
									else
									{
										// A count of 14 or less lists every sentence without
										// parsing the marker, so a non-numeric marker cannot throw
										// on this path. Example: count 9 with marker "x" gives 1
										// to 9.
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
									break;
								}
							}
							// Ends the IO1 case once the enumerator has been walked. Without it
							// control would fall into the POP case, which C# forbids.
							break;
						}
					// POP holds back nothing from the cap of 16, one less than IO1's reserve of
					// two, and its gate is wider: all-output pins open it even when OKY1 is not an
					// input.
					case "POP_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							if (!ProjectServices.IsAllOutputPins())
							{
								break;
							}
						}
						// POP on this family still reads the OKY script, not a "POP" script as the
						// single-sentence family does.
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								IScript okyScript = enumerator.Current;
								if (okyScript.Name == "OKY")
								{
									this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
									if (okyScript.SentenceGroup[0].EndSentenceName == "0")
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
									else if (this.editedSentenceCount > this.sentencesMax - 1)
									{
										// Parsed only when the count exceeds 15. Example: count 16
										// with marker "16" gives just "16 (OKY)", while count 16
										// with marker "12" lists 1 to 16.
										if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 1)
										{
											list.Add(this.sentencesMax + " (OKY)");
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
									break;
								}
							}
							break;
						}
					}
					// Leaves the 16-cap family with the cap at 16, even when the gate was closed
					// or no OKY script exists.
					break;

				// This family also has an IO2_Page0 case. With a cap of 32, IO1 lists up to 29
				// sentences in full and otherwise gives "30", IO2 lists up to 30 and otherwise
				// gives "31", and POP lists up to 31 and otherwise gives "32".
				case IcSeries.NY1P207A:
				case IcSeries.NY1B007A:
				case IcSeries.NY1B107A:
				case IcSeries.NY1B207A:
				case IcSeries.NY1C007A:
					// This family allows 32 sentences in normal mode. IO1 keeps the top two back,
					// IO2 one, and POP none.
					this.sentencesMax = 32;
					switch (PinName)
					{
					case "IO1_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
								if (okyScript.SentenceGroup[0].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 3)
								{
									// Example for IO1: count 31 with marker "31" gives the single
									// entry "30 (OKY)", count 31 with marker "29" lists 1 to 31,
									// and count 29 lists 1 to 29 whatever the marker.
									if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 3)
									{
										list.Add((this.sentencesMax - 2) + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					// IO2 has no option of its own: it opens on the OKY1 input setting, the same
					// gate as IO1, and reads the same OKY script and group, so only the reserve
					// differs.
					case "IO2_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
								if (okyScript.SentenceGroup[0].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 2)
								{
									// Example: count 31 with marker "31" gives "31 (OKY)", while
									// marker "30" lists 1 to 31, since 30 does not exceed the
									// threshold of 30.
									if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 2)
									{
										list.Add((this.sentencesMax - 1) + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					// POP reads group 0 of the OKY script, like IO1 and IO2, rather than a POP
					// script; reaching this block needs OKY1 as input or all pins as outputs.
					case "POP_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							if (!ProjectServices.IsAllOutputPins())
							{
								break;
							}
						}
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
								if (okyScript.SentenceGroup[0].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 1)
								{
									// Example: count 33 with marker "40" gives only "32 (OKY)",
									// count 32 with marker "32" also gives "32 (OKY)", and count
									// 31 lists 1 to 31 without parsing.
									if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 1)
									{
										list.Add(this.sentencesMax + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					}
					// Leaving the 32-cap family: the cap stays 32 whether or not any entry was
					// added, and the count stays -1 unless an OKY script was found.
					break;

				case IcSeries.EV:
					// The cap is not set before the pin switch for EV. It is set only when a
					// matching script is found, so an unmatched pin leaves it at 0.
					switch (PinName)
					{
					// EV in normal mode has IO1, IO2 and POP cases for Page0 only; a Page1 name
					// falls through with an empty list.
					case "IO1_Page0":
						// EV has two keys. Their entries are appended into the same list, OKY
						// first and then OKY2, each gated by its own input option. When both are
						// inputs, one list carries both label sets.
						if (this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										// The cap is written only once a matching script is found.
										// If OKY1 is an input but no OKY script exists, the cap
										// stays 0 unless the OKY2 block below finds its script.
										this.sentencesMax = 32;
										this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
										if (okyScript.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 3)
										{
											// The same limits as IO1 on the 32-cap chips: count 30
											// with marker "30" gives "30 (OKY)", while count 30
											// with marker "2" lists 1 to 30.
											if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 3)
											{
												list.Add((this.sentencesMax - 2) + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						// This check does not depend on the OKY1 result. A project with only OKY2
						// as input still gets OKY2 entries here.
						if (this.projectData.Settings.Oky2OptionInfo.IsInput)
						{
							// A second walk of Pins from the start looks for the first script
							// named OKY2, so its position in the list relative to OKY does not
							// matter.
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 32;
										// This overwrites the count stored by the OKY block, so
										// when both keys contribute, the fields afterwards
										// describe OKY2 alone.
										this.editedSentenceCount = oky2Script.SentenceGroup[0].Sentences.Count;
										if (oky2Script.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												// OKY2 numbering restarts at 1 and follows the OKY
												// entries, so 3 OKY and 2 OKY2 sentences give 1
												// (OKY), 2 (OKY), 3 (OKY), 1 (OKY2), 2 (OKY2).
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 3)
										{
											if (Convert.ToInt32(oky2Script.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 3)
											{
												// OKY2 uses the same threshold of 29 as OKY on IO1,
												// giving "30 (OKY2)" when both the count and the
												// marker exceed it.
												list.Add((this.sentencesMax - 2) + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						// Both the OKY and OKY2 blocks have run by this break and neither returns,
						// so IO1 on EV may carry entries for both keys.
						break;
					// IO2 on EV holds back one number: each key lists up to 30 sentences in full
					// and otherwise gives "31" with its own label, and the two keys are still
					// gated separately.
					case "IO2_Page0":
						if (this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										this.sentencesMax = 32;
										this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
										if (okyScript.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 2)
										{
											if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 2)
											{
												list.Add((this.sentencesMax - 1) + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						// OKY2 on IO2 is gated by its own option, not by OKY1, so with only OKY2
						// as input the list holds OKY2 entries alone.
						if (this.projectData.Settings.Oky2OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 32;
										this.editedSentenceCount = oky2Script.SentenceGroup[0].Sentences.Count;
										if (oky2Script.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 2)
										{
											if (Convert.ToInt32(oky2Script.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 2)
											{
												list.Add((this.sentencesMax - 1) + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						break;
					case "POP_Page0":
						// For POP the OKY entries are gated by the OKY1 input or all-output pins.
						// The OKY2 entries below need the OKY2 input only.
						if (this.projectData.Settings.Oky1OptionInfo.IsInput || ProjectServices.IsAllOutputPins())
						{
							// The OKY gate here is one condition; IsAllOutputPins is asked only
							// when OKY1 is not an input, because || stops at the first true
							// operand.
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										this.sentencesMax = 32;
										this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
										if (okyScript.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 1)
										{
											// Example: count 32 with marker "32" gives "32 (OKY)",
											// and a count of 31 or less lists every sentence.
											if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 1)
											{
												list.Add(this.sentencesMax + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						// In normal mode EV POP leaves out the all-output case for OKY2. The other
						// mode includes it.
						if (this.projectData.Settings.Oky2OptionInfo.IsInput)
						{
							// Example: with OKY1 not an input, OKY2 an input and the pins not all
							// outputs, only OKY2 entries appear for POP.
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 32;
										this.editedSentenceCount = oky2Script.SentenceGroup[0].Sentences.Count;
										if (oky2Script.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 1)
										{
											// Parsed only for counts over 31; a marker above 31
											// reduces the OKY2 entries to the single "32 (OKY2)".
											if (Convert.ToInt32(oky2Script.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 1)
											{
												list.Add(this.sentencesMax + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						break;
					}
					// Leaving EV in normal mode: if no matching script was found behind an open
					// gate, the cap is still 0 and the count -1.
					break;
				}
			}
			else
			{
				// The other mode halves the caps. The 8- and 16-cap families also offer Page1,
				// which reads the second script group.
				switch (this.projectData.IcName)
				{

				case IcSeries.NY1A003A:
				case IcSeries.NY1A103A:
				case IcSeries.NY1A003B:
				case IcSeries.NY1A103B:
					// The single-sentence family is treated the same way in both modes: cap 1,
					// only OKY_Page0 and POP_Page0, and at most the entry "1".
					this.sentencesMax = 1;
					switch (PinName)
					{
					case "OKY_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						// As in normal mode, the OKY group is found by name; any Page1 pin name
						// has no case in this family and yields nothing.
						foreach (IScript script in this.projectData.Pins)
						{
							if (script.Name == "OKY")
							{
								foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
								{
									if (sentenceGroup.Name == "OKY_Page0")
									{
										if (sentenceGroup.Sentences.Count > 0)
										{
											list.Add(this.sentencesMax.ToString());
										}
										break;
									}
								}
								break;
							}
						}
						break;
					case "POP_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							if (!ProjectServices.IsAllOutputPins())
							{
								break;
							}
						}
						// POP for this family reads its own POP script, while the other families'
						// POP cases read OKY.
						foreach (IScript popScript in this.projectData.Pins)
						{
							if (popScript.Name == "POP")
							{
								foreach (ISentenceGroup popPage0 in popScript.SentenceGroup)
								{
									if (popPage0.Name == "POP_Page0")
									{
										if (popPage0.Sentences.Count > 0)
										{
											list.Add(this.sentencesMax.ToString());
										}
										break;
									}
								}
								break;
							}
						}
						break;
					}
					break;

				case IcSeries.NY1B005A:
				case IcSeries.NY1B105A:
					// With a cap of 8, IO1 lists up to 6 sentences in full. Beyond that, an end
					// marker above 6 gives "7". POP lists up to 7; beyond that, an end marker
					// above 7 gives "8".
					this.sentencesMax = 8;
					switch (PinName)
					{
					// No IO2 case exists for this family, so IO2_Page0 and IO2_Page1 give an empty
					// list while the cap stays 8.
					case "IO1_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						// foreach ends at the first OKY script through its break. The outer break
						// then leaves the case, matching the enumerator form used elsewhere.
						foreach (IScript okyScript in this.projectData.Pins)
						{
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
								if (okyScript.SentenceGroup[0].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 2)
								{
									// Example: count 7 with marker "9" gives "7 (OKY)", count 7
									// with marker "6" lists 1 to 7, and count 6 lists 1 to 6
									// without parsing the marker.
									if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 2)
									{
										list.Add((this.sentencesMax - 1) + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
						break;
					case "POP_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							if (!ProjectServices.IsAllOutputPins())
							{
								break;
							}
						}
						foreach (IScript okyScript in this.projectData.Pins)
						{
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
								if (okyScript.SentenceGroup[0].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 1)
								{
									// Example: count 8 with marker "8" gives "8 (OKY)", while
									// count 9 with marker "3" lists 1 to 9, going past the cap of
									// 8.
									if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 1)
									{
										list.Add(this.sentencesMax + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
						break;
					// Page1 applies the same limits to the second group, SentenceGroup[1]. A
					// script with only one group throws ArgumentOutOfRangeException here.
					case "IO1_Page1":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						foreach (IScript okyScript in this.projectData.Pins)
						{
							if (okyScript.Name == "OKY")
							{
								// Group 1's own count and end marker drive these entries and group
								// 0 is not read, so the size of page 0 has no effect here.
								this.editedSentenceCount = okyScript.SentenceGroup[1].Sentences.Count;
								if (okyScript.SentenceGroup[1].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 2)
								{
									// Example: group 1 with 10 sentences and marker "8" gives "7
									// (OKY)"; with marker "0" it lists 1 to 10.
									if (Convert.ToInt32(okyScript.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 2)
									{
										list.Add((this.sentencesMax - 1) + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
						break;
					// POP_Page1 takes the same gate as POP_Page0 and reads group 1 of the OKY
					// script with no reserve.
					case "POP_Page1":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							if (!ProjectServices.IsAllOutputPins())
							{
								break;
							}
						}
						foreach (IScript okyScript in this.projectData.Pins)
						{
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[1].Sentences.Count;
								if (okyScript.SentenceGroup[1].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 1)
								{
									// Example: group 1 with 8 sentences and marker "8" gives "8
									// (OKY)", while 7 sentences list 1 to 7.
									if (Convert.ToInt32(okyScript.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 1)
									{
										list.Add(this.sentencesMax + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
						break;
					}
					break;

				case IcSeries.NY1P207A:
				case IcSeries.NY1B007A:
				case IcSeries.NY1B107A:
				case IcSeries.NY1B207A:
				case IcSeries.NY1C007A:
					// With a cap of 16, IO1 lists up to 13 sentences in full; beyond that, an end
					// marker above 13 gives "14". IO2 lists up to 14, otherwise "15". POP lists up
					// to 15, otherwise "16".
					this.sentencesMax = 16;
					switch (PinName)
					{
					case "IO1_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						// IO1 on this family opens only when OKY1 is an input; all-output pins do
						// not open it, unlike POP.
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
								if (okyScript.SentenceGroup[0].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 3)
								{
									// Example: count 14 with marker "14" gives "14 (OKY)", count
									// 14 with marker "13" lists 1 to 14, and count 13 lists 1 to
									// 13.
									if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 3)
									{
										list.Add((this.sentencesMax - 2) + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					// IO2 reads the same OKY group as IO1, so for one project with count 15 and
					// marker "15", IO1 gives "14 (OKY)" while IO2 gives "15 (OKY)".
					case "IO2_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
								if (okyScript.SentenceGroup[0].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 2)
								{
									// A non-numeric marker can throw here only for counts of 15 or
									// more, because smaller counts never reach the parse.
									if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 2)
									{
										list.Add((this.sentencesMax - 1) + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					// POP opens on OKY1 as input or on all-output pins and keeps no reserve, so
					// counts up to 15 list in full.
					case "POP_Page0":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							if (!ProjectServices.IsAllOutputPins())
							{
								break;
							}
						}
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
								if (okyScript.SentenceGroup[0].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 1)
								{
									// Example: count 20 with marker "20" gives "16 (OKY)", while
									// count 20 with marker "15" lists 1 to 20.
									if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 1)
									{
										list.Add(this.sentencesMax + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					// Page1 keeps the same reserve per pin as Page0 but reads the second group.
					// IO1 still keeps back two and IO2 one.
					case "IO1_Page1":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								// Group 1 supplies both the count and the marker and page 0's
								// group is not consulted, so the two pages are capped
								// independently. For example, 14 sentences on each page list 1 to
								// 14 on both when the markers are 13 or less.
								this.editedSentenceCount = okyScript.SentenceGroup[1].Sentences.Count;
								if (okyScript.SentenceGroup[1].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 3)
								{
									// Example: group 1 with 16 sentences and marker "16" gives "14
									// (OKY)".
									if (Convert.ToInt32(okyScript.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 3)
									{
										list.Add((this.sentencesMax - 2) + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					// IO2_Page1 holds back one number from group 1: up to 14 sentences list in
					// full, and otherwise it gives "15".
					case "IO2_Page1":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							break;
						}
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[1].Sentences.Count;
								if (okyScript.SentenceGroup[1].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 2)
								{
									// Example: group 1 with 15 sentences and marker "0" lists 1 to
									// 15, since the "0" test comes before the threshold.
									if (Convert.ToInt32(okyScript.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 2)
									{
										list.Add((this.sentencesMax - 1) + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					// POP_Page1 keeps no reserve from group 1 and shares POP_Page0's gate of OKY1
					// as input or all-output pins.
					case "POP_Page1":
						if (!this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							if (!ProjectServices.IsAllOutputPins())
							{
								break;
							}
						}
						using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
							IScript okyScript = enumerator.Current;
							if (okyScript.Name == "OKY")
							{
								this.editedSentenceCount = okyScript.SentenceGroup[1].Sentences.Count;
								if (okyScript.SentenceGroup[1].EndSentenceName == "0")
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								else if (this.editedSentenceCount > this.sentencesMax - 1)
								{
									// Example: group 1 with 16 sentences and marker "16" gives "16
									// (OKY)", while marker "1" lists 1 to 16.
									if (Convert.ToInt32(okyScript.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 1)
									{
										list.Add(this.sentencesMax + " (OKY)");
									}
									else
									{
										for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
										{
											list.Add(sentenceNumber + " (OKY)");
										}
									}
								}
								else
								{
									for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
									{
										list.Add(sentenceNumber + " (OKY)");
									}
								}
								break;
							}
						}
							break;
						}
					}
					break;

				case IcSeries.EV:
					// EV in this mode has the same structure as in normal mode with a cap of 16,
					// and adds Page1 for all three pins.
					switch (PinName)
					{
					case "IO1_Page0":
						if (this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										// As in normal mode, the cap is written only when a script
										// is found, here as 16, so an EV project with no OKY
										// script and OKY2 not an input ends with a cap of 0.
										this.sentencesMax = 16;
										this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
										if (okyScript.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 3)
										{
											// Example: count 14 with marker "20" gives "14 (OKY)"
											// and count 13 lists 1 to 13, the same numbers as IO1
											// on the 16-cap chips.
											if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 3)
											{
												list.Add((this.sentencesMax - 2) + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						// OKY2 on IO1 reads group 0 of the first OKY2 script under the same
						// limits; both blocks may append, and the count left afterwards is OKY2's.
						if (this.projectData.Settings.Oky2OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = oky2Script.SentenceGroup[0].Sentences.Count;
										if (oky2Script.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 3)
										{
											// Example: an OKY2 count of 15 with marker "15"
											// appends only "14 (OKY2)" after whatever OKY added.
											if (Convert.ToInt32(oky2Script.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 3)
											{
												list.Add((this.sentencesMax - 2) + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						break;
					// IO2 on EV holds back one number from 16: up to 14 sentences list in full for
					// each key, and otherwise each key gives "15" with its own label.
					case "IO2_Page0":
						if (this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
										if (okyScript.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 2)
										{
											if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 2)
											{
												list.Add((this.sentencesMax - 1) + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						// OKY2's gate here is its own input option only, so IO2 can carry OKY2
						// entries alone when OKY1 is not an input.
						if (this.projectData.Settings.Oky2OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = oky2Script.SentenceGroup[0].Sentences.Count;
										if (oky2Script.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 2)
										{
											// Example: count 16 with marker "16" appends "15
											// (OKY2)", while marker "14" appends 1 to 16.
											if (Convert.ToInt32(oky2Script.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 2)
											{
												list.Add((this.sentencesMax - 1) + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						break;
					case "POP_Page0":
						// Example: with every pin an output and neither key an input, both the OKY
						// block and the OKY2 block below run, each appending its own entries.
						if (this.projectData.Settings.Oky1OptionInfo.IsInput || ProjectServices.IsAllOutputPins())
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = okyScript.SentenceGroup[0].Sentences.Count;
										if (okyScript.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 1)
										{
											// Example: count 17 with marker "17" gives "16 (OKY)",
											// while 15 sentences list 1 to 15.
											if (Convert.ToInt32(okyScript.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 1)
											{
												list.Add(this.sentencesMax + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						// In this mode OKY2 on POP is also offered when all pins are outputs,
						// unlike normal mode.
						if (this.projectData.Settings.Oky2OptionInfo.IsInput || ProjectServices.IsAllOutputPins())
						{
							// The OKY2 walk restarts from the first script in Pins and stops at
							// the first OKY2 script, regardless of where the OKY search ended.
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = oky2Script.SentenceGroup[0].Sentences.Count;
										if (oky2Script.SentenceGroup[0].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 1)
										{
											// Example: OKY2 with 16 sentences and marker "16"
											// appends "16 (OKY2)", while marker "9" appends 1 to
											// 16.
											if (Convert.ToInt32(oky2Script.SentenceGroup[0].EndSentenceName) > this.sentencesMax - 1)
											{
												list.Add(this.sentencesMax + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						break;
					// Page1 on EV reads group 1 of each key's script, so once a key's gate opens,
					// that key's script must hold two groups or the index throws.
					case "IO1_Page1":
						if (this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = okyScript.SentenceGroup[1].Sentences.Count;
										if (okyScript.SentenceGroup[1].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 3)
										{
											// Example: group 1 with 14 sentences and marker "14"
											// gives "14 (OKY)".
											if (Convert.ToInt32(okyScript.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 3)
											{
												list.Add((this.sentencesMax - 2) + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						if (this.projectData.Settings.Oky2OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 16;
										// OKY2's second group sets the count left for callers
										// whenever both keys contribute on IO1_Page1.
										this.editedSentenceCount = oky2Script.SentenceGroup[1].Sentences.Count;
										if (oky2Script.SentenceGroup[1].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 3)
										{
											if (Convert.ToInt32(oky2Script.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 3)
											{
												list.Add((this.sentencesMax - 2) + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						break;
					// IO2_Page1 on EV holds back one number from group 1 for each key: up to 14
					// sentences list in full, and otherwise it gives "15".
					case "IO2_Page1":
						if (this.projectData.Settings.Oky1OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = okyScript.SentenceGroup[1].Sentences.Count;
										if (okyScript.SentenceGroup[1].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 2)
										{
											if (Convert.ToInt32(okyScript.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 2)
											{
												list.Add((this.sentencesMax - 1) + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						if (this.projectData.Settings.Oky2OptionInfo.IsInput)
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = oky2Script.SentenceGroup[1].Sentences.Count;
										if (oky2Script.SentenceGroup[1].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 2)
										{
											// Example: OKY2 group 1 with 15 sentences and marker
											// "15" appends "15 (OKY2)".
											if (Convert.ToInt32(oky2Script.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 2)
											{
												list.Add((this.sentencesMax - 1) + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						break;
					case "POP_Page1":
						// POP_Page1 on EV uses the same gates as POP_Page0 in this mode and reads
						// group 1 with no reserve: up to 15 sentences list in full, and otherwise
						// it gives "16".
						if (this.projectData.Settings.Oky1OptionInfo.IsInput || ProjectServices.IsAllOutputPins())
						{
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript okyScript = enumerator.Current;
									if (okyScript.Name == "OKY")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = okyScript.SentenceGroup[1].Sentences.Count;
										if (okyScript.SentenceGroup[1].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 1)
										{
											// Example: group 1 with 16 sentences and marker "20"
											// gives "16 (OKY)".
											if (Convert.ToInt32(okyScript.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 1)
											{
												list.Add(this.sentencesMax + " (OKY)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY)");
											}
										}
										break;
									}
								}
							}
						}
						// The all-output pins check also offers OKY2 on POP_Page1, reading its
						// second group.
						if (this.projectData.Settings.Oky2OptionInfo.IsInput || ProjectServices.IsAllOutputPins())
						{
							// If no OKY2 script exists, this adds nothing, and the cap keeps the
							// value the OKY block set, or 0.
							using (List<IScript>.Enumerator enumerator = this.projectData.Pins.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									IScript oky2Script = enumerator.Current;
									if (oky2Script.Name == "OKY2")
									{
										this.sentencesMax = 16;
										this.editedSentenceCount = oky2Script.SentenceGroup[1].Sentences.Count;
										if (oky2Script.SentenceGroup[1].EndSentenceName == "0")
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										else if (this.editedSentenceCount > this.sentencesMax - 1)
										{
											// Example: OKY2 group 1 with 18 sentences and marker
											// "18" appends "16 (OKY2)", while marker "15" appends
											// 1 to 18.
											if (Convert.ToInt32(oky2Script.SentenceGroup[1].EndSentenceName) > this.sentencesMax - 1)
											{
												list.Add(this.sentencesMax + " (OKY2)");
											}
											else
											{
												for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
												{
													list.Add(sentenceNumber + " (OKY2)");
												}
											}
										}
										else
										{
											for (int sentenceNumber = 1; sentenceNumber <= this.editedSentenceCount; sentenceNumber++)
											{
												list.Add(sentenceNumber + " (OKY2)");
											}
										}
										break;
									}
								}
							}
						}
						break;
					}
					// Leaving EV in this mode: the cap and count written inside the blocks are
					// what the fields hold for callers after the return.
					break;
				}
			}
			// The list may hold duplicate numbers with different labels when both OKY and OKY2
			// contribute.
			return list;
		}

		#endregion

	}
}
