/*
 * Turns the model's action table into assembler data rows: each sentence gets a start label, one
 * labelled row per action, an end label and then one closing word. Convert walks the sentences and
 * their actions in order and hands each action to GenerateAction. GenerateAction packs a mode word
 * from ModeIndex, a duration in 100 ms units, a half-period flash speed and a picture address into
 * one row. Picture addresses point at PICTURE_n labels, so picture ids must be set before Convert
 * runs and must match the labels written for the picture data.
 */
using System;
using System.Linq;
using System.Text;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps.Converters
{
    class NY8ActionConverter
    {
        bool generatePic0 = false;
        /// <summary>
        /// Duration unit in milliseconds; every duration is divided by it and truncated.
        /// </summary>
        const int MIN_TIME = 100;

        public string Convert(QFanModel model)
        {
            generatePic0 = false;
            var sb = new StringBuilder();
            sb.AppendLine("Action_Table:");
            sb.AppendLine();

            // Sentence and step numbers both start at 1, so the first row label is
            // Action_Table_S1_Step1.
            int sentenceNo = 0;
            foreach (var sentence in model.ActionTable)
            {
                sentenceNo++;
                sb.AppendLine(string.Format("Action_Table_S{0}:", sentenceNo));

                int step = 1;

                foreach (var action in sentence)
                {
                    sb.AppendLine(string.Format("Action_Table_S{0}_Step{1}:", sentenceNo, step++));

                    var isLast = action == sentence[sentence.Count - 1] && (sentence == model.ActionTable[model.ActionTable.Count - 1]);
                    sb.AppendLine(GenerateAction(model, action, isLast, sentence));
                }
                sb.AppendLine(string.Format("Action_Table_S{0}_END:", sentenceNo));

                if (sentence.Loop)
                {
                    // A looping sentence ends with the address of its own first row split into mid and
                    // low bytes.
                    sb.AppendLine(string.Format("DW\t((Mid(Action_Table_S{0})<<8)+Low(Action_Table_S{0}))", sentenceNo));
                }
                else
                {
                    // A non-looping sentence ends with this fixed word in place of a return
                    // address.
                    sb.AppendLine("DW\t0x3FFF");
                }
            }

            return sb.ToString();
        }

        string GenerateAction(QFanModel model, Action action, bool isLast, SubActionCollection sentence)
        {
            int mode = ModeIndex(model, action, sentence);
            int duration = DurationTime(action.DurationInMs);
            int speed = FlashSpeed(action);
            string pic = OutputPatternAddress(action);

            var sb = new StringBuilder();
            // Each row is nine words: mode, duration, speed, picture address and five zero words.
            sb.Append(string.Format("DW\t{0}, {1}, {2}, {3}, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000",
                "0x" + mode.ToString("X04"),
                "0x" + duration.ToString("X04"),
                "0x" + speed.ToString("X04"),
                pic
                ));
            sb.AppendLine();

            return sb.ToString();
        }

        int ModeIndex(QFanModel model, Action action, SubActionCollection sentence)
        {
            int mode = 0;

            // Only the last action of a sentence gets end flags, and the flags differ for looping
            // and non-looping sentences.
            if (action == sentence[sentence.Count - 1])
            {
                if (sentence.Loop)
                {
                    mode |= 0x40;
                }
                else
                {
                    mode |= 0x440;
                }
            }

            // Delay rows never get the counter-clockwise bit.
            if (!(action is DelayAction) && model.MotorDirection == RotationDirection.COUNTER_CLOCKWISE)
            {
                mode |= 0x10;
            }

            if (action is StaticAction)
            {
                mode |= 0x1;
            }
            else if (action is TwinkleAction)
            {
                mode |= 0x2;
            }

            System.Diagnostics.Debug.Assert(mode != 0);

            return mode;
        }

        int FlashSpeed(Action action)
        {
            if (action is TwinkleAction)
            {
                // Gives the half period in milliseconds; for example, a twinkle frequency of 5
                // gives 1000 / 10 = 100.
                return (int)(1000 / ((action as TwinkleAction).Frequency * 2));
            }

            return 0;
        }

        int DurationTime(int duration)
        {
            // Integer division truncates, so 250 ms becomes 2 and anything under 100 ms becomes 0.
            return duration / MIN_TIME;
        }

        string OutputPatternAddress(Action action)
        {
            if (action is DelayAction)
            {
                return "0x0000";
            }

            return string.Format("((Mid(PICTURE_{0})<<8)+Low(PICTURE_{1}))", action.Picture.Id, action.Picture.Id);
        }
    }
}
