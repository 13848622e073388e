using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using Quaneno.CodeDom;
using Quaneno.QCode.Core;

using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Util.Message;

namespace Quaneno.QCode.Parser
{
	/// <summary>
	/// Parsing information
	/// </summary>
	public class ParseInformation : IProjectContent, IDisposable
	{
		#region constructure
		#endregion

		private string _FileName = string.Empty;
		/// <summary>
		/// Empty virtual hook. Derived classes supply any real cleanup.
		/// </summary>
		public virtual void Dispose()
		{ }

		private ChipBody currentChip;
		public virtual ChipBody CurrentChip
        {
            get
            {
				return currentChip;
            }
            set
            {
				// Compares references only. Assigning the same chip again keeps the existing
				// IoPinManager, while any different chip, including null, builds a new one.
				if (currentChip != value)
                {
					currentChip = value;
					// The manager is always rebuilt from the new chip, so pin state held by the
					// old manager is dropped. IoPinManager stays null until CurrentChip is first
					// changed.
					IoPinManager = new IoPinManager(currentChip);
				}
            }
        }

		/// <summary>
		/// Get IO pin manager.
		/// </summary>
		public IoPinManager IoPinManager { get; private set; }

		/// <summary>
		/// Get or set file name.
		/// </summary>
		public string FileName
		{
			get
			{
				return _FileName;
			}
			set
			{
				_FileName = value;
			}
		}

		public string Directory
		{
			get
			{
				// Blank or whitespace names give an empty string instead of letting
				// Path.GetDirectoryName see them.
				if (!string.IsNullOrWhiteSpace(FileName))
				{
					// For a root path such as "C:\" GetDirectoryName returns null, so callers can
					// get null as well as empty.
					return System.IO.Path.GetDirectoryName(this.FileName);
				}
				else
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// This and the other get-only settings are created once per instance and can never be
		/// replaced, only changed in place. Clear leaves their contents as they are.
		/// </summary>
		public ProjectOptions Options { get; } = new ProjectOptions();

		/// <summary>
		/// Get IO expander.
		/// </summary>
		public IOExpanderManage IoExpander { get; } = new IOExpanderManage();

		public PathCollection Pathes { get; } = new PathCollection();
		public PathCollection Background1s { get; } = new PathCollection();
		public PathCollection Background2s { get; } = new PathCollection();
		public PathCollection Background3s { get; } = new PathCollection();
		public PathCollection Interrupt { get; } = new PathCollection();
		public IrReceiveCollection IRReceives { get; } = new IrReceiveCollection();
		

		/// <summary>
		/// Get table
		/// </summary>
		public DataSet Table { get; } = new DataSet();

		/// <summary>
		/// Get wave marks
		/// </summary>
		public IList<IState<string>> WaveMarks { get; } = new List<IState<string>>();

		/// <summary>
		/// Get melody marks
		/// </summary>
		public IList<IState<string>> MelodyMarks { get; } = new List<IState<string>>();

		/// <summary>
		/// Get noteOn marks
		/// </summary>
		public IList<IState<string>> NoteOnMarks { get; } = new List<IState<string>>();

		/// <summary>
		/// Get action marks
		/// </summary>
		public IList<IState<string>> ActionMarks { get; } = new List<IState<string>>();

		public IList<IState<string>> PWMMarks { get; } = new List<IState<string>>();

		/// <summary>
		/// Get voice files.
		/// </summary>
		public VoiceFileOption VoiceFiles { get; } = new VoiceFileOption();

		/// <summary>
		/// Get music files.
		/// </summary>
		public IList<IQCodeFile> MusicFiles { get; } = new List<IQCodeFile>();

		/// <summary>
		/// Get melody files.
		/// </summary>
		public IList<IQCodeFile> InstrumentFiles { get; } = new List<IQCodeFile>();

		/// <summary>
		/// Get envlope files.
		/// </summary>
		public IList<IQCodeFile> EnvlopeFiles { get; } = new List<IQCodeFile>();

		/// <summary>
		/// Get action files.
		/// </summary>
		public IList<IQCodeFile> ActionFiles { get; } = new List<IQCodeFile>();

		/// <summary>
		/// Get or set melody database file path.
		/// </summary>
		public string MelodyDatabase { get; set; } = string.Empty;

		/// <summary>
		/// Get memory.
		/// </summary>
		public MemoryData Memory { get; } = new MemoryData();

		/// <summary>
		/// Get VR optin.
		/// </summary>
		public VROption VR { get; } = new VROption();

		/// <summary>
		/// Get or set TouchKey file name.
		/// </summary>
		public string TouchKeyFile { get; set; } = string.Empty;

		/// <summary>
		/// Get input states.
		/// </summary>
		public IList<IState<InputState>> InputStates { get; } = new List<IState<InputState>>();

		/// <summary>
		/// Get output states.
		/// </summary>
		public IList<IState<OutputState>> OutputStates { get; } = new List<IState<OutputState>>();

		public TouchKey TouchKey { get; } = new TouchKey();

		public ActionOption Action { get; } = new ActionOption();

		public PWMIO PWMIO { get; } = new PWMIO();

		public QIOData QIO { get; } = new QIOData();

		/// <summary>
		/// Get serial control
		/// </summary>
		public SerialControl SerialControl { get; } = new SerialControl();

		/// <summary>
		/// Get qfids
		/// </summary>
		public QFIDDataSet QFID { get; } = new QFIDDataSet();

		/// <summary>
		/// Get record
		/// </summary>
		public RecordSection Record { get; } = new RecordSection();

		public LEDStripOption LEDStrip { get; } = new LEDStripOption();

		/// <summary>
		/// Clear
		/// </summary>
		public void Clear()
		{
		}
	}
}
