/*
 * Holds the view state of a waveform display: its pixel bounds, horizontal Scale, scroll offset
 * StartPixel, play line, baseline and selection. It keeps a SampleStorage, a MarkStorage and a
 * RulerStorage in step with that state. Operations that change scale or scroll first update Scale
 * and StartPixel, then recalculate samples, marks and ruler from those same values, so SampleList,
 * Marks and the graduation lists agree. The selection is a sample index (BaseLineOffset) plus a
 * signed length (SelesctedLength): positive extends to the right, negative to the left, and zero
 * means a caret only. Pixel-valued properties are relative to the visible window, meaning the wave
 * pixel minus StartPixel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;
using Quaneno.Audio.Wave.WaveCue;
namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    internal class WaveStorage
    {
        public WaveStorage()
        {
        }
        /// <summary>
        /// Passes the new rectangle to the mark store, then re-lays everything out through Resize,
        /// which also hides the play line.
        /// </summary>
        public Rectangle Bound
        {
            get { return _bound; }
            set
            {
                _bound = value;
                storage_Mark.Bound = value;
                Resize();
            }
        }
        /// <summary>
        /// Clamps the value into 0..MaxPixel-Bound.Width. For example, with MaxPixel 1000 and width
        /// 300, setting 800 stores 700. Assigning the value already stored skips the clamp.
        /// </summary>
        public int StartPixel
        {
            get { return _startPixel; }
            set
            {
                if (_startPixel != value)
                {
                    if (value < 0)
                        _startPixel = 0;
                    else if (value + Bound.Width > MaxPixel)
                        _startPixel = MaxPixel - Bound.Width;
                    else
                        _startPixel = value;
                }
            }
        }
        /// <summary>
        /// The setter is private, so Scale changes only through zooming, Load, ModifyData and
        /// Resize. Larger values are further zoomed out: Load starts at the maximum, and CanZoomOut
        /// requires Scale below MaxScale.
        /// </summary>
        public double Scale { get => _scale;
            private set {
                if (_scale != value){
                    _scale = value;
                }
            } }
        public List<short> Samples
        {
            get { return storage_Sample.Samples; }
        }
        public List<WaveCuePoint> CuePoints { get => storage_Mark.CuePoints; }
        public bool CanZoomIn
        {
            get { return Scale > storage_Sample.MinScale; }
        }
        public bool CanZoomOut
        {
            get { return Scale < storage_Sample.MaxScale; }
        }
        /// <summary>
        /// These three flags depend only on the sign of the selection length.
        /// </summary>
        public bool CanMoveToRight => SelesctedLength > 0;

        public bool CanMoveSelectedBaseLineToRight => SelesctedLength > 0;

        public bool CanMoveSelectedBaseLineToLeft => SelesctedLength < 0;

        private MarkStorage _storage_Mark;
        /// <summary>
        /// Created on first use and bound to the same SampleStorage instance that this class uses
        /// for sample layout.
        /// </summary>
        private MarkStorage storage_Mark => _storage_Mark ?? (_storage_Mark = new MarkStorage(storage_Sample));
        public bool IsMaxScale { get => Scale >= storage_Sample.MaxScale; }
        public float MaxScale { get => storage_Sample.MaxScale; }
        private Rectangle _bound = new Rectangle(0, 0, 1, 1);
        /// <summary>
        /// -1 means no play line; PlayPosition uses the same value to mean hidden.
        /// </summary>
        private int _playIndex = -1;
        public int PlayPosition { get; private set; } = -1;
        private int _startPixel;
        private double _scale;
        private int _baseOffset;

        /// <summary>
        /// PlayPosition is computed only when the index actually changes, using the Scale and
        /// StartPixel in effect at that moment.
        /// </summary>
        public int PlayIndex {
            get => _playIndex;
            set { 
                if (_playIndex != value) {
                    _playIndex = value;
                    PlayPosition = CanclutePlayLineLoction(value);
                }
            }
        }
        /// <summary>
        /// Keeps the sample under focusPixel at the same screen x. For example, with StartPixel 100
        /// and focus 50, the sample at wave pixel 150 is found. If the new scale puts that sample
        /// at pixel 300, StartPixel becomes 250, so it again shows at x=50. The StartPixel clamp
        /// can shift this near either end of the wave.
        /// </summary>
        public void ZoomIn(int focusPixel)
        {
            if (CanZoomIn)
            {
                var focusOffset = storage_Sample.PixelToSample(StartPixel + focusPixel, Scale);
                Scale = storage_Sample.CalculateScale_ZoomIn(Scale);
                var focusPixel_new = storage_Sample.SampleToPixel(focusOffset, Scale);
                StartPixel = focusPixel_new - focusPixel;
                storage_Sample.Calculate(Bound.Width, Scale,  StartPixel);
                storage_Mark.Calculate(Scale, StartPixel,  IsMaxScale);
                storage_Ruler.HorizontalScale = Scale;
                storage_Ruler.Calculate_Horizontal(StartPixel, Bound.Width);
            }
        }

        /// <summary>
        /// Mirrors ZoomIn with the zoom-out scale step, using the same focus-keeping arithmetic and
        /// the same recalculation order.
        /// </summary>
        public void ZoomOut(int focusPixel)
        {
            if (CanZoomOut)
            {
                var focusOffset = storage_Sample.PixelToSample(StartPixel + focusPixel, Scale);
                Scale = storage_Sample.CalculateScale_ZoomOut(Scale);
                var focusPixel_new = storage_Sample.SampleToPixel(focusOffset, Scale);
                StartPixel = focusPixel_new - focusPixel;
                storage_Sample.Calculate(Bound.Width, Scale,  StartPixel);
                storage_Mark.Calculate(Scale, StartPixel,  IsMaxScale);
                storage_Ruler.HorizontalScale = Scale;
                storage_Ruler.Calculate_Horizontal(StartPixel, Bound.Width);
            }
        }
        /// <summary>
        /// The argument is the new absolute StartPixel, not a delta, and it is clamped by the
        /// setter. The ruler's scale is left alone because Scale does not change.
        /// </summary>
        public void Move(int pixel)
        {
            StartPixel = pixel;
            storage_Sample.Calculate(Bound.Width, Scale,  StartPixel);
            storage_Mark.Calculate(Scale, StartPixel,  IsMaxScale);
            storage_Ruler.Calculate_Horizontal(StartPixel, Bound.Width);
        }
        /// <summary>
        /// A null sample list returns early and leaves all state as it was. The BaseLineOffset
        /// setter clamps to Count-1, so an empty list stores -1.
        /// </summary>
        public void Load(List<short> samples,WaveFormat format, List<WaveCuePoint> cuePoints)
        {
            if (samples == null) return;
            storage_Sample.Samples = samples;
            // A new file opens fully zoomed out to fit Width. Samples, marks and ruler are all
            // laid out from start 0, matching the StartPixel reset below.
            this.Scale = storage_Sample.CalculateMaxScale(Bound.Width);
            storage_Sample.Calculate(Bound.Width, Scale, 0);
            storage_Mark.CuePoints = cuePoints;
            storage_Mark.Calculate(Scale, 0,  IsMaxScale);
            storage_Ruler.Format = format;
            storage_Ruler.HorizontalScale = Scale;
            storage_Ruler.Calculate_Horizontal(0, _bound.Width);
            storage_Ruler.Calculate_Vertical(1, _bound.Height);
            PlayIndex = -1;
            _startPixel = 0;
            BaseLineOffset = 0;
            SelesctedLength = 0;
        }
        /// <summary>
        /// Writes the fields directly, with no clamping to the sample range.
        /// </summary>
        public void SetSelectedArea(int start, int length)
        {
            _baseOffset = start;
            SelesctedLength = length;
        }
        /// <summary>
        /// Re-fits the view after the samples change. A baseline past the new end goes to 0, not to
        /// the last sample: with 500 samples, an offset of 600 becomes 0. The current Scale is then
        /// adapted to the new maximum through CalculateScale.
        /// </summary>
        public void ModifyData()
        {
            PlayIndex = - 1;
            if (Samples == null)
            {
                this._baseOffset = 0; 
                return;
            }
            this._baseOffset = _baseOffset < Samples.Count ? _baseOffset : 0;
            storage_Sample.CalculateMaxScale(Bound.Width);
            Scale = storage_Sample.CalculateScale(Scale);
            storage_Ruler.HorizontalScale = Scale;
            // Writes the field directly to pull the window back inside the possibly shorter wave,
            // but not below 0, where the sample layout can start.
            _startPixel = System.Math.Max(0, StartPixel + Bound.Width > MaxPixel ? MaxPixel - Bound.Width : StartPixel);
            storage_Sample.Calculate(Bound.Width, Scale, _startPixel);
            storage_Mark.Calculate(Scale, StartPixel,  IsMaxScale);
            storage_Ruler.Calculate_Horizontal(_startPixel, _bound.Width);
            storage_Ruler.Calculate_Vertical(1, _bound.Height);
        }

        /// <summary>
        /// Cue points changed but the samples did not, so only the marks are re-laid out.
        /// </summary>
        public void ModifyCuePoint()
        {
            storage_Mark.Calculate(Scale, StartPixel,  IsMaxScale);
        }
        public void ClearAllMark()
        {
            CuePoints.Clear();
            storage_Mark.Calculate(Scale, StartPixel,  IsMaxScale);
        }
        /// <summary>
        /// A null cue is ignored. Otherwise the cue is removed from the shared list and the marks
        /// are recalculated.
        /// </summary>
        public void RemoveCuePoint(WaveCuePoint cue)
        {
            if(cue != null)
            { 
                CuePoints.Remove(cue);
                storage_Mark.Calculate(Scale, StartPixel,  IsMaxScale);
            }
        }
        
        public void BaseLineToStart()
        {
            _baseOffset = 0;
            SelesctedLength = 0;
        }
        /// <summary>
        /// Puts the caret on the last sample and clears the selection; an empty list gives -1.
        /// </summary>
        public void BaseLineToEnd()
        {
            _baseOffset = Samples.Count -1;
            SelesctedLength = 0;
        }
        /// <summary>
        /// Returns -1 for a negative index. Otherwise it returns the window-relative pixel, which
        /// can be negative or beyond the width when the sample is scrolled out of view.
        /// </summary>
        private int CanclutePlayLineLoction(int sampleIndex)
        {
            if (sampleIndex < 0)
            {
                //Hidden
                return -1;
            }
            var offset = storage_Sample.SampleToPixel(sampleIndex, Scale);
            return offset - StartPixel;
        }
        /// <summary>
        /// The setter turns a window pixel into a sample index and goes through BaseLineOffset, so
        /// the result is clamped to the sample range.
        /// </summary>
        public int BaseLineLocation
        {
            get { return storage_Sample.SampleToPixel(BaseLineOffset, Scale)- StartPixel; }
            set {
                var offset = _startPixel + value;
                BaseLineOffset = storage_Sample.PixelToSample(offset, Scale);
            }
        }
        /// <summary>
        /// Clamps to 0..Count-1: with 1000 samples, 1200 becomes 999 and -5 becomes 0. Samples must
        /// be loaded, because Count is read unconditionally.
        /// </summary>
        public int BaseLineOffset { get { return _baseOffset; } set
            {
                var modifyValue = value;
                if (value < 0)
                    modifyValue = 0;
                if (value >= Samples.Count)
                    modifyValue = Samples.Count - 1;

                if (_baseOffset != modifyValue)
                {
                    _baseOffset = modifyValue;
                }
            } }
        /// <summary>
        /// Gives the pixel of the selection's far inclusive end. With base 100, length 10 points to
        /// sample 109 and length -10 points to sample 91. The setter does the inverse: a pixel
        /// mapping to sample 109 gives 110-100, a length of 10. A pixel mapping to the base sample
        /// gives length 0.
        /// </summary>
        public int SelectedLoction { get {
                var offset = BaseLineOffset;
                if (SelesctedLength > 0)
                    offset += SelesctedLength - 1;
                if (SelesctedLength < 0)
                    offset += SelesctedLength + 1;
                var loctionOffset = storage_Sample.SampleToPixel(offset, Scale) - StartPixel;
                return loctionOffset;
            }
            set {
                var offset = storage_Sample.PixelToSample(StartPixel + value, Scale);
                if (offset > BaseLineOffset)
                    offset ++;
                if (offset < BaseLineOffset)
                    offset --;
                SelesctedLength = offset - BaseLineOffset;
            }
        }
        /// <summary>
        /// Moves the anchor one step right (one pixel when Scale &gt; 1, otherwise one sample),
        /// then puts the far end back where it was. With base 100 and length 10, at Scale ≤ 1 this
        /// gives base 101 and length 9. Returns false only when the baseline is at or past Count.
        /// </summary>
        public bool MoveSelectedAreaToRight()
        {
            if (BaseLineOffset < Samples.Count)
            {
                var loction = SelectedLoction;
                if (Scale > 1)
                    BaseLineLocation++;
                else
                    BaseLineOffset++;
                SelectedLoction = loction;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Mirror of MoveSelectedAreaToRight; it returns false once the baseline reaches 0.
        /// </summary>
        public bool MoveSelectedAreaToLeft()
        {
            if (BaseLineOffset > 0)
            {
                var loction = SelectedLoction;
                if (Scale > 1)
                    BaseLineLocation--;
                else
                    BaseLineOffset--;
                SelectedLoction = loction;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Steps the caret one pixel or one sample, clamped by BaseLineOffset, and collapses the
        /// selection.
        /// </summary>
        public void ShiftBaseLineToRight()
        {
            if (Scale > 1)
                BaseLineLocation++;
            else
                BaseLineOffset++;
            SelesctedLength = 0;
        }
        public void ShiftBaseLineToLeft()
        {
            if (Scale > 1)
                BaseLineLocation--;
            else
                BaseLineOffset--;
            SelesctedLength = 0;
        }
        /// <summary>
        /// Writes the field directly, so the index is not clamped.
        /// </summary>
        public void MoveBaseLineToSample(int sampleIndex)
        {
            _baseOffset = sampleIndex;
            SelesctedLength = 0;
        }
        /// <summary>
        /// Moves the anchor to the other inclusive end and negates the length, so the same samples
        /// stay selected. Base 100 with length 10 becomes base 109 with length -10.
        /// </summary>
        public void ChangeBaseLineToSelectedRange()
        {
            _baseOffset = SelesctedLength > 0 ? _baseOffset + SelesctedLength - 1 : _baseOffset + SelesctedLength + 1;
            SelesctedLength = -SelesctedLength;
        }
        public int PixelToSample(int pixel)
        {
            return storage_Sample.PixelToSample(pixel, Scale);
        }
        public int SelesctedLength { get; set; }
        /// <summary>
        /// Selects from sample 0 through Count-1, which SelectedLoction reports as its far end.
        /// </summary>
        public void SelectedAll()
        {
            _baseOffset = 0;
            SelesctedLength = Samples.Count;
        }
        /// <summary>
        /// Gives the full wave width in pixels at the current Scale. When the view is at maximum
        /// scale (≥ 1), or Scale is still 0 before a Load, this equals the bound width, so
        /// StartPixel clamps to 0.
        /// </summary>
        public int MaxPixel
        {
            get
            {
                if ((Scale >= 1 && Scale == storage_Sample.MaxScale) || Scale <= 0)
                    return Bound.Width;
                return storage_Sample.GetMaxPixel(Scale);
            }
        }
        /// <summary>
        /// Recomputes the maximum scale for the new width. If the current Scale now exceeds it, the
        /// view snaps to the maximum and scrolls to the start; otherwise the window is pulled back
        /// inside the wave. The ruler is recalculated only once a format has been loaded.
        /// </summary>
        private void Resize()
        {
            PlayIndex = -1;
            if (Samples == null) return;
            storage_Sample.CalculateMaxScale(Bound.Width);
            if (Scale > storage_Sample.MaxScale)
            {
                Scale = storage_Sample.MaxScale;
                StartPixel = 0;
                storage_Sample.Calculate(Bound.Width, Scale, StartPixel);
            }
            else
            {
                StartPixel = StartPixel + Bound.Width >= MaxPixel ? MaxPixel - Bound.Width : StartPixel;
                storage_Sample.Calculate(Bound.Width, Scale, StartPixel);
            }
            if (CuePoints != null)
            {
                storage_Mark.Calculate(Scale, StartPixel,  IsMaxScale);
            }
            if (storage_Ruler.Format != null)
            {
                storage_Ruler.HorizontalScale = Scale;
                storage_Ruler.Calculate_Horizontal(StartPixel, Bound.Width);
                storage_Ruler.Calculate_Vertical( 1, Bound.Height);
            }
        }
        public List<VisualSample> SampleList { get => storage_Sample.SampleList; }
        public List<VisualMark> Marks { get => storage_Mark.Marks; }
        private RulerStorage storage_Ruler { get; } = new RulerStorage();
        public List<VisualGraduation> Graduations_Horizontal { get => storage_Ruler.Graduations_Horizontal; }
        public List<VisualGraduation> Graduations_Vertical { get => storage_Ruler.Graduations_Vertical; }
        /// <summary>
        /// A mode change recalculates only the vertical graduations; the horizontal setter below
        /// likewise recalculates only the horizontal ones.
        /// </summary>
        public VerticalRulerMode VRulerMode
        {
            get { return storage_Ruler.VerticalMode; }
            set {
                if(storage_Ruler.VerticalMode != value)
                {
                    storage_Ruler.VerticalMode = value;
                    storage_Ruler.Calculate_Vertical(1, _bound.Height);
                }
            }
        }
        public HorizontalRulerMode HRulerMode
        {
            get { return storage_Ruler.HorizontalMode; }
            set {
                if (storage_Ruler.HorizontalMode != value)
                {
                    storage_Ruler.HorizontalMode = value;
                    storage_Ruler.Calculate_Horizontal(_startPixel, _bound.Width);
                }
            }
        }
        /// <summary>
        /// Owns the samples and the sample-to-pixel conversions that every location property and
        /// layout step above relies on.
        /// </summary>
        private SampleStorage storage_Sample { get; } = new SampleStorage();
    }
}
