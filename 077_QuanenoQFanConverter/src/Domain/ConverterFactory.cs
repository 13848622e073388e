/*
 * Builds the pictures and steps of a project from its model. Pictures take their size from the
 * model, and the model's colour scheme decides between mono and colour. A Vixen file becomes one
 * colour frame per line, all kept together in a VixenPicture. Each action creator stores the
 * picture and timing it is given. Rotation and flowing actions also store their direction relative
 * to the motor, worked out once, when the action is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// Makes the pictures and actions of a model. Directions come in as turning directions and
    /// are kept relative to the motor's direction, so the model's MotorDirection must be set
    /// before any action is made.
    /// </summary>
    public class ConverterFactory
    {
        private readonly QFanModel model;

        public ConverterFactory(QFanModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// An empty picture of the model's size: mono in the mono scheme, in colour otherwise.
        /// </summary>
        public IPicture CreatePicture()
        {
            // MonoPicture reads Resolution and LedCount from the model in its constructor; the
            // colour picture needs both set here.
            if (this.model.ColorScheme == ColorScheme.IXBEZO_MONO)
            {
                return new MonoPicture(this.model);
            }
            return new ColorPicture() { Resolution = this.model.Resolution, LedCount = this.model.LedCount };
        }

        /// <summary>
        /// Reads a Vixen sequence: one frame a line, for each column of the picture the values of
        /// every LED, three a LED in the given channel order.
        /// </summary>
        public IPicture CreateVixenPicture(string fileName, ColorLEDType order)
        {
            // Any run of one to three digits is one value, so any other character separates
            // values, and a longer run splits into threes ("1234" gives 123 and 4).
            Regex value = new Regex(@"\d{1,3}");
            List<VixenSinglePicture> frames = new List<VixenSinglePicture>();
            foreach (string line in File.ReadAllLines(fileName))
            {
                int[] values = value.Matches(line).Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();
                // A blank line, or a line without digits, adds no frame and does not count toward
                // the frame order.
                if (values.Length == 0)
                {
                    continue;
                }
                VixenSinglePicture frame = new VixenSinglePicture() { Resolution = this.model.Resolution, LedCount = this.model.LedCount };
                for (int x = 0; x < this.model.Resolution; x++)
                {
                    for (int y = 0; y < this.model.LedCount; y++)
                    {
                        // Values lie column by column, three per LED. With 16 LEDs, column 2 LED 5
                        // starts at (2 * 16 + 5) * 3 = 111 and takes values 111 to 113.
                        int at = (x * this.model.LedCount + y) * 3;
                        // On a short line, the first LED without three values ends its column.
                        // Every later LED lies further on and fails the same test, so the rest of
                        // the frame stays black.
                        if (at + 2 >= values.Length)
                        {
                            break;
                        }
                        frame[x, y] = toDot(order, values[at], values[at + 1], values[at + 2]);
                    }
                }
                frames.Add(frame);
            }
            // With no frames, the VixenPicture reports Resolution and LedCount as 0.
            return new VixenPicture(frames);
        }

        public Action CreateDelay(int durationInMs)
        {
            return new DelayAction(this.model) { DurationInMs = durationInMs };
        }

        /// <summary>
        /// A Vixen sequence gives a Vixen action, which plays its frames.
        /// </summary>
        public Action CreateStaticAction(IPicture picture, int durationInMs)
        {
            // VixenAction derives from StaticAction, so ActionModeFactory gives it the Static mode
            // too.
            StaticAction action = picture is VixenPicture ? new VixenAction(this.model) : new StaticAction(this.model);
            action.Picture = picture;
            action.DurationInMs = durationInMs;
            return action;
        }

        public Action CreateTwinkleAction(IPicture picture, int durationInMs, float frequency)
        {
            return new TwinkleAction(this.model) { Picture = picture, DurationInMs = durationInMs, Frequency = frequency };
        }

        public Action CreateFlowingAction(IPicture picture, int durationInMs, float roundPerSecond, RotationDirection direction, FlowingEffect effect)
        {
            return new FlowingAction(this.model)
            {
                Picture = picture,
                DurationInMs = durationInMs,
                RoundPerSecond = roundPerSecond,
                Direction = toActionDirection(direction),
                Effect = effect
            };
        }

        public Action CreateRotationAction(IPicture picture, int durationInMs, float roundPerSecond, RotationDirection direction, RotateEffect effect)
        {
            return new RotationAction(this.model)
            {
                Picture = picture,
                DurationInMs = durationInMs,
                RoundPerSecond = roundPerSecond,
                Direction = toActionDirection(direction),
                Effect = effect
            };
        }

        /// <summary>
        /// Each mask is shown for durationInMs.
        /// </summary>
        public Action CreateCircleSteppingAction(IPicture picture, int durationInMs, SteppingMask[] masks)
        {
            CircleSteppingAction action = new CircleSteppingAction(this.model) { Picture = picture, DurationInMs = durationInMs };
            // The masks are played in array order.
            action.SteppingMasks.AddRange(masks);
            return action;
        }

        private ActionDirection toActionDirection(RotationDirection direction)
        {
            // A direction equal to the model's MotorDirection gives MOTORWISE, and any other gives
            // COUNTER_MOTORWISE. The result is kept, so changing MotorDirection later leaves
            // existing actions as they were.
            return direction == this.model.MotorDirection ? ActionDirection.MOTORWISE : ActionDirection.COUNTER_MOTORWISE;
        }

        private static ColorPictureDot toDot(ColorLEDType order, int first, int second, int third)
        {
            // The three values come in the LED's own channel order. The default case reads them as
            // red, green, blue, for R_G_B and for any value not listed.
            switch (order)
            {
                case ColorLEDType.R_B_G: return new ColorPictureDot() { R = first, B = second, G = third };
                case ColorLEDType.G_R_B: return new ColorPictureDot() { G = first, R = second, B = third };
                case ColorLEDType.G_B_R: return new ColorPictureDot() { G = first, B = second, R = third };
                case ColorLEDType.B_R_G: return new ColorPictureDot() { B = first, R = second, G = third };
                case ColorLEDType.B_G_R: return new ColorPictureDot() { B = first, G = second, R = third };
                default: return new ColorPictureDot() { R = first, G = second, B = third };
            }
        }
    }
}
