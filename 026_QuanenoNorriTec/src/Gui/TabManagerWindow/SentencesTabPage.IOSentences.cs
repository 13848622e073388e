/*
 * Computes the option strings offered for an IO or POP pin on page 0 or page 1 of the sentences
 * page, from the sentence counts held by the OKY pin, and by OKY2 as well on the EV series.
 * GetIOSelectSentencesCount picks a branch by Io5's IsNormalMode, then by projectData.IcName, then
 * by the exact PinName string. Each branch scans projectData.Pins for the first pin with the
 * wanted name and turns that pin's group count and end name into entries. The cap comes from
 * ChipInfo.Table.SentenceNumber, which integrated mode halves for every series except NY1A. The
 * editedSentenceCount and sentencesMax fields are overwritten on every call and keep only the most
 * recent call's values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Quaneno.NorriTec.Core;
using static Quaneno.NorriTec.Core.ChipSpecification;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    /// <summary>
    ///   Provides a sentences page.
    /// </summary>
    public partial class SentencesTabPage : TabPage
    {
        #region Methods
        /// <summary>
        /// 获取选中IO口文本数量列表
        /// </summary>
        /// <param name="PinName">IO口名字</param>
        /// <returns>str类型的文本数量列表</returns>
        private List<string> GetIOSelectSentencesCount( string PinName )
        {
            // Builds the option strings for the pin and page named by PinName. They depend on the
            // chip series, on whether Io5 is in normal mode, and on how many sentences the OKY pin
            // (and OKY2 for EV) holds on the matching page. A series or pin name with no case here
            // gives an empty list. editedSentenceCount and sentencesMax are fields, so whatever
            // this call leaves in them stays visible after it returns. The -1 set here remains
            // only if no OKY or OKY2 group was read during this call.
            editedSentenceCount = -1;
            // sentencesMax stays 0 when no case assigns it. EV sets it only after the OKY or OKY2
            // pin has been found, so an EV call that finds neither pin leaves it at 0.
            sentencesMax = 0;
            // A new list is built on every call and returned as it is, so the method never returns
            // null. Entries are appended in the order the blocks below run, and a combination that
            // no case handles returns this list still empty.
            var sentencesCount = new List<string>();
            //查找所有单向的IO口
            if ( projectData.Settings.Io5.IsNormalMode )
            {
                // In normal mode sentencesMax is the chip's full SentenceNumber, and only Page0
                // names have cases. A *_Page1 name therefore yields an empty list here. This
                // branch returns at its end and never reaches the integrated switch below.
                switch ( projectData.IcName )
                {
                    // The four NY1A series share one body through stacked case labels, so an edit
                    // here applies to all four. An IcSeries value named nowhere in this switch
                    // skips every case and reaches the normal-mode return with an empty list.
                    case IcSeries.NY1A003A:
                    case IcSeries.NY1A103A:
                    case IcSeries.NY1A003B:
                    case IcSeries.NY1A103B:
                        // The NY1A family offers at most one entry: the full SentenceNumber. It
                        // appears only when the OKY Page0 group holds at least one sentence, and
                        // this family never lists 1..count.
                        sentencesMax = ChipInfo.Table.SentenceNumber;
                        // PinName is matched as an exact, case-sensitive string, so only the
                        // literal OKY_Page0 and POP_Page0 reach a body for this family. No NY1A
                        // case assigns editedSentenceCount, so it keeps the -1 set at the top
                        // after any NY1A call.
                        switch ( PinName )
                        {
                            // OKY_Page0 is accepted only by the NY1A groups; every other series in
                            // this method has no case with this name and returns an empty list for
                            // it.
                            case "OKY_Page0":
                                #region 查找第一页OKY口中文本数量列表
                                //OKY口已定义
                                if ( projectData.Settings.Oky1OptionInfo.IsInput )
                                {
                                    //查询OKY口，并获取其中的序列表
                                    foreach (IScript pin in projectData.Pins)
                                    {
                                        // Only the first pin named OKY is used. The break after it
                                        // means any later pin with the same name is ignored.
                                        if (pin.Name == "OKY")
                                        {
                                            //查询OKY口中的Page0序列表
                                            foreach (ISentenceGroup sentenceGroup in pin.SentenceGroup)
                                            {
                                                // The group is found by its name rather than by
                                                // index, whereas the other series read
                                                // SentenceGroup[0] directly. If no group carries
                                                // this name, nothing is added and the list stays
                                                // empty.
                                                if (sentenceGroup.Name == "OKY_Page0")
                                                {
                                                    //序列表中文本数量大于0个，则添加OKY口选项
                                                    if (sentenceGroup.Sentences.Count > 0)
                                                        sentencesCount.Add(sentencesMax.ToString());
                                                    // This break leaves the group loop at the first
                                                    // group named OKY_Page0, whether or not that group
                                                    // held sentences. A later group with the same name
                                                    // is never examined, so an empty first match hides a
                                                    // non-empty duplicate.
                                                    break;
                                                }
                                            }
                                            // Leaves the pin scan right after the first OKY pin
                                            // has been handled. The result rests only on that pin,
                                            // and pins after it in projectData.Pins are not
                                            // visited.
                                            break;
                                        }
                                    }
                                }
                                // Ends the OKY_Page0 case. When OKY is not an input, the list is
                                // still empty here, because nothing in this case adds an entry
                                // outside the IsInput check.
                                break;
                            #endregion
                            // Unlike OKY_Page0, this case does not check Oky1OptionInfo.IsInput. A
                            // non-empty OKY_Page0 group is offered here even when OKY is not an
                            // input. The group read is still the OKY pin's, not a POP pin's.
                            case "POP_Page0":
                                #region 查找第一页POP口中文本数量列表
                                //查询OKY口，并获取其中的序列表
                                foreach (IScript pin in projectData.Pins)
                                {
                                    // The pin is found by equality on pin.Name. If no pin is
                                    // called OKY, both loops finish without adding anything and
                                    // POP_Page0 returns an empty list.
                                    if (pin.Name == "OKY")
                                    {
                                        //查询OKY口中的Page0序列表
                                        foreach (ISentenceGroup sentenceGroup in pin.SentenceGroup)
                                        {
                                            // The group match is the same as in the OKY_Page0
                                            // case. For NY1A, POP_Page0 therefore gives the same
                                            // single entry whenever the OKY pin's OKY_Page0 group
                                            // is non-empty, and it gives it whether or not OKY is
                                            // an input.
                                            if (sentenceGroup.Name == "OKY_Page0")
                                            {
                                                //序列表中文本数量大于0个，则添加POP口选项
                                                if (sentenceGroup.Sentences.Count > 0)
                                                    sentencesCount.Add(sentencesMax.ToString());
                                                // Stops at the first OKY_Page0 group, as the OKY
                                                // case does. A group with zero sentences still ends
                                                // the search, and nothing is added.
                                                break;
                                            }
                                        }
                                        // Only the first OKY pin is read. A second pin named OKY
                                        // later in projectData.Pins has no effect on the POP list.
                                        break;
                                    }
                                }
                                // Closes the POP case. For NY1A the returned list holds at most
                                // one string, and that string is the SentenceNumber value, never a
                                // per-sentence number.
                                break;
                                #endregion
                        }
                        // Leaves the series switch. Control then reaches the normal-mode return
                        // below, so nothing in the integrated switch runs during this call.
                        break;
                    // NY1B005A and NY1B105A share the body below. Unlike NY1A, it lists one entry
                    // per sentence, and it reads the OKY pin's first group by index.
                    case IcSeries.NY1B005A:
                    case IcSeries.NY1B105A:
                        // NY1B005A and NY1B105A in normal mode handle only IO1 and POP on Page0.
                        // There is no IO2 case, so IO2_Page0 returns an empty list for them.
                        sentencesMax = ChipInfo.Table.SentenceNumber;
                        // Only IO1_Page0 and POP_Page0 have cases here. Any other name, including
                        // every Page1 name, returns an empty list, yet sentencesMax has already
                        // been set to SentenceNumber for this call.
                        switch ( PinName )
                        {
                            // IO1 keeps a reserve of three below sentencesMax. The steps below end
                            // in one of three outcomes: the list 1..count from the "0" test, the
                            // same list from the threshold test or the fallback, or a single
                            // capped entry of sentencesMax - 2.
                            case "IO1_Page0":
                                #region 查找第一页IO1口中文本数量列表
                                //OKY口已定义
                                if (projectData.Settings.Oky1OptionInfo.IsInput)
                                {
                                    //查询OKY口，并获取其中的序列表数量
                                    foreach (IScript pin in projectData.Pins)
                                    {
                                        // Reached only when Oky1OptionInfo.IsInput is true.
                                        // Otherwise editedSentenceCount stays -1 and the list
                                        // stays empty, while sentencesMax already holds
                                        // SentenceNumber.
                                        if (pin.Name == "OKY")
                                        {
                                            // SentenceGroup[0] is used as the Page0 group, so the
                                            // OKY pin must hold at least one group. The count also
                                            // stays in the editedSentenceCount field after the
                                            // call.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            //OKY口序列为0
                                            if (pin.SentenceGroup[0].EndSentenceName == "0")
                                            {
                                                // An end name of exactly "0" skips both cap tests,
                                                // so the full 1..count list is offered even when the
                                                // count exceeds sentencesMax - 3. The test compares
                                                // strings, so "00" does not take this path; it goes
                                                // through the cap tests and parses to 0 there.
                                                for (int i = 1; i <= editedSentenceCount; i++)
                                                {
                                                    // Each entry is the plain decimal text of i,
                                                    // starting at 1. Position i - 1 in the returned list
                                                    // therefore holds the text of i.
                                                    sentencesCount.Add(i.ToString());
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                                if (editedSentenceCount <= (sentencesMax - 3))
                                                {
                                                    // Counts at or below the threshold are listed in
                                                    // full. With sentencesMax 16 the threshold is 13, so
                                                    // a count of 13 gives "1".."13" without
                                                    // EndSentenceName being parsed. A count of 0 gives
                                                    // no entries.
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if (Convert.ToInt32(pin.SentenceGroup[0].EndSentenceName) > (sentencesMax - 3))
                                                {
                                                    // Reached only when both the count and the parsed
                                                    // end exceed sentencesMax - 3. With sentencesMax 16,
                                                    // a count of 14 and an end of 15, the test 15 > 13
                                                    // holds and the list is just "14". An end name that
                                                    // is not an integer string makes Convert.ToInt32
                                                    // throw FormatException, and nothing in this method
                                                    // catches it.
                                                    sentencesCount.Add((sentencesMax - 2).ToString());
                                                }
                                                else
                                                {
                                                    // This fallback gives the same 1..count list as the
                                                    // first branch. The single capped entry above is
                                                    // therefore the only outcome that differs. With
                                                    // sentencesMax 16, a count of 15 and an end of 12,
                                                    // the list is 1..15, even though 15 is above
                                                    // sentencesMax - 3.
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        // Convert.ToInt32 returns 0 for a null string. A
                                                        // null end name with a count above the threshold
                                                        // therefore fails the test above whenever
                                                        // sentencesMax is at least 3, and lands in this
                                                        // fallback with the list 1..count.
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                            }
                                            // Ends the pin scan after the first OKY pin, so
                                            // editedSentenceCount holds that pin's Page0 count
                                            // when the method returns.
                                            break;
                                        }
                                    }
                                }
                                // Ends IO1_Page0. Each case in this switch ends with break, so no
                                // other pin's case adds to the list during the same call.
                                break;
                            #endregion
                            // POP_Page0 lets the scan run when OKY is an input or when
                            // ProjectServices.IsAllOutputPins() returns true. Because ||
                            // short-circuits, IsAllOutputPins() is called only when IsInput is
                            // false.
                            case "POP_Page0":
                                #region 查找第一页POP口中文本数量列表
                                //POP口已定义
                                if (projectData.Settings.Oky1OptionInfo.IsInput ||
                                     ProjectServices.IsAllOutputPins())
                                {
                                    //查询OKY口，并获取其中的序列表数量
                                    foreach (IScript pin in projectData.Pins)
                                    {
                                        // This is the same first-OKY-pin scan as IO1, but the
                                        // reserve is one instead of three, so POP accepts counts
                                        // two higher before the cap applies.
                                        if (pin.Name == "OKY")
                                        {
                                            // POP_Page0 writes the same Page0 count that IO1_Page0
                                            // would read. Either case therefore leaves
                                            // editedSentenceCount with the same value for the same
                                            // project.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            //OKY口序列为0
                                            if (pin.SentenceGroup[0].EndSentenceName == "0")
                                            {
                                                // With the end name "0", the list is 1..count
                                                // whatever its size. A count of 0 adds nothing,
                                                // because the loop condition fails at once.
                                                for (int i = 1; i <= editedSentenceCount; i++)
                                                {
                                                    sentencesCount.Add(i.ToString());
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                                if (editedSentenceCount <= (sentencesMax - 1))
                                                {
                                                    // With sentencesMax 16, counts up to 15 are listed
                                                    // in full here. Only a count of 16 or more goes on
                                                    // to parse the end name.
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if (Convert.ToInt32(pin.SentenceGroup[0].EndSentenceName) > (sentencesMax - 1))
                                                {
                                                    // For POP the capped entry is sentencesMax itself.
                                                    // With sentencesMax 16, a count of 16 and an end of
                                                    // 16, the test 16 > 15 chooses this branch and the
                                                    // list is just "16".
                                                    sentencesCount.Add(sentencesMax.ToString());
                                                }
                                                else
                                                {
                                                    // With sentencesMax 16, a count of 16 and an end of
                                                    // 15 or less land here and give "1".."16". In this
                                                    // fallback the count, not the cap, bounds the list.
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                            }
                                            // Only the first OKY pin is read. Its Page0 group
                                            // alone decides the POP entries.
                                            break;
                                        }
                                    }
                                }
                                // Closes POP_Page0. When IsInput is false and IsAllOutputPins()
                                // also returns false, the call returns an empty list and
                                // editedSentenceCount stays -1.
                                break;
                                #endregion
                        }
                        // Leaves the NY1B005A group for the normal-mode return below.
                        break;
                    // Five series share the next body through stacked labels. It repeats the
                    // NY1B005A logic and adds an IO2 case, so an edit for one of these five
                    // affects all of them.
                    case IcSeries.NY1P207A:
                    case IcSeries.NY1B007A:
                    case IcSeries.NY1B107A:
                    case IcSeries.NY1B207A:
                    case IcSeries.NY1C007A:
                        // These five series add IO2 on Page0. Each pin keeps its own reserve below
                        // sentencesMax: IO1 three, IO2 two, POP one. When the capped branch fires,
                        // the single entry is sentencesMax - 2, sentencesMax - 1 or sentencesMax
                        // respectively.
                        sentencesMax = ChipInfo.Table.SentenceNumber;
						// The valid names for this group are IO1_Page0, IO2_Page0 and POP_Page0.
						// In normal mode, Page1 names and OKY_Page0 return an empty list with
						// sentencesMax already set.
						switch ( PinName )
                        {
                            // IO1 here follows the same steps as the NY1B005A IO1_Page0 case, with
                            // the same reserve of three and the same capped value of sentencesMax
                            // - 2.
                            case "IO1_Page0":
                                #region 查找第一页IO1口中文本数量列表
    							//OKY口已定义
                                if (projectData.Settings.Oky1OptionInfo.IsInput)
                                {
                                    //查询OKY口，并获取其中的序列表数量
                                    foreach (IScript pin in projectData.Pins)
                                    {
                                        // Only the first pin whose Name equals OKY is read. The
                                        // comparison is ordinal and case-sensitive, so a pin named
                                        // "oky" is skipped.
                                        if (pin.Name == "OKY")
                                        {
                                            // The count is read before any branch, so
                                            // editedSentenceCount is set whether the result is a
                                            // full list, a single capped entry or an empty list.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // The literal "0" test is the only path that ignores
                                            // sentencesMax completely.
                                            if (pin.SentenceGroup[0].EndSentenceName == "0")
                                            {
                                                // Gives count entries with no upper bound. With a
                                                // count of 20 and sentencesMax 16, this path yields
                                                // "1".."20".
                                                for (int i = 1; i <= editedSentenceCount; i++)
                                                {
                                                    sentencesCount.Add(i.ToString());
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                                if (editedSentenceCount <= (sentencesMax - 3))
                                                {
                                                    // The threshold is sentencesMax - 3. With
                                                    // sentencesMax 12, counts up to 9 are listed in full
                                                    // and EndSentenceName is not parsed.
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if (Convert.ToInt32(pin.SentenceGroup[0].EndSentenceName) > (sentencesMax - 3))
                                                {
                                                    // With sentencesMax 12, a count of 11 and an end of
                                                    // 10, the test 10 > 9 holds and the only entry is
                                                    // "10".
                                                    sentencesCount.Add((sentencesMax - 2).ToString());
                                                }
                                                else
                                                {
                                                    // With sentencesMax 12, a count of 11 and an end of
                                                    // 9, the test 9 > 9 fails and the list is "1".."11".
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                            }
                                            // Ends the pin scan at the first OKY pin, so its Page0
                                            // count stays in editedSentenceCount.
                                            break;
                                        }
                                    }
                                }
                            // Closes IO1_Page0 for these five series. When OKY is not an input,
                            // the list is empty.
                            break;
                                #endregion
                            // IO2 uses a reserve of two, between IO1's three and POP's one. It
                            // reads the same OKY pin and the same first group as IO1.
                            case "IO2_Page0":
                                #region 查找第一页IO2口中文本数量列表
								//OKY口已定义
                                if (projectData.Settings.Oky1OptionInfo.IsInput)
                                {
                                    //查询OKY口，并获取其中的序列表数量
                                    foreach (IScript pin in projectData.Pins)
                                    {
                                        // The first pin named OKY is used here as well. IO2 has no
                                        // pin of its own in this lookup.
                                        if (pin.Name == "OKY")
                                        {
                                            // The count comes from the OKY pin's first group,
                                            // which is the same value IO1_Page0 and POP_Page0 read
                                            // for these series.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // An end name of "0" again bypasses the reserve, and
                                            // the list is 1..count.
                                            if (pin.SentenceGroup[0].EndSentenceName == "0")
                                            {
                                                // A count of 0 leaves the loop body unrun, so an
                                                // empty group gives an empty IO2 list.
                                                for (int i = 1; i <= editedSentenceCount; i++)
                                                {
                                                    sentencesCount.Add(i.ToString());
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                                if (editedSentenceCount <= (sentencesMax - 2))
                                                {
                                                    // With sentencesMax 12 the threshold is 10, so
                                                    // counts up to 10 are listed in full without parsing
                                                    // the end name.
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if (Convert.ToInt32(pin.SentenceGroup[0].EndSentenceName) > (sentencesMax - 2))
                                                {
                                                    // With sentencesMax 12, a count of 11 and an end of
                                                    // 11, the test 11 > 10 holds and the single entry is
                                                    // "11".
                                                    sentencesCount.Add((sentencesMax - 1).ToString());
                                                }
                                                else
                                                {
                                                    // With sentencesMax 12, a count of 11 and an end of
                                                    // 10 or less land here, and every count from 1 to 11
                                                    // is listed.
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                            }
                                            // Leaves the pin scan after the first OKY match.
                                            break;
                                        }
                                    }
                                }
                                // Closes IO2_Page0. This case exists only for these five series in
                                // normal mode and is absent for NY1B005A.
                                break;
                            #endregion
                            // As in the NY1B005A group, POP accepts IsAllOutputPins() in place of
                            // OKY being an input; IO1 and IO2 in this group accept only IsInput.
                            case "POP_Page0":
                                #region 查找第一页POP口中文本数量列表
								//POP口已定义
                                if (projectData.Settings.Oky1OptionInfo.IsInput ||
                                     ProjectServices.IsAllOutputPins())
                                {
                                    //查询OKY口，并获取其中的序列表数量
                                    foreach (IScript pin in projectData.Pins)
                                    {
                                        // Only the first pin called OKY is read, even when the
                                        // scan runs because IsAllOutputPins() returned true.
                                        if (pin.Name == "OKY")
                                        {
                                            // Stores the same Page0 count that IO1 and IO2 read,
                                            // so after a POP call the field reflects OKY's first
                                            // group.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // An end name of "0" lists every sentence, whatever
                                            // the cap.
                                            if (pin.SentenceGroup[0].EndSentenceName == "0")
                                            {
                                                // Entries start at "1", and their number equals the
                                                // group count.
                                                for (int i = 1; i <= editedSentenceCount; i++)
                                                {
                                                    sentencesCount.Add(i.ToString());
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                                if (editedSentenceCount <= (sentencesMax - 1))
                                                {
                                                    // With sentencesMax 12, counts up to 11 are listed
                                                    // in full; only a count of 12 or more reaches the
                                                    // parse.
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if (Convert.ToInt32(pin.SentenceGroup[0].EndSentenceName) > (sentencesMax - 1))
                                                {
                                                    // With sentencesMax 12, a count of 12 and an end of
                                                    // 12, the test 12 > 11 holds and the list is just
                                                    // "12".
                                                    sentencesCount.Add(sentencesMax.ToString());
                                                }
                                                else
                                                {
                                                    // With sentencesMax 12, a count of 12 and an end of
                                                    // 11 or less land here, and the list is "1".."12".
                                                    for (int i = 1; i <= editedSentenceCount; i++)
                                                    {
                                                        sentencesCount.Add(i.ToString());
                                                    }
                                                }
                                            }
                                            // Stops at the first OKY pin, as in the other cases.
                                            break;
                                        }
                                    }
                                }
                                // Closes POP_Page0 for these five series.
                                break;
                                #endregion
                        }
                        // Leaves the five-series group for the normal-mode return.
                        break;
                    // EV lists OKY and OKY2 into the same list, OKY first. Every entry carries a "
                    // (OKY)" or " (OKY2)" suffix, so the entries are not plain integers, and the
                    // same number can appear twice, once per pin.
                    case IcSeries.EV:
                        #region EV系列
                        // EV sets sentencesMax only inside a pin match. For a PinName without a
                        // case here, sentencesMax stays 0 and editedSentenceCount stays -1 when
                        // the method returns.
                        switch ( PinName )
                        {
                            // IO1_Page0 on EV runs two independent blocks in sequence. The OKY2
                            // block runs whether or not the OKY block added anything or found its
                            // pin.
                            case "IO1_Page0":
                                #region 查找第一页IO1口中文本数量列表
                                //OKY口已定义
                                if ( projectData.Settings.Oky1OptionInfo.IsInput )
                                {
                                    //查询OKY口，并获取其中的序列表数量
                                    foreach ( IScript pin in projectData.Pins )
                                    {
                                        // The first pin named OKY is used. The break at the end of
                                        // this block ends only this scan, not the case, so the
                                        // OKY2 block still runs.
                                        if ( pin.Name == "OKY" )
                                        {
                                            // Assigned only inside the match, so sentencesMax
                                            // stays 0 if OKY is not an input or no pin named OKY
                                            // exists.
                                            sentencesMax = ChipInfo.Table.SentenceNumber;
                                            // When both OKY and OKY2 are found,
                                            // editedSentenceCount ends up holding the OKY2 count,
                                            // because the OKY2 block runs second and overwrites
                                            // it.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // An OKY end name of "0" lists every OKY sentence with
                                            // the " (OKY)" suffix, whatever the cap.
                                            if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                            {
                                                // Each suffixed entry is the number text followed by
                                                // a space and the pin tag, so a caller that wants
                                                // the number has to strip the suffix first.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    // The suffix tells which trigger pin the count
                                                    // belongs to, since OKY2 entries follow in the same
                                                    // list.
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                                if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                                {
                                                    // With sentencesMax 16 the IO1 threshold is 13. An
                                                    // OKY count of 13 gives "1 (OKY)" through "13
                                                    // (OKY)".
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY)" );
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 3 ) )
                                                {
                                                    // With sentencesMax 16, an OKY count of 14 and an
                                                    // end of 15, the test 15 > 13 holds and the only OKY
                                                    // entry is "14 (OKY)".
                                                    sentencesCount.Add( ( sentencesMax - 2 ).ToString() + " (OKY)" );
                                                }
                                                else
                                                {
                                                    // With sentencesMax 16, an OKY count of 14 and an
                                                    // end of 13 or less land here and list "1
                                                    // (OKY)".."14 (OKY)".
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY)" );
                                                    }
                                                }
                                            }
                                            // Stops at the first OKY pin. The OKY2 block below
                                            // then begins its own scan from the start of
                                            // projectData.Pins.
                                            break;
                                        }
                                    }
                                }
                                //OKY2口已定义
                                if ( projectData.Settings.Oky2OptionInfo.IsInput )
                                {
                                    //查询OKY2口，并获取其中的序列表数量
                                    foreach ( IScript pin in projectData.Pins )
                                    {
                                        // Only pins named exactly OKY2 match here, so the OKY pin
                                        // is never read twice in one case.
                                        if ( pin.Name == "OKY2" )
                                        {
                                            // OKY2 gets the same full SentenceNumber cap as OKY,
                                            // and the IO1 reserve of three applies to it too.
                                            sentencesMax = ChipInfo.Table.SentenceNumber;
                                            // Overwrites the OKY count left by the block above, so
                                            // editedSentenceCount describes OKY2 whenever OKY2 is
                                            // found.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // OKY2's own end name decides this branch; OKY's end
                                            // name has no effect on the OKY2 entries.
                                            if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                            {
                                                // OKY2 entries follow every OKY entry. With an OKY
                                                // count of 2 and an OKY2 count of 2, both with end
                                                // "0", the list is "1 (OKY)", "2 (OKY)", "1 (OKY2)",
                                                // "2 (OKY2)".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                                if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                                {
                                                    // With sentencesMax 16, OKY2 counts up to 13 are
                                                    // listed in full without parsing OKY2's end name.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 3 ) )
                                                {
                                                    // With sentencesMax 16, an OKY2 count of 15 and an
                                                    // end of 14, the only OKY2 entry is "14 (OKY2)". Any
                                                    // OKY entries already added remain in front of it.
                                                    sentencesCount.Add( ( sentencesMax - 2 ).ToString() + " (OKY2)" );
                                                }
                                                else
                                                {
                                                    // With sentencesMax 16, an OKY2 count of 15 and an
                                                    // end of 12, the test 12 > 13 fails and all fifteen
                                                    // OKY2 entries are listed.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                    }
                                                }
                                            }
                                            // Stops at the first OKY2 pin.
                                            break;
                                        }
                                    }
                                }
                            // Closes IO1_Page0 on EV. The list can hold entries from neither pin,
                            // from one or from both, always with the OKY entries first.
                            break;
                                #endregion
                                #region 查找第一页IO2口中文本数量列表
                            // IO2 on EV keeps two below sentencesMax for each pin. With
                            // sentencesMax 16, a count of 15 and an end of 15 give "15 (OKY)" as
                            // the single OKY entry.
                            case "IO2_Page0":
                                //OKY口已定义
                                if ( projectData.Settings.Oky1OptionInfo.IsInput )
                                {
                                    //查询OKY口，并获取其中的序列表数量
                                    foreach ( IScript pin in projectData.Pins )
                                    {
                                        // IO2 on EV scans for the first OKY pin just as IO1 does;
                                        // only the reserve and the capped value differ.
                                        if ( pin.Name == "OKY" )
                                        {
                                            // Set inside the match, so sentencesMax stays 0 if OKY
                                            // is not an input and OKY2 is also absent or not an
                                            // input.
                                            sentencesMax = ChipInfo.Table.SentenceNumber;
                                            // The count comes from OKY's first group, the same
                                            // group the EV IO1 case reads.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // An end name of "0" lists every OKY sentence for IO2.
                                            if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                            {
                                                // Each OKY entry carries the " (OKY)" tag, so IO2
                                                // entries share the format of IO1 entries on EV.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                                if ( editedSentenceCount <= ( sentencesMax - 2 ) )
                                                {
                                                    // With sentencesMax 16 the IO2 threshold is 14, so
                                                    // OKY counts up to 14 are listed in full.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY)" );
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 2 ) )
                                                {
                                                    // With sentencesMax 16, an OKY count of 15 and an
                                                    // end of 15, the test 15 > 14 holds and the only OKY
                                                    // entry is "15 (OKY)".
                                                    sentencesCount.Add( ( sentencesMax - 1 ).ToString() + " (OKY)" );
                                                }
                                                else
                                                {
                                                    // With sentencesMax 16, an OKY count of 15 and an
                                                    // end of 14 or less land here and list all fifteen
                                                    // OKY entries.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY)" );
                                                    }
                                                }
                                            }
                                            // Ends the OKY scan; the OKY2 block still runs next.
                                            break;
                                        }
                                    }
                                }
                                //OKY2口已定义
                                if ( projectData.Settings.Oky2OptionInfo.IsInput )
                                {
                                    //查询OKY2口，并获取其中的序列表数量
                                    foreach ( IScript pin in projectData.Pins )
                                    {
                                        // Only the first pin named OKY2 is read for IO2.
                                        if ( pin.Name == "OKY2" )
                                        {
                                            // Assigned again with the same SentenceNumber value,
                                            // so the OKY2 tests use the same cap as the OKY tests.
                                            sentencesMax = ChipInfo.Table.SentenceNumber;
                                            // Replaces the OKY count in editedSentenceCount
                                            // whenever OKY2 is found.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // OKY2's own "0" end name lets every OKY2 sentence
                                            // through.
                                            if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                            {
                                                // OKY2 entries are appended after any OKY entries
                                                // already in the list.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                                if ( editedSentenceCount <= ( sentencesMax - 2 ) )
                                                {
                                                    // With sentencesMax 16, OKY2 counts up to 14 are
                                                    // listed in full.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 2 ) )
                                                {
                                                    // With sentencesMax 16, an OKY2 count of 16 and an
                                                    // end of 16, the test 16 > 14 holds and the only
                                                    // OKY2 entry is "15 (OKY2)".
                                                    sentencesCount.Add( ( sentencesMax - 1 ).ToString() + " (OKY2)" );
                                                }
                                                else
                                                {
                                                    // With an OKY2 count above the threshold and an end
                                                    // at or below it, every OKY2 count is listed.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                    }
                                                }
                                            }
                                            // Stops at the first OKY2 pin.
                                            break;
                                        }
                                    }
                                }
                                // Closes IO2_Page0 on EV.
                                break;
                            #endregion
                                #region 查找第一页POP口中文本数量列表
                            // POP on EV: IsAllOutputPins() by itself lets both this block and the
                            // OKY2 block below run, each regardless of its own IsInput flag.
                            case "POP_Page0":
                                //OKY口已定义
                                if ( projectData.Settings.Oky1OptionInfo.IsInput ||
                                     ProjectServices.IsAllOutputPins() )
                                {
                                    //查询OKY口，并获取其中的序列表数量
                                    foreach ( IScript pin in projectData.Pins )
                                    {
                                        // The scan runs when OKY is an input or when
                                        // IsAllOutputPins() returns true. Only the first OKY pin
                                        // is read.
                                        if ( pin.Name == "OKY" )
                                        {
                                            // Set only on a match. If the OKY block finds no pin,
                                            // the OKY2 block below sets sentencesMax itself before
                                            // using it.
                                            sentencesMax = ChipInfo.Table.SentenceNumber;
                                            // This count is replaced by OKY2's count if the OKY2
                                            // block finds its pin.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // An end name of "0" lists every OKY sentence for POP.
                                            if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                            {
                                                // Each entry is tagged " (OKY)", as in the EV IO
                                                // cases.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                                if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                                {
                                                    // With sentencesMax 16, OKY counts up to 15 are
                                                    // listed in full for POP.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY)" );
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 1 ) )
                                                {
                                                    // With the POP reserve of one, the single capped
                                                    // entry is the full sentencesMax, e.g. "16 (OKY)"
                                                    // for sentencesMax 16.
                                                    sentencesCount.Add( sentencesMax.ToString() + " (OKY)" );
                                                }
                                                else
                                                {
                                                    // With sentencesMax 16, an OKY count of 16 and an
                                                    // end of 15 or less land here and give sixteen OKY
                                                    // entries.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY)" );
                                                    }
                                                }
                                            }
                                            // Ends the OKY scan for POP; the OKY2 block follows.
                                            break;
                                        }
                                    }
                                }
                                //OKY2口已定义
                                if ( projectData.Settings.Oky2OptionInfo.IsInput ||
                                     ProjectServices.IsAllOutputPins() )
                                {
                                    //查询OKY2口，并获取其中的序列表数量
                                    foreach ( IScript pin in projectData.Pins )
                                    {
                                        // The first pin named OKY2 is read even when its IsInput
                                        // flag is false, provided IsAllOutputPins() returned true.
                                        if ( pin.Name == "OKY2" )
                                        {
                                            // Reset to SentenceNumber with the same value, so both
                                            // pins are tested against one cap.
                                            sentencesMax = ChipInfo.Table.SentenceNumber;
                                            // Stores OKY2's count, replacing any OKY count stored
                                            // above.
                                            editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                            // OKY2's "0" end name bypasses the cap for the OKY2
                                            // entries only.
                                            if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                            {
                                                // OKY2 entries always come after the OKY entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            else
                                            {
                                                //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                                if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                                {
                                                    // With sentencesMax 16, OKY2 counts up to 15 are
                                                    // listed in full.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                    }
                                                }
                                                //OKY口结束序列不是设置的结束序列，则IO转换错误
                                                else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 1 ) )
                                                {
                                                    // With sentencesMax 16, an OKY2 count of 16 and an
                                                    // end of 16 give the single OKY2 entry "16 (OKY2)".
                                                    sentencesCount.Add( sentencesMax.ToString() + " (OKY2)" );
                                                }
                                                else
                                                {
                                                    // With sentencesMax 16, an OKY2 count of 16 and an
                                                    // end of 15 or less list all sixteen OKY2 entries.
                                                    for ( int i = 1; i <= editedSentenceCount; i++ )
                                                    {
                                                        sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                    }
                                                }
                                            }
                                            // Stops at the first OKY2 pin.
                                            break;
                                        }
                                    }
                                }
                                // Closes POP_Page0 on EV.
                                break;
                                #endregion
                        }
                        // Leaves the EV group; the normal-mode return follows.
                        break;
                        #endregion
                }
                // Normal mode ends here. The integrated switch below runs only when Io5 is not in
                // normal mode.
                return sentencesCount;
            }
            //整合型
            switch ( projectData.IcName )
            {
                // Integrated mode. NY1A keeps its single-entry rule here. The other series halve
                // SentenceNumber and add Page1 cases that read SentenceGroup[1].
                case IcSeries.NY1A003A:
                // The integrated switch is reached only when IsNormalMode is false. The four NY1A
                // series share this body, which matches their normal-mode body step for step.
                case IcSeries.NY1A103A:
                case IcSeries.NY1A003B:
                case IcSeries.NY1A103B:
                    // NY1A keeps the full SentenceNumber in integrated mode as well, unlike the
                    // series below, which halve it.
                    sentencesMax = ChipInfo.Table.SentenceNumber;
                    // As in normal mode, only OKY_Page0 and POP_Page0 have cases for NY1A. No
                    // Page1 name is handled here, so NY1A Page1 requests return an empty list.
                    switch ( PinName )
                    {
                        // Offers the full SentenceNumber as one entry when the OKY pin's OKY_Page0
                        // group has sentences and OKY is an input.
                        case "OKY_Page0":
                            #region 查找第一页OKY口中文本数量列表
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first pin named OKY is examined.
                                    if ( pin.Name == "OKY" )
                                    {
                                        //查询OKY口中的Page0序列表
                                        foreach ( ISentenceGroup sentenceGroup in pin.SentenceGroup )
                                        {
                                            // The group is found by name, so its position in
                                            // SentenceGroup does not matter for NY1A.
                                            if ( sentenceGroup.Name == "OKY_Page0" )
                                            {
                                                //序列表中文本数量大于0个，则添加OKY口选项
                                                if ( sentenceGroup.Sentences.Count > 0 )
                                                    sentencesCount.Add( sentencesMax.ToString() );
                                                // Stops at the first group with this name, even an
                                                // empty one.
                                                break;
                                            }
                                        }
                                        // Ends the pin scan after the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes OKY_Page0; editedSentenceCount is still -1.
                            break;
                        #endregion
                        // As in normal mode, POP here does not check Oky1OptionInfo.IsInput and
                        // reads the OKY pin's OKY_Page0 group.
                        case "POP_Page0":
                            #region 查找第一页POP口中文本数量列表
                            //查询OKY口，并获取其中的序列表
                            foreach ( IScript pin in projectData.Pins )
                            {
                                // The POP scan has no IsInput guard, so it runs for every NY1A
                                // call with this name.
                                if ( pin.Name == "OKY" )
                                {
                                    //查询OKY口中的Page0序列表
                                    foreach ( ISentenceGroup sentenceGroup in pin.SentenceGroup )
                                    {
                                        // The OKY_Page0 group of the OKY pin decides the POP entry
                                        // as well.
                                        if ( sentenceGroup.Name == "OKY_Page0" )
                                        {
                                            //序列表中文本数量大于0个，则添加POP口选项
                                            if ( sentenceGroup.Sentences.Count > 0 )
                                                sentencesCount.Add( sentencesMax.ToString() );
                                            // The first group with this name ends the search,
                                            // whether or not it holds sentences.
                                            break;
                                        }
                                    }
                                    // Only the first OKY pin is read.
                                    break;
                                }
                            }
                            // Closes POP_Page0; the list holds either nothing or the single
                            // SentenceNumber text.
                            break;
                        #endregion
                    }
                    // Leaves the NY1A group for the final return.
                    break;
                // In integrated mode, NY1B005A and NY1B105A gain Page1 cases for IO1 and POP, and
                // still have no IO2 case.
                case IcSeries.NY1B005A:
                case IcSeries.NY1B105A:
                    // Each page is capped at half of SentenceNumber. With SentenceNumber 16,
                    // sentencesMax is 8. IO1 on either page then offers 1..count for counts up to
                    // 5, and its capped entry is "6".
                    sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                    // SentenceNumber / 2 is integer division, so an odd value rounds down; 15
                    // gives 7. The same halved cap serves both pages.
                    switch ( PinName )
                    {
                        // IO1 on Page0 keeps the reserve of three, now measured from the halved
                        // cap.
                        case "IO1_Page0":
                            #region 查找第一页IO1口中文本数量列表
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first pin named OKY is read.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Page0 reads SentenceGroup[0]; the Page1 cases below read
                                        // SentenceGroup[1] of the same OKY pin.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        //OKY口序列为0
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // An end name of "0" lists every Page0 sentence, even
                                            // beyond the halved cap; a count of 12 with
                                            // sentencesMax 8 still gives twelve entries.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8 the threshold is 5, so Page0
                                                // counts up to 5 are listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 3 ) )
                                            {
                                                // When the halved cap is small, the capped value can
                                                // be negative. With SentenceNumber 2, sentencesMax
                                                // is 1; a count of 1 with an end of 1 fails 1 <= -2,
                                                // passes 1 > -2, and yields "-1".
                                                sentencesCount.Add( ( sentencesMax - 2 ).ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a count of 7 and an end of 5
                                                // or less land here and list "1".."7".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the pin scan, leaving the Page0 count in
                                        // editedSentenceCount.
                                        break;
                                    }
                                }
                            }
                            // Closes IO1_Page0 for NY1B005A in integrated mode.
                            break;
                        #endregion
                        // With sentencesMax 8, POP offers 1..count for counts up to 7. A count of
                        // 8 with an end of 8 gives the single entry "8".
                        case "POP_Page0":
                            #region 查找第一页POP口中文本数量列表
                            //POP口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput ||
                                 ProjectServices.IsAllOutputPins() )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // POP Page0 scans for the first OKY pin once IsInput or
                                    // IsAllOutputPins() lets it.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Stores the Page0 count of the OKY pin.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        //OKY口序列为0
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // An end name of "0" gives every count from 1 up.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, counts up to 7 are listed in
                                                // full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, a count of 8 and an end of 8
                                                // give the single entry "8".
                                                sentencesCount.Add( sentencesMax.ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a count of 9 and an end of 7
                                                // land here and list "1".."9".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the scan at the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes POP_Page0 for this group.
                            break;
                        #endregion
                        #region 查找第二页IO1口中文本数量列表
                        // Page1 reads SentenceGroup[1], so the OKY pin must hold at least two
                        // sentence groups, while the Page0 cases need only one. The reserve of
                        // three and the halved cap are the same as on Page0.
                        case "IO1_Page1":
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Page1 reads the OKY pin found first, the same pin Page0
                                    // uses.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // The field now holds the Page1 count, so after a Page1
                                        // call editedSentenceCount no longer describes Page0.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        //OKY口序列为0
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // An end name of "0" in the second group lists every
                                            // Page1 sentence.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, Page1 counts up to 5 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, a Page1 count of 6 and an end
                                                // of 6 give the single entry "6".
                                                sentencesCount.Add( ( sentencesMax - 2 ).ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 count of 7 and an end
                                                // of 4 land here and list "1".."7".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the pin scan at the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO1_Page1; the list is empty when OKY is not an input.
                            break;
                        #endregion
                        #region 查找第二页POP中文本数量列表
                        // POP on Page1 also accepts IsAllOutputPins() alone. With sentencesMax 8,
                        // a count of 8 with an end of 8 gives the single entry "8".
                        case "POP_Page1":
                            //POP口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput ||
                                 ProjectServices.IsAllOutputPins() )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Page1 POP scans for the first OKY pin once IsInput or
                                    // IsAllOutputPins() lets it.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // The Page1 count overwrites the field, replacing any
                                        // Page0 count left by an earlier call.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        //OKY口序列为0
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // An end name of "0" in the second group lists every
                                            // Page1 sentence.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, Page1 counts up to 7 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 1 ) )
                                            {
                                                // The capped POP entry is the halved cap itself, so
                                                // it never exceeds SentenceNumber / 2.
                                                sentencesCount.Add( sentencesMax.ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 count of 8 and an end
                                                // of 6 land here and list "1".."8".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the scan at the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes POP_Page1 for NY1B005A and NY1B105A.
                            break;
                        #endregion
                    }
                    // Leaves this group for the final return.
                    break;
                // These five series share one integrated body. It halves the cap and covers IO1,
                // IO2 and POP on both pages.
                case IcSeries.NY1P207A:
                case IcSeries.NY1B007A:
                case IcSeries.NY1B107A:
                case IcSeries.NY1B207A:
                case IcSeries.NY1C007A:
                    // Same halving as NY1B005A. This family also has IO2 on both pages, so it has
                    // six cases against four there.
                    sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                    // Six names have cases here. OKY_Page0 and any other name return an empty
                    // list, with sentencesMax already set to the halved value.
                    switch ( PinName )
                    {
                        // IO1 Page0 keeps the reserve of three below the halved cap.
                        case "IO1_Page0":
                            #region 查找第一页IO1口中文本数量列表
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first pin named OKY is read.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Stores the count of OKY's first group.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // An end name of "0" bypasses both cap tests.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // Lists 1..count; an empty group gives nothing.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, counts up to 5 are listed in
                                                // full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, a count of 7 and an end of 8
                                                // give the single entry "6".
                                                sentencesCount.Add( ( sentencesMax - 2 ).ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a count of 6 and an end of 5
                                                // land here and list "1".."6".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the scan after the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO1_Page0 for the five-series group.
                            break;
                        #endregion
                        #region 查找第一页IO2口中文本数量列表
                        // IO2 keeps two below the halved cap. With sentencesMax 8, IO2 offers
                        // 1..count for counts up to 6, and its capped entry is "7".
                        case "IO2_Page0":
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // IO2 reads the same first OKY pin as IO1.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // The IO2 count is the same Page0 count that IO1 stores.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // An end name of "0" lists every Page0 sentence for IO2.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // Entries are plain numbers with no suffix in this
                                            // group.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, counts up to 6 are listed in
                                                // full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, a count of 7 and an end of 7
                                                // give the single entry "7".
                                                sentencesCount.Add( ( sentencesMax - 1 ).ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a count of 8 and an end of 6
                                                // land here and list "1".."8".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the scan after the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO2_Page0.
                            break;
                        #endregion
                        // With sentencesMax 8, POP keeps one below: counts up to 7 are listed, and
                        // the capped entry is "8".
                        case "POP_Page0":
                            #region 查找第一页POP口中文本数量列表
                            //POP口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput ||
                                 ProjectServices.IsAllOutputPins() )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // POP Page0 reads the first OKY pin once IsInput or
                                    // IsAllOutputPins() lets it.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Stores OKY's Page0 count.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // An end name of "0" lists every Page0 sentence.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // Lists 1..count with no suffix.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, counts up to 7 are listed in
                                                // full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, a count of 8 and an end of 8
                                                // give the single entry "8".
                                                sentencesCount.Add( sentencesMax.ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a count of 8 and an end of 7
                                                // or less list "1".."8".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the scan after the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes POP_Page0.
                            break;
                        #endregion
                        #region 查找第二页IO1口中文本数量列表
                        // Page1 IO1 reads SentenceGroup[1]; the OKY pin needs at least two groups
                        // here.
                        case "IO1_Page1":
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Page1 IO1 reads the first OKY pin, the same one Page0 uses.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Stores the Page1 count, so editedSentenceCount describes
                                        // page 1 after this call.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // An end name of "0" in the second group lists every Page1
                                        // sentence.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // Lists 1..count from the second group.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, Page1 counts up to 5 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, a Page1 count of 6 and an end
                                                // of 7 give the single entry "6".
                                                sentencesCount.Add( ( sentencesMax - 2 ).ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 count of 6 and an end
                                                // of 5 or less list "1".."6".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the scan after the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO1_Page1.
                            break;
                        #endregion
                        #region 查找第二页IO2口中文本数量列表
                        // Page1 IO2 keeps two below the halved cap. With sentencesMax 8 and a
                        // Page1 count of 7 with an end of 8, the only entry is "7".
                        case "IO2_Page1":
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Page1 IO2 also reads the first OKY pin.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Stores the second group's count.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // An end name of "0" lists every Page1 sentence for IO2.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // Lists 1..count without a suffix.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, Page1 counts up to 6 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, a Page1 count of 8 and an end
                                                // of 7 give the single entry "7".
                                                sentencesCount.Add( ( sentencesMax - 1 ).ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 count of 8 and an end
                                                // of 6 or less list "1".."8".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the scan after the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO2_Page1.
                            break;
                        #endregion
                        // Page1 POP keeps one below the halved cap. The entries are drawn from
                        // OKY's second group, not from a POP pin.
                        case "POP_Page1":
                            #region 查找第二页POP口中文本数量列表
                            //POP口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput ||
                                 ProjectServices.IsAllOutputPins() )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY pin is read, even when the scan runs
                                    // because IsAllOutputPins() returned true.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Stores the second group's count for POP.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // An end name of "0" lists every Page1 sentence for POP.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // Lists 1..count.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, Page1 counts up to 7 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, a Page1 count of 8 and an end
                                                // of 8 give the single entry "8".
                                                sentencesCount.Add( sentencesMax.ToString() );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 count of 8 and an end
                                                // of 7 or less list "1".."8".
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() );
                                                }
                                            }
                                        }
                                        // Ends the scan after the first OKY pin.
                                        break;
                                    }
                                }
                            }
                            // Closes POP_Page1.
                            break;
                        #endregion
                    }
                    // Leaves the five-series group for the final return.
                    break;
                // EV in integrated mode combines the halved cap with the per-pin suffix. Each case
                // lists OKY first and then OKY2, and Page1 cases read SentenceGroup[1] from both
                // pins.
                case IcSeries.EV:
                    #region EV系列
                    // There is no assignment to sentencesMax before this switch, so it stays 0 for
                    // a PinName without a case here, or whenever neither pin's block finds its
                    // pin.
                    switch ( PinName )
                    {
                        // IO1 Page0 on EV lists OKY, then OKY2, each against the halved cap with a
                        // reserve of three.
                        case "IO1_Page0":
                            #region 查找第一页IO1口中文本数量列表
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY pin is read for the OKY entries.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // SentenceNumber / 2 is set again for each pin found. The
                                        // value does not change between them, so OKY2 sees the
                                        // same cap as OKY.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Stores OKY's Page0 count; an OKY2 match below replaces
                                        // it.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // An end name of "0" lists every OKY sentence with the
                                        // suffix.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // Each OKY entry is the number followed by " (OKY)".
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, OKY counts up to 5 are listed
                                                // in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 3 ) )
                                            {
                                                // With SentenceNumber 16, sentencesMax is 8. An OKY
                                                // count of 6 with an end of 7 gives only "6 (OKY)".
                                                sentencesCount.Add( ( sentencesMax - 2 ).ToString() + " (OKY)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, an OKY count of 7 and an end
                                                // of 5 or less land here and list seven OKY entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                        }
                                        // Ends the OKY scan; the OKY2 block runs next.
                                        break;
                                    }
                                }
                            }
                            //OKY2口已定义
                            if ( projectData.Settings.Oky2OptionInfo.IsInput )
                            {
                                //查询OKY2口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only pins named exactly OKY2 match.
                                    if ( pin.Name == "OKY2" )
                                    {
                                        // Sets the same halved cap again for OKY2.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Replaces the OKY count with OKY2's Page0 count.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // OKY2's own "0" end name bypasses the cap for its
                                        // entries.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // OKY2 entries follow the OKY entries in the same
                                            // list.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY2)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, OKY2 counts up to 5 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, an OKY2 count of 7 and an end
                                                // of 6 give "6 (OKY2)" alone.
                                                sentencesCount.Add( ( sentencesMax - 2 ).ToString() + " (OKY2)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, an OKY2 count of 7 and an end
                                                // of 5 or less list seven OKY2 entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                        }
                                        // Stops at the first OKY2 pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO1_Page0 on EV in integrated mode.
                            break;
                        #endregion
                        #region 查找第一页IO2口中文本数量列表
                        // IO2 Page0 on EV uses a reserve of two for both pins, against the halved
                        // cap.
                        case "IO2_Page0":
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY pin is read.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // With sentencesMax 8, IO2 lists up to 6 per pin, and the
                                        // capped entry is "7 (OKY)".
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Stores OKY's Page0 count.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // An end name of "0" lists every OKY sentence.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // Each entry is tagged " (OKY)".
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, OKY counts up to 6 are listed
                                                // in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 2 ) )
                                            {
                                                // The only OKY entry is sentencesMax - 1 when both
                                                // the count and the end exceed sentencesMax - 2.
                                                sentencesCount.Add( ( sentencesMax - 1 ).ToString() + " (OKY)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, an OKY count of 8 and an end
                                                // of 6 or less list eight OKY entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                        }
                                        // Ends the OKY scan; the OKY2 block still runs.
                                        break;
                                    }
                                }
                            }
                            //OKY2口已定义
                            if ( projectData.Settings.Oky2OptionInfo.IsInput )
                            {
                                //查询OKY2口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first pin named OKY2 is read.
                                    if ( pin.Name == "OKY2" )
                                    {
                                        // Sets the same halved cap for OKY2.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Replaces the OKY count with OKY2's.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // OKY2's "0" end name bypasses the cap.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // OKY2 entries are appended after the OKY entries.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY2)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, OKY2 counts up to 6 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, an OKY2 count of 7 and an end
                                                // of 7 give "7 (OKY2)" alone.
                                                sentencesCount.Add( ( sentencesMax - 1 ).ToString() + " (OKY2)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, an OKY2 count of 7 and an end
                                                // of 6 or less list seven OKY2 entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                        }
                                        // Stops at the first OKY2 pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO2_Page0 on EV.
                            break;
                        #endregion
                        // POP Page0 on EV admits each pin's block on its own IsInput flag or on
                        // IsAllOutputPins().
                        case "POP_Page0":
                            #region 查找第一页POP口中文本数量列表
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput ||
                                 ProjectServices.IsAllOutputPins() )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY pin is read for POP.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // The halved cap applies; with SentenceNumber 16 it is 8.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Stores OKY's Page0 count.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // An end name of "0" lists every OKY sentence.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // Each entry is tagged " (OKY)".
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, OKY counts up to 7 are listed
                                                // in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, an OKY count of 8 and an end
                                                // of 8 give "8 (OKY)" alone.
                                                sentencesCount.Add( sentencesMax.ToString() + " (OKY)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, an OKY count of 8 and an end
                                                // of 7 or less list eight OKY entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                        }
                                        // Ends the OKY scan; the OKY2 block follows.
                                        break;
                                    }
                                }
                            }
                            //OKY2口已定义
                            if ( projectData.Settings.Oky2OptionInfo.IsInput ||
                                 ProjectServices.IsAllOutputPins() )
                            {
                                //查询OKY2口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // The first pin named OKY2 is read whenever its block is
                                    // admitted.
                                    if ( pin.Name == "OKY2" )
                                    {
                                        // Sets the same halved cap for OKY2.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Replaces the stored count with OKY2's.
                                        editedSentenceCount = pin.SentenceGroup[0].Sentences.Count;
                                        // OKY2's "0" end name bypasses the cap.
                                        if ( pin.SentenceGroup[0].EndSentenceName == "0" )
                                        {
                                            // OKY2 entries come after the OKY entries.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY2)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, OKY2 counts up to 7 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[0].EndSentenceName ) > ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, an OKY2 count of 8 and an end
                                                // of 8 give "8 (OKY2)" alone.
                                                sentencesCount.Add( sentencesMax.ToString() + " (OKY2)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, an OKY2 count of 8 and an end
                                                // of 7 or less list eight OKY2 entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                        }
                                        // Stops at the first OKY2 pin.
                                        break;
                                    }
                                }
                            }
                            // Closes POP_Page0 on EV.
                            break;
                        #endregion
                        #region 查找第二页IO1口中文本数量列表
                        // EV Page1 reads SentenceGroup[1] from OKY and from OKY2. Each pin needs
                        // at least two groups whenever its flag lets its block run.
                        case "IO1_Page1":
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY pin is read for Page1.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Sets the halved cap, shared by both pages.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Stores OKY's second-group count.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // An end name of "0" in the second group lists every Page1
                                        // OKY sentence.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // Each entry is tagged " (OKY)".
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, Page1 OKY counts up to 5 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, a Page1 OKY count of 6 and an
                                                // end of 7 give "6 (OKY)" alone.
                                                sentencesCount.Add( ( sentencesMax - 2 ).ToString() + " (OKY)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 OKY count of 6 and an
                                                // end of 5 or less list six OKY entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                        }
                                        // Ends the OKY scan; the OKY2 block runs next.
                                        break;
                                    }
                                }
                            }
                            //OKY2口已定义
                            if ( projectData.Settings.Oky2OptionInfo.IsInput )
                            {
                                //查询OKY2口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY2 pin matches.
                                    if ( pin.Name == "OKY2" )
                                    {
                                        // Sets the same halved cap for OKY2.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Replaces the stored count with OKY2's second-group
                                        // count.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // OKY2's "0" end name bypasses the cap.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // OKY2 entries follow the OKY entries.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY2)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于3，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, Page1 OKY2 counts up to 5 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 3 ) )
                                            {
                                                // With sentencesMax 8, a Page1 OKY2 count of 7 and
                                                // an end of 8 give "6 (OKY2)" alone.
                                                sentencesCount.Add( ( sentencesMax - 2 ).ToString() + " (OKY2)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 OKY2 count of 7 and
                                                // an end of 5 or less list seven OKY2 entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                        }
                                        // Stops at the first OKY2 pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO1_Page1 on EV.
                            break;
                        #endregion
                        #region 查找第二页IO2口中文本数量列表
                        // Page1 IO2 for both pins, with a reserve of two below the halved cap.
                        case "IO2_Page1":
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY pin is read for Page1 IO2.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Sets the halved cap.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Stores OKY's second-group count.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // An end name of "0" lists every Page1 OKY sentence.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // Each entry is tagged " (OKY)".
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, Page1 OKY counts up to 6 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, a Page1 OKY count of 7 and an
                                                // end of 7 give "7 (OKY)" alone.
                                                sentencesCount.Add( ( sentencesMax - 1 ).ToString() + " (OKY)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 OKY count of 7 and an
                                                // end of 6 or less list seven OKY entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                        }
                                        // Ends the OKY scan; the OKY2 block still runs.
                                        break;
                                    }
                                }
                            }
                            //OKY2口已定义
                            if ( projectData.Settings.Oky2OptionInfo.IsInput )
                            {
                                //查询OKY2口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY2 pin matches.
                                    if ( pin.Name == "OKY2" )
                                    {
                                        // Sets the same halved cap for OKY2.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Replaces the stored count with OKY2's second-group
                                        // count.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // OKY2's "0" end name bypasses the cap.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // OKY2 entries follow any OKY entries.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY2)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于2，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, Page1 OKY2 counts up to 6 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 2 ) )
                                            {
                                                // With sentencesMax 8, a Page1 OKY2 count of 8 and
                                                // an end of 8 give "7 (OKY2)" alone.
                                                sentencesCount.Add( ( sentencesMax - 1 ).ToString() + " (OKY2)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 OKY2 count of 8 and
                                                // an end of 6 or less list eight OKY2 entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                        }
                                        // Stops at the first OKY2 pin.
                                        break;
                                    }
                                }
                            }
                            // Closes IO2_Page1 on EV.
                            break;
                        #endregion
                        // Page1 POP for both pins. IsAllOutputPins() alone is enough for each
                        // block.
                        case "POP_Page1":
                            #region 查找第二页POP口中文本数量列表
                            //OKY口已定义
                            if ( projectData.Settings.Oky1OptionInfo.IsInput ||
                                 ProjectServices.IsAllOutputPins() )
                            {
                                //查询OKY口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // Only the first OKY pin is read for Page1 POP.
                                    if ( pin.Name == "OKY" )
                                    {
                                        // Sets the halved cap.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Stores OKY's second-group count.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // An end name of "0" lists every Page1 OKY sentence.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // Each entry is tagged " (OKY)".
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, Page1 OKY counts up to 7 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, a Page1 OKY count of 8 and an
                                                // end of 8 give "8 (OKY)" alone.
                                                sentencesCount.Add( sentencesMax.ToString() + " (OKY)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 OKY count of 9 and an
                                                // end of 7 or less list nine OKY entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY)" );
                                                }
                                            }
                                        }
                                        // Ends the OKY scan; the OKY2 block follows.
                                        break;
                                    }
                                }
                            }
                            //OKY2口已定义
                            if ( projectData.Settings.Oky2OptionInfo.IsInput ||
                                 ProjectServices.IsAllOutputPins() )
                            {
                                //查询OKY2口，并获取其中的序列表数量
                                foreach ( IScript pin in projectData.Pins )
                                {
                                    // The first OKY2 pin is read whenever its block is admitted,
                                    // and it needs a second group.
                                    if ( pin.Name == "OKY2" )
                                    {
                                        // Sets the same halved cap for OKY2.
                                        sentencesMax = ChipInfo.Table.SentenceNumber / 2;
                                        // Replaces the stored count with OKY2's second-group
                                        // count.
                                        editedSentenceCount = pin.SentenceGroup[1].Sentences.Count;
                                        // OKY2's "0" end name bypasses the cap.
                                        if ( pin.SentenceGroup[1].EndSentenceName == "0" )
                                        {
                                            // OKY2 entries come after the OKY entries.
                                            for ( int i = 1; i <= editedSentenceCount; i++ )
                                            {
                                                sentencesCount.Add( i.ToString() + " (OKY2)" );
                                            }
                                        }
                                        else
                                        {
                                            //OKY口序列数量与芯片支持序列数量相差大于1，则IO口转换报错
                                            if ( editedSentenceCount <= ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, Page1 OKY2 counts up to 7 are
                                                // listed in full.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                            //OKY口结束序列不是设置的结束序列，则IO转换错误
                                            else if ( Convert.ToInt32( pin.SentenceGroup[1].EndSentenceName ) > ( sentencesMax - 1 ) )
                                            {
                                                // With sentencesMax 8, a Page1 OKY2 count of 8 and
                                                // an end of 8 give "8 (OKY2)" alone.
                                                sentencesCount.Add( sentencesMax.ToString() + " (OKY2)" );
                                            }
                                            else
                                            {
                                                // With sentencesMax 8, a Page1 OKY2 count of 8 and
                                                // an end of 7 or less list eight OKY2 entries.
                                                for ( int i = 1; i <= editedSentenceCount; i++ )
                                                {
                                                    sentencesCount.Add( i.ToString() + " (OKY2)" );
                                                }
                                            }
                                        }
                                        // Stops at the first OKY2 pin.
                                        break;
                                    }
                                }
                            }
                            // Closes POP_Page1 on EV.
                            break;
                        #endregion
                    }
                    // Leaves the EV group; the final return hands back whatever both blocks
                    // appended.
                    break;
                    #endregion
            }
            // Integrated mode ends here. Any series or pin name without a case returns the empty
            // list.
            return sentencesCount;
        }
        #endregion
    }
}
