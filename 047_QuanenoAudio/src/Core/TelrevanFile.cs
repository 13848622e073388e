/*
 * Represents a Quaneno signal audio source: the base samples and format plus numbered sync curves,
 * marks, cue points and a TelrevanFileInfo. Instances come from the two readers or from any raw
 * audio source; in the last case, new syncs spanning the samples are created. ResampleNode and
 * ExportActionNode rescale a sync's turning-point nodes to a new sample count, and ExportSync and
 * ImportSync pass syncs through QioFileManager. Clone deep-copies the collections, and
 * ChangedSyncs and ChangedMarks raise PropertyChanged for edits made inside them.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno signal file (.telrevan).
    /// </summary>
    public class TelrevanFile : AbstractRawAudioSource, INotifyPropertyChanged, ICloneable<TelrevanFile>, ICloneable
    {
        /// <summary>
        /// Synchronization points.
        /// </summary>
        public ObservableDictionary<Int32, TelrevanSync> Syncs { get; internal set; } = new ObservableDictionary<int, TelrevanSync>();

        /// <summary>
        /// File information.
        /// </summary>
        public TelrevanFileInfo FileInfo { get; internal set; } = new TelrevanFileInfo();

        public override ObservableCollection<Mark> Marks { get; internal set; } = new ObservableCollection<Mark>();

        public TelrevanFile ( ) {
        }

        internal TelrevanFile ( TelrevanFileReader reader ) {
            this.FileInfo = reader.FileInfo;
            this.FilePath = reader.FilePath;
            this.Syncs = reader.Syncs;
            this.Marks = reader.Marks;
            this.CuePoints = reader.CuePoints ?? new WaveCuePoint[ 0 ];
            this.SampleDatas = reader.SampleDatas;
            this.Format = reader.Format;
        }

        /// <summary>
        /// Takes the same state as the constructor above except cue points, which are not assigned
        /// here.
        /// </summary>
        internal TelrevanFile ( TelrevanFilePastReader reader ) {
            this.FileInfo = reader.FileInfo;
            this.FilePath = reader.FilePath;
            this.Syncs = reader.Syncs;
            this.Marks = reader.Marks;
            this.SampleDatas = reader.SampleDatas;
            this.Format = reader.Format;
        }

        public override FileType FileType => FileType.Telrevan;

        /// <summary>
        /// FileInfo is still the initializer's new instance here, so SyncCount is that default's
        /// value. Each sync is sized to the source's sample count and sample rate.
        /// </summary>
        internal TelrevanFile ( IRawAudioSource rawAudioSource ) {
            this.FilePath = rawAudioSource.FilePath;
            this.SampleDatas = rawAudioSource.SampleDatas;
            this.Format = rawAudioSource.Format;
            this.CuePoints = rawAudioSource.CuePoints ?? new WaveCuePoint[ 0 ];
            this.Marks = new ObservableCollection<Mark>();
            this.Syncs = new ObservableDictionary<Int32, TelrevanSync>();

            for ( Int32 i = 0; i < this.FileInfo.SyncCount; i++ ) {
                this.Syncs.Add( i, new TelrevanSync( rawAudioSource.SampleDatas.Length, rawAudioSource.Format.SamplesPerSecond ) );
            }
        }

        /// <summary>
        /// Without a format, this builds 16-bit mono PCM at the given rate; for example, 44100
        /// gives 88200 bytes per second and a block align of 2. With a format, every field
        /// including the rate is kept, and only the sample count is refreshed from SampleDatas, or
        /// 0 when there are none.
        /// </summary>
        internal void ReSample ( Int32 sample ) {
            if ( this.Format is null ) {

                this.Format = new AudioSourceFormat(
                    System.Speech.AudioFormat.EncodingFormat.Pcm,
                    sample,
                    16,
                    1,
                    sample * 2,
                    2,
                    this.SampleDatas?.Length ?? 0 );

            } else {

                this.Format = new AudioSourceFormat(
                    this.Format.EncodingFormat,
                    this.Format.SamplesPerSecond,
                    this.Format.BitsPerSample,
                    this.Format.ChannelCount,
                    this.Format.AverageBytesPerSecond,
                    this.Format.BlockAlign,
                    this.SampleDatas?.Length ?? 0 );

            }
        }

        /// <summary>
        /// Syncs and Marks raise no notification on their own, so these methods raise
        /// PropertyChanged with their names after changes.
        /// </summary>
        internal void ChangedSyncs ( ) {
            this.OnPropertyChanged( nameof( this.Syncs ) );
        }

        internal void ChangedMarks ( ) {
            this.OnPropertyChanged( nameof( this.Marks ) );
        }

        /// <summary>
        /// Resamples the nodes for SyncCount in the range of sourceSampleRate.
        /// </summary>
        /// <param name="sync">The TelrevanSync object to resample.</param>
        /// <param name="sourceSampleRate">The source sample rate.</param>
        /// <param name="targetSampleRate">The target sample rate.</param>
        /// <param name="overCount">If true, adds an additional node at the end of the resampled sequence.</param>
        /// <returns>A list of resampled Nodes.</returns>
        public static List<TelrevanNode> ResampleNode ( TelrevanSync sync, int sourceSampleRate, int targetSampleRate, bool overCount = true ) {
            // Equal rates return clones, so the caller may change the nodes freely. Otherwise the
            // count is scaled by the rate ratio and rounded up, plus one with overCount. For
            // example, 44100 samples from 44100 to 48000 Hz give 48000, passed on as 48001.
            if ( sourceSampleRate == targetSampleRate ) {
                return sync.DataTurningPoints.Select( point => point.Clone() ).ToList();
            }

            var resampleCount = (int)Math.Ceiling( sync.Count * (double)targetSampleRate / sourceSampleRate );
            return ExportActionNode( sync, resampleCount + ( overCount ? 1 : 0 ) );
        }

        public static List<TelrevanNode> ExportActionNode ( TelrevanSync sync, int sampleRate, int timeBase, bool overCount = true ) {
            // Uses timeBase * 1000 as the target rate; for example, a 44100-sample sync at 44100
            // Hz with timeBase 1 gives 1000, passed on as 1001.
            return ResampleNode( sync, sampleRate, timeBase * 1000, overCount );
        }

        public static List<TelrevanNode> ExportActionNode ( TelrevanSync sync, int targetSampleCount ) {
            if ( sync.Count == targetSampleCount ) {
                return sync.DataTurningPoints.Select( point => point.Clone() ).ToList();
            }

            // The scale maps the first sample to 0 and the last to targetSampleCount - 1. For
            // example, 101 samples to 51 gives 0.5, so a point at 40 moves to 20.
            var scale = ( targetSampleCount - 1 ) / (double)( sync.Count - 1 );
            var arrangedActionList = new List<TelrevanNode>();

            // True when the previous point was placed at its own scaled position, false when it
            // was added as the second half of a one-sample step.
            var concatenate = false;
            for ( var i = 0; i < sync.DataTurningPoints.Count; i++ ) {
                if ( arrangedActionList.Count == 0 ) {
                    arrangedActionList.Add( sync.DataTurningPoints[ i ].Clone() );
                    concatenate = true;
                    continue;
                }

                // Points one sample apart form a step, which stays one sample wide instead of
                // being scaled onto a single sample. The earlier point is placed at its scaled
                // position unless it already was, then the new level follows one sample later.
                // With scale 0.5, points at 40 and 41 become nodes at 20 and 21.
                if ( Math.Abs( sync.DataTurningPoints[ i ].Sample - sync.DataTurningPoints[ i - 1 ].Sample ) == 1 ) {
                    if ( !concatenate ) {
                        var nodeTimePoint = (int)Math.Round( sync.DataTurningPoints[ i - 1 ].Sample * scale, MidpointRounding.AwayFromZero );
                        if ( nodeTimePoint > arrangedActionList[ arrangedActionList.Count - 1 ].Sample
                            && nodeTimePoint <= targetSampleCount - 1 ) {
                            arrangedActionList.Add( new TelrevanNode( nodeTimePoint, sync.DataTurningPoints[ i - 1 ].Level ) );
                        }
                    }

                    if ( arrangedActionList[ arrangedActionList.Count - 1 ].Sample + 1 <= targetSampleCount - 1 ) {
                        arrangedActionList.Add( new TelrevanNode( arrangedActionList[ arrangedActionList.Count - 1 ].Sample + 1, sync.DataTurningPoints[ i ].Level ) );
                    }

                    concatenate = false;
                } else {
                    // Other points are kept only if their scaled position lies after the last kept
                    // node and inside the target range, so points collapsing onto an earlier
                    // sample are dropped.
                    var _node = (int)Math.Round( sync.DataTurningPoints[ i ].Sample * scale, MidpointRounding.AwayFromZero );
                    if ( _node > arrangedActionList[ arrangedActionList.Count - 1 ].Sample
                        && _node <= targetSampleCount - 1 ) {
                        arrangedActionList.Add( new TelrevanNode( _node, sync.DataTurningPoints[ i ].Level ) );
                    }

                    concatenate = true;
                }
            }

            // The list always ends at the last target sample with the final point's level. At
            // least one turning point is needed, since it is read here and at the start.
            if ( arrangedActionList[ arrangedActionList.Count - 1 ].Sample != targetSampleCount - 1 ) {
                arrangedActionList.Add( new TelrevanNode( targetSampleCount - 1, sync.DataTurningPoints[ sync.DataTurningPoints.Count - 1 ].Level ) );
            }

            QioFileManager.ArrangeNodes( arrangedActionList );
            return arrangedActionList;
        }

        /// <summary>
        /// Exports the synchronization data to a stream
        /// </summary>
        /// <param name="index">Index value.</param>
        /// <param name="averageBytesPerSecond">Average bytes per second of audio data.</param>
        /// <param name="stream">Stream.</param>
        /// <returns>Result of the export operation.</returns>
        public bool ExportSync ( Byte index, Int32 averageBytesPerSecond, Stream stream ) {
            // Returns false when no sync has this index, otherwise the result of
            // QioFileManager.Write.
            return this.Syncs.ContainsKey( index ) && QioFileManager.Write( this.Syncs[ index ], index, averageBytesPerSecond, stream );
        }

        /// <summary>
        /// Imports the synchronization data from a stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <returns>Result of the import operation.</returns>
        public ExportQioFileResult ImportSync ( Stream stream ) {
            return QioFileManager.Read( stream );
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged ( String propertyName ) {
            this.PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }

        #endregion INotifyPropertyChanged

        #region ICloneable

        /// <summary>
        /// After base.Clone, FileInfo, Marks, Syncs and CuePoints are replaced by new collections
        /// of cloned items, so the copy shares none of these items with this instance. Any of them
        /// that is null is left as the base copy has it.
        /// </summary>
        public new TelrevanFile Clone ( ) {
            var source = (TelrevanFile)base.Clone();

            source.FileInfo = this.FileInfo.Clone();

            if ( this.Marks != null ) {
                source.Marks = new ObservableCollection<Mark>();
                for ( Int32 i = 0; i < this.Marks.Count; i++ ) {
                    source.Marks.Add( this.Marks[ i ].Clone() );
                }
            }

            if ( !( this.Syncs is null ) ) {
                source.Syncs = new ObservableDictionary<Int32, TelrevanSync>();
                foreach ( KeyValuePair<Int32, TelrevanSync> item in this.Syncs ) {
                    source.Syncs.Add( item.Key, item.Value.Clone() );
                }
            }

            if ( this.CuePoints != null ) {
                source.CuePoints = new WaveCuePoint[ this.CuePoints.Length ];
                for ( Int32 i = 0, iLen = this.CuePoints.Length; i < iLen; i++ ) {
                    source.CuePoints[ i ] = this.CuePoints[ i ].Clone();
                }
            }

            return source;
        }

        /// <summary>
        /// Returns the same deep copy as the typed Clone.
        /// </summary>
        Object ICloneable.Clone ( ) {
            return this.Clone();
        }

        #endregion ICloneable

        /// <summary>
        /// Clears only the syncs, file info and marks held by this class; samples and format are
        /// not touched here.
        /// </summary>
        protected override void Dispose ( AbstractRawAudioSource audioSource ) {
            this.Syncs = null;
            this.FileInfo = null;
            this.Marks = null;
        }
    }
}
