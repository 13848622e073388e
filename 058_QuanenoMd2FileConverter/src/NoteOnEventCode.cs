/*
 * Note-on event code with pitch, velocity and length, optionally tied to an IDB patch, an SFX flag
 * and a continue flag. A velocity of 0 marks the code as a mute. UsedPatchContent picks the
 * content that sounds the note: the single content for a percussion patch, otherwise the first
 * sub-patch whose pitch range covers Pitch.
 */
using Quaneno.Audio.Idb2;

namespace Quaneno.Md2FileConverter
{
    class NoteOnEventCode : EventCode
    {
        internal NoteOnEventCode(int channel, long time, int length, int pitch, int velocity) : base(channel, time)
        {
            Length = length;
            Pitch = pitch;
            Velocity = velocity;
        }
        /// <summary>
        /// A mute: velocity 0, no pitch.
        /// </summary>
        internal NoteOnEventCode(int channel, long time, int length) : this(channel, time, length, 0, 0)
        {
        }
        /// <summary>
        /// Only this constructor sets the patch and flags; the shorter ones leave UsedPatch null
        /// and IsSFX and HasContinue false.
        /// </summary>
        internal NoteOnEventCode(int channel, long time, int length, int pitch, int velocity, IdbFileV2Patch usedPatch, bool isSFX, bool hasContinue) : this(channel, time, length, pitch, velocity)
        {
            IsSFX = isSFX;
            UsedPatch = usedPatch;
            HasContinue = hasContinue;
        }

        public int Pitch { get; set; }
        public int Velocity { get; set; }
        public int Length { get; set; }
        public bool IsSFX { get; }
        /// <summary>
        /// Computed on every read, so setting Velocity to 0 later turns the code into a mute.
        /// </summary>
        public bool IsMute => Velocity == 0;

        public IdbFileV2Patch UsedPatch { get; }

        public PatchContent UsedPatchContent
        {
            get
            {
                if (this.UsedPatch == null)
                {
                    return null;
                }
                if (this.UsedPatch.IsPercussion)
                {
                    return this.UsedPatch.Content;
                }
                foreach (PatchContent patchContent in this.UsedPatch.SubPatches)
                {
                    // Both bounds are inclusive, so a sub-patch covering 36 to 48 matches pitches
                    // 36 and 48. Ranges are tested in list order, the first match wins, and no
                    // match gives null.
                    if (this.Pitch >= patchContent.MinPitch && this.Pitch <= patchContent.MaxPitch)
                    {
                        return patchContent;
                    }
                }

                return null;
            }
        }

        public bool HasContinue { get; }

        public override string ToString()
        {
            return $"{this.Offset} [Note On] Ch:{this.Channel}, Pitch:{this.Pitch}, Vel:{Velocity}, Len:{this.Length}{(this.IsSFX ? " SFX" : string.Empty)}{(IsMute ? " Mute" : string.Empty)}";
        }
    }
}
