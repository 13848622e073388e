/*
 * Data classes for audio sources: a marker that ties an ID and number to a sample index, and four
 * IAudioFile kinds carrying a file name and path, a sample rate, integer samples and a change
 * flag. Each Clone builds a new instance with the same name, path and rate and copies the sample
 * values into its own list. The WAV and Telrevan kinds also rebuild their markers as new objects,
 * so edits to the copy's lists do not reach the original.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
    public class WavMarker : IMarker
    {
        public int Number { get; set; } = 1;
        public int ID { get; set; } = 0;
        public long SampleIndex { get; set; } = 0;

        public WavMarker()
        {
        }

        public WavMarker(int id, int number,  long sampleIndex)
        {
            ID = id;
            Number = number;
            SampleIndex = sampleIndex;
        }
    }

    public class WavFile : IAudioFile
    {
        public string FileName { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public List<WavMarker> WavMarkers { get; set; } = new List<WavMarker>();
        public bool IsChanged { get; set; } = false;
        public double SampleRate { get; set; } = 0.0;
        public List<int> Samples { get; set; } = new List<int>();

        public WavFile()
        {
        }

        /// <summary>
        /// IsChanged is not copied, so a clone starts with it false.
        /// </summary>
        public IAudioFile Clone()
        {
            IAudioFile item = new WavFile()
            {
                FileName = this.FileName,
                FilePath = this.FilePath,
                SampleRate = this.SampleRate
            };

            // Samples are ints, so adding each value gives the copy independent data.
            foreach (var sample in Samples)
            {
                item.Samples.Add(sample);
            }

            // New WavMarker objects are built from ID, Number and SampleIndex, so changing a
            // marker on one file does not affect the other.
            foreach (var mark in WavMarkers)
            {
                ((WavFile)item).WavMarkers.Add(new WavMarker(mark.ID, mark.Number, mark.SampleIndex));
            }
          
        

            return item;
        }
    }

    public class NywFile : IAudioFile
    {
        public string FileName { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public bool IsChanged { get; set; } = false;
        public double SampleRate { get; set; } = 0.0;
        public List<int> Samples { get; set; } = new List<int>();

        public NywFile()
        {
        }

        /// <summary>
        /// Copies the same fields as the WAV clone, without markers, which this type does not have.
        /// </summary>
        public IAudioFile Clone()
        {
            IAudioFile item = new NywFile()
            {
                FileName = this.FileName,
                FilePath = this.FilePath,
                SampleRate = this.SampleRate
            };

            foreach (var sample in Samples)
            {
                item.Samples.Add(sample);
            }

            return item;
        }
    }

    public class Mp3File : IAudioFile
    {
        public string FileName { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public bool IsChanged { get; set; } = false;
        public double SampleRate { get; set; } = 0.0;
        public List<int> Samples { get; set; } = new List<int>();

        public Mp3File()
        {
        }

        public IAudioFile Clone()
        {
            IAudioFile item = new Mp3File()
            {
                FileName = this.FileName,
                FilePath = this.FilePath,
                SampleRate = this.SampleRate              
            };

            foreach (var sample in Samples)
            {
                item.Samples.Add(sample);
            }

            return item;
        }
    }

    /// <summary>
    /// Besides the common fields, holds sync markers, a list of channels and simulation settings.
    /// </summary>
    public class TelrevanFile : IAudioFile
    {
        public string FileName { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public double SampleRate { get; set; } = 0.0;
        public List<int> Samples { get; set; } = new List<int>();
        public List<WavMarker> SyncMarkers { get; set; } = new List<WavMarker>();
        public List<IChannel> Syncs { get; set; } = new List<IChannel>();
        public bool IsChanged { get; set; } = false;
        public SimulationSettings SimulationSettings { get; set; } = new SimulationSettings();

        public TelrevanFile()
        {
        }

        /// <summary>
        /// Only name, path, rate, samples and sync markers are copied; Syncs, SimulationSettings
        /// and IsChanged start fresh in the clone.
        /// </summary>
        public IAudioFile Clone()
        {
            IAudioFile item = new TelrevanFile()
            {
                FileName = this.FileName,
                FilePath = this.FilePath,
                SampleRate = this.SampleRate
            };

            foreach (var sample in Samples)
            {
                item.Samples.Add(sample);
            }

            foreach (var mark in SyncMarkers)
            {
                ((TelrevanFile)item).SyncMarkers.Add(new WavMarker(mark.ID, mark.Number, mark.SampleIndex));
            }

            return item;
        }
    }
}
