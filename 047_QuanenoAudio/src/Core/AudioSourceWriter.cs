/*
 * Base for writers that emit an audio source as a Quaneno RIFF file. It builds the file header
 * info from the source's file type and keeps the source for subclasses.
 */
using Quaneno.Core;
using Quaneno.Util;
using System.IO;

namespace Quaneno.Audio.Core
{
    internal abstract class AudioSourceWriter : QuanenoRiffFileWriter
    {
        protected IAudioSource AudioSource { get; private set; }

        /// <summary>
        /// Only the file type comes from the source; the other header info arguments are the same
        /// for every writer derived from this class.
        /// </summary>
        protected AudioSourceWriter(Stream outStream, IAudioSource audioSource)
            : base(outStream, new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(audioSource.FileType), true, 1, 1))
        {
            AudioSource = audioSource;
        } //Ctor

        /// <summary>
        /// Unlike Ad5FileWriter, the path is used exactly as given, and FileMode.Create truncates
        /// an existing file.
        /// </summary>
        protected AudioSourceWriter(string path, IAudioSource audioSource)
            : this(new FileStream(path, FileMode.Create), audioSource) {}
    } //AudioSourceWriter
} //namespace
