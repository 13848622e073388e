/*
 * Works out how many sentences on one page of a one-key trigger pin may be offered for selection,
 * using the project's pins, chip model, IO settings and power-on setting. IsNormalMode picks the
 * accepted page names and halves the ceiling when false. The chip model fixes the ceiling and a
 * reserve of 2 or 3, and the pin name picks the OKY or OKY2 group to count. A count within ceiling
 * minus reserve is returned as is. A larger count triggers reads of the same page's IO1, IO2 and
 * POP groups, each gated by its own setting, and an end sentence in any of them caps the result.
 * Four shared fields are reset first and keep this call's values after it returns.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Quaneno.Tools;
using Quaneno.NorriTec.Project;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
    public partial class PinsTabPage : TabPage
    {
        /// <summary>
        /// Returns how many sentences the one-key trigger pin named by PinName may offer for
        /// selection, or -1 when the mode, chip model or page name is not handled below, or when no
        /// matching trigger pin exists. The count is capped at sentencesMax minus a reserve only
        /// when the edited count is above that cap and the end-sentence checks set limit. The
        /// reserve is 2 on NY1B005A and NY1B105A and 3 on the other listed models. Example:
        /// NY1B005A in normal mode with 15 sentences gives 14 when IO1_Page0 has an end sentence,
        /// and 15 when nothing sets limit.
        /// </summary>
        int GetOKYSelectSentencesCount(string PinName)
        {
            // These four are fields, not locals, so each call clears what the previous call left
            // behind. The -1 in selectSentencesCount is the value returned when no branch below
            // assigns it. After the call they still hold this call's values.
            editedSentenceCount = -1;
            // After the call, a sentencesMax of 0 together with a result of -1 means the model was
            // not matched, or in normal mode the page name was not matched. Every matched path
            // sets a ceiling of 8, 16 or 32 before it starts searching the pins.
            sentencesMax = 0;
            // Every later assignment stores either a sentence count or a cap of 6, 13, 14 or 29.
            // All of these are zero or more, so a -1 at the return can only come from this line.
            selectSentencesCount = -1;
            // limit has to start false. The IO1 and IO2 checks below only ever set it to true, so
            // a true left over from an earlier call would carry into this one and cap the count.
            limit = false;

            // Both values of the bool are handled, so every call takes one of the two arms. The
            // mode sets the size of sentencesMax: 16 or 32 when IsNormalMode is true, 8 or 16 when
            // it is false. It also sets which page names are accepted: only Page0 names in normal
            // mode, Page0 and Page1 names otherwise.
            switch (projectData.Settings.Io5.IsNormalMode)
            {
                // In normal mode sentencesMax is written only after the page name matches. A
                // nonzero ceiling after the call therefore shows that the name and model were
                // accepted, even when no trigger pin was found and the result is -1.
                case true:
                    // There is no default case. A model not listed here returns -1 with
                    // sentencesMax still 0.
                    switch (projectData.IcName)
                    {
                        // NY1B005A and NY1B105A share one body here. The mode where IsNormalMode
                        // is false has its own separate body for these two models, with a ceiling
                        // of 8, so a change made here does not carry over to it.
                        case IcSeries.NY1B005A:
                        case IcSeries.NY1B105A:
                            // Only page 0 is handled for these models in normal mode. "OKY_Page1"
                            // or any other name returns -1. The comparison is exact and
                            // case-sensitive.
                            if (PinName == "OKY_Page0")
                            {
                                // This model has a reserve of 2, matching the two other sources
                                // checked below, IO1 and POP; IO2 is not checked for this model in
                                // either mode. sentencesMax is assigned only once the page name
                                // matches, so any other name leaves it at 0.
                                sentencesMax = 16;
                                // The first pin named "OKY" is used. Every path through it ends in
                                // a break that leaves this loop, so a second pin with that name is
                                // never read. If there is no such pin, the result stays -1.
                                foreach (IScript o in projectData.Pins)
                                {
                                    // The name test is exact and case-sensitive, so a pin named
                                    // "oky" is passed over. If no pin matches exactly, the loop
                                    // ends with the result still -1 and sentencesMax already 16.
                                    if (o.Name == "OKY")
                                    {
                                        
                                        // The page is chosen by position: group 0 is page 0
                                        // whatever its name. The IO1, IO2 and POP groups below are
                                        // found by name instead. Reordering the OKY groups changes
                                        // which page is counted here.
                                        editedSentenceCount = o.SentenceGroup[0].Sentences.Count;
                                        // The cap here is 16 - 2 = 14. A count of 14 or less comes
                                        // back unchanged, for example 10 gives 10 and 0 gives 0.
                                        // The other pins are walked only when this test fails, so
                                        // a page within the cap never depends on IO1 or POP.
                                        if (editedSentenceCount <= (sentencesMax - 2))
                                        {
                                            // On this path the IO1 and POP checks never run, so
                                            // limit stays false after the call. Example: 14
                                            // sentences passes 14 <= 14 and returns 14, while 15
                                            // would go to the else arm.
                                            selectSentencesCount = editedSentenceCount;
                                            // This break exits the foreach over Pins. Control then
                                            // reaches the model case's break and then the return.
                                            break;
                                        }
                                        else
                                        {
                                            // IO1's end sentence is read only when
                                            // Settings.Io3.IsInput is true. Otherwise the IO1 pin
                                            // is never looked at and limit is unchanged by it.
                                            if (projectData.Settings.Io3.IsInput)
                                            {
                                                // This is a fresh scan of Pins from the start,
                                                // separate from where OKY sat in the list, so IO1
                                                // may come before or after OKY.
                                                foreach (IScript io1Script in projectData.Pins)
                                                {
                                                    if (io1Script.Name == "IO1")
                                                    {
                                                        // An IO1 pin with no groups ends this loop at once
                                                        // and leaves limit as it was.
                                                        foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                        {
                                                            // Only the page-0 group is looked at, since normal
                                                            // mode handles page 0 alone. An IO1_Page1 group, if
                                                            // present, is ignored here.
                                                            if (io1Page.Name == "IO1_Page0")
                                                            {
                                                                // An end sentence named exactly "0" counts as no end
                                                                // sentence. Any other value, null included, counts
                                                                // as one and sets limit. The match is on the string,
                                                                // not a number, so "00" would also set limit.
                                                                if (io1Page.EndSentenceName != "0")
                                                                {
                                                                    // Setting limit does not skip the POP check that
                                                                    // follows. POP is still scanned when power-on play
                                                                    // is enabled, though it can only leave limit true.
                                                                    limit = true;
                                                                }
                                                                // Stops at the first group named IO1_Page0, so a
                                                                // later group with the same name is never read.
                                                                break;
                                                            }
                                                        }
                                                        // This leaves the pin loop after the first pin named
                                                        // IO1, whether or not that pin had a group named
                                                        // IO1_Page0. A missing group leaves limit as it was.
                                                        break;
                                                    }
                                                }
                                            }
                                            // POP is read last and only when power-on play is
                                            // enabled. With it disabled, limit reflects the IO1
                                            // check alone.
                                            if (projectData.Settings.EnPowerOnPlay)
                                            {
                                                // POP is found by its own scan of Pins. This scan
                                                // runs whether or not IO1 was read or set limit.
                                                foreach (IScript popScript in projectData.Pins)
                                                {
                                                    // The first pin named exactly POP is the only one
                                                    // considered, and any later POP pin is ignored.
                                                    if (popScript.Name == "POP")
                                                    {
                                                        foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                        {
                                                            // Only POP_Page0 is tested in normal mode, so end
                                                            // sentences on any other POP group do not affect the
                                                            // cap.
                                                            if (popPage.Name == "POP_Page0")
                                                            {
                                                                // Example: 16 OKY sentences, Io3 not an input, and
                                                                // power-on play enabled with POP_Page0 holding an
                                                                // end sentence. IO1 is skipped, this test sets
                                                                // limit, and the result is 14.
                                                                if (popPage.EndSentenceName != "0")
                                                                {
                                                                    limit = true;
                                                                }
                                                                break;
                                                            }
                                                        }
                                                        // Leaves the POP scan after the first POP pin, even
                                                        // when that pin had no POP_Page0 group.
                                                        break;
                                                    }
                                                }
                                            }
                                            // The capped value 14 is always below
                                            // editedSentenceCount here, because reaching this
                                            // point means the count was above 14. Example: 20
                                            // sentences with an IO1_Page0 end sentence gives 14.
                                            if (limit)
                                            {
                                                // The cap uses the same expression as the earlier
                                                // test, so the capped value equals the largest count
                                                // that test lets through unchanged, which is 14
                                                // here.
                                                selectSentencesCount = (sentencesMax - 2);
                                                // This break leaves the OKY pin loop, not the
                                                // switch. The method then falls through to the case
                                                // break and the return.
                                                break;
                                            }
                                            else
                                            {
                                                // When nothing set limit, the full count is returned
                                                // even above the cap and above sentencesMax.
                                                // Example: 20 sentences with no end sentence
                                                // anywhere gives 20.
                                                selectSentencesCount = editedSentenceCount;
                                                // Both arms of the limit test break the OKY loop, so
                                                // exactly one OKY pin is counted per call.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // This ends the two-source models in normal mode. It is also reached
                            // with -1 when PinName was not "OKY_Page0".
                            break;
                        // These five models share one body in normal mode. They use a ceiling of
                        // 32 and a reserve of 3, and they check IO2 along with IO1 and POP.
                        case IcSeries.NY1P207A:
                        case IcSeries.NY1B007A:
                        case IcSeries.NY1B107A:
                        case IcSeries.NY1B207A:
                        case IcSeries.NY1C007A:
                            // Only page 0 is accepted. "OKY2_Page0" on these models returns -1,
                            // since OKY2 is handled only in the EV cases.
                            if (PinName == "OKY_Page0")
                            {
                                // These models have a reserve of 3, matching the three sources
                                // checked below: IO1, IO2 and POP. The cap is 32 - 3 = 29.
                                // Example: 30 sentences with IO2_Page0 holding an end sentence
                                // gives 29, and 29 sentences gives 29 without any other pin being
                                // read.
                                sentencesMax = 32;
                                // With an empty Pins list or no pin named OKY, the loop ends
                                // without assigning a count. The call then returns -1 with
                                // sentencesMax 32.
                                foreach (IScript o in projectData.Pins)
                                {
                                    if (o.Name == "OKY")
                                    {

                                        // As in the two-source branch, page 0 is group 0 by
                                        // position. This line assumes the OKY pin holds at least
                                        // one group.
                                        editedSentenceCount = o.SentenceGroup[0].Sentences.Count;
                                        // Example: 29 sentences passes 29 <= 29 and is returned
                                        // unchanged. 30 fails the test and goes on to read the
                                        // other pins.
                                        if (editedSentenceCount <= (sentencesMax - 3))
                                        {
                                            // No other pin is read on this path, so limit stays
                                            // false after the call.
                                            selectSentencesCount = editedSentenceCount;
                                            break;
                                        }
                                        else
                                        {
                                            // Each source has its own gate: Io3 for IO1, Io4 for
                                            // IO2, and EnPowerOnPlay for POP. A source whose gate
                                            // is false cannot cap the count, whatever its end
                                            // sentence holds.
                                            if (projectData.Settings.Io3.IsInput)
                                            {
                                                foreach (IScript io1Script in projectData.Pins)
                                                {
                                                    if (io1Script.Name == "IO1")
                                                    {
                                                        // IO1's groups are scanned in order until one is
                                                        // named IO1_Page0. With no such group the loop ends
                                                        // with no effect.
                                                        foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                        {
                                                            if (io1Page.Name == "IO1_Page0")
                                                            {
                                                                if (io1Page.EndSentenceName != "0")
                                                                {
                                                                    // Once true, limit stays true for the rest of the
                                                                    // call. The IO2 and POP checks below may still run
                                                                    // but cannot undo it.
                                                                    limit = true;
                                                                }
                                                                break;
                                                            }
                                                        }
                                                        // Ends the IO1 scan at the first pin named IO1,
                                                        // whether or not its page-0 group was found.
                                                        break;
                                                    }
                                                }
                                            }
                                            // IO2's end sentence is read only when
                                            // Settings.Io4.IsInput is true. This check can set
                                            // limit but never clears a true already set by IO1.
                                            if (projectData.Settings.Io4.IsInput)
                                            {
                                                // IO2 is scanned over the full Pins list, separately
                                                // from the IO1 scan above.
                                                foreach (IScript io2Script in projectData.Pins)
                                                {
                                                    // This stops at the first pin named IO2. A missing
                                                    // IO2_Page0 group leaves limit unchanged.
                                                    if (io2Script.Name == "IO2")
                                                    {
                                                        // IO2's groups are searched by name. If none is
                                                        // called IO2_Page0, the scan ends without changing
                                                        // limit.
                                                        foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                        {
                                                            if (io2Page.Name == "IO2_Page0")
                                                            {
                                                                // Example: 30 OKY sentences, Io3 not an input, and
                                                                // Io4 an input with IO2_Page0 holding an end
                                                                // sentence. This test sets limit and the result is
                                                                // 29.
                                                                if (io2Page.EndSentenceName != "0")
                                                                {
                                                                    limit = true;
                                                                }
                                                                break;
                                                            }
                                                        }
                                                        // Stops after the first pin named IO2, so a second
                                                        // IO2 pin is never checked.
                                                        break;
                                                    }
                                                }
                                            }
                                            // Every check only sets limit to true, so the order
                                            // IO1, IO2, POP does not change the result. Reordering
                                            // these blocks would only change which pins are read
                                            // first.
                                            if (projectData.Settings.EnPowerOnPlay)
                                            {
                                                foreach (IScript popScript in projectData.Pins)
                                                {
                                                    if (popScript.Name == "POP")
                                                    {
                                                        foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                        {
                                                            // POP_Page0 is the only POP group read in normal
                                                            // mode.
                                                            if (popPage.Name == "POP_Page0")
                                                            {
                                                                if (popPage.EndSentenceName != "0")
                                                                {
                                                                    limit = true;
                                                                }
                                                                break;
                                                            }
                                                        }
                                                        // Leaves the POP scan after the first POP pin.
                                                        break;
                                                    }
                                                }
                                            }
                                            // When limit is set the result is 29, which is always
                                            // below the edited count on this path. With no end
                                            // sentence the edited count is returned unchanged.
                                            if (limit)
                                            {
                                                // The result is 29 whichever of the three sources
                                                // set limit, and no matter how many of them did.
                                                selectSentencesCount = (sentencesMax - 3);
                                                break;
                                            }
                                            else
                                            {
                                                // Example: 40 sentences with all three gates off
                                                // returns 40, which is above the ceiling of 32.
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // This ends the three-source models in normal mode. The -1 and
                            // sentencesMax of 0 remain for any other name.
                            break;
                        case IcSeries.EV:
                            // EV in normal mode handles two trigger pins, OKY and OKY2, each only
                            // on page 0. Both are capped at 32 - 3 = 29. Any other name leaves
                            // sentencesMax at 0 and returns -1.
                            switch (PinName)
                            {
                                // For OKY page 0, EV follows the same steps and the same 29 cap as
                                // the five three-source models.
                                case "OKY_Page0":
                                    // sentencesMax is assigned inside each page case here, not
                                    // before the switch as in the other mode.
                                    sentencesMax = 32;
                                    // Only the first pin named OKY is counted, and OKY2 is never
                                    // read on this path.
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        if (o.Name == "OKY")
                                        {

                                            // Example: 29 sentences here returns 29 at the next
                                            // test, without reading IO1, IO2 or POP.
                                            editedSentenceCount = o.SentenceGroup[0].Sentences.Count;
                                            if (editedSentenceCount <= (sentencesMax - 3))
                                            {
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // The IO1 gate and group are the same as on the
                                                // other models in normal mode: Io3, then IO1_Page0.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                // The IO1 page-0 group is found by name, so its
                                                                // position among IO1's groups does not matter.
                                                                if (io1Page.Name == "IO1_Page0")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // EV reads IO2 here, as the three-source models do,
                                                // so IO2 can cap an EV trigger pin when Io4 is an
                                                // input.
                                                if (projectData.Settings.Io4.IsInput)
                                                {
                                                    foreach (IScript io2Script in projectData.Pins)
                                                    {
                                                        if (io2Script.Name == "IO2")
                                                        {
                                                            foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                            {
                                                                // Only IO2_Page0 is tested for page 0.
                                                                if (io2Page.Name == "IO2_Page0")
                                                                {
                                                                    if (io2Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP is read last, and only when power-on play is
                                                // enabled.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                // POP_Page0 is matched by name, and the first such
                                                                // group decides.
                                                                if (popPage.Name == "POP_Page0")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // Example: 33 sentences, Io3 and Io4 not inputs, and
                                                // power-on play on with POP_Page0 holding an end
                                                // sentence gives 29.
                                                if (limit)
                                                {
                                                    selectSentencesCount = (sentencesMax - 3);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Example: 33 sentences with no source setting limit
                                                    // returns 33, one above sentencesMax.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Ends the OKY_Page0 case. A project without an OKY pin also
                                    // reaches here, with -1 as the result.
                                    break;
                                // OKY2 is checked against the same page-0 groups of IO1, IO2 and
                                // POP as OKY. Only the sentence count comes from OKY2's own first
                                // group.
                                case "OKY2_Page0":
                                    // Each EV page case sets its own ceiling, so if neither name
                                    // matches, sentencesMax stays 0.
                                    sentencesMax = 32;
                                    // Pins are scanned from the start for OKY2. An OKY pin earlier
                                    // in the list is passed over.
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        // A project without a pin named OKY2 returns -1 for this
                                        // name, even if OKY exists.
                                        if (o.Name == "OKY2")
                                        {

                                            // The edited count comes from OKY2's group 0, chosen
                                            // by position.
                                            editedSentenceCount = o.SentenceGroup[0].Sentences.Count;
                                            // OKY2's own count decides whether the checks run.
                                            // Example: OKY2 with 25 sentences returns 25 even if
                                            // OKY holds 40.
                                            if (editedSentenceCount <= (sentencesMax - 3))
                                            {
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // The same Io3 gate applies here. Making IO1 an
                                                // output therefore removes it from the checks for
                                                // OKY2 as well as for OKY.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                // OKY2 reads IO1_Page0, the same group OKY reads.
                                                                // With Io3 an input, one end sentence there caps
                                                                // both trigger pins when each holds more than 29
                                                                // sentences.
                                                                if (io1Page.Name == "IO1_Page0")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // IO2 is gated by Io4, as it is for OKY.
                                                if (projectData.Settings.Io4.IsInput)
                                                {
                                                    foreach (IScript io2Script in projectData.Pins)
                                                    {
                                                        if (io2Script.Name == "IO2")
                                                        {
                                                            foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                            {
                                                                if (io2Page.Name == "IO2_Page0")
                                                                {
                                                                    if (io2Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP's page-0 end sentence caps OKY2 on the same
                                                // terms as OKY.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                if (popPage.Name == "POP_Page0")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // The same 29 cap applies to OKY2 as to OKY.
                                                // Example: 31 sentences with POP_Page0 holding an
                                                // end sentence gives 29.
                                                if (limit)
                                                {
                                                    selectSentencesCount = (sentencesMax - 3);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Example: OKY2 with 30 sentences and no end
                                                    // sentence in the checked groups returns 30.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Ends the OKY2_Page0 case. A project without an OKY2 pin
                                    // reaches here with -1.
                                    break;
                            }
                            // Ends the EV case in normal mode. Any EV name other than the two
                            // handled above arrives here with -1 and sentencesMax 0.
                            break;
                    }
                    // This ends normal mode. Every path that assigned selectSentencesCount reaches
                    // the return from here.
                    break;
                // When IsNormalMode is false, each model's ceiling is half its normal-mode value:
                // 8 instead of 16, and 16 instead of 32. Page 1 names are handled here as well as
                // page 0.
                case false:
                    // There is no default case here either. An unlisted model leaves sentencesMax
                    // at 0, because in this mode the ceiling is set inside each model case.
                    switch (projectData.IcName)
                    {
                        // NY1B005A and NY1B105A share this body, with a ceiling of 8 and a reserve
                        // of 2. Only IO1 and POP are checked, on both pages.
                        case IcSeries.NY1B005A:
                        case IcSeries.NY1B105A:
                            // This is assigned before the page-name switch. In this mode an
                            // unhandled name therefore returns -1 with sentencesMax left at 8,
                            // unlike normal mode where it stays 0.
                            sentencesMax = 8;
                            
                            // Pages 0 and 1 are both handled here. Each page reads its own OKY
                            // group and checks only the same page's IO1 and POP groups.
                            switch (PinName)
                            {
                                case "OKY_Page0":
                                    // Scans Pins for the first pin named exactly OKY. If none is
                                    // found, the call returns -1 with sentencesMax 8.
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        if (o.Name == "OKY")
                                        {

                                            // Page 0 is group index 0, so a page-1 group stored
                                            // first in OKY's list would be counted as page 0.
                                            editedSentenceCount = o.SentenceGroup[0].Sentences.Count;
                                            // The cap here is 8 - 2 = 6. Example: 7 sentences with
                                            // POP_Page0 holding an end sentence gives 6, and 5
                                            // sentences gives 5.
                                            if (editedSentenceCount <= (sentencesMax - 2))
                                            {
                                                // Example: 6 sentences passes 6 <= 6 and returns 6,
                                                // with no other pin read.
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // As in normal mode, this model checks IO1 and POP
                                                // only, matching the reserve of 2.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    // The IO1 scan here matches the normal-mode one: it
                                                    // is gated by Io3 and reads IO1_Page0.
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                // Page 0 of OKY looks at IO1_Page0 only, so an end
                                                                // sentence on IO1_Page1 does not cap this page.
                                                                if (io1Page.Name == "IO1_Page0")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP is checked only when power-on play is enabled.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                // Only POP_Page0 counts for OKY page 0. POP_Page1 is
                                                                // read only in the page-1 case.
                                                                if (popPage.Name == "POP_Page0")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // The result is either the cap of 6 or the full
                                                // edited count. No other value comes out of this
                                                // page.
                                                if (limit)
                                                {
                                                    // Example: 8 sentences on page 0, with Io3 an input
                                                    // and IO1_Page0 holding an end sentence, gives 6.
                                                    selectSentencesCount = (sentencesMax - 2);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Example: 9 sentences with no page-0 end sentence
                                                    // returns 9, which is above the ceiling of 8.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                            // This break ends the "OKY_Page0" case despite its indentation.
                            // Removing it would be a compile error, since C# does not allow
                            // falling into the next case.
                            break;
                                // Page 1 follows the page-0 steps, counting group index 1 and
                                // reading IO1_Page1 and POP_Page1.
                                case "OKY_Page1":
                                    // The same OKY pin is used for both pages; only the group
                                    // index differs.
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        if (o.Name == "OKY")
                                        {

                                            // Page 1 is read from group index 1, not by the name
                                            // OKY_Page1. The OKY pin must hold at least two groups
                                            // in this mode or this line fails before any check.
                                            editedSentenceCount = o.SentenceGroup[1].Sentences.Count;

                                            // The same cap of 6 applies to page 1. Example: 8
                                            // sentences on page 1 with an IO1_Page1 end sentence
                                            // gives 6.
                                            if (editedSentenceCount <= (sentencesMax - 2))
                                            {
                                                // Example: 6 sentences on page 1 returns 6 even when
                                                // page 0 holds more, since each page is judged on
                                                // its own.
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // Io3 gates IO1 for page 1 just as it does for page
                                                // 0.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                // Page 1 looks only at IO1's page-1 group. An end
                                                                // sentence on IO1_Page0 has no effect on this page.
                                                                if (io1Page.Name == "IO1_Page1")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            // Ends the IO1 scan after the first IO1 pin.
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP is gated by power-on play for page 1 too.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                // Only POP's page-1 group affects page 1 here.
                                                                if (popPage.Name == "POP_Page1")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            // Ends the POP scan after the first POP pin.
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (limit)
                                                {
                                                    // Example: 7 sentences on page 1, with power-on play
                                                    // on and POP_Page1 holding an end sentence, gives 6.
                                                    selectSentencesCount = (sentencesMax - 2);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Example: 9 sentences on page 1 with no page-1 end
                                                    // sentence returns 9.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Ends the OKY_Page1 case.
                                    break;
                            }
                            // A name other than OKY_Page0 or OKY_Page1 reaches this break with -1
                            // and sentencesMax set to 8.
                            break;
                        // These are the five three-source models when IsNormalMode is false. They
                        // use a ceiling of 16 and a reserve of 3, with IO1, IO2 and POP checked
                        // for each page.
                        case IcSeries.NY1P207A:
                        case IcSeries.NY1B007A:
                        case IcSeries.NY1B107A:
                        case IcSeries.NY1B207A:
                        case IcSeries.NY1C007A:
                            // The cap here is 16 - 3 = 13. Example: 14 sentences with an IO1_Page0
                            // end sentence gives 13, and with no end sentence anywhere gives 14.
                            // sentencesMax stays 16 for an unhandled name.
                            sentencesMax = 16;
                            
                            // Only OKY page names are handled. OKY2 names for these models reach
                            // the end with -1 and sentencesMax 16.
                            switch (PinName)
                            {
                                case "OKY_Page0":
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        // The first pin named OKY is the one counted, in both page
                                        // cases.
                                        if (o.Name == "OKY")
                                        {

                                            // Page 0 is group 0 by position, while the groups of
                                            // the other pins are matched by name.
                                            editedSentenceCount = o.SentenceGroup[0].Sentences.Count;
                                            // Counts of 13 or less are returned without reading
                                            // IO1, IO2 or POP.
                                            if (editedSentenceCount <= (sentencesMax - 3))
                                            {
                                                // Within the cap no other pin is read, so limit
                                                // stays false.
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // IO1 is read only when Io3 is an input.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                // OKY page 0 reads IO1_Page0, and the first group
                                                                // with that name decides.
                                                                if (io1Page.Name == "IO1_Page0")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            // Ends the IO1 scan after the first IO1 pin.
                                                            break;
                                                        }
                                                    }
                                                }
                                                // IO2 counts here only when Io4 is an input, as in
                                                // normal mode.
                                                if (projectData.Settings.Io4.IsInput)
                                                {
                                                    foreach (IScript io2Script in projectData.Pins)
                                                    {
                                                        if (io2Script.Name == "IO2")
                                                        {
                                                            foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                            {
                                                                // IO2_Page0 is read for page 0; IO2's page-1 group
                                                                // is not read here.
                                                                if (io2Page.Name == "IO2_Page0")
                                                                {
                                                                    if (io2Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP is read when power-on play is enabled, even if
                                                // limit is already true.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                // POP_Page0 is matched by name.
                                                                if (popPage.Name == "POP_Page0")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // The result is 13 when limit is set, otherwise the
                                                // edited count.
                                                if (limit)
                                                {
                                                    // Example: 16 sentences, with Io3 an input and
                                                    // IO1_Page0 holding an end sentence, gives 13.
                                                    selectSentencesCount = (sentencesMax - 3);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Example: 14 sentences with Io3 and Io4 not inputs
                                                    // and power-on play off. No source is read, limit
                                                    // stays false, and 14 is returned.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Ends the OKY_Page0 case.
                                    break;
                                // Page 1 for these models uses the same cap of 13 as page 0.
                                case "OKY_Page1":
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        if (o.Name == "OKY")
                                        {

                                            // This reads the OKY pin's second group by position.
                                            // The pin must hold at least two groups in this mode.
                                            editedSentenceCount = o.SentenceGroup[1].Sentences.Count;

                                            // Example: 13 sentences on page 1 passes 13 <= 13 and
                                            // returns 13.
                                            if (editedSentenceCount <= (sentencesMax - 3))
                                            {
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // The page-1 checks use the same three gates as page
                                                // 0.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                // Only the page-1 groups of IO1, IO2 and POP are
                                                                // read for this page.
                                                                if (io1Page.Name == "IO1_Page1")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // IO2 is read for page 1 when Io4 is an input.
                                                if (projectData.Settings.Io4.IsInput)
                                                {
                                                    foreach (IScript io2Script in projectData.Pins)
                                                    {
                                                        if (io2Script.Name == "IO2")
                                                        {
                                                            foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                            {
                                                                // An end sentence on IO2_Page0 does not cap page 1;
                                                                // only IO2_Page1 is read.
                                                                if (io2Page.Name == "IO2_Page1")
                                                                {
                                                                    if (io2Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP for page 1 needs power-on play enabled.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                // Only POP_Page1 counts for page 1, so an end
                                                                // sentence on POP_Page0 leaves this page uncapped.
                                                                if (popPage.Name == "POP_Page1")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // Example: 15 sentences on page 1 with IO2_Page1
                                                // holding an end sentence gives 13.
                                                if (limit)
                                                {
                                                    selectSentencesCount = (sentencesMax - 3);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Example: 15 sentences on page 1 with no page-1 end
                                                    // sentence in the checked groups returns 15.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Ends the OKY_Page1 case.
                                    break;
                            }
                            // A name other than the two OKY pages reaches this break with -1 and
                            // sentencesMax set to 16.
                            break;
                        case IcSeries.EV:
                            // EV in this mode handles four names: OKY and OKY2 on pages 0 and 1.
                            // All four share the cap of 16 - 3 = 13.
                            sentencesMax = 16;
                            
                            // OKY and OKY2 use identical checks for each page. The only difference
                            // is which pin's group is counted.
                            switch (PinName)
                            {
                                // OKY page 0 on EV follows the three-source steps with the 13 cap.
                                case "OKY_Page0":
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        if (o.Name == "OKY")
                                        {

                                            // The count comes from OKY's group 0, by position.
                                            editedSentenceCount = o.SentenceGroup[0].Sentences.Count;
                                            // Example: 13 sentences returns 13 here, while 14 goes
                                            // on to the checks.
                                            if (editedSentenceCount <= (sentencesMax - 3))
                                            {
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // Io3 gates the IO1 check.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                if (io1Page.Name == "IO1_Page0")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // EV checks IO2 in this mode, as it does in normal
                                                // mode.
                                                if (projectData.Settings.Io4.IsInput)
                                                {
                                                    foreach (IScript io2Script in projectData.Pins)
                                                    {
                                                        if (io2Script.Name == "IO2")
                                                        {
                                                            foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                            {
                                                                if (io2Page.Name == "IO2_Page0")
                                                                {
                                                                    if (io2Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP is checked last, gated by power-on play.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                if (popPage.Name == "POP_Page0")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // This gives 13 when limit is set, otherwise the
                                                // edited count, which may be above 16.
                                                if (limit)
                                                {
                                                    // Example: 17 sentences, with Io4 an input and
                                                    // IO2_Page0 holding an end sentence, gives 13.
                                                    selectSentencesCount = (sentencesMax - 3);
                                                    break;
                                                }
                                                else
                                                {
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // OKY page 1 on EV counts group index 1 and reads the page-1
                                // groups of IO1, IO2 and POP.
                                case "OKY_Page1":
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        if (o.Name == "OKY")
                                        {

                                            // Index 1 is OKY's page-1 group, so the OKY pin must
                                            // hold at least two groups.
                                            editedSentenceCount = o.SentenceGroup[1].Sentences.Count;

                                            // Example: 10 sentences on page 1 returns 10 without
                                            // any further reads.
                                            if (editedSentenceCount <= (sentencesMax - 3))
                                            {
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // Io3 gates IO1 for page 1.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                // The page-1 check looks for IO1_Page1 by name. The
                                                                // first group with that name is used.
                                                                if (io1Page.Name == "IO1_Page1")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // IO2 for page 1 is gated by Io4.
                                                if (projectData.Settings.Io4.IsInput)
                                                {
                                                    foreach (IScript io2Script in projectData.Pins)
                                                    {
                                                        if (io2Script.Name == "IO2")
                                                        {
                                                            foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                            {
                                                                // Only IO2_Page1 is read, so IO2_Page0 does not
                                                                // affect OKY page 1.
                                                                if (io2Page.Name == "IO2_Page1")
                                                                {
                                                                    if (io2Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP for page 1 needs power-on play enabled.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                // POP_Page1 is matched by name.
                                                                if (popPage.Name == "POP_Page1")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (limit)
                                                {
                                                    // Example: 16 sentences on page 1, with Io3 an input
                                                    // and IO1_Page1 holding an end sentence, gives 13.
                                                    selectSentencesCount = (sentencesMax - 3);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Without limit, the page-1 count comes back as is,
                                                    // and it may be above 16.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Ends the OKY_Page1 case.
                                    break;
                                case "OKY2_Page0":
                                    // OKY2 on page 0 checks the same page-0 groups of IO1, IO2 and
                                    // POP as OKY does.
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        // A pin named OKY earlier in Pins is skipped; only an
                                        // exact OKY2 match is counted.
                                        if (o.Name == "OKY2")
                                        {

                                            // The count comes from OKY2's group 0. If there is no
                                            // pin named OKY2, this name returns -1.
                                            editedSentenceCount = o.SentenceGroup[0].Sentences.Count;
                                            // Example: OKY2 with 12 sentences on page 0 returns
                                            // 12.
                                            if (editedSentenceCount <= (sentencesMax - 3))
                                            {
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // OKY2 page 0 checks IO1_Page0 under the Io3 gate,
                                                // the same group that OKY page 0 reads.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                if (io1Page.Name == "IO1_Page0")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // IO2_Page0 is read under the Io4 gate.
                                                if (projectData.Settings.Io4.IsInput)
                                                {
                                                    foreach (IScript io2Script in projectData.Pins)
                                                    {
                                                        if (io2Script.Name == "IO2")
                                                        {
                                                            foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                            {
                                                                if (io2Page.Name == "IO2_Page0")
                                                                {
                                                                    if (io2Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP_Page0 is read when power-on play is enabled.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                if (popPage.Name == "POP_Page0")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // The same 13 cap applies to OKY2 as to OKY in this
                                                // mode.
                                                if (limit)
                                                {
                                                    selectSentencesCount = (sentencesMax - 3);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Example: OKY2 with 18 sentences and no page-0 end
                                                    // sentence returns 18.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Ends the OKY2_Page0 case.
                                    break;
                                // OKY2 on page 1 checks only the page-1 groups of the other pins.
                                case "OKY2_Page1":
                                    // The first pin named OKY2 is used. If there is none, page 1
                                    // returns -1 with sentencesMax 16.
                                    foreach (IScript o in projectData.Pins)
                                    {
                                        if (o.Name == "OKY2")
                                        {

                                            // This reads OKY2's second group by position, so that
                                            // pin must hold at least two groups in this mode.
                                            editedSentenceCount = o.SentenceGroup[1].Sentences.Count;

                                            // Example: 13 sentences on OKY2's page 1 returns 13.
                                            if (editedSentenceCount <= (sentencesMax - 3))
                                            {
                                                selectSentencesCount = editedSentenceCount;
                                                break;
                                            }
                                            else
                                            {
                                                // Io3 gates IO1 for OKY2 page 1.
                                                if (projectData.Settings.Io3.IsInput)
                                                {
                                                    foreach (IScript io1Script in projectData.Pins)
                                                    {
                                                        if (io1Script.Name == "IO1")
                                                        {
                                                            foreach (ISentenceGroup io1Page in io1Script.SentenceGroup)
                                                            {
                                                                // The group is found by name, so IO1's groups can be
                                                                // in any order.
                                                                if (io1Page.Name == "IO1_Page1")
                                                                {
                                                                    if (io1Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // Io4 gates IO2 for OKY2 page 1.
                                                if (projectData.Settings.Io4.IsInput)
                                                {
                                                    foreach (IScript io2Script in projectData.Pins)
                                                    {
                                                        if (io2Script.Name == "IO2")
                                                        {
                                                            foreach (ISentenceGroup io2Page in io2Script.SentenceGroup)
                                                            {
                                                                // IO2_Page1 is the only IO2 group read for OKY2 page
                                                                // 1.
                                                                if (io2Page.Name == "IO2_Page1")
                                                                {
                                                                    if (io2Page.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // POP is read for OKY2 page 1 only when power-on
                                                // play is enabled.
                                                if (projectData.Settings.EnPowerOnPlay)
                                                {
                                                    foreach (IScript popScript in projectData.Pins)
                                                    {
                                                        if (popScript.Name == "POP")
                                                        {
                                                            foreach (ISentenceGroup popPage in popScript.SentenceGroup)
                                                            {
                                                                if (popPage.Name == "POP_Page1")
                                                                {
                                                                    if (popPage.EndSentenceName != "0")
                                                                    {
                                                                        limit = true;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                // Example: 20 sentences in OKY2's page 1 with
                                                // POP_Page1 holding an end sentence gives 13. With
                                                // no end sentence it gives 20.
                                                if (limit)
                                                {
                                                    selectSentencesCount = (sentencesMax - 3);
                                                    break;
                                                }
                                                else
                                                {
                                                    // When no page-1 end sentence is set, the count is
                                                    // returned unchanged.
                                                    selectSentencesCount = editedSentenceCount;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Ends the OKY2_Page1 case. Any other EV name reaches the
                                    // following break with -1 and sentencesMax 16.
                                    break;
                            }
                            // OKY2 names are accepted only for EV. On the other models they return
                            // -1.
                            break;
                    }
                    // This ends the mode switch. The fields now hold this call's values for the
                    // return below.
                    break;
            }
            // -1 means the pin name, model or trigger pin was not handled. 0 is a real answer for
            // an empty page, so callers must tell the two apart. Any positive value is either the
            // edited count or the capped value.
            return selectSentencesCount;
        }
    }
}
