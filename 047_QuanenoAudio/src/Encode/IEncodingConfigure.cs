/*
 * What one encode run needs beyond its input: the encoding factor, an output stream provider,
 * progress events, and a cancellation token with a Cancel method.
 */
using Quaneno.Core;
using System;

namespace Quaneno.Audio.Encode
{
    public interface IEncodingConfigure : IAudioSourceConfigure
    {
        VoiceEncodingFactor Factor { get; }
        IOutputStreamProvider OutputStreamProvider { get; }
        event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChange;
        System.Threading.CancellationToken Token { get; }
        void Cancel();
    }
}
