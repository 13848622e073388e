/*
 * Sound configuration that starts with the speaker, resample, noise, optimize and volume stages
 * all switched on, and adds trim settings.
 */
using Quaneno.Audio.Encode;

namespace Quaneno.QSound.Core
{
    class ImproveSoundConfigure : SoundConfigure
    {
        public TrimConfigure Trim { get; } = new TrimConfigure();

        public ImproveSoundConfigure()
        {
            this.Speaker.Enabled = true;
            this.ReSample.Enabled = true;
            this.Noise.Enabled = true;
            this.Optimize.Enabled = true;
            this.VolumeControl.Enabled = true;
        }


        /// <summary>
        /// True if any of the five stages is on; Trim is not consulted.
        /// </summary>
        public bool Enabled { get { return this.Speaker.Enabled | this.ReSample.Enabled | this.Noise.Enabled | this.Optimize.Enabled | this.VolumeControl.Enabled; } }
    }
}
