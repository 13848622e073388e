/*
 * Builds DW data text for a QFan model's action tables. Convert can first write a power-on block
 * copied from one entry of model.ActionTable, then writes one Sentence block for each entry. Every
 * block has a fixed Step1 row, one step for each action and an END record. convertActionString
 * turns one action into hex words by calling the get* helpers for the mode word, time, flash
 * speed, params and picture expressions. The picture helpers look at the previous action in the
 * same sentence, so the sentence passed in must be the one holding the action.
 */
using System.Linq;
using System.Text;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters
{
    /// <summary>
    /// Holds only constants and no instance state, so each call works from its arguments alone.
    /// </summary>
    class ColorActionDataConverter
    {
        /// <summary>
        /// Prefix for the power-on table's labels, e.g. Action_Table_Step2 for its first action.
        /// </summary>
        const string LABEL_POWER_ON_PLAY_TABLE = "Action_Table";
        /// <summary>
        /// Sentence labels are numbered from 1 in model.ActionTable order, e.g. Sentence2_Step3 for
        /// the second action of the second table.
        /// </summary>
        const string LABEL_SENTENCE_TABLE = "Sentence";

        /// <summary>
        /// The mode collection is derived once from the whole action table and the same instance
        /// goes to every step, so each rotation's mode bits depend on all tables and not only its
        /// own.
        /// </summary>
        public string Convert(QFanModel model)
        {
            ActionModeCollection modes = ActionModeFactory.GetMode(model.ActionTable);
            StringBuilder builder = new StringBuilder();
            // This header line is written even when the power-on block below is skipped.
            builder.AppendLine("Action_Table:");          
            #region 造开机画面参数
                // The power-on block is written only when it is enabled and PowerOnPlayTable is a
                // valid index. A negative or too-large index skips it silently, and the Sentence
                // blocks are still written.
                if (model.EnabledPowerOnPlayTable
                    && model.PowerOnPlayTable >= 0 && model.PowerOnPlayTable < model.ActionTable.Count)
                {
                    SubActionCollection subActionTable = model.ActionTable[model.PowerOnPlayTable];

                    #region Action_Table_Step1:
                    builder.AppendLine("Action_Table_Step1:");
                    // Step1 is built from PowerOnDelayInMs and the model resolution, not from any
                    // action's duration.
                    builder.AppendLine(generateFirstStepString(model.PowerOnDelayInMs, model.Resolution));
                    #endregion

                    #region Action_Table_Step2, Action_Table_Step3 ...
                        for (int index = 0; index < subActionTable.Count; index++)
                        {
                            Action subAction = subActionTable[index];
                            // Action steps start at 2 because Step1 is the fixed first row, so 3
                            // actions get Step2, Step3 and Step4.
                            int stepNo = index + 2;
                            builder.AppendLine(string.Format("{0}_Step{1}:", LABEL_POWER_ON_PLAY_TABLE, stepNo));
                            // Only the final action gets isLast, which adds the 0x100 bit to its
                            // mode word.
                            bool isLast = index == subActionTable.Count - 1;
                            builder.AppendLine(convertActionString(model, subAction, modes, isLast, subActionTable));
                            builder.AppendLine();
                        }
                    #endregion

                    #region Action_Table_END
                    builder.AppendLine("Action_Table_END:");
                    // When looping, END refers to Step2; otherwise it refers to Step{Count+1}, the
                    // label of the last action step. For an empty table that label is Step1.
                    builder.AppendLine(generateENDAction("Action_Table_Step2", string.Format("{0}_Step{1}", LABEL_POWER_ON_PLAY_TABLE, subActionTable.Count + 1), subActionTable.Loop));
                    #endregion
                }
            #endregion

            #region 造操作模式参数
            // Every table becomes a Sentence, including the one already written above as the
            // power-on block, so those actions appear twice in the output.
            int sentenceNo = 1;
            foreach (SubActionCollection subActionTable in model.ActionTable)
            {
                builder.AppendLine(string.Format("{0}{1}:", LABEL_SENTENCE_TABLE, sentenceNo));

                #region Sentence_Step1:
                builder.AppendLine(string.Format("{0}{1}_Step1:", LABEL_SENTENCE_TABLE, sentenceNo));
                // Sentence Step1 also uses the power-on delay, so every sentence starts with the
                // same row as the power-on block.
                builder.AppendLine(generateFirstStepString(model.PowerOnDelayInMs, model.Resolution));
                #endregion

                #region Sentence_Step2, Sentence_Step3 ...
                for (int index = 0; index < subActionTable.Count; index++)
                {
                    int stepNo = index + 2;
                    builder.AppendLine(string.Format("{0}{1}_Step{2}:", LABEL_SENTENCE_TABLE, sentenceNo, stepNo));
                    Action subAction = subActionTable[index];
                    bool isLast = index == subActionTable.Count - 1;
                    builder.AppendLine(convertActionString(model, subAction, modes, isLast, subActionTable));
                    builder.AppendLine();
                }
                #endregion

                #region Sentence_END
                builder.AppendLine(LABEL_SENTENCE_TABLE + sentenceNo + "_END:");
                // Same END rule as the power-on block: Step2 of this sentence when it loops, its
                // last step label otherwise.
                builder.AppendLine(generateENDAction(string.Format("{0}{1}_Step2", LABEL_SENTENCE_TABLE, sentenceNo),
                    string.Format("{0}{1}_Step{2}", LABEL_SENTENCE_TABLE, sentenceNo, subActionTable.Count + 1),
                    subActionTable.Loop));
                #endregion

                sentenceNo++;
            }
            #endregion

            // Adds one trailing blank line after the last block.
            builder.AppendLine(string.Empty);
            return builder.ToString();
        }
       
        #region 生成：首行动作
        /// <summary>
        /// Builds the Step1 rows. The duration is (delay + 1000) / 2 ms in integer math, so a 0 ms
        /// delay gives 500 ms; calcTimeValue then converts it. The row refers to PICTURE_0 through
        /// the same mid0/low1/low0/high expressions used for pictures, followed by four zero words.
        /// </summary>
        private string generateFirstStepString(int powerOnDelayInMs, int resolution)
        {
            int p = (powerOnDelayInMs + 1000) / 2;
            int timeValue = calcTimeValue(p, resolution);
            // timelow holds bits 8 to 15 and timehigh holds bits 0 to 7. They are written in that
            // order, so the higher byte comes first, as in convertActionString.
            byte timelow = (byte)((timeValue >> 8) & 0x00FF);
            byte timehigh = (byte)(timeValue & 0x00FF);
            // {0:X3} pads to three hex digits, e.g. 15 is written as 0x00F.
            return "DW\t" + (string.Format("0x001, 0x{0:X3}, 0x{1:X3}, 0x0FF, 0x0FF, " +
                     "0x001, 0x001, 0x001, 0x001, 0x001, 0x000, 0x001\r\nDW", timelow, timehigh))
                     + "\t((mid0(PICTURE_0)<<4)+(low1(PICTURE_0))), (low0(PICTURE_0)), " +
                     "((high1(PICTURE_0)&0x03)<<8)+(high0(PICTURE_0)<<4)+(mid1(PICTURE_0))\r\n" +
                     "DW\t0x000, 0x000, 0x000, 0x000\r\n\r\n";
        }
        #endregion

        #region 生成：末行动作
        /// <summary>
        /// The loop form writes the three address expressions of loopActionName followed by 14 zero
        /// words. The non-loop form writes 0x3FF, then the expressions of nonLoopActionName, then
        /// 13 zero words. Both forms therefore hold 17 values.
        /// </summary>
        private string generateENDAction(string loopActionName, string nonLoopActionName, bool loop)
        {
            StringBuilder builder = new StringBuilder();
            if (loop)
            {
                builder.AppendLine(string.Format("DW ((mid0({0})<<4)+low1({0})), (low0({0})), (((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", loopActionName));
                builder.AppendLine("DW\t0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000");
            }
            else
            {
                builder.AppendLine("DW\t0x3FF, " + string.Format("((mid0({0})<<4)+low1({0})), (low0({0})), (((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", nonLoopActionName));
                builder.AppendLine("DW\t0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000");
            }
            builder.AppendLine();
            return builder.ToString();
        }
        #endregion
        
        #region 生成一行动作Action，造出一组IC指令
        /// <summary>
        /// Builds one action's record: 12 numeric words formatted as 0x{X3}, then the six picture
        /// expressions pattern2, pattern1, pattern0, cover2, cover1 and cover0, then reserve. That
        /// makes 19 items, split into DW lines of 12, so each record takes a 12-word line and a
        /// 7-word line. Each pattern or cover triple is the three parts of one PICTURE_n label.
        /// </summary>
        protected string convertActionString(QFanModel model, Action action, ActionModeCollection modes, bool isLast, SubActionCollection sentence)
        {
            int p = action.DurationInMs;
            // With IXBEZO_RGB27 the duration is halved before conversion, e.g. 1000 ms becomes 500
            // ms; other schemes use the full value.
            if (model.ColorScheme == ColorScheme.IXBEZO_RGB27)
            {
                p = p/2;
            }
            int modeWord = getActionModeWord(model, action, isLast, modes);
            int timeValue = calcTimeValue(p, model.Resolution);
            int flashSpeed, CountShift;
            // CountShift is set as an out value by the flash-speed search and then feeds both the
            // tenth word and param2.
            flashSpeed = getActionFlashSpeed(model, action, out CountShift);
            int param0 = getActionParam0(model, action);
            int param2 = getActionParam2(model, action, CountShift);
            int param3 = getActionParam3(model, action);
            string pattern0 = getActionPattern0(model, action, sentence);
            string pattern1 = getActionPattern1(model, action, sentence);
            string pattern2 = getActionPattern2(model, action, sentence);
            string cover0 = getActionCover0(model, action);
            string cover1 = getActionCover1(model, action);
            string cover2 = getActionCover2(model, action);
            int reserve = getActionReserve(model, action);
            int hex_per_line = 12;
            // A circle-stepping action writes one 19-item record for each stepping mask. Its time
            // is always recomputed from DurationInMs / 2, whatever the color scheme, and its high
            // time word keeps only bits 8 to 11. The four bytes of the LED switch take the place
            // of the param0, 1, 1, param0 words. An empty SteppingMasks list yields no rows.
            if (action is CircleSteppingAction)
            {
                timeValue = calcTimeValue(action.DurationInMs / 2, model.Resolution);
                CircleSteppingAction act = action as CircleSteppingAction;
                var buff = new StringBuilder();
                var tempModeWord = 5;
                var maskIndex = 0;
                foreach (var mask in act.SteppingMasks)
                {
                    // The test compares by position, so only the final mask row gets the
                    // last-step mode word.
                    tempModeWord = (maskIndex++ == act.SteppingMasks.Count - 1 && isLast) ? modeWord : 5;
                    var ledSwitch = getActionLedSwitch(model, mask);
                    // The 32-bit LED switch is written as four bytes, lowest byte first.
                    var list = new int[] { tempModeWord, (byte)((timeValue >> 8) & 0x000F), (byte)(timeValue & 0x00FF)
                ,(byte)((flashSpeed >> 8) & 0x00FF), (byte)(flashSpeed & 0x00FF), ledSwitch & 0x00FF
                ,(ledSwitch >> 8 )& 0x00FF,(ledSwitch >> 16 )& 0x00FF,(ledSwitch >> 24 )& 0x00FF
                , CountShift, param2,param3 }.Select(num => string.Format("0x{0:X3}", num))
                        .Concat(new[] { pattern2, pattern1, pattern0, cover2, cover1, cover0 })
                        .Concat(new[] { string.Format("0x{0:X3}", reserve) });
                    var NPL = hex_per_line;
                    var sb = new StringBuilder();
                    // Takes up to 12 items for each DW line and skips them until none remain, so
                    // 19 items give lines of 12 and 7.
                    while (list.Any())
                    {
                        sb.AppendLine("DW\t" + string.Join(", ", list.Take(NPL)));
                        list = list.Skip(NPL);
                    }
                    buff.Append(sb.ToString());
                    // A blank line separates one mask's rows from the next.
                    buff.AppendLine();
                }
                return buff.ToString();
            }
            else
            {
                // Word order is mode, time high byte, time low byte, flash high byte, flash low
                // byte, param0, 1, 1, param0, CountShift, param2, param3.
                var list = new int[] { modeWord, (byte)((timeValue >> 8) & 0x00FF), (byte)(timeValue & 0x00FF)
                ,(byte)((flashSpeed >> 8) & 0x00FF), (byte)(flashSpeed & 0x00FF), param0, 1, 1, param0, CountShift, param2,param3 }.Select(num => string.Format("0x{0:X3}", num))
                         .Concat(new[] { pattern2, pattern1, pattern0, cover2, cover1, cover0 })
                         .Concat(new[] { string.Format("0x{0:X3}", reserve) });
                var sb = new StringBuilder();
                while (list.Any())
                {
                    sb.AppendLine("DW\t" + string.Join(", ", list.Take(hex_per_line)));
                    list = list.Skip(hex_per_line);
                }
                return sb.ToString();
            }
        }
        #endregion

        #region 各工程参数说明

        #region 计算时间，生成[动作1]段中 mnp0, mnp1参数
        /// <summary>
        /// Returns 0x000 for any action that is neither flowing nor rotation. A rotation with
        /// STATIC_APPEAR or STATIC_DISAPPEAR gets the high-part expression of PICTURE_0. Every
        /// other flowing or rotation action gets the same expression for its own picture, e.g. Id 3
        /// gives ...high1(PICTURE_3)....
        /// </summary>
        private string getActionCover0(QFanModel model, Action action)
        {
            if (!(action is FlowingAction) && !(action is RotationAction))
            {
                return "0x000";
            }
            string PICTURE_0 = string.Format("PICTURE_{0}", "0");
            var pic_0 = string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", PICTURE_0);
            if (action is RotationAction)
            {
                var effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.STATIC_APPEAR || effect == RotateEffect.STATIC_DISAPPEAR)
                {
                    return string.Format("{0}", pic_0);
                }
            }
            //default as FB,FA and ROTATE_DISAPPEAR,RA
            return string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_" + action.Picture.Id);
        }
        #endregion

        #region [动作1]段中的图象
        /// <summary>
        /// Picks the picture for the low0 pattern word. Delay actions, and rotations with
        /// ROTATE_APPEAR or STATIC_APPEAR, use PICTURE_0. A flowing action uses the picture of the
        /// action just before it in the sentence, or PICTURE_0 when it is first or follows a delay.
        /// Any other action uses its own picture.
        /// </summary>
        private string getActionPattern1(QFanModel model, Action action, SubActionCollection sentence)
        {
            string PICTURE_0 = string.Format("PICTURE_{0}", "0");
            string pic_0 = string.Format("(low0({0}))", PICTURE_0);
            if (action is DelayAction)
            {
                return pic_0;
            }
            if (action is RotationAction)
            {
                var effect = ((RotationAction)action).Effect;
                if (effect == RotateEffect.ROTATE_APPEAR || effect == RotateEffect.STATIC_APPEAR)
                    return pic_0;
            }
            IPicture picture = action.Picture;
            if (action is FlowingAction)
            {
                // The position comes from IndexOf. An index of 0 or below takes the PICTURE_0
                // branch, and index - 1 is read only when the index is positive.
                int index = sentence.IndexOf(action);
                if (index > 0)
                {
                    if (sentence[index - 1] is DelayAction)
                        return pic_0;
                    picture = sentence[index - 1].Picture;
                }
                else
                {
                    return pic_0;
                }

            }

            return string.Format("(low0({0}))", "PICTURE_" + picture.Id);
        }
        #endregion

        #region [动作1]段中的图象
        /// <summary>
        /// Same choice as getActionPattern1, emitting the mid0/low1 form for the picture it
        /// selects.
        /// </summary>
        private string getActionPattern2(QFanModel model, Action action, SubActionCollection sentence)
        {
            string PICTURE_0 = string.Format("PICTURE_{0}", "0");
            string pic_0 = string.Format("((mid0({0})<<4)+low1 ({0}))", PICTURE_0);

            if (action is DelayAction)
                return pic_0;
            if (action is RotationAction)
            {
                var effect = ((RotationAction)action).Effect;
                if (effect == RotateEffect.ROTATE_APPEAR || effect == RotateEffect.STATIC_APPEAR)
                    return pic_0;
            }
            IPicture picture = action.Picture;
            if (action is FlowingAction)
            {
                int index = sentence.IndexOf(action);
                if (index > 0)
                {
                    if (sentence[index - 1] is DelayAction)
                        return pic_0;
                    picture = sentence[index - 1].Picture;
                }
                else
                {
                    return pic_0;
                }

            }

            return string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_" + picture.Id);
        }
        #endregion

        #region [动作1]段中的图象
        /// <summary>
        /// Same choice as getActionPattern1, emitting the high-part form for the picture it
        /// selects.
        /// </summary>
        private string getActionPattern0(QFanModel model, Action action, SubActionCollection sentence)
        {
            string PICTURE_0 = string.Format("PICTURE_{0}", "0");
            string pic_0 = string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", PICTURE_0);

            if (action is DelayAction)
                return pic_0;
            if (action is RotationAction)
            {
                var effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_APPEAR || effect == RotateEffect.STATIC_APPEAR)
                    return pic_0;
            }

            IPicture picture = action.Picture;
            if (action is FlowingAction)
            {
                int index = sentence.IndexOf(action);
                if (index > 0)
                {
                    if (sentence[index - 1] is DelayAction)
                        return pic_0;
                    picture = sentence[index - 1].Picture;
                }
                else
                {
                    return pic_0;
                }
            }
            return string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_" + picture.Id);

        }
        #endregion

        #region 计算动作mode值
        /// <summary>
        /// ORs bits together. 0x100 marks the last step. The low bits give the action kind: 1 for
        /// static or delay, 2 for twinkle, 3 for a plain ROTATE, 4 for other rotations and for
        /// flowing, 5 for circle stepping. 0x10 marks counter-motorwise. 0x40, 0x80 or 0xC0 come
        /// from the effect. E.g. a last, counter-motorwise ROTARY_APPEARING_STATIC flowing action
        /// gives 0x100|0x4|0x10|0x40 = 0x154.
        /// </summary>
        private int getActionModeWord(QFanModel model, Action action, bool isLast, ActionModeCollection modes)
        {
            int modeword = 0;
            if (isLast)
            {
                modeword |= 0x100;
            }
            if (action is StaticAction || action is DelayAction)
            {
                modeword |= 0x1;
            }
            else if (action is TwinkleAction)
            {
                modeword |= 0x2;
            }
            else if (action is RotationAction)
            {
                var rot = action as RotationAction;
                if ((action as RotationAction).Effect == RotateEffect.ROTATE)
                    modeword |= 0x3;
                else
                    modeword |= 0x4;
                if (rot.Direction == ActionDirection.COUNTER_MOTORWISE)
                    modeword |= 0x10;
                // A rotation's effect bits are added only for its rotate modes that also appear in
                // the table-wide modes. Several matches OR together, so 0x40 and 0x80 together
                // make 0xC0.
                var RotateModes = ActionModeFactory.GetRotateMode(action);
                foreach (var rm in RotateModes)
                {
                    if (modes.Contains(rm))
                    {
                        switch (rm)
                        {
                            case ActionMode.CRAR:
                            case ActionMode.MRAR:
                            case ActionMode.CR:
                            case ActionMode.MR:
                                modeword |= 0xC0;
                                break;
                            case ActionMode.CRAS:
                            case ActionMode.MRAS:
                                modeword |= 0x40;
                                break;
                            case ActionMode.CSAR:
                            case ActionMode.MSAR:
                                modeword |= 0x80;
                                break;
                        }

                    }
                }
            }
            else if (action is FlowingAction)
            {
                var fa = action as FlowingAction;
                modeword |= 0x4;
                if (fa.Direction == ActionDirection.COUNTER_MOTORWISE)
                    modeword |= 0x10;
                switch (fa.Effect)
                {
                    case FlowingEffect.STATIC_APPEARING_STATIC:
                        break;
                    case FlowingEffect.ROTARY_APPEARING_ROTARY:
                        modeword |= 0xC0;
                        break;
                    case FlowingEffect.ROTARY_APPEARING_STATIC:
                        modeword |= 0x40;
                        break;
                    case FlowingEffect.STATIC_APPEARING_ROTARY:
                        modeword |= 0x80;
                        break;
                }
            }
            else if (action is CircleSteppingAction)
            {
                modeword |= 0x5;
            }
            return modeword;
        }
        #endregion

        #region 计算动作指令的0，1，2，3个参数
        private int getActionParam0(QFanModel model, Action action)
        {
            //常量
            return 1;
        }

        /// <summary>
        /// For rotation and flowing actions, the result is CountShift times the bytes needed for
        /// the chip's pins at 8 per byte, rounded up; e.g. 12 pins need 2 bytes, and CountShift 3
        /// then gives 6. Every other action gives 0.
        /// </summary>
        private int getActionParam2(QFanModel model, Action action, int CountShift)
        {
            if (action is RotationAction || action is FlowingAction)
            {
                //8LED为1字节，不足1字节按1字节
                var bytes_per_puls = System.Math.Ceiling(model.Chip.Pins.Count / 8.0);
                return CountShift * (int)bytes_per_puls;
            }
            return 0;
        }

        /// <summary>
        /// Returns 0x10000 minus the tick count. Static, delay and circle actions keep result 1 and
        /// so give 0xFFFF, which is written as the bytes 0xFF and 0xFF. ShiftCount stays 1 unless
        /// the rotation or flowing search changes it.
        /// </summary>
        private int getActionFlashSpeed(QFanModel model, Action action, out int ShiftCount)
        {
            int maxval = 0x10000;
            int result = 1;
            ShiftCount = 1;
            if (action is RotationAction || action is FlowingAction)
            {
                result = CalcFlashSpeed(model, action, out ShiftCount);
            }
            else if (action is TwinkleAction)
            {
                result = calcFlashSpeed(model, action as TwinkleAction);
            }
            return maxval - result;
        }
        /// <summary>
        /// Searches for the tick count i and shift s whose time (Resolution/s + 1) / freq * i *
        /// 1000 ms best matches the action's period. Resolution/s is integer division. Example: RPM
        /// 1200 gives freq 20, and with Resolution 199 and a 500 ms period the search reaches s =
        /// 20, where 199/20 = 9 and 10/20*1000 = 500, so it returns 1 with ShiftCount 20.
        /// </summary>
        public int CalcFlashSpeed(QFanModel model, Action action, out int ShiftCount)
        {
            // A candidate within 5 ms returns at once, and ShiftCount keeps the loop's value at
            // that moment.
            int tolerance = 5;
            float freq = model.RPM / 60f;
            // With RPM 1200 and Resolution 199 this is 200 / 20 * 1000 = 10000 ms.
            double tick_ms = (model.Resolution + 1.0) / freq * 1e3;
            double roundPerSecond;
            if (action is RotationAction)
            {
                var rot = action as RotationAction;
                // This variable holds the period in ms, not a rate; e.g. 2 rounds per second gives
                // 500 ms.
                roundPerSecond = 1.0 / (rot.RoundPerSecond) * 1e3;
            }
            else
            {
                var fa = action as FlowingAction;
                roundPerSecond = 1.0 / (fa.RoundPerSecond) * 1e3;
            }
            double delt = roundPerSecond;
            int ShiftValue = 1;
            int result_tick = 1;
            int i;
            int Shift = 2;
            int Steps = 2;
            // A period shorter than tick_ms tries shifts 1 to Resolution/2 - 1 with i fixed at 1.
            // A longer period uses shift 1 only and tries i from 1 to 0xFFFF. If Resolution/2 is 1
            // or less the outer loop never runs, and the result is 1 with shift 1.
            if (roundPerSecond < tick_ms)
            {
                Shift = model.Resolution / 2;
                Steps = 2;
            }
            else
            {
                Shift = 2;
                Steps = 0x10000;
            }
            for (ShiftCount = 1; ShiftCount < Shift; ShiftCount++)
            {
                for (i = 1; i < Steps; i++)
                {
                    var tick_ms_i = (model.Resolution / ShiftCount + 1.0) / freq * i * 1e3;
                    var tm = roundPerSecond - tick_ms_i;
                    if (System.Math.Abs(tm) < tolerance)
                    {
                        return i;
                    }
                    // Otherwise the closest candidate so far is kept. delt starts at the full
                    // period, and the strict comparison keeps the first of several equal errors.
                    if (System.Math.Abs(delt) > System.Math.Abs(tm))
                    {
                        delt = tm;
                        result_tick = i;
                        ShiftValue = ShiftCount;
                    }
                }
            }
            ShiftCount = ShiftValue;
            return result_tick;
        }
        /// <summary>
        /// Computes 1e6 / Frequency, divides by Resolution and then by 4, and truncates; e.g.
        /// Frequency 10 and Resolution 100 give 250.
        /// </summary>
        private int calcFlashSpeed(QFanModel model, TwinkleAction action)
        {
            return (int)((1e6F / action.Frequency) / model.Resolution / 2 / 2);
        }
        #endregion

        #region 计算时间
        /// <summary>
        /// Subtraction binds tighter than &gt;&gt;, so this is (0x100000 - p*1000/resolution)
        /// &gt;&gt; 8. E.g. p 500 with resolution 100 gives (1048576 - 5000) &gt;&gt; 8 = 4076
        /// (0xFEC), and longer times give smaller values.
        /// </summary>
        private int calcTimeValue(int p, int resolution)
        {
            return 0x100000 - (int)(p * 1000.0F / resolution) >> 8;
        }
        #endregion

        #region 生成，将mask转化成8个LED的点灭状态
        /// <summary>
        /// For each pin-mapping entry i whose mask bit is on, sets the bits of its R, G and B pins
        /// at index Port*4 + Feet. E.g. Port value 2 with Feet 1 sets bit 9.
        /// </summary>
        private int getActionLedSwitch(QFanModel model, SteppingMask mask)
        {
            var result = 0;
            var pins = (model.PinMapping as ColorLedPinMapping).Pins.ToArray();
            for (int i = 0; i < pins.Length; i += 1)
            {
                var p = pins[i];
                if (!mask.IsOn(i))
                {
                    continue;
                }
                var R_PinId = p.R;
                var G_PinId = p.G;
                var B_PinId = p.B;
                result |= 1 << findPinIndex(R_PinId);
                result |= 1 << findPinIndex(G_PinId);
                result |= 1 << findPinIndex(B_PinId);
            }
            return result;
        }
        private int findPinIndex(PinId pin)
        {
            //Index=port*4+sub_id
            var name = PinUtil.ConvertFrom(pin);
            var index = (int)name.Port * 4 + name.Feet;
            return index;
        }
        #endregion

        /// <summary>
        /// Always 1; written as the twelfth numeric word.
        /// </summary>
        private int getActionParam3(QFanModel model, Action action)
        {
            //常量
            return 1;
        }
        //字段
        private string getActionCover1(QFanModel model, Action action)
        {
            // Same choice as getActionCover0, emitting the low0 form.
            if (!(action is FlowingAction) && !(action is RotationAction))
            {
                return "0x000";
            }
            string PICTURE_0 = string.Format("PICTURE_{0}", "0");
            string pic_0 = string.Format("(low0({0}))", PICTURE_0);

            if (action is RotationAction)
            {
                var effect = ((RotationAction)action).Effect;
                if (effect == RotateEffect.STATIC_APPEAR || effect == RotateEffect.STATIC_DISAPPEAR)
                {
                    return string.Format("{0}", pic_0);
                }
            }
            //default as RotateEffect.ROTATE_APPEAR or FA / FB.
            return string.Format("(low0({0}))", "PICTURE_" + action.Picture.Id);
        }
        //字段
        private string getActionCover2(QFanModel model, Action action)
        {
            // Same choice as getActionCover0, emitting the mid0/low1 form.
            if (!(action is FlowingAction) && !(action is RotationAction))
            {
                return "0x000";
            }

            string PICTURE_0 = string.Format("PICTURE_{0}", "0");
            string pic_0 = string.Format("((mid0({0})<<4)+low1 ({0}))", PICTURE_0);

            if (action is RotationAction)
            {
                var effect = ((RotationAction)action).Effect;
                if (effect == RotateEffect.STATIC_APPEAR || effect == RotateEffect.STATIC_DISAPPEAR)
                {
                    return string.Format("{0}", pic_0);
                }
            }
            //default as FB,FA and ROTATE_DISAPPEAR,RA
            return string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_" + action.Picture.Id);
        }
        /// <summary>
        /// Always 0; written as the last of the 19 items.
        /// </summary>
        private int getActionReserve(QFanModel model, Action action)
        {
            //常量
            return 0;
        }
        #endregion
    }
}
