/*
 * Rebuilds the sentence drop-down lists for the IO and POP pin group boxes of the sentences tab.
 * Which lists it touches depends on the project's IC series and on whether IO5 runs in normal
 * mode. For each list that exists, it saves the current choice and refills the list with names
 * from GetIOSelectSentencesCount for a pin-and-page group key. It then either reselects the old
 * name or resets that pin group through SetPinSentence with "0" and "0". The shared changing flag
 * stays raised for the whole refresh. ClearPinSetting detaches every pin group box from the tab,
 * and SetSentenceStartEnd writes start and end names into one named sentence group of one named
 * pin in projectData.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Quaneno.NorriTec.Project;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Gui.SentenceComboBox;
using System;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
	public partial class SentencesTabPage : TabPage
	{
		/// <summary>
		/// sentence comboboxの中身を入れ替える。
		/// </summary>
		private void RefreshIOComboBoxContent()
		{
			// Raised before the first Items.Clear or SelectedItem assignment, because those calls
			// can raise the combo boxes' selection events while lists are half rebuilt. It is
			// lowered only after the last box is handled.
			changing = true;

			// One variable is reused by every block below, but each block overwrites it before
			// reading it, so one box's choice never carries over to the next box.
			string selectedText = "";

			// In normal mode only the page 0 boxes (G1...) are rebuilt. The else branch also
			// rebuilds the page 1 boxes (G2...) for the NY1B, NY1C, NY1P and EV series.
			if (projectData.Settings.Io5.IsNormalMode)
			{//IOのIO1からIO5が使用可能。EPowerSwの有無で使用できるピンの数が変わる。
				// There is no default case, so an IcName not listed here leaves every list and
				// every pin setting unchanged.
				switch (projectData.IcName)
				{
					// The NY1A series only has the IO1 and POP lists, both read from page 0
					// groups.
					case IcSeries.NY1A003A:
					case IcSeries.NY1A103A:
					case IcSeries.NY1A003B:
					case IcSeries.NY1A103B:

						if (G1IO1ComboBox != null)
						{
							// With nothing selected the saved text is empty. The old choice then
							// counts as gone, unless the new list happens to contain an empty
							// string.
							if (G1IO1ComboBox.SelectedItem != null)
							{
								selectedText = G1IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							// Clearing drops the current selection, which is why the text was
							// copied out first.
							G1IO1ComboBox.Items.Clear();
							// The key passed in names the pin and page whose sentences are
							// offered. Each returned string becomes one list item in the order
							// given.
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page0"))
							{
								G1IO1ComboBox.Items.Add(ss);
							}
							// The old choice is restored only if an identical string is still
							// offered. For example, if "S3" was selected and the refilled list
							// holds "S1", "S2" and "S3", "S3" is selected again. If "S3" was
							// removed, the pin group is reset instead.
							if (G1IO1ComboBox.Items.Contains(selectedText))
							{
								G1IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								// The reset writes "0" and "0" for the IO1 pin's IO1_Page0 group,
								// so the project no longer refers to a choice that is missing from
								// the list.
								SetPinSentence("IO1", "IO1_Page0", "0", "0");
							}
						}
						// The POP list follows the same save, refill and restore steps, with an
						// extra condition on restoring.
						if (G1POPComboBox != null)
						{
							if (G1POPComboBox.SelectedItem != null)
							{
								selectedText = G1POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page0"))
							{
								G1POPComboBox.Items.Add(ss);
							}
							if (G1POPComboBox.Items.Contains(selectedText))
							{
								// Even when the old choice is still listed, it is kept only if
								// EnPowerOnPlay is true and EnPowerOnOkySentence1 is false. With
								// EnPowerOnPlay false, or with EnPowerOnOkySentence1 true,
								// POP_Page0 is reset to "0" and "0" on every refresh.
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G1POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page0", "0", "0");
								}
							}
							else
							{
								// Choice not found among the refilled names: reset as for IO1.
								SetPinSentence("POP", "POP_Page0", "0", "0");
							}
						}
						break;
					// In normal mode this series is handled exactly like NY1A: IO1 and POP on page
					// 0 only.
					case IcSeries.NY1B005A:
					case IcSeries.NY1B105A:
						//２ページターゲットピンの、１ページ目。
						if (G1IO1ComboBox != null)
						{
							if (G1IO1ComboBox.SelectedItem != null)
							{
								selectedText = G1IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO1ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page0"))
							{
								G1IO1ComboBox.Items.Add(ss);
							}
							if (G1IO1ComboBox.Items.Contains(selectedText))
							{
								G1IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page0", "0", "0");
							}
						}
						//ステータス１、POPターゲットピンの１ページ目。
						if (G1POPComboBox != null)
						{
							if (G1POPComboBox.SelectedItem != null)
							{
								selectedText = G1POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page0"))
							{
								G1POPComboBox.Items.Add(ss);
							}
							if (G1POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G1POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page0", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page0", "0", "0");
							}
						}
						break;
					// These series and EV also get an IO2 list, so normal mode rebuilds IO1, IO2
					// and POP, all on page 0.
					case IcSeries.NY1P207A:
					case IcSeries.NY1B007A:
					case IcSeries.NY1B107A:
					case IcSeries.NY1B207A:
					case IcSeries.NY1C007A:
						//２ページターゲットピンの、１ページ目。
						if (G1IO1ComboBox != null)
						{
							if (G1IO1ComboBox.SelectedItem != null)
							{
								selectedText = G1IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO1ComboBox.Items.Clear();
                            foreach (string ss in GetIOSelectSentencesCount("IO1_Page0"))
                            {
                                G1IO1ComboBox.Items.Add(ss);
							}
							if (G1IO1ComboBox.Items.Contains(selectedText))
							{
								G1IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page0", "0", "0");
							}
						}
						// The IO2 list uses the IO2_Page0 group and resets the IO2 pin when its
						// old choice is gone.
						if (G1IO2ComboBox != null)
						{
							if (G1IO2ComboBox.SelectedItem != null)
							{
								selectedText = G1IO2ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO2ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO2_Page0"))
							{
                                G1IO2ComboBox.Items.Add(ss);
							}
							if (G1IO2ComboBox.Items.Contains(selectedText))
							{
								G1IO2ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO2", "IO2_Page0", "0", "0");
							}
						}
						if (G1POPComboBox != null)
						{
							if (G1POPComboBox.SelectedItem != null)
							{
								selectedText = G1POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page0"))
							{
                                G1POPComboBox.Items.Add(ss);
							}
							if (G1POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G1POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page0", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page0", "0", "0");
							}
						}
						break;
					// EV takes the same three page 0 lists as the case above.
					case IcSeries.EV:
						if (G1IO1ComboBox != null)
						{
							if (G1IO1ComboBox.SelectedItem != null)
							{
								selectedText = G1IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO1ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page0"))
							{
                                G1IO1ComboBox.Items.Add(ss);
							}
							if (G1IO1ComboBox.Items.Contains(selectedText))
							{
								G1IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page0", "0", "0");
							}
						}
						if (G1IO2ComboBox != null)
						{
							if (G1IO2ComboBox.SelectedItem != null)
							{
								selectedText = G1IO2ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO2ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO2_Page0"))
							{
                                G1IO2ComboBox.Items.Add(ss);
							}
							if (G1IO2ComboBox.Items.Contains(selectedText))
							{
								G1IO2ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO2", "IO2_Page0", "0", "0");
							}
						}
						if (G1POPComboBox != null)
						{
							if (G1POPComboBox.SelectedItem != null)
							{
								selectedText = G1POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page0"))
							{
                                G1POPComboBox.Items.Add(ss);
							}
							if (G1POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G1POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page0", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page0", "0", "0");
							}
						}
						break;

				}
			}
			else
			{//Pinバレのとき。NY1AはOKYのピンが３本、他IC系列は４本のため条件分けしている。
				// When not in normal mode, each series still gets its page 0 lists. The NY1B,
				// NY1C, NY1P and EV series also get page 1 lists.
				switch (projectData.IcName)
				{
					case IcSeries.NY1A003A:
					case IcSeries.NY1A103A:
					case IcSeries.NY1A003B:
					case IcSeries.NY1A103B:
						if (G1IO1ComboBox != null)
						{
							if (G1IO1ComboBox.SelectedItem != null)
							{
								selectedText = G1IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO1ComboBox.Items.Clear();
							// For NY1A, the G1IO1ComboBox box is filled from the OKY pin's
							// OKY_Page0 group rather than from IO1, so the same control lists OKY
							// sentences in this mode.
							foreach (string ss in GetIOSelectSentencesCount("OKY_Page0"))
							{
								G1IO1ComboBox.Items.Add(ss);
							}
							if (G1IO1ComboBox.Items.Contains(selectedText))
							{
								G1IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								// The reset targets the OKY pin, matching the group the list was
								// filled from.
								SetPinSentence("OKY", "OKY_Page0", "0", "0");
							}
						}
						if (G1POPComboBox != null)
						{
							if (G1POPComboBox.SelectedItem != null)
							{
								selectedText = G1POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page0"))
							{
								G1POPComboBox.Items.Add(ss);
							}
							if (G1POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G1POPComboBox.SelectedItem=selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page0", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page0", "0", "0");
							}
						}
						break;
					// Compared with normal mode, this case also rebuilds G2IO1ComboBox and
					// G2POPComboBox from the page 1 groups.
					case IcSeries.NY1B005A:
					case IcSeries.NY1B105A:
						if (G1IO1ComboBox != null)
						{
							if (G1IO1ComboBox.SelectedItem != null)
							{
								selectedText = G1IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO1ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page0"))
							{
								G1IO1ComboBox.Items.Add(ss);
							}
							if (G1IO1ComboBox.Items.Contains(selectedText))
							{
								G1IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page0", "0", "0");
							}
						}
						if (G1POPComboBox != null)
						{
							if (G1POPComboBox.SelectedItem != null)
							{
								selectedText = G1POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page0"))
							{
								G1POPComboBox.Items.Add(ss);
							}
							if (G1POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G1POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page0", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page0", "0", "0");
							}
						}
						// G2 boxes read and reset the Page1 groups, while G1 boxes use Page0.
						if (G2IO1ComboBox != null)
						{
							if (G2IO1ComboBox.SelectedItem != null)
							{
								selectedText = G2IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G2IO1ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page1"))
							{
								G2IO1ComboBox.Items.Add(ss);
							}
							if (G2IO1ComboBox.Items.Contains(selectedText))
							{
								G2IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page1", "0", "0");
							}
						}
						if (G2POPComboBox != null)
						{
							if (G2POPComboBox.SelectedItem != null)
							{
								selectedText = G2POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G2POPComboBox.Items.Clear();
							// The page 1 POP list keeps its choice only under the same
							// EnPowerOnPlay and EnPowerOnOkySentence1 condition as page 0.
							foreach (string ss in GetIOSelectSentencesCount("POP_Page1"))
							{
								G2POPComboBox.Items.Add(ss);
							}
							if (G2POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G2POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page1", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page1", "0", "0");
							}
						}
						break;
					// These series rebuild six lists: IO1, IO2 and POP, each for page 0 and page
					// 1.
					case IcSeries.NY1P207A:
					case IcSeries.NY1B007A:
					case IcSeries.NY1B107A:
					case IcSeries.NY1B207A:
					case IcSeries.NY1C007A:
						if (G1IO1ComboBox != null)
						{
							if (G1IO1ComboBox.SelectedItem != null)
							{
								selectedText = G1IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO1ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page0"))
							{
                                G1IO1ComboBox.Items.Add(ss);
							}
							if (G1IO1ComboBox.Items.Contains(selectedText))
							{
								G1IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page0", "0", "0");
							}
						}
						if (G1IO2ComboBox != null)
						{
							if (G1IO2ComboBox.SelectedItem != null)
							{
								selectedText = G1IO2ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO2ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO2_Page0"))
							{
                                G1IO2ComboBox.Items.Add(ss);
							}
							if (G1IO2ComboBox.Items.Contains(selectedText))
							{
								G1IO2ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO2", "IO2_Page0", "0", "0");
							}
						}
						if (G1POPComboBox != null)
						{
							if (G1POPComboBox.SelectedItem != null)
							{
								selectedText = G1POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page0"))
							{
                                G1POPComboBox.Items.Add(ss);
							}
							if (G1POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G1POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page0", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page0", "0", "0");
							}
						}
						if (G2IO1ComboBox != null)
						{
							if (G2IO1ComboBox.SelectedItem != null)
							{
								selectedText = G2IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G2IO1ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page1"))
							{
                                G2IO1ComboBox.Items.Add(ss);
							}
							if (G2IO1ComboBox.Items.Contains(selectedText))
							{
								G2IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page1", "0", "0");
							}
						}
						// The page 1 IO2 list pairs with the IO2_Page1 group.
						if (G2IO2ComboBox != null)
						{
							if (G2IO2ComboBox.SelectedItem != null)
							{
								selectedText = G2IO2ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G2IO2ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO2_Page1"))
							{
                                G2IO2ComboBox.Items.Add(ss);
							}
							if (G2IO2ComboBox.Items.Contains(selectedText))
							{
								G2IO2ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO2", "IO2_Page1", "0", "0");
							}
						}
						if (G2POPComboBox != null)
						{
							if (G2POPComboBox.SelectedItem != null)
							{
								selectedText = G2POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G2POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page1"))
							{
                                G2POPComboBox.Items.Add(ss);
							}
							if (G2POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G2POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page1", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page1", "0", "0");
							}
						}
						break;
					// EV takes the same six lists as the case above.
					case IcSeries.EV:
						if (G1IO1ComboBox != null)
						{
							if (G1IO1ComboBox.SelectedItem != null)
							{
								selectedText = G1IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO1ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page0"))
							{
                                G1IO1ComboBox.Items.Add(ss);
							}
							if (G1IO1ComboBox.Items.Contains(selectedText))
							{
								G1IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page0", "0", "0");
							}
						}
						if (G1IO2ComboBox != null)
						{
							if (G1IO2ComboBox.SelectedItem != null)
							{
								selectedText = G1IO2ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1IO2ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO2_Page0"))
							{
                                G1IO2ComboBox.Items.Add(ss);
							}
							if (G1IO2ComboBox.Items.Contains(selectedText))
							{
								G1IO2ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO2", "IO2_Page0", "0", "0");
							}
						}
						if (G1POPComboBox != null)
						{
							if (G1POPComboBox.SelectedItem != null)
							{
								selectedText = G1POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G1POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page0"))
							{
                                G1POPComboBox.Items.Add(ss);
							}
							if (G1POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G1POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page0", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page0", "0", "0");
							}
						}
						if (G2IO1ComboBox != null)
						{
							if (G2IO1ComboBox.SelectedItem != null)
							{
								selectedText = G2IO1ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G2IO1ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO1_Page1"))
							{
                                G2IO1ComboBox.Items.Add(ss);
							}
							if (G2IO1ComboBox.Items.Contains(selectedText))
							{
								G2IO1ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO1", "IO1_Page1", "0", "0");
							}
						}
						if (G2IO2ComboBox != null)
						{
							if (G2IO2ComboBox.SelectedItem != null)
							{
								selectedText = G2IO2ComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G2IO2ComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("IO2_Page1"))
							{
                                G2IO2ComboBox.Items.Add(ss);
							}
							if (G2IO2ComboBox.Items.Contains(selectedText))
							{
								G2IO2ComboBox.SelectedItem = selectedText;
							}
							else
							{
								SetPinSentence("IO2", "IO2_Page1", "0", "0");
							}
						}
						if (G2POPComboBox != null)
						{
							if (G2POPComboBox.SelectedItem != null)
							{
								selectedText = G2POPComboBox.SelectedItem.ToString();
							}
							else
							{
								selectedText = "";
							}
							G2POPComboBox.Items.Clear();
							foreach (string ss in GetIOSelectSentencesCount("POP_Page1"))
							{
                                G2POPComboBox.Items.Add(ss);
							}
							if (G2POPComboBox.Items.Contains(selectedText))
							{
								if (projectData.Settings.EnPowerOnPlay && !projectData.Settings.EnPowerOnOkySentence1)
								{
									G2POPComboBox.SelectedItem = selectedText;
								}
								else
								{
									SetPinSentence("POP", "POP_Page1", "0", "0");
								}
							}
							else
							{
								SetPinSentence("POP", "POP_Page1", "0", "0");
							}
						}
						break;
				}
			}
			// Reached after every branch, including an IcName that matched no case, so the flag is
			// lowered once the lists are consistent again.
			changing = false;
		}

		/// <summary>
		/// Detaches the OKY, IO1, IO2, POP, OKY2 and Demo group boxes for both page sets from the
		/// tab's Controls. The fields keep their references, because Controls.Remove does not
		/// dispose the boxes.
		/// </summary>
		private void ClearPinSetting()
		{
			// Each box is removed only if it exists and is currently on this tab, so calling this
			// with some boxes missing or already removed does nothing for them.
			if (G1OKYGroupBox != null && this.Controls.Contains(G1OKYGroupBox)) this.Controls.Remove(G1OKYGroupBox);
			if (G1IO1GroupBox != null && this.Controls.Contains(G1IO1GroupBox)) this.Controls.Remove(G1IO1GroupBox);
			if (G1IO2GroupBox != null && this.Controls.Contains(G1IO2GroupBox)) this.Controls.Remove(G1IO2GroupBox);
			if (G1POPGroupBox != null && this.Controls.Contains(G1POPGroupBox)) this.Controls.Remove(G1POPGroupBox);
			if (G1OKY2GroupBox != null && this.Controls.Contains(G1OKY2GroupBox)) this.Controls.Remove(G1OKY2GroupBox);
			if (G1DemoGroupBox != null && this.Controls.Contains(G1DemoGroupBox)) this.Controls.Remove(G1DemoGroupBox);
			//	ステータス２
			if (G2OKYGroupBox != null && this.Controls.Contains(G2OKYGroupBox)) this.Controls.Remove(G2OKYGroupBox);
			// Same checks for the second set of boxes, the G2 ones.
			if (G2IO1GroupBox != null && this.Controls.Contains(G2IO1GroupBox)) this.Controls.Remove(G2IO1GroupBox);
			if (G2IO2GroupBox != null && this.Controls.Contains(G2IO2GroupBox)) this.Controls.Remove(G2IO2GroupBox);
			if (G2POPGroupBox != null && this.Controls.Contains(G2POPGroupBox)) this.Controls.Remove(G2POPGroupBox);
			if (G2OKY2GroupBox != null && this.Controls.Contains(G2OKY2GroupBox)) this.Controls.Remove(G2OKY2GroupBox);
			if (G2DemoGroupBox != null && this.Controls.Contains(G2DemoGroupBox)) this.Controls.Remove(G2DemoGroupBox);
		}

		/// <summary>
		/// 既存のsentenceGroup内のstartSentenceNameとendSentenceNameの内容を更新する。
		/// </summary>
		/// <param name="pinName">pinの名前。</param>
        /// <param name="sentenceGroupName">sentenceGroupの名前。</param>
        /// <param name="startValue">開始sentenceの名前。</param>
		/// <param name="endValue">終了sentenceの名前。</param>
		private void SetSentenceStartEnd(string pinName, string sentenceGroupName, string startValue, string endValue)
		{
			// Takes the first pin whose Name equals pinName, compared case-sensitively, then the
			// first sentence group in it whose Name equals sentenceGroupName, and overwrites both
			// names. If no pin matches, nothing changes.
			foreach (Core.IScript script in projectData.Pins)
			{
				if (script.Name == pinName)
				{
					foreach (ISentenceGroup sentenceGroup in script.SentenceGroup)
					{
						// Only the group with exactly this name is changed. Other groups of the
						// same pin keep their start and end values.
						if (sentenceGroup.Name == sentenceGroupName)
						{
							sentenceGroup.StartSentenceName = startValue;
							sentenceGroup.EndSentenceName = endValue;
							// Returns after the first match, so a later group with a duplicate
							// name is never updated.
							return;
						}
					}
					// The method stops once the named pin is found, even if it has no matching
					// group, so later pins with the same name are not searched.
					return;
				}
			}
		}
	}
}
