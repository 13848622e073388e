/*
 * Gathers the outcome of a conversion run: reported errors, exported file names, the patches used,
 * and the NY7 (M7X) and NY6 (M6X) output files mapped from their MIDI sources. Result derives an
 * overall status from the errors. The Converted info properties build fresh snapshots from the
 * recorded MIDI sources and the used patches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.VALRATRA;
using System.Collections.ObjectModel;
using Quaneno.MIDIConverter.NY6;

namespace Quaneno.MIDIConverter
{
    public class Md3FileConvertToM7XFileResult : IMd3FileConvertToM7XFileResult
    {
        readonly List<Im7XFileInfo> _m7XFileInfoList = new List<Im7XFileInfo>();
        readonly List<Im6XFileInfo> _m6XFileInfoList = new List<Im6XFileInfo>();

        #region IMd3FileConvertToM7XFileResult Members

        private IPatchCollection _usedPatches = new PatchTableCollection();

        public IPatchCollection UsedPatches
        {
            get
            {

                return _usedPatches;


            }
            set { _usedPatches = value; }
        }
        private readonly Md3FileConverterExport export = new Md3FileConverterExport();
        private readonly List<Md3ConverterError> errors = new List<Md3ConverterError>();
        Md3FileConverterResults _result;
        /// <summary>
        /// 错误集合
        /// </summary>
        public IList<Md3ConverterError> Errors
        {
            get { return errors; }
        }
		public Md3FileConverterResults Result
		{
			get
			{
				// The first non-warning entry sets Error and stops the scan; otherwise any warning
				// gives Warning. With no errors, the getter returns whatever the setter last
				// stored, or the default value. A getter call that finds errors also overwrites
				// the stored value.
				bool hasError = false;
				bool hasWarning = false;



				foreach (Md3ConverterError error in errors)
				{
					if (!error.IsWarning)
					{
						hasError = true;
						break;
					}
					if (error.IsWarning)
					{
						hasWarning = true;
					}
				}

				if (hasError)
				{
					_result = Md3FileConverterResults.Error;
				}
				else if (hasWarning)
				{
					_result = Md3FileConverterResults.Warning;
				}

				return _result;
			}
			set { _result = value; }
		}

        #endregion

        public Md3FileConverterExport Exported
        {
            get
            {
                return export;

            }
        }

        public Md3FileConverterOptions Md3ConverterOptions { get; set; }

        #region IMd3FileConvertedInfoProvider Members


        public NY7ConvertedMidiInfo ConvertedM7XInfo
        {
        	// A new info object is built on every read, from the current MIDI keys and used
        	// patches.
        	get { return new NY7ConvertedMidiInfo(_m7XConvertedTable.Keys.ToList(), _usedPatches); }
        }

    	public ReadOnlyCollection<Im7XFileInfo> M7XFileFacts
    	{
    		get { return _m7XFileInfoList.AsReadOnly(); }
    	}


    	/// <summary>
    	/// A file already recorded under default equality is skipped, so only the first MIDI source
    	/// for it is mapped. A new file whose midiFile key is already in the table makes
    	/// Dictionary.Add throw after its info entry has already been added.
    	/// </summary>
    	internal void AddM7XFile(NY7MidiInfoProvider midiFile, M7XFile m7XFile)
    	{
    		foreach (var info in _m7XFileInfoList)
    		{
    			if (EqualityComparer<M7XFile>.Default.Equals(m7XFile, info.M7XFile))
    			{
    				return;
    			}
    		}
    		var m7XFileInfo = new Im7XFileInfo(m7XFile);
    		_m7XFileInfoList.Add(m7XFileInfo);
    		_m7XConvertedTable.Add(midiFile, m7XFile);
    	}

    	private readonly Dictionary<NY7MidiInfoProvider, M7XFile> _m7XConvertedTable = new Dictionary<NY7MidiInfoProvider, M7XFile>();
    	public IDictionary<NY7MidiInfoProvider, M7XFile> M7XConvertedTable
    	{
    		get { return _m7XConvertedTable; }
    	}


    	public NY6ConvertedMidiInfo ConvertedM6XInfo
    	{
    		get { return new NY6ConvertedMidiInfo(_m6XConvertedTable.Keys.ToList(), _usedPatches); }
    	}

    	public ReadOnlyCollection<Im6XFileInfo> M6XFileFacts
    	{
			get { return _m6XFileInfoList.AsReadOnly(); }
    	}


    	/// <summary>
    	/// Same rules as AddM7XFile, for NY6 output files and their MIDI sources.
    	/// </summary>
    	internal void AddM6XFile(NY6MidiInfoProvider midiFile, M6XFile m6XFile)
    	{
    		foreach (var info in _m6XFileInfoList)
    		{
    			if (EqualityComparer<M6XFile>.Default.Equals(m6XFile, info.M6XFile))
    			{
    				return;
    			}
    		}
    		var m6XFileInfo = new Im6XFileInfo(m6XFile);
    		_m6XFileInfoList.Add(m6XFileInfo);
    		_m6XConvertedTable.Add(midiFile, m6XFile);
    	}
    	private readonly Dictionary<NY6MidiInfoProvider, M6XFile> _m6XConvertedTable = new Dictionary<NY6MidiInfoProvider, M6XFile>();
    	public IDictionary<NY6MidiInfoProvider, M6XFile> M6XConvertedTable
    	{
    		get { return _m6XConvertedTable; }
    	}

    	#endregion
    }
}
