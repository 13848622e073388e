/*
 * A single EQ band, holding a label, a gain in dB, a centre frequency, a Q and an enabled flag,
 * together with a small frequency/gain record. The property setters raise their change events only
 * when the value really changes, and the graph control listens to these. GetRange expands the band
 * into per-hertz gain samples that fall off on both sides of the centre. DrawLabel draws the
 * band's marker and remembers its screen position, which Move later uses as the origin for
 * relative moves.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Quaneno.QSound.Gui.Component
{
    class EQPoint
    {
        /// <summary>
        /// -24dB ~ 24dB
        /// </summary>
        private float _Gain;

        /// <summary>
        /// 16Hz ~ 22.05kHz 
        /// </summary>
        private float _Frequency;

        private float _Q = 7f;

        private bool enable;

        private PointF point;

        public event EQPointEnablesEventHandle OnEQPointEnabledChanged;
        public event EQPointProertyEventHandle OnEQPointQChanged;
        public event EQPointProertyEventHandle OnEQPointFrequencyChanged;
        public event EQPointProertyEventHandle OnEQPointGainChanged;
        public event EQPointMoveEventHandle OnEQPointMoved;

        public EQPoint(string label, float dB, float frequency, float q)
        {
            Label = label;
            _Gain = dB;
            _Frequency = frequency;
            _Q = q;
        }

        public EQPoint(string label, float dB, float frequency, float q, bool enabled)
            : this(label, dB, frequency, q)
        {
            // The four-argument constructor leaves the band disabled. Neither constructor raises
            // change events.
            enable = enabled;
        }

        /// <summary>
        /// Gets the Frequnce and Gain value.
        /// </summary>
        /// <returns>Array of EQData.</returns>
        public EQData[] GetRange()
        {

            // Each gain in the fall-off sequence is placed one hertz further out on both sides of
            // the integer centre. Samples below 16 Hz or above 22060 Hz are dropped, and inserting
            // the low side at the front keeps the result in ascending frequency order. For
            // example, a centre of 1000 Hz with 703 fall-off values gives samples from 297 to 1703
            // Hz, 1407 entries in all.
            IEnumerable<float> gains = GainArray();
            List<EQData> eqValues = new List<EQData>() { new EQData((int)Frequency, Gain) };
            int underfrequency = (int)Frequency;
            int overfrequency = (int)Frequency;
            foreach (float gain in gains)
            {
                underfrequency--;
                overfrequency++;
                if (underfrequency >= 16)
                {
                    eqValues.Insert(0, new EQData(underfrequency, gain));
                }
                if (overfrequency <= 22060)
                {
                    eqValues.Add(new EQData(overfrequency, gain));
                }

            }
            return eqValues.ToArray();
        }

        private IEnumerable<float> GainArray()
        {
            // The bandwidth in hertz is frequency / Q, and this is half of it. basicValue is the
            // per-hertz factor that brings the gain to 0.708 times its value (-3 dB) after that
            // many hertz. At 1000 Hz and Q = 7, multiplier ≈ 71.43 and basicValue ≈ 0.99518.
            double multiplier = _Frequency / _Q / 2;
            double basicValue = System.Math.Pow(0.708, 1 / multiplier); //0.708 == -3db


            List<float> gainValues = new List<float>();
            // The loop ends through the break once the gain has fallen to within ±0.2 dB. A gain
            // of 0 ends it at once and gives no values. With a gain of 6 dB and basicValue ≈
            // 0.99518, it stops at i = 704 and keeps 703 values.
            for (int i = 1; i > 0; i++)
            {
                double nextValue = _Gain * System.Math.Pow(basicValue, i);
                if ((_Gain >= 0 && nextValue < 0.2) || (_Gain < 0 && nextValue > -0.2))
                {
                    break;
                }
                gainValues.Add((float)nextValue);
            }

            return gainValues.ToArray();
        }

        internal RectangleF DrawLabel(Graphics graphic, Font font, ConvertMathod convertX, ConvertMathod convertY)
        {
            // The screen position is kept in point, so that Move can offset from where the marker
            // was last drawn.
            point = new PointF(convertX(_Frequency), convertY(_Gain));

            // The marker is a 14 px dot, orange when enabled and light gray when not. The eight
            // white lines that follow draw corner brackets around a 16 px box.
            graphic.FillEllipse(enable ? Brushes.Orange : Brushes.LightGray, point.X - 7, point.Y - 7, 14, 14);
            graphic.DrawLine(Pens.White, point.X - 8, point.Y - 8, point.X - 5, point.Y - 8);
            graphic.DrawLine(Pens.White, point.X - 8, point.Y - 8, point.X - 8, point.Y - 5);
            graphic.DrawLine(Pens.White, point.X - 8, point.Y + 5, point.X - 8, point.Y + 8);
            graphic.DrawLine(Pens.White, point.X - 8, point.Y + 8, point.X - 5, point.Y + 8);
            graphic.DrawLine(Pens.White, point.X + 8, point.Y + 8, point.X + 5, point.Y + 8);
            graphic.DrawLine(Pens.White, point.X + 8, point.Y + 5, point.X + 8, point.Y + 8);
            graphic.DrawLine(Pens.White, point.X + 8, point.Y - 5, point.X + 8, point.Y - 8);
            graphic.DrawLine(Pens.White, point.X + 8, point.Y - 8, point.X + 5, point.Y - 8);

            graphic.DrawString(Label, font, Brushes.Black, Label.Length > 1 ? new PointF(point.X - 6, point.Y - 5) : new PointF(point.X - 4, point.Y - 5));
            // The hit box matches the bracket square, 8 px on each side of the centre.
            return new RectangleF(point.X - 8, point.Y - 8, 16, 16);
        }

        public float Q
        {
            get { return _Q; }
            set
            {
                // Changes of 0.000001 or less are ignored and raise no event, which keeps float
                // round-off from triggering redraws.
                if (System.Math.Abs(_Q - value) > 0.000001)
                {
                    this._Q = value;
                    this.OnQChanged(this, value);
                }
            }
        }

        public float Gain
        {
            get { return _Gain; }
            set
            {
                if (System.Math.Abs(_Gain - value) > 0.000001)
                {
                    this._Gain = value;
                    this.OnGainChanged(this, value);
                }
            }
        }

        public float Frequency
        {
            get { return _Frequency; }
            set
            {
                if (System.Math.Abs(_Frequency - value) > 0.000001)
                {
                    this._Frequency = value;
                    this.OnFrequencyChanged(this, value);
                }
            }
        }

        public bool Enabled
        {
            get { return enable; }
            set
            {
                if (enable != value)
                {
                    enable = value;
                    this.OnEnabledChange(this, value);
                }
            }
        }

        public virtual void Move(int x, int y)
        {
            // The offset is added to the position stored by the last DrawLabel, and the result
            // goes to the handlers as an absolute screen coordinate. If nothing is subscribed,
            // nothing moves.
            if (this.OnEQPointMoved != null) { this.OnEQPointMoved(this, point.X + x, point.Y + y); }
        }

        protected virtual void OnEnabledChange(object sender, bool enabled)
        {
            if (this.OnEQPointEnabledChanged != null) { this.OnEQPointEnabledChanged(sender, enabled); }
        }

        protected virtual void OnQChanged(object sender, float value)
        {
            if (this.OnEQPointQChanged != null) { this.OnEQPointQChanged(sender, value); }
        }

        protected virtual void OnFrequencyChanged(object sender, float value)
        {
            if (this.OnEQPointFrequencyChanged != null) { this.OnEQPointFrequencyChanged(sender, value); }
        }

        protected virtual void OnGainChanged(object sender, float value)
        {
            if (this.OnEQPointGainChanged != null) { this.OnEQPointGainChanged(sender, value); }
        }

        public string Label { get; set; }
    }

    /// <summary>
    /// One sample of the frequency response: an integer frequency in hertz and a gain in dB, as
    /// produced by GetRange.
    /// </summary>
    class EQData
    {
        public EQData(int frequency, float gain)
        {
            Frequency = frequency;
            Gain = gain;
        }
        public int Frequency { get; set; }
        public float Gain { get; set; }

        public override string ToString()
        {
            return string.Format("{0},{1}" ,Frequency, Gain);
        }
    }
}
