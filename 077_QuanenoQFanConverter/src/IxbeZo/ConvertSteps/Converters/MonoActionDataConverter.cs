/*
 * Turns a QFanModel into assembler-style data text made of labelled blocks of DW lines: first an
 * optional power-on table, then one block for every sentence in the action table. Convert walks
 * the table and calls convertActionString for each action. That method gathers a mode word, a
 * countdown time value, a flash speed with its shift count, and picture address expressions from
 * the private helpers, then cuts the tokens into DW lines of twelve. Each block opens with a fixed
 * Step1 built from the power-on delay and closes with an END record that either jumps back to
 * Step2 or marks the last step. The ActionModeCollection is built once per call and shared by
 * every action's mode-word lookup.
 */
namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters
{
    using System.Collections.Generic;
    using System.Text;
    using System.Linq;
    using System;
    using Action = Quaneno.QFan.Converter.Action;
    using Quaneno.QCode;

    /// <summary>
    /// Convert <see cref="QFanModel"/> object to string of data action list (clut_Mono.h)
    /// </summary>
    internal class MonoActionDataConverter
    {
        /// <summary>
        /// Label prefixes: power-on labels take the form Action_Table_StepN, and sentence labels
        /// take the form SentenceN_StepM.
        /// </summary>
        private const string LABEL_POWER_ON_PLAY_TABLE = "Action_Table";
        private const string LABEL_SENTENCE_TABLE = "Sentence";

        #region Public methods

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <param name="model">Input model</param>
        /// <returns>Result</returns>
        public string Convert(QFanModel model)
        {
            // Modes are resolved once for the whole table, so getActionModeWord can test which
            // rotate sub-modes occur anywhere in the table, not just in the current action.
            ActionModeCollection modes = ActionModeFactory.GetMode(model.ActionTable);

            StringBuilder strbldResult = new StringBuilder();

            strbldResult.AppendLine("Action_Table:");
            
            //convert power on play table
            if (model.EnabledPowerOnPlayTable)
            {
                // An index outside the table skips the power-on block without error, leaving only
                // the Action_Table: label ahead of the sentences.
                if (model.PowerOnPlayTable >= 0 && model.PowerOnPlayTable < model.ActionTable.Count)
                {
                    SubActionCollection sentence = model.ActionTable[model.PowerOnPlayTable];

                    strbldResult.AppendLine("Action_Table_Step1:");

                    strbldResult.Append(this.generateFirstStepString(model.PowerOnDelayInMs, model.Resolution));

                    // Step1 is the fixed first step, so the action at index s gets label
                    // Step{s+2}; three actions get Step2, Step3 and Step4.
                    for (int s = 0; s < sentence.Count; s++)
                    {
                        int step = s + 2;

                        strbldResult.AppendLine(string.Format("{0}_Step{1}:", LABEL_POWER_ON_PLAY_TABLE, step));

                        Action action = sentence[s];
                        // Only the last action of the sentence gets the 0x100 end flag in its mode
                        // word.
                        bool isLastAction = (s == sentence.Count - 1);

                        strbldResult.AppendLine(this.convertActionString(model, action, modes, isLastAction, sentence));

                        strbldResult.AppendLine();

                    }

                    strbldResult.AppendLine("Action_Table_END:");

                    // The loop target is Step2, the first real action. The non-loop target is
                    // Step{Count+1}, the last action's label, for example Step4 for three actions.
                    // An empty sentence makes that target Step1.
                    strbldResult.AppendLine(this.generateENDAction("Action_Table_Step2", string.Format("{0}_Step{1}", LABEL_POWER_ON_PLAY_TABLE, sentence.Count + 1), sentence.Loop));
                }
            }

            //convert sentence
            int sentenceIndex = 1;
            // Every sentence is emitted, numbered from 1, including one already used as the
            // power-on table.
            foreach (SubActionCollection sent in model.ActionTable)
            {
                strbldResult.AppendLine(string.Format("{0}{1}:", LABEL_SENTENCE_TABLE, sentenceIndex));

                strbldResult.AppendLine(string.Format("{0}{1}_Step1:", LABEL_SENTENCE_TABLE, sentenceIndex));

                // Sentence blocks also build their first step from the power-on delay, the same as
                // the power-on table.
                strbldResult.Append(this.generateFirstStepString(model.PowerOnDelayInMs, model.Resolution));

                for (int sa = 0; sa < sent.Count; sa++)
                {
                    int step = sa + 2;

                    strbldResult.AppendLine(string.Format("{0}{1}_Step{2}:", LABEL_SENTENCE_TABLE, sentenceIndex, step));

                    Action action = sent[sa];
                    bool isLastAction = (sa == sent.Count - 1);

                    strbldResult.AppendLine(this.convertActionString(model, action, modes, isLastAction, sent));

                    strbldResult.AppendLine();

                }

                strbldResult.AppendLine(string.Format("{0}{1}_END:", LABEL_SENTENCE_TABLE, sentenceIndex));

                strbldResult.AppendLine(this.generateENDAction(string.Format("{0}{1}_Step2", LABEL_SENTENCE_TABLE, sentenceIndex), string.Format("{0}{1}_Step{2}", LABEL_SENTENCE_TABLE, sentenceIndex, sent.Count + 1), sent.Loop));

                sentenceIndex++;
            }

            // Adds a final empty line after the last sentence's END record.
            strbldResult.AppendLine(string.Empty);

            return strbldResult.ToString();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the fixed Step1 block in three lines. The first line has twelve words, and its
        /// second and third words are the high and low bytes of the time value for the delay plus
        /// 1000 ms. The second line holds the three address expressions of PICTURE_0, and the third
        /// holds four zeros, followed by a blank line. Example: a 500 ms delay at resolution 100
        /// gives interval 1500 and time value 0xFC5, written as 0x00F and 0x0C5.
        /// </summary>
        private string generateFirstStepString(int powerOnDelayInMs, int resolution)
        {
            //1s
            int interval = powerOnDelayInMs + 1000;

            int timeValue = this.calcTimeValue(interval, resolution);

            // The >> operator binds tighter than &, so this takes bits 8 to 15 of the time value.
            byte timeValueHigh = (byte)(timeValue >> 8 & 0xFF);
            byte timeValueLow = (byte)((timeValue) & 0xFF);

            // The caller uses Append rather than AppendLine because this text already ends with
            // two line breaks.
            return string.Concat(
                "DW" + "\t",
                 string.Format("0x001, 0x{0:X3}, 0x{1:X3}, 0x0FF, 0x0FF, 0x001, 0x001, 0x001, 0x001, 0x001, 0x000, 0x001\r\nDW", timeValueHigh, timeValueLow), "\t",
                "((mid0(PICTURE_0)<<4)+(low1(PICTURE_0))), (low0(PICTURE_0)), ((high1(PICTURE_0)&0x03)<<8)+(high0(PICTURE_0)<<4)+(mid1(PICTURE_0))\r\nDW\t0x000, 0x000, 0x000, 0x000",
                "\r\n",
                "\r\n");
        }

        /// <summary>
        /// With loop set, writes the three address words of actionName followed by fourteen zeros.
        /// Without it, writes 0x3FF, the three address words of endStep and then thirteen zeros.
        /// Both branches come to seventeen words, so the END record has the same length either way,
        /// followed by a blank line.
        /// </summary>
        private string generateENDAction(string actionName, string endStep, bool loop)
        {
            StringBuilder strbldEnd = new StringBuilder();

            if (loop)
            {
                //Loop Action
                strbldEnd.AppendLine(string.Format("DW ((mid0({0})<<4)+low1({0})), (low0({0})), (((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", actionName));
                strbldEnd.AppendLine("DW\t0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000");
            }
            else
            {
                //NOT loop
                strbldEnd.AppendLine("DW\t0x3FF, " +
                    string.Format("((mid0({0})<<4)+low1({0})), (low0({0})), (((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", endStep));
                strbldEnd.AppendLine("DW\t0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000");
            }

            strbldEnd.AppendLine();

            return strbldEnd.ToString();
        }

        /// <summary>
        /// Convert <see cref="Action"/> to string
        /// </summary>
        /// <param name="model">Data model</param>
        /// <param name="action">Input action</param>
        /// <param name="modes">Action mode collection</param>
        /// <param name="isLast">is this last action of a sentence?</param>
        /// <param name="sentence">sentence</param>
        /// <returns>Result string</returns>
        protected string convertActionString(QFanModel model, Action action, ActionModeCollection modes, bool isLast, SubActionCollection sentence)
        {
            int duration = action.DurationInMs;

            // The helpers are called for every action type, and each decides its own fallback for
            // types it does not handle, such as 0x000 covers or PICTURE_0 patterns.
            int modeWord = this.getActionModeWord(model, action, isLast, modes);

            int timer = this.calcTimeValue(duration, model.Resolution);

            int flashSpeed, timeShift;
            // Flash speed and shift count come from one call because the rotation and flowing
            // search finds both together; other types get shift count 1.
            flashSpeed = this.getActionFlashSpeed(model, action, out timeShift);

            int param0 = this.getActionParam0(model, action);
            int param2 = this.getActionParam2(model, action, timeShift);
            int param3 = this.getActionParam3(model, action);

            string patter0 = this.getActionPattern0(model, action, sentence);
            string patter1 = this.getActionPattern1(model, action, sentence);
            string patter2 = this.getActionPattern2(model, action, sentence);

            string cover0 = this.getActionCover0(model, action);
            string cover1 = this.getActionCover1(model, action);
            string cover2 = this.getActionCover2(model, action);

            int reserve = this.getActionReserve(model, action);

            //check action type
            if (!(action is CircleSteppingAction))
            {
                //format action string
                var tokens =
                    from num in new int[] { modeWord, (byte)(timer >> 8), (byte)timer, (byte)(flashSpeed >> 8), (byte)flashSpeed, 1, 1, 1, param0, timeShift, param2, param3 }
                    select string.Format("0x{0:X3}", num);
                // The record has nineteen tokens: twelve numbers, then the pattern and cover
                // expressions in 2, 1, 0 order, then the reserve word. The 2, 1, 0 order matches
                // the mid0/low1, low0, high order used for label addresses in the first step and
                // END records.
                tokens = tokens.Concat(new string[] { patter2, patter1, patter0, cover2, cover1, cover0 });
                tokens = tokens.Concat(new string[] { string.Format("0x{0:X3}", reserve) });

                // Tokens are cut into DW lines of twelve, so a record becomes one line of twelve
                // and one of seven. Each (byte) cast keeps only the low eight bits of its half.
                int stepCount = 12;
                StringBuilder strbldAction = new StringBuilder();

                while (tokens.Any())
                {
                    strbldAction.AppendLine("DW\t" + string.Join(", ", tokens.Take(stepCount)));
                    tokens = tokens.Skip(stepCount);
                }

                return strbldAction.ToString();

            }
            else
            {
                #region if action type is shifting

                // Uses the same arguments as before, so timer keeps the value it already had.
                timer = this.calcTimeValue(action.DurationInMs, model.Resolution);

                CircleSteppingAction shiftingAction = action as CircleSteppingAction;

                StringBuilder sbMaskAction = new StringBuilder();

                // Every mask becomes its own nineteen-token record with mode 5. Only the last mask
                // of the sentence's last action takes the full modeWord, 0x105 with the end flag,
                // so the end flag appears once per sentence.
                int MD_CODE = 5;
                int maskIndex = 0;

                foreach (SteppingMask mask in shiftingAction.SteppingMasks)
                {
                    //set mode if this is the last mask of shifting mode (by position)
                    MD_CODE = (maskIndex++ == shiftingAction.SteppingMasks.Count - 1 && isLast) ? modeWord : 5;

                    // The four bytes of the LED switch word, low byte first, take the slots that
                    // hold 1, 1, 1 and param0 in a normal record. The timer high byte is also
                    // masked to four bits here.
                    int ledSwitch = this.getActionLedSwitch(model, mask);

                    //make string of one mask

                    var tokens =
                        from num in new int[] { MD_CODE, (byte)(timer >> 8 & 0x0F), (byte)timer, (byte)(flashSpeed >> 8), (byte)flashSpeed, ledSwitch & 0xFF, (ledSwitch >> 8 & 0xFF), (ledSwitch >> 16 & 0xFF), (ledSwitch >> 24 & 0xFF), timeShift, param2, param3 }
                        select string.Format("0x{0:X3}", num);
                    tokens = tokens.Concat(new string[] { patter2, patter1, patter0, cover2, cover1, cover0 });
                    tokens = tokens.Concat(new string[] { string.Format("0x{0:X3}", reserve) });

                    int stepCount = 12;

                    while (tokens.Any())
                    {
                        sbMaskAction.AppendLine("DW\t" + string.Join(", ", tokens.Take(stepCount)));
                        tokens = tokens.Skip(stepCount);
                    }

                    // A blank line separates the records of consecutive masks.
                    sbMaskAction.AppendLine();
                }

                return sbMaskAction.ToString();

                #endregion
            }
        }

        /// <summary>
        /// Covers apply only to flowing and rotation actions; all other types get the literal
        /// 0x000. Covers use the action's own picture, whereas flowing patterns use the previous
        /// action's picture. Disappearing rotations fall back to PICTURE_0. Cover0 uses the
        /// high1/high0/mid1 expression.
        /// </summary>
        private string getActionCover0(QFanModel model, Action action)
        {
            if (!(action is FlowingAction) && !(action is RotationAction))
            {
                return "0x000";
            }

            string result, patternNormal, patternPicture;
            patternNormal = string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_0");
            patternPicture = string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_" + (action.Picture).Id);

            result = patternPicture;

            if (action is RotationAction)
            {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_DISAPPEAR ||
                    effect == RotateEffect.STATIC_DISAPPEAR)
                {
                    result = patternNormal;
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses the picture for the pattern1 word, written as its low0 expression. PICTURE_0 is
        /// used for delays, appearing rotations, and flowing actions that are first in the sentence
        /// or follow a delay. Other flowing actions use the previous action's picture, and all
        /// remaining actions use their own. Example: in a sentence of a static action with
        /// PICTURE_3 followed by a flowing action, the flowing action's pattern names PICTURE_3.
        /// </summary>
        private string getActionPattern1(QFanModel model, Action action, SubActionCollection sentence)
        {
            string result, patternNormal, patternPicture;
            patternNormal = string.Format("(low0({0}))", "PICTURE_0");
            IPicture picture;

            if (action is DelayAction)
            {
                return patternNormal;
            }
            if (action is RotationAction)
            {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_APPEAR ||
                    effect == RotateEffect.STATIC_APPEAR)
                {
                    return patternNormal;
                }
            }

            //set it is the current action picture
            picture = action.Picture;

            //if it is flowing, we get the picture of previous action
            if (action is FlowingAction)
            {
                // Any index that is not above 0 takes the else branch and yields PICTURE_0,
                // because there is no previous action to borrow from.
                int index = sentence.IndexOf(action);

                if (index > 0)
                {
                    if (sentence[index - 1] is DelayAction)
                    {
                        //if previous action is delay
                        //return normal pattern
                        return patternNormal;
                    }
                    else
                    {
                        //set picture of previous action
                        picture = sentence[index - 1].Picture;
                    }
                }
                else
                {
                    result = patternNormal;
                    return result;
                }
            }

            patternPicture = string.Format("(low0({0}))", "PICTURE_" + picture.Id);

            result = patternPicture;



            return result;
        }

        /// <summary>
        /// Same picture choice as getActionPattern1; only the emitted expression differs, here the
        /// mid0/low1 form.
        /// </summary>
        private string getActionPattern2(QFanModel model, Action action, SubActionCollection sentence)
        {
            string result, patternNormal, patternPicture;
            patternNormal = string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_0");
            IPicture picture;

            if (action is DelayAction)
            {
                return patternNormal;
            }
            if (action is RotationAction)
            {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_APPEAR ||
                    effect == RotateEffect.STATIC_APPEAR)
                {
                    return patternNormal;
                }
            }

            //set it is the current action picture
            picture = action.Picture;

            //if it is flowing, we get the picture of previous action
            if (action is FlowingAction)
            {
                int index = sentence.IndexOf(action);

                if (index > 0)
                {
                    if (sentence[index - 1] is DelayAction)
                    {
                        //if previous action is delay
                        //return normal pattern
                        return patternNormal;
                    }
                    else
                    {
                        //set picture of previous action
                        picture = sentence[index - 1].Picture;
                    }
                }
                else
                {
                    result = patternNormal;
                    return result;
                }
            }

            patternPicture = string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_" + picture.Id);

            result = patternPicture;


            return result;
        }

        /// <summary>
        /// Same picture choice as getActionPattern1, emitted in the high1/high0/mid1 form.
        /// </summary>
        private string getActionPattern0(QFanModel model, Action action, SubActionCollection sentence)
        {
            string result, patternNormal, patternPicture;
            patternNormal = string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_0");
            IPicture picture;

            if (action is DelayAction)
            {
                return patternNormal;
            }
            if (action is RotationAction)
            {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_APPEAR ||
                    effect == RotateEffect.STATIC_APPEAR)
                {
                    return patternNormal;
                }
            }

            //set it is the current action picture
            picture = action.Picture;
            //if it is flowing, we get the picture of previous action
            if (action is FlowingAction)
            {
                int index = sentence.IndexOf(action);

                if (index > 0)
                {
                    if (sentence[index - 1] is DelayAction)
                    {
                        //if previous action is delay
                        //return normal pattern
                        return patternNormal;
                    }
                    else
                    {
                        //set picture of previous action
                        picture = sentence[index - 1].Picture;
                    }
                }
                else
                {
                    result = patternNormal;
                    return result;
                }
            }

            patternPicture = string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_" + picture.Id);

            result = patternPicture;


            return result;
        }

        /// <summary>
        /// The low digit holds the type: 1 for static or delay, 2 for twinkle, 3 for a plain
        /// rotation, 4 for other rotations or flowing, and 5 for stepping. Bit 0x10 marks
        /// counter-motorwise direction, bits 0x40 and 0x80 carry sub-modes, and 0x100 marks the
        /// last action. Example: a last, counter-motorwise flowing action with
        /// ROTARY_APPEARING_STATIC gives 0x100, 0x004, 0x10 and 0x40, which make 0x154. Types
        /// matching no branch get only the end flag or 0.
        /// </summary>
        private int getActionModeWord(QFanModel model, Action action, bool isLast, ActionModeCollection modes)
        {
            int modeWord = 0;

            if (isLast)
            {
                modeWord |= 0x100;
            }

            if (action is StaticAction || action is DelayAction)
            {
                //set action to static mode
                modeWord |= 0x001;
            }
            else if (action is TwinkleAction)
            {
                //set if action is twinkle
                modeWord |= 0x002;
            }
            else if (action is RotationAction)
            {
                RotationAction rotateAction = action as RotationAction;
                //set if action is rotating

                if ((action as RotationAction).Effect == RotateEffect.ROTATE)
                {
                    modeWord |= 0x003;
                }
                else
                {
                    modeWord |= 0x004;
                }

                if (rotateAction.Direction == ActionDirection.COUNTER_MOTORWISE)
                {
                    modeWord |= 0x10;
                }

                //get sub mode, resolve as bit to mode
                IEnumerable<ActionMode> actionModes = ActionModeFactory.GetRotateMode(action);
                // Every sub-mode that this rotation maps to and that the table's modes also
                // contain is ORed in. Matches for CRAS and CSAR together give 0xC0, the same as
                // CR.
                foreach (ActionMode m in actionModes)
                {
                    if (modes.Contains(m))
                    {
                        switch (m)
                        {
                            case ActionMode.CRAR:
                            case ActionMode.MRAR:
                            case ActionMode.CR:
                            case ActionMode.MR:
                                modeWord |= 0xC0;
                                break;
                            case ActionMode.CRAS:
                            case ActionMode.MRAS:
                                modeWord |= 0x40;
                                break;
                            case ActionMode.CSAR:
                            case ActionMode.MSAR:
                                modeWord |= 0x80;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else if (action is FlowingAction)
            {
                FlowingAction flowingAction = action as FlowingAction;

                //set if action is flowing action
                modeWord |= 0x004;

                //set direction
                if (flowingAction.Direction == ActionDirection.COUNTER_MOTORWISE)
                {
                    modeWord |= 0x10;
                }

                // STATIC_APPEARING_STATIC adds no sub-mode bits, leaving 0x004 plus the direction
                // bit.
                switch (flowingAction.Effect)
                {
                    case FlowingEffect.STATIC_APPEARING_STATIC:
                        break;
                    case FlowingEffect.ROTARY_APPEARING_ROTARY:
                        modeWord |= 0xC0;
                        break;
                    case FlowingEffect.ROTARY_APPEARING_STATIC:
                        modeWord |= 0x40;
                        break;
                    case FlowingEffect.STATIC_APPEARING_ROTARY:
                        modeWord |= 0x80;
                        break;
                    default:
                        break;
                }
            }
            else if (action is CircleSteppingAction)
            {
                // convertActionString writes this word only into the last mask of a last action;
                // every other mask gets a plain 5.
                modeWord |= 0x005;
            }


            return modeWord;
        }

        /// <summary>
        /// Always 1, whatever the action.
        /// </summary>
        private int getActionParam0(QFanModel model, Action action)
        {
            int result;

            result = 1;

            return result;
        }

        /// <summary>
        /// The shift count is multiplied by the bytes of one picture column, one bit per chip pin
        /// but one. For example, 12 pins need 2 bytes, so shift 5 gives 10.
        /// </summary>
        private int getActionParam2(QFanModel model, Action action, int CountShift)
        {
            // With a single pin the byte count is 0, so param2 is 0. Other action types always get
            // 0 here.
            int result;

            if (action is RotationAction || action is FlowingAction)
            {
                int pinByteCount = (int)Math.Ceiling((double)((model.Chip.Pins.Count - 1) / 8D));
                result = CountShift * pinByteCount;
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// The result counts down from 0x10000. Static, delay and stepping actions keep temp at 1
        /// and so get 0xFFFF. Twinkle keeps shift count 1. Example: a temp of 1000 gives 0xFC18.
        /// </summary>
        private int getActionFlashSpeed(QFanModel model, Action action, out int ShiftCount)
        {
            int flashTime = 0x10000;
            int temp = 1;

            ShiftCount = 1;

            if (action is RotationAction || action is FlowingAction)
            {
                temp = CalcFlashSpeed(model, action, out ShiftCount);
            }
            else if (action is TwinkleAction)
            {
                temp = this.calcFlashSpeed(model, action as TwinkleAction);
            }

            return flashTime - temp;

        }

        /// <summary>
        /// Searches for a step count hc and a shift count whose step time matches the action's
        /// round time in milliseconds. One fan period is taken as (Resolution + 1) columns at
        /// RPM/60 rounds per second. Example with RPM 600 and Resolution 9, giving a 1000 ms
        /// period: at 0.5 rounds per second the round time is 2000 ms, and hc 2 matches exactly
        /// with shift 1. At 2 rounds per second the round time is 500 ms, and shift 2 matches
        /// exactly with hc 1.
        /// </summary>
        public int CalcFlashSpeed(QFanModel model, Action action, out int ShiftCount)
        {
            int rate = 5;
            float fanRoundPerSecond = ((float)model.RPM) / 60f;
            double fanRoundTime = ((double)(model.Resolution + 1)) / ((double)fanRoundPerSecond);
            fanRoundTime *= 1000;
            double actionRoundTime;

            if (action is RotationAction)
            {
                actionRoundTime = ((1d / ((RotationAction)action).RoundPerSecond)) * 1000;
            }
            else
            {
                actionRoundTime = ((1d / ((FlowingAction)action).RoundPerSecond)) * 1000;
            }
            double closestDiff = actionRoundTime;
            int shiftCountTemp = 1;
            int hcTemp = 1;
            int hc;
            int hcRange = 2;
            int hc2Range = 2;
            // When the action turns faster than one fan period, ShiftCount runs from 1 to
            // Resolution/2 - 1 with hc fixed at 1. Otherwise ShiftCount stays 1 and hc runs from 1
            // to 0xFFFF.
            if (actionRoundTime < fanRoundTime)
            {
                hcRange = model.Resolution / 2;
                hc2Range = 2;
            }
            else
            {
                hcRange = 2;
                hc2Range = 0x10000;
            }
            ShiftCount = 1;
            while (ShiftCount < hcRange)
            {
                for (hc = 1; hc < hc2Range; hc++)
                {
                    // Resolution / ShiftCount is integer division, so Resolution 9 with shift 2
                    // gives 4, plus 1 makes 5 columns; at 10 rounds per second that is 500 ms per
                    // step.
                    double stepTime = (((double)((model.Resolution / ShiftCount) + 1)) / ((double)fanRoundPerSecond)) * hc;
                    stepTime *= 1000;
                    double diff = actionRoundTime - stepTime;
                    // A match within 5 ms returns at once, leaving ShiftCount at its current loop
                    // value. Otherwise the closest pair is remembered, and only a strictly smaller
                    // difference replaces it.
                    if (Math.Abs(diff) < rate)
                    {
                        return hc;
                    }
                    if (Math.Abs(closestDiff) > Math.Abs(diff))
                    {
                        closestDiff = diff;
                        hcTemp = hc;
                        shiftCountTemp = ShiftCount;
                    }
                }
                ShiftCount++;
            }
            // If no candidate beat the starting difference, or no loop ran because hcRange was 1
            // or less, the result is hc 1 with shift 1.
            ShiftCount = shiftCountTemp;
            return hcTemp;
        }

        /// <summary>
        /// The value is computed in float and truncated. Example: Frequency 5 at Resolution 100
        /// gives 1000000 / 5 / 100 / 2 = 1000.
        /// </summary>
        private int calcFlashSpeed(QFanModel model, TwinkleAction action)
        {
            int result;

            result = (int)(1000000.0f / action.Frequency / model.Resolution / 2);

            return result;
        }

        /// <summary>
        /// Converts a duration in ms into a countdown value. The duration times 1000 divided by
        /// resolution is subtracted from 0x100000 and shifted down eight bits, so longer durations
        /// give smaller values. The result fits twelve bits while that quotient stays between 0 and
        /// 0x100000. Example: 1500 ms at resolution 100 gives 15000, then 1033576, then 0xFC5.
        /// </summary>
        private int calcTimeValue(int p, int resolution)
        {
            int result;

            result = 0x100000 - (int)((p) * 1000.0f / (float)(resolution));

            result = result >> 8;

            return result;
        }

        /// <summary>
        /// Position ip in the mask refers to the ip-th pin of the mono pin mapping. Each lit pin
        /// sets the bit for its port and foot, so the word is ordered by physical pin rather than
        /// by mapping order. The model's PinMapping must be a MonoPinMapping, or the cast throws.
        /// </summary>
        private int getActionLedSwitch(QFanModel model, SteppingMask mask)
        {
            int result = 0;

            PinId[] pins = ((MonoPinMapping)(model.PinMapping)).Pins.ToArray();

            for (int ip = 0; ip < pins.Length; ip++)
            {
                PinId pin = pins[ip];

                if (mask.IsOn(ip))
                {
                    result |= (1 << this.findPinIndex(pin));
                }
            }

            return result;
        }

        /// <summary>
        /// Each port spans four bits, so port 2 foot 1 maps to bit 9.
        /// </summary>
        private int findPinIndex(PinId pin)
        {
            PinName pinName = PinUtil.ConvertFrom(pin);

            return (int)pinName.Port * 4 + pinName.Feet;
        }

        /// <summary>
        /// Always 1, whatever the action.
        /// </summary>
        private int getActionParam3(QFanModel model, Action action)
        {
            int result;

            result = 1;

            return result;
        }

        /// <summary>
        /// Same rule as getActionCover0, emitted in the low0 form.
        /// </summary>
        private string getActionCover1(QFanModel model, Action action)
        {
            if (!(action is FlowingAction) && !(action is RotationAction))
            {
                return "0x000";
            }

            string result, patternNormal, patternPicture;
            patternNormal = string.Format("(low0({0}))", "PICTURE_0");
            patternPicture = string.Format("(low0({0}))", "PICTURE_" + (action).Picture.Id);

            result = patternPicture;

            if (action is RotationAction)
            {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_DISAPPEAR ||
                    effect == RotateEffect.STATIC_DISAPPEAR)
                {
                    result = patternNormal;
                }
            }

            return result;
        }

        /// <summary>
        /// Same rule as getActionCover0, emitted in the mid0/low1 form.
        /// </summary>
        private string getActionCover2(QFanModel model, Action action)
        {
            if (!(action is FlowingAction) && !(action is RotationAction))
            {
                return "0x000";
            }

            string result, patternNormal, patternPicture;
            patternNormal = string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_0");
            patternPicture = string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_" + (action).Picture.Id);

            result = patternPicture;

            if (action is RotationAction)
            {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_DISAPPEAR ||
                    effect == RotateEffect.STATIC_DISAPPEAR)
                {
                    result = patternNormal;
                }
            }
            return result;

        }

        /// <summary>
        /// Always 0; it is written as the last token of every action record.
        /// </summary>
        private int getActionReserve(QFanModel model, Action action)
        {
            int result;

            result = 0;

            return result;
        }

        #endregion
    }
}
