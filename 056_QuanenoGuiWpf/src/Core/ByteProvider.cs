/*
 * Keeps the bytes of an opened file or byte array in two in-memory streams: a working copy that
 * edits change, and a snapshot of the content as loaded or last saved. A WPF hex editor view reads
 * them through property change notifications. The view sets MaxVisibleLine, Offset and
 * ByteShiftLeft, then reads ViewBuffer, which returns the visible lines and refreshes EditBuffer
 * to flag bytes that differ from the snapshot. Caret, selection and scroll state live here and are
 * changed by nested ICommand classes that the constructor registers in Commands, one per menu,
 * mouse, keyboard or dialog action. Edits happen in place: keys overwrite or append single bytes,
 * paste overwrites from the selection start, and cut shifts the tail down and truncates.
 */
using Microsoft.Win32;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Core
{
    /// <summary>
    /// The members that read or write the streams check IsOpen first and give -1, 0, false or an
    /// empty result while nothing is loaded. Caret and selection offsets are plain file positions,
    /// and -1 means none.
    /// </summary>
    public class ByteProvider : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// CanExecuteChanged is routed to CommandManager.RequerySuggested, so WPF re-queries
        /// CanExecute by itself after input and focus changes; no command raises the event on its
        /// own. Most subclasses cache a Window or UserControl from the first parameter they see and
        /// store event data in CanExecute for Execute to use.
        /// </summary>
        internal abstract class AbstractCommand : ICommand
        {
            public abstract void Execute(object parameter);
            public abstract bool CanExecute(object parameter);
            /// <summary>
            /// Each access builds a new MessageCollection, which loads the texts for the current
            /// thread culture. A culture change is therefore picked up on the next lookup, and the
            /// table is rebuilt on every lookup.
            /// </summary>
            protected static MessageCollection Messages { get { return new MessageCollection(); } }
            /// <summary>
            /// A fresh helper is created on every access; its Replace result is applied to the
            /// product name and to every message box text shown through MessageBoxShow.
            /// </summary>
            protected static ResourceModeHelper Helper { get { return new ResourceModeHelper(); } }
            public event EventHandler CanExecuteChanged
            {
                add => CommandManager.RequerySuggested += value;
                remove => CommandManager.RequerySuggested -= value;
            }
            protected internal string ToolName
            {
                get
                {
                    // The product name comes from the AssemblyProductAttribute of the entry
                    // assembly, and from the calling assembly when there is no entry assembly, as
                    // when a native host loads the code.
                    var attribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly(), typeof(AssemblyProductAttribute));
                    // A missing attribute gives an empty message box caption rather than an
                    // exception.
                    if (attribute == null)
                    {
                        return string.Empty;
                    }
                    return Helper.Replace(attribute.Product);
                }
            }
            /// <summary>
            /// Owner-bound variant used by the padding and clear dialogs, so the message box is
            /// tied to that form. The text goes through Helper.Replace and the caption is ToolName.
            /// </summary>
            protected MessageBoxResult MessageBoxShow(Window owner, string message, MessageBoxImage icon, MessageBoxButton button = MessageBoxButton.OK)
            {
                return MessageBox.Show(owner, Helper.Replace(message), ToolName, button, icon);
            }
            /// <summary>
            /// Variant without an owner window, used by the file commands.
            /// </summary>
            protected MessageBoxResult MessageBoxShow(string message, MessageBoxImage icon, MessageBoxButton button = MessageBoxButton.OK)
            {
                return MessageBox.Show(Helper.Replace(message), ToolName, button, icon);
            }
            /// <summary>
            /// A dictionary view of the localized messages for one culture. A key that the previous
            /// culture had but the new one lacks maps to itself, so that lookup returns the key
            /// instead of throwing.
            /// </summary>
            protected class MessageCollection : Dictionary<string, string>
            {
                /// <summary>
                /// Holds the texts for the three cultures passed in by the constructor; this
                /// dictionary mirrors its Items for the chosen culture.
                /// </summary>
                private readonly Quaneno.Globalization.MessageCollection COLLECTION;
                private System.Globalization.CultureInfo CultureInfo
                {
                    set
                    {
                        // The table is rebuilt only when it is out of step with the wrapped
                        // collection: a different item count, no culture set yet, or a different
                        // LCID than requested. Keys are collected before ChangeCulture, this
                        // dictionary is cleared, the culture is switched, and each key is refilled
                        // with its new text or with the key itself.
                        if (COLLECTION.Items.Count != base.Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID)
                        {
                            var keys = COLLECTION.Items.Select(item => item.Key).ToList();
                            Clear();
                            COLLECTION.ChangeCulture(new System.Globalization.CultureInfo(value.LCID));
                            foreach (var key in keys)
                            {
                                base.Add(key, COLLECTION.Items.ContainsKey(key) ? COLLECTION.Items[key] : key);
                            }
                        }
                    }
                }
                public MessageCollection() : base()
                {
                    // The three resource strings are keyed by culture name; the CultureInfo setter
                    // below decides which one fills this dictionary.
                    COLLECTION = new Quaneno.Globalization.MessageCollection(
                    new Dictionary<string, string>
                    {
                        { "en-US", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_ErrorCode_Message_en_US },
                        { "zh-CN", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_ErrorCode_Message_zh_CN },
                        { "zh-TW", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_ErrorCode_Message_zh_TW },
                    });
                    // The dictionary is empty until this assignment fills it from the current
                    // thread culture, so any indexer lookup made before it would throw.
                    CultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                }
            }
        }
        #region [Fields]
        /// <summary>
        /// Working copy that every edit goes to; null means nothing is loaded, and IsOpen tests
        /// exactly that.
        /// </summary>
        private Stream _stream;
        /// <summary>
        /// Snapshot of the content as loaded, or as last written by Save(false, ...). ViewBuffer
        /// and IsSave compare the working copy against it.
        /// </summary>
        private Stream _compareStream = null;
        private bool _disposedValue;
        /// <summary>
        /// Extra byte offset added to the line-based start, so the first visible byte may sit at a
        /// position that is not a multiple of 16.
        /// </summary>
        private int _byteShiftLeft = 0;
        /// <summary>
        /// Index of the top visible line, held as a double. StartOffset truncates it to a whole
        /// line, so 3.7 and 3 show the same bytes.
        /// </summary>
        private double _offset = 0;
        /// <summary>
        /// Number of lines the view can show; ViewBuffer reads that many 16-byte lines plus extra
        /// bytes.
        /// </summary>
        private int _maxVisibleLine = 0;
        /// <summary>
        /// True when the caret is in the hex column and false in the text column. Commands match
        /// byte controls by this flag so they act on the column that holds the caret.
        /// </summary>
        private bool _caretIsHexByte = false;
        /// <summary>
        /// Meaningful in the hex column: true when the caret is on the second (low) digit of the
        /// byte, false on the first (high) digit.
        /// </summary>
        private bool _caretIsSecond = false;
        /// <summary>
        /// Set by MouseDownCommand on a plain click and cleared by MouseUpCommand; MouseMoveCommand
        /// extends the selection only while it is true.
        /// </summary>
        private bool _isSelecting = false;
        #endregion
        public bool IsOpen => _stream != null;
        /// <summary>
        /// -1 when closed, so comparisons against Length stay false for a caret of -1 only while
        /// data is open.
        /// </summary>
        public long Length => IsOpen ? _stream.Length : -1;
        /// <summary>
        /// Counts only complete 16-byte lines: 70 bytes give 4, 15 bytes give 0.
        /// </summary>
        public long MaxLine => IsOpen ? Length / 16 : 0;
        /// <summary>
        /// Largest top-line index that scrolling allows: MaxLine - 1, or 0 when there is no full
        /// line. For 64 bytes MaxLine is 4 and Maximum 3; 70 bytes also give 3, so the top line can
        /// start at byte 48 at most.
        /// </summary>
        public long Maximum => IsOpen ? MaxLine - (MaxLine == 0 ? 0 : 1) : 0;
        /// <summary>
        /// Each get reads both streams and replaces EditBuffer as a side effect, so the view gets
        /// edit flags for exactly the bytes it just read. The finally block announces EditBuffer
        /// even when the read throws.
        /// </summary>
        public byte[] ViewBuffer
        {
            get
            {
                try
                {
                    if (!IsOpen)
                    {
                        // The closed state yields empty arrays for both buffers, so bound controls
                        // show nothing.
                        EditBuffer = new bool[] { };
                        return new byte[] { };
                    }
                    // One extra byte covers the append slot at position Length, and ByteShiftLeft
                    // more bytes cover the shifted start. With MaxVisibleLine 10 and ByteShiftLeft
                    // 2, 163 bytes are requested. Near the end of the data the read returns fewer
                    // bytes and the rest of the array stays 0.
                    var readCount = MaxVisibleLine * 16 + 1 + ByteShiftLeft;
                    var buffer = new byte[readCount];

                    EditBuffer = new bool[readCount];
                    var compareBuffer = new byte[readCount];
                    // This moves the working stream's position, so later code that writes at a
                    // position must set Position again itself.
                    Position = StartOffset;
                    Read(buffer, 0, readCount);

                    _compareStream.Position = StartOffset;
                    _compareStream.Read(compareBuffer, 0, readCount);

                    for (var i = 0; i < EditBuffer.Length; i++)
                    {
                        var index = StartOffset + i;
                        // A byte is flagged as edited when its position is at or past the end of
                        // the snapshot, or when it differs from the snapshot byte. Only the
                        // position equal to Length, the empty append slot, is excluded. Example:
                        // snapshot of 20 bytes, working copy of 22, StartOffset 16: positions 20
                        // and 21 are flagged, 22 is not.
                        EditBuffer[i] = (index != Length) && ((index >= _compareStream.Length) || (buffer[i] != compareBuffer[i]));
                    }
                    return buffer;
                }
                finally
                {
                    OnPropertyChanged("EditBuffer");
                }
            }
        }
        /// <summary>
        /// Parallel to the last ViewBuffer result: entry i describes the byte at StartOffset + i.
        /// </summary>
        public bool[] EditBuffer { get; private set; } = new bool[] { };
        /// <summary>
        /// Write-only from outside. Changing it only announces ViewBuffer, so the view re-reads a
        /// buffer of the new size.
        /// </summary>
        public int MaxVisibleLine
        {
            private get => _maxVisibleLine;
            set { _maxVisibleLine = value; OnPropertyChanged("ViewBuffer"); }
        }
        /// <summary>
        /// Also announces StartOffset, ViewBuffer and CaretOffset, so the view re-reads the data
        /// and redraws the caret against the new start.
        /// </summary>
        public int ByteShiftLeft
        {
            get => _byteShiftLeft;
            set { _byteShiftLeft = value; OnPropertyChanged("ByteShiftLeft"); OnPropertyChanged("StartOffset"); OnPropertyChanged("ViewBuffer"); OnPropertyChanged("CaretOffset"); }
        }
        /// <summary>
        /// No range check is made here; MouseWheelCommand, Paste and Cut clamp to 0..Maximum before
        /// setting it, while the keyboard scroll-up path and NextOffset do not.
        /// </summary>
        public double Offset
        {
            get => _offset;
            set { _offset = value; OnPropertyChanged("Offset"); OnPropertyChanged("StartOffset"); OnPropertyChanged("ViewBuffer"); OnPropertyChanged("CaretOffset"); }
        }
        private string _filePath = string.Empty;
        /// <summary>
        /// The setter is private, but the nested Save commands assign it after a successful write
        /// to a newly chosen path.
        /// </summary>
        public string FilePath
        {
            get => _filePath; private set { _filePath = value; OnPropertyChanged("FilePath"); }
        }
        /// <summary>
        /// StartOffset = 開始されているorigin
        /// </summary>
        public long StartOffset => IsOpen ? (long)Offset * 16 + ByteShiftLeft : 0;
        /// <summary>
        /// Reads report Length when the stream has been positioned past its end, because a
        /// MemoryStream accepts such a position, and -1 when closed. Writes are ignored while
        /// closed.
        /// </summary>
        public long Position
        {
            get => IsOpen ? _stream.Position > _stream.Length ? _stream.Length : _stream.Position : -1;
            set
            {
                if (!IsOpen)
                {
                    return;
                }
                _stream.Position = value;
                OnPropertyChanged("Position");
            }
        }
        public bool CaretIsHexByte { get => _caretIsHexByte; set { _caretIsHexByte = value; OnPropertyChanged("CaretIsHexByte"); } }
        /// <summary>
        /// Together with _selectEnd, an inclusive byte range, -1 when there is none. The end may
        /// equal Length when the append slot is selected, which the length formulas in Copy, Cut
        /// and CutCommand subtract out.
        /// </summary>
        private long _selectStart = -1;
        private long _selectEnd = -1;
        /// <summary>
        /// CaretOffset = 編集対象バイト
        /// </summary>
        public long CaretOffset { get => _caretOffset; set { _caretOffset = value; OnPropertyChanged("CaretOffset"); } }
        public bool CaretIsSecond { get => _caretIsSecond; set { _caretIsSecond = value; OnPropertyChanged("CaretIsSecond"); } }
        /// <summary>
        /// -1 means no caret. Otherwise values run from 0 to Length, where Length is the append
        /// slot after the last byte.
        /// </summary>
        private long _caretOffset = -1;
        /// <summary>
        /// The value -1 marks a provider created without a tool, for which the constructor hides
        /// the New, Clear, Open and Save As commands.
        /// </summary>
        private Quaneno.Tools.ToolId _tool = (Quaneno.Tools.ToolId)(-1);
        public Quaneno.Tools.ToolId Tool { get => _tool; set { _tool = value; OnPropertyChanged("Tool"); } }
        /// <summary>
        /// Number of bytes that New and Clear create; 64 unless the constructor is given another
        /// value.
        /// </summary>
        public int NewDataLength { get; set; }
        /// <summary>
        /// Builds one command instance per CommandType. Each holds this provider, so commands and
        /// provider share caret, selection and stream state. Without an IOpenFileService, a
        /// DefaultOpenFileService opens files.
        /// </summary>
        public ByteProvider(Quaneno.Tools.ToolId tool = (Quaneno.Tools.ToolId)(-1), int newDataLength = 64, IOpenFileService openFileService = null)
        {
            this.OpenFileService = openFileService ?? new DefaultOpenFileService();
            this.Tool = tool;
            this.NewDataLength = newDataLength;
            HexEditorPaddingViewModel = new HexEditorPaddingViewModel();
            HexEditorClearViewModel = new HexEditorClearViewModel();
            // PaddingDefaultValuePreviewTextInputCommand is registered for both the padding and
            // the clear default value, as two separate instances, so both inputs accept the same
            // characters. ExitCommand and the preview-input commands get no provider.
            this.Commands = new ContextCommandDictionary(new Dictionary<CommandType, ICommand>()
            {
                { CommandType.New, new NewCommand(this) },
                { CommandType.Open, new OpenCommand(this) },
                { CommandType.Save, new SaveCommand(this) },
                { CommandType.SaveAs, new SaveAsCommand(this) },
                { CommandType.Exit, new ExitCommand() },
                { CommandType.Cut, new CutCommand(this) },
                { CommandType.Copy, new CopyCommand(this) },
                { CommandType.Paste, new PasteCommand(this) },
                { CommandType.MouseWheel, new MouseWheelCommand(this) },
                { CommandType.MouseDown, new MouseDownCommand(this) },
                { CommandType.MouseMove, new MouseMoveCommand(this) },
                { CommandType.MouseUp, new MouseUpCommand(this) },
                { CommandType.KeyboardDown, new KeyboardDownCommand(this) },
                { CommandType.KeyboardUp, new KeyboardUpCommand(this) },
                { CommandType.SelectAll, new SelectAllCommand(this) },
                { CommandType.Padding, new PaddingCommand(this) },
                { CommandType.PaddingVerify, new PaddingVerifyCommand(this) },
                { CommandType.PaddingCancel, new PaddingCancelCommand(this) },
                { CommandType.Clear, new ClearCommand(this) },
                { CommandType.ClearVerify, new ClearVerifyCommand(this) },
                { CommandType.ClearCancel, new ClearCancelCommand(this) },
                { CommandType.PaddingLengthPreviewTextInput, new PaddingLengthPreviewTextInputCommand() },
                { CommandType.PaddingDefaultValuePreviewTextInput, new PaddingDefaultValuePreviewTextInputCommand() },
                { CommandType.ClearDefaultValuePreviewTextInput, new PaddingDefaultValuePreviewTextInputCommand() },
            });
            // Only the Visibility of these entries changes; the commands stay registered and can
            // still be executed.
            if (this.Tool == (Quaneno.Tools.ToolId)(-1))
            {
                foreach (var type in new[] { CommandType.New, CommandType.Clear, CommandType.Open, CommandType.SaveAs })
                {
                    Commands[type].Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Throws FileNotFoundException for a missing path before anything is closed, so the
        /// current data survives a bad path. Otherwise the current data is discarded without a save
        /// prompt; OpenCommand asks about unsaved changes before calling this.
        /// </summary>
        public void OpenFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                Close();
                // The service returns a flag, kept as SaveAsOnly so the next save asks for a new
                // name, and a stream that is copied into both in-memory streams and then disposed
                // by the using block.
                var tuple = this.OpenFileService.Execute(filePath);
                this.SaveAsOnly = tuple.Item1;
                using (var readStream = tuple.Item2)
                {
                    _stream = new MemoryStream();
                    _compareStream = new MemoryStream();
                    // Each copy starts from position 0, so the service's stream may come at any
                    // position but must be seekable, because setting Position on a non-seekable
                    // stream throws.
                    readStream.Position = 0;
                    readStream.CopyTo(_stream);
                    readStream.Position = 0;
                    readStream.CopyTo(_compareStream);
                }
                this.FilePath = filePath;

                // Setting Position to 0 raises its own notification; the other calls announce
                // every property derived from IsOpen, Length or the view, in the same order as
                // Load and Close.
                OnPropertyChanged("IsOpen");
                this.Position = 0;
                OnPropertyChanged("Length");
                OnPropertyChanged("MaxLine");
                OnPropertyChanged("Maximum");
                OnPropertyChanged("StartOffset");
                OnPropertyChanged("ViewBuffer");
                OnPropertyChanged("CaretOffset");
            }
            else
            {
                throw new FileNotFoundException();
            }
        }
        internal IOpenFileService OpenFileService { get; }
        /// <summary>
        /// Set from OpenFileService. While true, SaveCommand, NewCommand, OpenCommand and
        /// CloseCommand ask for a file name instead of writing to FilePath; a successful Save and
        /// Close clear it.
        /// </summary>
        internal bool SaveAsOnly { get; private set; }
        /// <summary>
        /// Treats the array as a new unnamed document: FilePath becomes empty, so the next save
        /// asks for a name. Any data already loaded is discarded without a prompt.
        /// </summary>
        public void Load(byte[] array)
        {
            this.Close();
            _stream = new MemoryStream();
            _compareStream = new MemoryStream();
            var stream = new MemoryStream(array);
            stream.CopyTo(_stream);
            // CopyTo leaves the source at its end, so it is rewound before the second copy; the
            // first copy starts at 0 because a new MemoryStream over an array starts there.
            stream.Position = 0;
            stream.CopyTo(_compareStream);
            this.FilePath = string.Empty;

            OnPropertyChanged("IsOpen");
            this.Position = 0;
            OnPropertyChanged("Length");
            OnPropertyChanged("MaxLine");
            OnPropertyChanged("Maximum");
            OnPropertyChanged("StartOffset");
            OnPropertyChanged("ViewBuffer");
            OnPropertyChanged("CaretOffset");
        }
        /// <summary>
        /// SelectStart = 選択開始位置(-1は選択不可)
        /// </summary>
        public long SelectStart
        {
            get => _selectStart;
            set
            {
                if (_selectStart != value)
                {
                    _selectStart = value;
                    OnPropertyChanged("SelectStart");
                }
            }
        }
        /// <summary>
        /// SelectEnd = 選択終了位置(-1は選択不可)
        /// </summary>
        public long SelectEnd
        {
            get => _selectEnd;
            set
            {
                if (_selectEnd != value)
                {
                    _selectEnd = value;
                    OnPropertyChanged("SelectEnd");
                }
            }
        }
        /// <summary>
        /// Both fields change before either notification is raised, so a handler for SelectStart
        /// already sees the cleared SelectEnd. Each event fires only if its value really changed.
        /// </summary>
        internal void SelectClear()
        {
            var start = _selectStart;
            var end = _selectEnd;
            _selectStart = -1;
            _selectEnd = -1;
            if (start != _selectStart)
            {
                OnPropertyChanged("SelectStart");
            }
            if (end != _selectEnd)
            {
                OnPropertyChanged("SelectEnd");
            }
        }
        /// <summary>
        /// Same pattern as SelectClear, so no handler sees a half-updated range. start and end are
        /// stored as given, with no ordering or range check.
        /// </summary>
        internal void Select(long start, long end)
        {
            var ss = _selectStart;
            var se = _selectEnd;
            _selectStart = start;
            _selectEnd = end;
            if (ss != _selectStart)
            {
                OnPropertyChanged("SelectStart");
            }
            if (se != _selectEnd)
            {
                OnPropertyChanged("SelectEnd");
            }
        }
        /// <summary>
        /// マウス左ボタン押下中か判定
        /// </summary>
        public bool IsSelecting { get => _isSelecting; internal set { _isSelecting = value; OnPropertyChanged("IsSelecting"); } }
        /// <summary>
        /// マウス左ボタン押下した位置
        /// </summary>
        internal long SelectMouseDown { get; set; }
        /// <summary>
        /// Returns -1 rather than 0 when nothing can be read. The keyboard command tests for a
        /// count of 1, so a closed provider counts as a failed read.
        /// </summary>
        public int Read(byte[] destination, int offset, int count)
        {
            if (!IsOpen || !_stream.CanRead)
            {
                return -1;
            }
            return _stream.Read(destination, offset, count);
        }
        /// <summary>
        /// Writes at the current Position and advances it by one. At Position == Length this
        /// appends a byte and grows Length by one. Does nothing while closed.
        /// </summary>
        public void WriteByte(byte value)
        {
            if (IsOpen && _stream.CanWrite)
            {
                _stream.WriteByte(value);
            }
        }
        /// <summary>
        /// True when the working copy differs from the snapshot, that is, when there are unsaved
        /// changes. A length difference decides at once; otherwise both streams are read from the
        /// start in 8 KiB blocks. Both positions are left where the comparison stopped, so callers
        /// must set Position before the next read or write.
        /// </summary>
        internal bool IsSave()
        {
            if (!IsOpen)
            {
                return false;
            }
            if (_stream.Length != _compareStream.Length)
            {
                return true;
            }
            byte[] bufferFirstStream = new byte[1024 * 8];
            byte[] bufferSecondStream = new byte[1024 * 8];
            _stream.Position = 0;
            _compareStream.Position = 0;
            while (true)
            {
                int countFirstStream = _stream.Read(bufferFirstStream, 0, 1024 * 8);
                int SecondStream = _compareStream.Read(bufferSecondStream, 0, 1024 * 8);
                // Different block counts mean different content; two zero-byte reads mean both
                // streams ended with no difference found.
                if (countFirstStream != SecondStream)
                {
                    return true;
                }
                else if (countFirstStream == 0)
                {
                    return false;
                }
                if (bufferFirstStream.Length != bufferSecondStream.Length)
                {
                    return true;
                }
                int count = countFirstStream == 0 ? bufferFirstStream.Length : countFirstStream;
                // The block is compared as Int64 values up to the last multiple of 8, then byte by
                // byte for the tail. For a 13-byte block, bytes 0 to 7 form one Int64 comparison
                // and bytes 8 to 12 are compared singly; a full 8192-byte block has no tail.
                int length = count - (count % 8);
                for (int i = 0; i < length; i += 8)
                {
                    if (BitConverter.ToInt64(bufferFirstStream, i) != BitConverter.ToInt64(bufferSecondStream, i))
                    {
                        return true;
                    }
                }
                for (int i = length; i < count; i++)
                {
                    if (bufferFirstStream[i] != bufferSecondStream[i])
                    {
                        return true;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the whole working copy to filePath, or to FilePath when filePath is empty,
        /// replacing any existing file through FileMode.Create. Any exception, such as an empty
        /// path or denied access, gives false with no detail. FilePath is not changed here.
        /// </summary>
        internal bool Save(bool isExit = true, string filePath = "")
        {
            try
            {
                if (!IsOpen)
                {
                    return false;
                }
                //ファイル保存
                using (var writeStream = File.Open(string.IsNullOrEmpty(filePath) ? this.FilePath : filePath, FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    // Rewinds first because editing, ViewBuffer and IsSave leave the position
                    // anywhere.
                    _stream.Seek(0, SeekOrigin.Begin);
                    _stream.CopyTo(writeStream);
                    writeStream.Close();
                }
                // With isExit false the snapshot is replaced by the saved content, so EditBuffer
                // stops flagging the saved edits and IsSave returns false. CloseCommand passes
                // true, and the snapshot then keeps the older content.
                if (!isExit)
                {
                    _compareStream?.Close();
                    _compareStream?.Dispose();
                    _compareStream = new MemoryStream();
                    _stream.Position = 0;
                    _stream.CopyTo(_compareStream);
                    OnPropertyChanged("ViewBuffer");
                }
                // A successful write clears SaveAsOnly, so later saves go straight to the path.
                this.SaveAsOnly = false;
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// Returns a copy of the working bytes with a success flag; the working stream is left at
        /// its end. ToArray still works after the MemoryStream has been closed.
        /// </summary>
        public Tuple<bool, byte[]> Read()
        {
            try
            {
                if (!IsOpen)
                {
                    return new Tuple<bool, byte[]>(false, null);
                }
                using (var ms = new MemoryStream())
                {
                    _stream.Seek(0, SeekOrigin.Begin);
                    _stream.CopyTo(ms);
                    ms.Close();
                    return new Tuple<bool, byte[]>(true, ms.ToArray());
                }
            }
            catch { return new Tuple<bool, byte[]>(false, null); }
        }
        /// <summary>
        /// Overwrites bytes starting at SelectStart, or 0 without a selection. It does not insert,
        /// and data running past the end extends the stream. A 4-byte length header, as Copy and
        /// PasteCommand write it, is detected and skipped. Afterwards the pasted range is selected,
        /// the caret sits on its last byte, and the view scrolls when shiftOffset is true.
        /// Exceptions are swallowed, leaving whatever was already written.
        /// </summary>
        internal void Paste(Stream stream, bool shiftOffset)
        {
            try
            {
                if (!IsOpen || !_stream.CanWrite)
                {
                    return;
                }
                var length = this.Length; //比較
                var startoffset = this.SelectStart;
                if (startoffset < 0)
                {
                    startoffset = 0;
                }
                _stream.Position = startoffset;
                stream.Position = 0;
                var buffer = new byte[4];
                var isBiControll = false;
                // Walks the source in 4-byte steps, looking for a UInt32 equal to the number of
                // bytes after it. For a 14-byte source starting with 10, the first read ends at
                // position 4 and 10 + 4 = 14, so the payload starts at 4. If no group matches, or
                // a short read ends the walk, the whole source from 0 is pasted.
                while (stream.Position < stream.Length)
                {
                    if (stream.Read(buffer, 0, buffer.Length) != 4)
                    {
                        break;
                    }
                    if ((long)BitConverter.ToUInt32(buffer, 0) + stream.Position == stream.Length)
                    {
                        isBiControll = true;
                        break;
                    }
                }
                var payloadStart = isBiControll ? stream.Position : 0;
                stream.Position = payloadStart;
                stream.CopyTo(_stream);
                // The selection covers exactly the payload: a 10-byte payload pasted at 32 selects
                // 32 to 41 and puts the caret on 41.
                this.Select(startoffset, stream.Length - payloadStart - 1 + startoffset);
                this.CaretOffset = this.SelectEnd;

                OnPropertyChanged("ViewBuffer");
                // The size-derived properties are announced only when the paste made the data
                // longer.
                if (length != this.Length)
                {
                    this.OnPropertyChanged("Length");
                    this.OnPropertyChanged("MaxLine");
                    this.OnPropertyChanged("Maximum");
                    this.OnPropertyChanged("StartOffset");
                }
                if (shiftOffset)
                {
                    long offset = 0;
                    // Scrolls so the line holding the paste start becomes the top line. The loop
                    // yields the start divided by 16 and rounded down, 2 for a start of 40, capped
                    // at Maximum; the Offset setter then announces ViewBuffer.
                    while ((offset * 16 + 16) <= startoffset) { offset++; }
                    if (offset > this.Maximum)
                    {
                        offset = this.Maximum;
                    }
                    this.Offset = offset;
                }
                else
                {
                    // Without scrolling the view is only told to re-read Offset and the visible
                    // bytes.
                    this.OnPropertyChanged("Offset");
                    this.OnPropertyChanged("ViewBuffer");
                }
            }
            catch 
            {
            }
        }
        /// <summary>
        /// Appends copies of data until Length is a multiple of paddingValue; nothing is written
        /// when it already is one. Length 70 with paddingValue 16 gets 10 bytes and becomes 80, and
        /// Length 64 stays 64. PaddingVerifyCommand passes only 1 to 65536; a value of 0 would
        /// throw DivideByZeroException inside the try and change nothing.
        /// </summary>
        public void Padding(int paddingValue, byte data)
        {
            try
            {
                if (!IsOpen || !_stream.CanWrite)
                {
                    return;
                }
                var length = this.Length; //比較
                // The position moves to the end, so the write below appends.
                _stream.Position = this.Length;
                int lValue = paddingValue;
                lValue = this.Length % lValue == 0 ? 0 : (int)(lValue - this.Length % lValue);
                var buffer = Enumerable.Repeat(data, lValue).ToArray();
                _stream.Write(buffer, 0, buffer.Length);

                if (length != this.Length)
                {
                    this.OnPropertyChanged("Length");
                    this.OnPropertyChanged("MaxLine");
                    this.OnPropertyChanged("Maximum");
                    this.OnPropertyChanged("StartOffset");
                }
                this.OnPropertyChanged("Offset");
                this.OnPropertyChanged("ViewBuffer");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Puts the selected bytes on the clipboard in two formats. One is a MemoryStream holding a
        /// 4-byte length followed by the bytes, which Paste recognizes. The other is the same bytes
        /// decoded with Encoding.Default as Unicode text. Does nothing without a selection.
        /// </summary>
        internal void Copy()
        {
            try
            {
                if (!IsOpen || this.SelectStart == -1)
                {
                    return;
                }
                var writeStream = new MemoryStream();
                // The selection is inclusive, so the count is SelectEnd + 1 - SelectStart, minus
                // one when SelectEnd is the append slot at Length, which holds no byte. Selecting
                // 10 to 20 in 20 bytes copies 10 bytes, positions 10 to 19.
                var length = this.SelectEnd + 1 - this.SelectStart - (this.SelectEnd == this.Length ? 1 : 0);
                writeStream.SetLength(length + 4);
                writeStream.Position = 0;
                // BitConverter.GetBytes of the long count gives 8 bytes; only the first four, the
                // low half on a little-endian machine, are written as the header.
                writeStream.Write(BitConverter.GetBytes(length), 0, 4);
                var buffer = new byte[8192];
                _stream.Position = this.SelectStart;
                // end is the position just after the last selected byte, because the stream length
                // minus the 4-byte header equals the count.
                var end = _stream.Position + writeStream.Length - 4;
                while (_stream.Position < end)
                {
                    // Each pass reads at most 8192 bytes and stops at end.
                    var getLength = _stream.Position + buffer.Length > end ? end - _stream.Position : buffer.Length;
                    _ = _stream.Read(buffer, 0, (int)getLength);
                    if (getLength > 0)
                    {
                        writeStream.Write(buffer, 0, (int)getLength);
                    }
                }

                var data = new DataObject();
                data.SetData(typeof(MemoryStream), writeStream);
                data.SetText(Encoding.Default.GetString(writeStream.ToArray(), 4, (int)(writeStream.Length - 4)), TextDataFormat.UnicodeText);
                Clipboard.SetDataObject(data);
            }
            catch 
            {
            }
        }
        /// <summary>
        /// Removes the selection by moving the bytes after it down and truncating. With delete
        /// false the removed bytes first go to the clipboard in the same two formats as Copy; the
        /// keyboard Back and Delete path passes true to skip the clipboard. Afterwards selection
        /// and caret are cleared, and the view scrolls to the cut position when shiftOffset is true
        /// and the length changed.
        /// </summary>
        internal void Cut(bool shiftOffset, bool delete = false)
        {
            try
            {
                if (!IsOpen || !_stream.CanWrite || this.SelectStart == -1)
                {
                    return;
                }
                var writeStream = new MemoryStream();
                var offset = this.SelectStart;
                // Same inclusive count as Copy, without the append slot.
                var length = this.SelectEnd + 1 - offset - (this.SelectEnd == this.Length ? 1 : 0);
                writeStream.SetLength(length + 4);
                writeStream.Position = 0;
                writeStream.Write(BitConverter.GetBytes(length), 0, 4);
                var buffer = new byte[8192];
                _stream.Position = offset;
                var end = _stream.Position + writeStream.Length - 4;
                long getLength;
                while (_stream.Position < end)
                {
                    getLength = _stream.Position + buffer.Length > end ? end - _stream.Position : buffer.Length;
                    _ = _stream.Read(buffer, 0, (int)getLength);
                    if (getLength > 0)
                    {
                        writeStream.Write(buffer, 0, (int)getLength);
                    }
                }


                //コピー状態にする
                if (!delete)
                {
                    var data = new DataObject();
                    data.SetData(typeof(MemoryStream), writeStream);
                    data.SetText(Encoding.Default.GetString(writeStream.ToArray(), 4, (int)(writeStream.Length - 4)), TextDataFormat.UnicodeText);
                    Clipboard.SetDataObject(data);
                }

                _stream.Position = end;
                var write = offset;
                // The tail moves in 8 KiB blocks: read at the read position, write at write, then
                // go back to the read position. Cutting 5 to 9 from 20 bytes moves bytes 10 to 19
                // to 5 to 14, and SetLength then trims the stream to 15. Reading runs ahead of
                // writing, so no unread byte is overwritten.
                while (_stream.Position < _stream.Length)
                {
                    getLength = (int)(_stream.Position + buffer.Length > _stream.Length ? _stream.Length - _stream.Position : buffer.Length);
                    _ = _stream.Read(buffer, 0, (int)getLength);
                    var s = _stream.Position;
                    _stream.Position = write;
                    _stream.Write(buffer, 0, (int)getLength);
                    write = _stream.Position;
                    _stream.Position = s;
                }
                // getLength is reused here to hold the length before truncation for the change
                // test.
                getLength = this.Length;
                _stream.SetLength(_stream.Length - length);
                if (getLength != this.Length)
                {
                    this.OnPropertyChanged("Length");
                    this.OnPropertyChanged("MaxLine");
                    this.OnPropertyChanged("Maximum");
                    // Same scroll rule as Paste: the line holding the cut position becomes the top
                    // line, capped at Maximum.
                    if (shiftOffset)
                    {
                        long lines = 0;
                        while ((lines * 16 + 16) <= offset) { lines++; }
                        if (lines > this.Maximum)
                        {
                            lines = this.Maximum;
                        }
                        this.Offset = lines;
                    }
                    else
                    {
                        this.OnPropertyChanged("Offset");
                        this.OnPropertyChanged("ViewBuffer");
                    }
                }
                else
                {
                    this.OnPropertyChanged("ViewBuffer");
                }
                // Selection and caret are cleared even when the length did not change.
                this.SelectStart = -1;
                this.Select(-1, -1);
                this.CaretOffset = -1;
            }
            catch
            {
            }
            
        }
        /// <summary>
        /// Selects 0 to Length - 1, leaving out the append slot, and puts the caret on the last
        /// byte. SelectAllCommand runs it only while data is open; with zero bytes the range
        /// becomes 0 to -1 and the caret -1.
        /// </summary>
        internal void SelectAll()
        {
            this.SelectStart = 0;
            this.Select(this.SelectStart, this.Length - 1);
            this.CaretOffset = this.Length - 1;
        }
        #region [Option Field]
        public HexEditorPaddingViewModel HexEditorPaddingViewModel { get; }
        public HexEditorClearViewModel HexEditorClearViewModel { get; }
        #endregion
        public ContextCommandDictionary Commands { get; }
        /// <summary>
        /// Scrolls down just enough to bring the caret's control fully inside dataStackPanel. It
        /// finds the visible control in the caret column at CaretOffset and takes its top relative
        /// to the panel from screen coordinates. Returns true only when Offset changed, which tells
        /// callers that the Offset setter has already announced ViewBuffer; with no matching
        /// control it returns false.
        /// </summary>
        private static bool NextOffset(ByteProvider byteProvider, List<AbstractByte> controls, Grid dataStackPanel)
        {
            foreach (var control in controls)
            {
                if (control.IsHexByte == byteProvider.CaretIsHexByte && control.IsVisible == true && control.BytePositionInFile == byteProvider.CaretOffset)
                {
                    var otp = dataStackPanel.PointToScreen(new Point(0, 0));
                    var ctp = control.PointToScreen(new Point(0, 0));
                    var position = new Point(ctp.X - otp.X, ctp.Y - otp.Y);
                    if ((position.Y + control.ActualHeight) <= dataStackPanel.ActualHeight)
                    {
                        break;
                    }
                    int lineCount = 0;
                    // Panel 300 high, control 20 high at top 310: the bottom at 330 is outside;
                    // after one step the bottom is at 310, after two at 290, so Offset grows by 2.
                    // Offset is not capped at Maximum here.
                    while ((position.Y + control.ActualHeight) > dataStackPanel.ActualHeight)
                    {
                        lineCount++;
                        position.Y -= control.ActualHeight;
                    }
                    if (lineCount != 0)
                    {
                        byteProvider.Offset += lineCount;
                    }
                    return lineCount != 0;
                }
            }
            return false;
        }
        /// <summary>
        /// Discards both streams with no save prompt and resets selection, caret, FilePath and
        /// SaveAsOnly; SaveAsOnly is cleared even when nothing was open. The notifications match
        /// OpenFile and Load, so bound views go blank.
        /// </summary>
        internal void Close()
        {
            this.SaveAsOnly = false;
            if (!IsOpen)
            {
                return;
            }
            _stream?.Close();
            _stream = null;
            _compareStream?.Close();
            _compareStream = null;
            this.SelectClear();
            this.CaretOffset = -1;
            this.CaretIsSecond = false;
            this.FilePath = string.Empty;

            OnPropertyChanged("IsOpen");
            this.Position = 0;
            OnPropertyChanged("Length");
            OnPropertyChanged("MaxLine");
            OnPropertyChanged("Maximum");
            OnPropertyChanged("StartOffset");
            OnPropertyChanged("ViewBuffer");
            OnPropertyChanged("CaretOffset");
        }
        /// <summary>
        /// Runs the save prompt of CloseCommand and reports whether closing may go on. It is false
        /// when the window is null, the Save As dialog is cancelled, or the chosen path is refused,
        /// and true otherwise, including after a failed save. It does not discard the data itself.
        /// </summary>
        public bool Close(Window window)
        {
            var closeCommand = new CloseCommand(this);
            closeCommand.Execute(window);
            return closeCommand.Result;
        }
        /// <summary>
        /// Disposes the streams once; later calls return at the first check. Only Dispose() calls
        /// this, with disposing set to true.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposedValue)
            {
                return;
            }
            if (disposing)
            {
                _stream?.Dispose();
                _stream = null;
                _compareStream?.Dispose();
                _compareStream = null;
            }
            _disposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// A null provider counts as not open.
        /// </summary>
        public static bool CheckIsOpen(ByteProvider provider)
        {
            return provider?.IsOpen ?? false;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised with property names as strings; the nested commands also call it directly so the
        /// view re-reads ViewBuffer or the sizes after an edit.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Cut from the menu or a shortcut. Unlike the keyboard Back and Delete path, it passes
        /// delete as false, so the removed bytes go to the clipboard.
        /// </summary>
        private class CutCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            private List<AbstractByte> Controls { get; set; } = null;
            private double ActualHeight { get; set; } = double.MinValue;
            internal CutCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                // shiftOffset is true when no visible control in the caret column shows
                // SelectStart, so the view scrolls only when the cut start is off screen.
                this.ByteProvider.Cut(
                    !Controls.Any(control => control.IsVisible && control.IsHexByte == this.ByteProvider.CaretIsHexByte && control.BytePositionInFile == this.ByteProvider.SelectStart));
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                if (this.Window != null)
                {
                    // The list of byte controls is fetched the first time and again whenever the
                    // window is taller than at the last fetch; a window that shrinks keeps the old
                    // list.
                    if (this.Controls == null || this.ActualHeight < this.Window.ActualHeight)
                    {
                        this.Controls = DependencyFactory.GetChildOfTypes<AbstractByte>(this.Window);
                        this.ActualHeight = this.Window.ActualHeight;
                    }
                }
                // Enabled only with a selection that leaves at least one byte. With 16 bytes,
                // selecting 0 to 15 or 0 to 16 would leave 0, so Cut is disabled, while 0 to 14
                // leaves 1.
                return (this.Window == null || this.Controls == null || this.ByteProvider.SelectStart == -1) ? false
                    : (this.ByteProvider.Length - (this.ByteProvider.SelectEnd + 1 - this.ByteProvider.SelectStart -
                    (this.ByteProvider.SelectEnd == this.ByteProvider.Length ? 1 : 0))) >= 1;
            }
        }
        /// <summary>
        /// Enabled whenever there is a selection; the window is cached from the first call.
        /// </summary>
        private class CopyCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal CopyCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                this.ByteProvider.Copy();
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null && this.ByteProvider.SelectStart != -1;
            }
        }
        /// <summary>
        /// CanExecute does the clipboard work and stores in Stream the data that Execute pastes.
        /// Execute calls it again, so the clipboard is read as it is at that moment.
        /// </summary>
        private class PasteCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            private Stream Stream { get; set; } = null;
            private List<AbstractByte> Controls { get; set; } = null;
            private double ActualHeight { get; set; } = double.MinValue;
            internal PasteCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                // Same scroll rule as CutCommand: scroll only when the paste start is not shown in
                // the caret column.
                this.ByteProvider.Paste(this.Stream,
                    !Controls.Any(control => control.IsVisible && control.IsHexByte == this.ByteProvider.CaretIsHexByte && control.BytePositionInFile == this.ByteProvider.SelectStart));
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                if (this.Window != null)
                {
                    if (this.Controls == null || ActualHeight < this.Window.ActualHeight)
                    {
                        this.Controls = DependencyFactory.GetChildOfTypes<AbstractByte>(this.Window);
                        this.ActualHeight = this.Window.ActualHeight;
                    }
                }
                if (this.Window == null || this.Controls == null)
                {
                    return false;
                }
                // The first choice is any clipboard format whose data is a Stream longer than 4
                // bytes, as Copy writes. A stream of 4 bytes or fewer is passed over, and formats
                // whose GetData throws are skipped.
                var iDataObject = Clipboard.GetDataObject();
                this.Stream = null;
                if (iDataObject != null)
                {
                    foreach (var format in iDataObject.GetFormats())
                    {
                        try
                        {
                            this.Stream = iDataObject.GetData(format) as Stream;
                        }
                        catch
                        {
                            this.Stream = null;
                        }
                        if (this.Stream != null)
                        {
                            if (this.Stream.Length > 4)
                            {
                                return true;
                            }
                            else
                            {
                                this.Stream = null;
                            }
                        }
                    }
                    // Otherwise the first non-empty string format is encoded with Encoding.Default
                    // and given a 4-byte length header. Paste then detects the header at position
                    // 0 and writes only the text bytes, so the text AB becomes 6 bytes whose first
                    // four hold 2.
                    foreach (var format in iDataObject.GetFormats())
                    {
                        string text;
                        try
                        {
                            text = iDataObject.GetData(format) as string;
                        }
                        catch
                        {
                            text = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(text))
                        {
                            var d = Encoding.Default.GetBytes(text);
                            this.Stream = new MemoryStream();
                            this.Stream.Write(BitConverter.GetBytes(d.Length), 0, 4);
                            this.Stream.Write(d, 0, d.Length);

                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Saves to FilePath, or first asks for a name when there is no path or SaveAsOnly is set.
        /// </summary>
        private class SaveCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal SaveCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                var filePath = string.Empty;
                if (string.IsNullOrEmpty(this.ByteProvider.FilePath) || this.ByteProvider.SaveAsOnly)
                {
                    var outFileDialog = new SaveFileDialog() { Title = Messages["SaveAs"] };
                    if (outFileDialog.ShowDialog(this.Window) == true)
                    {
                        filePath = outFileDialog.FileName;
                    }
                    else
                    {
                        return;
                    }
                    // When SystemInfo reports the chosen path's access rules as protected and the
                    // user is not an administrator, an error is shown and nothing is written.
                    if (!string.IsNullOrEmpty(filePath) && SystemInfo.AreAccessRulesProtected(filePath) && !SystemInfo.IsUserAdministrator)
                    {
                        this.MessageBoxShow(Messages["E000A"], MessageBoxImage.Hand);
                        return;
                    }
                }
                //ファイル保存
                if (this.ByteProvider.Save(false, filePath))
                {
                    this.MessageBoxShow(Messages["I0000"], MessageBoxImage.Asterisk);
                    // FilePath changes only after a successful write to a newly chosen name; an
                    // empty filePath means Save wrote to FilePath itself.
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        this.ByteProvider.FilePath = filePath;
                    }
                }
                else
                {
                    this.MessageBoxShow(Messages["E0000"], MessageBoxImage.Hand);
                }
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null && this.ByteProvider.IsOpen;
            }
        }
        /// <summary>
        /// Always asks for a name, starting from the current path, then saves and updates FilePath
        /// as SaveCommand does.
        /// </summary>
        private class SaveAsCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal SaveAsCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                var datas = new SaveFileDialog() { Title = Messages["SaveAs"] };
                if (!string.IsNullOrEmpty(this.ByteProvider.FilePath))
                {
                    datas.FileName = this.ByteProvider.FilePath;
                }
                var filePath = string.Empty;
                if (datas.ShowDialog(this.Window) == true)
                {
                    filePath = datas.FileName;
                }
                else
                {
                    return;
                }
                if (!string.IsNullOrEmpty(filePath) && SystemInfo.AreAccessRulesProtected(filePath) && !SystemInfo.IsUserAdministrator)
                {
                    this.MessageBoxShow(Messages["E000A"], MessageBoxImage.Hand);
                    return;
                }
                //ファイル保存
                if (this.ByteProvider.Save(false, filePath))
                {
                    this.MessageBoxShow(Messages["I0000"], MessageBoxImage.Asterisk);
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        this.ByteProvider.FilePath = filePath;
                    }
                }
                else
                {
                    this.MessageBoxShow(Messages["E0000"], MessageBoxImage.Hand);
                }
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null && this.ByteProvider.IsOpen;
            }
        }
        /// <summary>
        /// Replaces the data with NewDataLength bytes of 0xFF after offering to save unsaved
        /// changes. Answering No skips saving. Cancelling the Save As dialog or hitting a refused
        /// path stops the whole command, while a failed save only shows an error and the new data
        /// is loaded anyway.
        /// </summary>
        private class NewCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal NewCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }

                // One message is used when there is no usable path, and another that names
                // FilePath when there is one.
                if (this.ByteProvider.IsSave() && MessageBoxShow(
                    string.IsNullOrEmpty(this.ByteProvider.FilePath) || this.ByteProvider.SaveAsOnly ? Messages["W0001"] : string.Format(Messages["W0000"], this.ByteProvider.FilePath), MessageBoxImage.Exclamation, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var filePath = string.Empty;
                    if (string.IsNullOrEmpty(this.ByteProvider.FilePath) || this.ByteProvider.SaveAsOnly)
                    {
                        var outFileDialog = new SaveFileDialog() { Title = Messages["SaveAs"] };
                        if (outFileDialog.ShowDialog(this.Window) == true)
                        {
                            filePath = outFileDialog.FileName;
                        }
                        else
                        {
                            return;
                        }
                        if (!string.IsNullOrEmpty(filePath) && SystemInfo.AreAccessRulesProtected(filePath) && !SystemInfo.IsUserAdministrator)
                        {
                            this.MessageBoxShow(Messages["E000A"], MessageBoxImage.Hand);
                            return;
                        }
                    }
                    //ファイル保存
                    if (this.ByteProvider.Save(false, filePath))
                    {
                        this.MessageBoxShow(Messages["I0000"], MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        this.MessageBoxShow(Messages["E0000"], MessageBoxImage.Hand);
                    }
                }
                // Load leaves the new document without a path, so its first save asks for a name.
                this.ByteProvider.Load(Enumerable.Repeat((byte)255, this.ByteProvider.NewDataLength).ToArray());
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null;
            }
        }
        /// <summary>
        /// Same save prompt as NewCommand, then an Open dialog. Cancelling that dialog keeps the
        /// current data, which has just been saved if the user chose to save.
        /// </summary>
        private class OpenCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal OpenCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }

                if (this.ByteProvider.IsSave() && MessageBoxShow(
                    string.IsNullOrEmpty(this.ByteProvider.FilePath) || this.ByteProvider.SaveAsOnly ? Messages["W0001"] : string.Format(Messages["W0000"], this.ByteProvider.FilePath), MessageBoxImage.Exclamation, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var filePath = string.Empty;
                    if (string.IsNullOrEmpty(this.ByteProvider.FilePath) || this.ByteProvider.SaveAsOnly)
                    {
                        var outFileDialog = new SaveFileDialog() { Title = Messages["SaveAs"] };
                        if (outFileDialog.ShowDialog(this.Window) == true)
                        {
                            filePath = outFileDialog.FileName;
                        }
                        else
                        {
                            return;
                        }
                        if (!string.IsNullOrEmpty(filePath) && SystemInfo.AreAccessRulesProtected(filePath) && !SystemInfo.IsUserAdministrator)
                        {
                            this.MessageBoxShow(Messages["E000A"], MessageBoxImage.Hand);
                            return;
                        }
                    }
                    //ファイル保存
                    if (this.ByteProvider.Save(false, filePath))
                    {
                        this.MessageBoxShow(Messages["I0000"], MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        this.MessageBoxShow(Messages["E0000"], MessageBoxImage.Hand);
                    }
                }
                //ファイルを開く
                OpenFileDialog openFileDialog = new OpenFileDialog();
                if (openFileDialog.ShowDialog(Window) == true)
                {
                    var filePath = openFileDialog.FileName;
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        // OpenFile throws FileNotFoundException if the file is gone by now;
                        // nothing here catches it.
                        this.ByteProvider.OpenFile(filePath);
                    }
                }
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null;
            }
        }
        /// <summary>
        /// Closes the window passed in; it does not ask about unsaved changes itself.
        /// </summary>
        private class ExitCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                //終了
                Window.Close();
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null;
            }
        }
        /// <summary>
        /// Enabled while data is open, so SelectAll is not reached with Length at -1.
        /// </summary>
        private class SelectAllCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal SelectAllCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                this.ByteProvider.SelectAll();
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null && this.ByteProvider.IsOpen;
            }
        }
        /// <summary>
        /// Scrolls five lines per wheel notch of 120 units, up for a positive Delta and down for a
        /// negative one, clamped to 0..Maximum.
        /// </summary>
        private class MouseWheelCommand : AbstractCommand
        {
            private MouseWheelEventArgs EventArgs { get; set; }
            private ByteProvider ByteProvider { get; }
            internal MouseWheelCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                if (this.EventArgs.Delta > 0)
                {
                    // Integer division drops partial notches: Delta 240 moves 10 lines and Delta
                    // 60 moves none. Offset 3 with Delta 120 would reach -2 and is clamped to 0.
                    var narrow = this.ByteProvider.Offset - this.EventArgs.Delta / 120 * 5;
                    if (narrow < 0)
                    {
                        narrow = 0;
                    }
                    if (narrow > this.ByteProvider.Maximum)
                    {
                        narrow = this.ByteProvider.Maximum;
                    }
                    this.ByteProvider.Offset = narrow;
                }
                if (this.EventArgs.Delta < 0)
                {
                    // A negative Delta gives a positive step: Delta -120 gives -1 * -5 = +5 lines.
                    var wide = this.ByteProvider.Offset + this.EventArgs.Delta / 120 * -5;
                    if (wide > this.ByteProvider.Maximum)
                    {
                        wide = this.ByteProvider.Maximum;
                    }
                    if (wide < 0)
                    {
                        wide = 0;
                    }
                    this.ByteProvider.Offset = wide;
                }
            }
            /// <summary>
            /// The parameter must be a Tuple&lt;object, MouseWheelEventArgs&gt;; anything else
            /// leaves EventArgs null and disables the command.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                (var _, this.EventArgs) = parameter as Tuple<object, MouseWheelEventArgs> ?? Tuple.Create<object, MouseWheelEventArgs>(null, null);
                return this.EventArgs != null;
            }
        }
        /// <summary>
        /// Left click on a byte control. A plain click selects that byte, makes it the anchor and
        /// starts drag selection. Shift as the only held key extends from the anchor without
        /// starting a drag.
        /// </summary>
        private class MouseDownCommand : AbstractCommand
        {
            private MouseButtonEventArgs EventArgs { get; set; }
            private List<Key> MultiKeys { get; set; }
            private ByteProvider ByteProvider { get; }
            private List<AbstractByte> Controls { get; set; } = null;
            private UserControl UserControl { get; set; } = null;
            private double ActualHeight { get; set; } = double.MinValue;
            internal MouseDownCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }

                // Only the first control reporting IsMouseEnter is used; a click outside every
                // control changes nothing.
                foreach (var control in this.Controls)
                {
                    if (!control.IsMouseEnter)
                    {
                        continue;
                    }
                    //Shiftで範囲拡大 範囲配置は自由
                    var isExpand = !this.ByteProvider.IsSelecting && this.ByteProvider.SelectMouseDown != -1 &&
                    this.MultiKeys.Count == 1 && (this.MultiKeys.Contains(Key.LeftShift) || this.MultiKeys.Contains(Key.RightShift));
                    // The range is ordered around the anchor: anchor 20 and a Shift-click on 5
                    // give 5 to 20, and a Shift-click on 30 gives 20 to 30.
                    var start = isExpand && control.BytePositionInFile >= this.ByteProvider.SelectMouseDown ? this.ByteProvider.SelectMouseDown : control.BytePositionInFile;
                    var end = isExpand && control.BytePositionInFile < this.ByteProvider.SelectMouseDown ? this.ByteProvider.SelectMouseDown : control.BytePositionInFile;
                    this.ByteProvider.Select(start, end);
                    // Only a plain click moves the anchor, so repeated Shift-clicks all extend
                    // from the same byte.
                    if (!isExpand)
                    {
                        this.ByteProvider.SelectMouseDown = control.BytePositionInFile;
                    }

                    //２次キャレットON判定処理
                    this.ByteProvider.CaretIsSecond = !isExpand && control.IsHexByte && this.ByteProvider.CaretIsHexByte && this.ByteProvider.CaretOffset == control.BytePositionInFile && this.ByteProvider.CaretOffset != this.ByteProvider.Length && !this.ByteProvider.CaretIsSecond;

                    // The CaretIsSecond line above compares with the previous caret, so the caret
                    // offset and column change only after it. Clicking the hex byte that already
                    // holds the caret on its first digit moves it to the second digit, and a
                    // further click moves it back. The append slot at Length keeps the first
                    // digit.
                    this.ByteProvider.CaretOffset = control.BytePositionInFile;
                    this.ByteProvider.CaretIsHexByte = control.IsHexByte;
                    if (isExpand)
                    {
                        break;
                    }
                    // A plain click starts the drag that MouseMoveCommand follows until
                    // MouseUpCommand clears IsSelecting.
                    this.ByteProvider.IsSelecting = true;
                    return;
                }
            }
            /// <summary>
            /// Takes a Tuple&lt;object, MouseDownInformation&gt;; without one, EventArgs is null
            /// and the command is disabled. The byte controls are fetched the first time and
            /// whenever the UserControl is taller than at the last fetch.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                (var parameters, var info) = parameter as Tuple<object, MouseDownInformation> ?? Tuple.Create<object, MouseDownInformation>(null, new MouseDownInformation(null, new List<Key>()));
                this.EventArgs = info.EventArgs;
                this.MultiKeys = info.MultiKeys;
                if (this.UserControl == null)
                {
                    this.UserControl = parameters as UserControl;
                }
                if (this.UserControl != null)
                {
                    if (ActualHeight < this.UserControl.ActualHeight)
                    {
                        this.ActualHeight = this.UserControl.ActualHeight;
                        this.Controls = DependencyFactory.GetChildOfTypes<AbstractByte>(this.UserControl);
                    }
                }
                return this.EventArgs != null && this.UserControl != null && this.Controls != null && this.EventArgs.ChangedButton == MouseButton.Left;
            }
        }
        /// <summary>
        /// Extends the drag selection while IsSelecting is true. The byte under the pointer, or
        /// else the nearest byte in the caret column, becomes the moving end against the
        /// SelectMouseDown anchor. With OffsetAllow the view also scrolls one line when the pointer
        /// is above the hex header or below the status bar.
        /// </summary>
        private class MouseMoveCommand : AbstractCommand
        {
            private MouseHook.MouseEventArgs EventArgs { get; set; }
            private bool OffsetAllow { get; set; }
            private ByteProvider ByteProvider { get; }
            private List<AbstractByte> Controls { get; set; } = null;
            private UserControl UserControl { get; set; } = null;
            private StatusBar StatusBar { get; set; } = null;
            private StackPanel HexHeaderStackPanel { get; set; } = null;
            private double ActualHeight { get; set; } = double.MinValue;
            internal MouseMoveCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }

                //カーソル一番近いバイト取得
                double index = double.MaxValue;
                AbstractByte tmpContrlo = null;
                // A control under the pointer ends the search at once and skips the scrolling
                // step. Otherwise each visible control in the caret column is measured from its
                // centre, in screen coordinates, to the pointer position from the hook event.
                foreach (var control in this.Controls)
                {
                    if (control.IsVisible && control.IsHexByte == this.ByteProvider.CaretIsHexByte)
                    {
                        if (control.IsMouseEnter)
                        {
                            this.ChangeSelect(control);
                            return;
                        }
                        var point = control.PointToScreen(new Point(control.ActualWidth / 2, control.ActualHeight / 2));
                        // rect holds the straight-line distance, the square root of the summed
                        // squared differences: a centre 3 to the right of and 4 below the pointer
                        // gives 5.
                        var rect = Math.Pow(Math.Pow(point.X - this.EventArgs.X, 2) + Math.Pow(point.Y - this.EventArgs.Y, 2), 1d / 2);
                        if (rect < index)
                        {
                            index = rect;
                            tmpContrlo = control;
                        }
                    }
                }
                if (tmpContrlo != null)
                {
                    this.ChangeSelect(tmpContrlo);
                }
                if (this.OffsetAllow)
                {
                    this.MouseMoveOver(this.EventArgs);
                }
            }
            /// <summary>
            /// Scrolls one line per call: up while the pointer is above the bottom edge of
            /// HexHeaderStackPanel, down while it is below the top edge of the StatusBar, staying
            /// within 0..Maximum.
            /// </summary>
            private void MouseMoveOver(MouseHook.MouseEventArgs e)
            {
                var limit = this.HexHeaderStackPanel.PointToScreen(new Point(0, this.HexHeaderStackPanel.ActualHeight));
                var limit_2 = this.StatusBar.PointToScreen(new Point(0, 0));
                if (e.Y < limit.Y)
                {
                    if (this.ByteProvider.Offset - 1 >= 0)
                    {
                        this.ByteProvider.Offset--;
                    }
                }
                else if (limit_2.Y < e.Y)
                {
                    if (this.ByteProvider.Offset + 1 <= this.ByteProvider.Maximum)
                    {
                        this.ByteProvider.Offset++;
                    }
                }
            }
            /// <summary>
            /// Orders the range around the anchor and puts the caret on the moving end, on its
            /// first digit. Anchor 20 and pointer byte 12 select 12 to 20 with the caret on 12;
            /// pointer byte 25 selects 20 to 25 with the caret on 25.
            /// </summary>
            private void ChangeSelect(AbstractByte control)
            {
                if (control.BytePositionInFile < this.ByteProvider.SelectMouseDown)
                {
                    this.ByteProvider.Select(control.BytePositionInFile, this.ByteProvider.SelectMouseDown);
                    this.ByteProvider.CaretOffset = control.BytePositionInFile;
                    this.ByteProvider.CaretIsSecond = false;
                }
                else if (control.BytePositionInFile > this.ByteProvider.SelectMouseDown)
                {
                    this.ByteProvider.CaretOffset = control.BytePositionInFile;
                    this.ByteProvider.CaretIsSecond = false;
                    this.ByteProvider.Select(this.ByteProvider.SelectMouseDown, control.BytePositionInFile);
                }
                else if (control.BytePositionInFile == this.ByteProvider.SelectMouseDown)
                {
                    this.ByteProvider.CaretOffset = control.BytePositionInFile;
                    this.ByteProvider.CaretIsSecond = false;
                    this.ByteProvider.Select(this.ByteProvider.SelectMouseDown, this.ByteProvider.SelectMouseDown);
                }
            }
            /// <summary>
            /// Finds the StatusBar and the StackPanel named HexHeaderStackPanel once. The command
            /// is disabled while either is missing, while no drag is in progress, or when the
            /// parameter is not a Tuple&lt;object, MouseMoveInformation&gt;.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                (var parameters, var info) = parameter as Tuple<object, MouseMoveInformation> ?? Tuple.Create<object, MouseMoveInformation>(null, new MouseMoveInformation(null, false));
                this.EventArgs = info.EventArgs;
                this.OffsetAllow = info.OffsetAllow;
                if (this.UserControl == null)
                {
                    this.UserControl = parameters as UserControl;
                }
                if (this.StatusBar == null && this.UserControl != null)
                {
                    this.StatusBar = DependencyFactory.GetFirstChildOfTypes<StatusBar>(this.UserControl);
                }
                if (this.HexHeaderStackPanel == null && this.UserControl != null)
                {
                    foreach (var stack in DependencyFactory.GetChildOfTypes<StackPanel>(this.UserControl))
                    {
                        if (stack.Name == "HexHeaderStackPanel")
                        {
                            this.HexHeaderStackPanel = stack;
                            break;
                        }
                    }
                }
                if (this.UserControl != null)
                {
                    if (ActualHeight < this.UserControl.ActualHeight)
                    {
                        this.ActualHeight = this.UserControl.ActualHeight;
                        this.Controls = DependencyFactory.GetChildOfTypes<AbstractByte>(this.UserControl);
                    }
                }
                return this.EventArgs != null && this.UserControl != null && this.StatusBar != null && this.HexHeaderStackPanel != null && this.Controls != null && this.ByteProvider.IsSelecting;
            }
        }
        /// <summary>
        /// Ends drag selection on a left-button release from the mouse hook; the selection itself
        /// is kept.
        /// </summary>
        private class MouseUpCommand : AbstractCommand
        {
            private MouseHook.MouseEventArgs EventArgs { get; set; }
            private ByteProvider ByteProvider { get; }
            internal MouseUpCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }
                this.ByteProvider.IsSelecting = false;
            }
            public override bool CanExecute(object parameter)
            {
                (var _, var e) = parameter as Tuple<object, MouseHook.MouseEventArgs> ?? Tuple.Create<object, MouseHook.MouseEventArgs>(null, null);
                this.EventArgs = e;
                return this.EventArgs != null && this.EventArgs.Button == Buttons.Left;
            }
        }
        /// <summary>
        /// Handles arrow keys, Back, Delete, hex digits in the hex column and single-byte
        /// characters in the text column. All of these are in-place edits or caret moves on the
        /// provider.
        /// </summary>
        private class KeyboardDownCommand : AbstractCommand
        {
            private KeyboardHook.KeyEventArgs EventArgs { get; set; }
            private Window Window { get; set; } = null;
            private UserControl UserControl { get; set; } = null;
            private Grid DataStackPanel { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            private List<AbstractByte> Controls { get; set; } = null;
            private double ActualHeight { get; set; } = double.MinValue;
            internal KeyboardDownCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            /// <summary>
            /// Execute relies on EventArgs, UserControl, Controls and DataStackPanel as set by the
            /// latest CanExecute call. It does not call CanExecute itself, so the caller has to run
            /// CanExecute first with the same parameter.
            /// </summary>
            public override void Execute(object parameter)
            {
                if (!this.UserControl.IsEnabled)
                    return;

                // Key.Left, Up, Right and Down are consecutive in the WPF Key enumeration, so this
                // range is exactly the four arrow keys.
                if (this.EventArgs.Key >= Key.Left && this.EventArgs.Key <= Key.Down)
                {
                    // Without a caret, any arrow places it on the first visible byte in the hex
                    // column.
                    if (this.ByteProvider.CaretOffset == -1)
                    {
                        this.ByteProvider.CaretOffset = this.ByteProvider.StartOffset;
                        this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);
                        this.ByteProvider.CaretIsHexByte = true;
                    }
                    else
                    {
                        if (this.EventArgs.Key == Key.Left)
                        {
                            // In the hex column, Left steps from the second digit back to the
                            // first. From a first digit, or in the text column, it moves to the
                            // previous byte, landing on its second digit in the hex column. At
                            // offset 0 on a first digit nothing moves.
                            if (this.ByteProvider.CaretIsHexByte && this.ByteProvider.CaretIsSecond) { this.ByteProvider.CaretIsSecond = false; }
                            else if (this.ByteProvider.CaretOffset >= 1)
                            {
                                this.ByteProvider.CaretOffset--;
                                this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);
                                if (this.ByteProvider.CaretIsHexByte && !this.ByteProvider.CaretIsSecond) { this.ByteProvider.CaretIsSecond = true; }
                            }
                        }
                        if (this.EventArgs.Key == Key.Right)
                        {
                            // Right steps from the first to the second digit, except on the append
                            // slot. Otherwise it moves to the next byte on its first digit, up to
                            // the slot at Length.
                            if (this.ByteProvider.CaretIsHexByte && !this.ByteProvider.CaretIsSecond) { if (this.ByteProvider.CaretOffset != this.ByteProvider.Length) { this.ByteProvider.CaretIsSecond = true; } }
                            else if (this.ByteProvider.CaretOffset < this.ByteProvider.Length)
                            {
                                this.ByteProvider.CaretOffset++;
                                this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);
                                if (this.ByteProvider.CaretIsSecond) { this.ByteProvider.CaretIsSecond = false; }
                            }
                        }
                        if (this.EventArgs.Key == Key.Up)
                        {
                            // Up and Down move by one 16-byte line and keep the digit, unless the
                            // move would leave the data: Up needs an offset of at least 16.
                            if (this.ByteProvider.CaretOffset >= 16)
                            {
                                this.ByteProvider.CaretOffset -= 16;
                                this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);
                            }
                        }
                        if (this.EventArgs.Key == Key.Down)
                        {
                            // Down needs CaretOffset < Length - 15, so the result is at most
                            // Length. With 40 bytes, 24 goes to 40, the append slot, where the
                            // second digit is dropped; 25 stays.
                            if (this.ByteProvider.CaretOffset < (this.ByteProvider.Length - (16 - 1)))
                            {
                                this.ByteProvider.CaretOffset += 16;
                                this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);
                                if ((this.ByteProvider.CaretOffset == this.ByteProvider.Length) && this.ByteProvider.CaretIsSecond)
                                {
                                    this.ByteProvider.CaretIsSecond = false;
                                }
                            }
                        }
                    }
                    if (this.ByteProvider.CaretOffset != -1)
                    {
                        // After the move the view scrolls to keep the caret visible. Above the
                        // top, one line is counted per 16 bytes between caret and StartOffset,
                        // rounded up: caret 30 with StartOffset 48 counts 30 and 46, so Offset
                        // drops by 2 and the top becomes 16.
                        if (this.ByteProvider.CaretOffset < this.ByteProvider.StartOffset)
                        {
                            int lineCount = 0;
                            for (long i = this.ByteProvider.CaretOffset; i < this.ByteProvider.StartOffset; i += 16)
                            {
                                lineCount++;
                            }
                            this.ByteProvider.Offset -= lineCount;
                        }
                        else if (this.ByteProvider.CaretOffset > this.ByteProvider.StartOffset + this.ByteProvider.MaxVisibleLine * 16)
                        {
                            // Past the last visible line, lineCount starts at -1 and position
                            // walks from StartOffset in 16-byte steps until it reaches the caret.
                            // With StartOffset 0, MaxVisibleLine 10 and caret 170, position stops
                            // at 176 after 11 steps, so Offset grows by 10, capped at Maximum.
                            int lineCount = -1;
                            long position = ByteProvider.StartOffset;
                            while (this.ByteProvider.CaretOffset > position)
                            {
                                position += 16;
                                lineCount++;
                            }
                            if (lineCount > 0)
                            {
                                double offset = this.ByteProvider.Offset + lineCount;
                                if (offset > this.ByteProvider.Maximum)
                                {
                                    offset = this.ByteProvider.Maximum;
                                }
                                this.ByteProvider.Offset = offset;
                            }
                        }
                        else
                        {
                            // Otherwise the caret lies in the visible range, and NextOffset
                            // scrolls only if its control is cut off at the bottom of the panel.
                            ByteProvider.NextOffset(this.ByteProvider, this.Controls, this.DataStackPanel);
                        }
                    }
                }
                else if (this.ByteProvider.CaretOffset != -1 && this.Controls.Any((control) => control.IsVisible == true && control.IsHexByte == this.ByteProvider.CaretIsHexByte && this.ByteProvider.CaretOffset == control.BytePositionInFile))
                {
                    // Keys other than arrows act only when the caret's byte is shown by a visible
                    // control in the caret column.
                    if (this.ByteProvider.CaretIsHexByte)
                    {
                        if (new Key[] { Key.Back, Key.Delete }.Any(key => key == this.EventArgs.Key))
                        {
                            //カットコマンド使用
                            if (this.ByteProvider.SelectStart != -1)
                            {
                                // Back and Delete remove the selection without touching the
                                // clipboard, but only if at least one byte remains; this is the
                                // same test CutCommand uses.
                                if ((this.ByteProvider.Length - (this.ByteProvider.SelectEnd + 1 - this.ByteProvider.SelectStart - (this.ByteProvider.SelectEnd == this.ByteProvider.Length ? 1 : 0))) >= 1)
                                {
                                    var tmp = this.ByteProvider.SelectStart;
                                    this.ByteProvider.Cut(!this.Controls.Any(control => control.IsVisible && control.IsHexByte == this.ByteProvider.CaretIsHexByte && control.BytePositionInFile == this.ByteProvider.SelectStart), true);
                                    // The caret goes to the old selection start for Delete and one
                                    // before it for Back, so removing 10 to 12 with Back leaves
                                    // the caret on 9. Back at start 0 gives -1, and Select(-1, -1)
                                    // then clears the selection.
                                    this.ByteProvider.CaretOffset = tmp + (this.EventArgs.Key == Key.Back ? -1 : 0);
                                    this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);

                                    // Same scroll-up count as the arrow handling, in case the cut
                                    // left the caret above the top line.
                                    if (this.ByteProvider.CaretOffset != -1 && this.ByteProvider.CaretOffset < this.ByteProvider.StartOffset)
                                    {
                                        int lineCount = 0;
                                        for (long i = this.ByteProvider.CaretOffset; i < this.ByteProvider.StartOffset; i += 16)
                                        {
                                            lineCount++;
                                        }
                                        this.ByteProvider.Offset -= lineCount;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // byte.MaxValue marks a key that is not a hex digit. A to F give 10 to
                            // 15, and both the main digit row and the number pad give 0 to 9.
                            byte value = byte.MaxValue;
                            if (this.EventArgs.Key >= Key.A && this.EventArgs.Key <= Key.F)
                            {
                                value = (byte)(this.EventArgs.Key - Key.A + 10);
                            }
                            else if (this.EventArgs.Key >= Key.NumPad0 && this.EventArgs.Key <= Key.NumPad9)
                            {
                                value = (byte)(this.EventArgs.Key - Key.NumPad0);
                            }
                            else if (this.EventArgs.Key >= Key.D0 && this.EventArgs.Key <= Key.D9)
                            {
                                value = (byte)(this.EventArgs.Key - Key.D0);
                            }
                            if (value != byte.MaxValue)
                            {
                                // The current byte is read first so the other digit can be kept.
                                // On the append slot nothing is read, buffer stays 0, and the
                                // write appends a new byte.
                                this.ByteProvider.Position = this.ByteProvider.CaretOffset;
                                var buffer = new byte[1];
                                var isNew = this.ByteProvider.CaretOffset == this.ByteProvider.Length;
                                if (isNew || this.ByteProvider.Read(buffer, 0, buffer.Length) == 1)
                                {
                                    // Read moved the position forward, so it is set back before
                                    // writing.
                                    this.ByteProvider.Position = this.ByteProvider.CaretOffset;
                                    if (this.ByteProvider.CaretIsSecond)
                                    {
                                        // The second digit keeps the high nibble and the first
                                        // digit keeps the low one. Byte 0x3C with A typed on the
                                        // first digit gives 0xAC; then 5 on the second digit gives
                                        // 0xA5.
                                        this.ByteProvider.WriteByte((byte)((buffer[0] & 0xF0) | value));
                                    }
                                    else
                                    {
                                        this.ByteProvider.WriteByte((byte)((buffer[0] & 0x0F) | value << 4));
                                    }
                                    // After the second digit the caret moves to the next byte's
                                    // first digit, up to the append slot; after the first digit it
                                    // stays on the byte and moves to the second digit.
                                    if (this.ByteProvider.CaretIsSecond)
                                    {
                                        var isOffsetChange = false;

                                        if ((this.ByteProvider.CaretOffset + 1) <= this.ByteProvider.Length)
                                        {
                                            this.ByteProvider.CaretOffset++;
                                            this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);
                                            isOffsetChange = ByteProvider.NextOffset(this.ByteProvider, this.Controls, this.DataStackPanel);
                                        }
                                        else
                                        {
                                            this.ByteProvider.CaretOffset = -1;
                                            this.ByteProvider.SelectClear();
                                        }
                                        // ViewBuffer is announced here only when NextOffset did
                                        // not scroll, because a scroll already announces it
                                        // through the Offset setter.
                                        if (!isOffsetChange)
                                        {
                                            this.ByteProvider.OnPropertyChanged("ViewBuffer");
                                        }
                                        this.ByteProvider.CaretIsSecond = false;
                                    }
                                    else
                                    {
                                        this.ByteProvider.OnPropertyChanged("ViewBuffer");
                                        this.ByteProvider.CaretIsSecond = true;
                                    }
                                    // Writing on the append slot grew the data by one byte, so the
                                    // size-derived properties are announced.
                                    if (isNew)
                                    {
                                        this.ByteProvider.OnPropertyChanged("Length");
                                        this.ByteProvider.OnPropertyChanged("MaxLine");
                                        this.ByteProvider.OnPropertyChanged("Maximum");
                                        this.ByteProvider.OnPropertyChanged("StartOffset");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // In the text column the typed character comes from KeyCode; keys with no
                        // KeyCode text do nothing here.
                        if (!string.IsNullOrEmpty(this.EventArgs.KeyCode))
                        {
                            if (new Key[] { Key.Back, Key.Delete }.Any(key => key == this.EventArgs.Key))
                            {
                                //カットコマンド使用
                                if (this.ByteProvider.SelectStart != -1)
                                {
                                    if ((this.ByteProvider.Length - (this.ByteProvider.SelectEnd + 1 - this.ByteProvider.SelectStart - (this.ByteProvider.SelectEnd == this.ByteProvider.Length ? 1 : 0))) >= 1)
                                    {
                                        var tmp = this.ByteProvider.SelectStart;
                                        this.ByteProvider.Cut(!this.Controls.Any(control => control.IsVisible && control.IsHexByte == this.ByteProvider.CaretIsHexByte && control.BytePositionInFile == this.ByteProvider.SelectStart), true);
                                        this.ByteProvider.CaretOffset = tmp + (this.EventArgs.Key == Key.Back ? -1 : 0);
                                        this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);

                                        if (this.ByteProvider.CaretOffset != -1 && this.ByteProvider.CaretOffset < this.ByteProvider.StartOffset)
                                        {
                                            int lineCount = 0;
                                            for (long i = this.ByteProvider.CaretOffset; i < this.ByteProvider.StartOffset; i += 16)
                                            {
                                                lineCount++;
                                            }
                                            this.ByteProvider.Offset -= lineCount;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The character is encoded as UTF-8 and written only when that
                                // takes a single byte, so ASCII characters are stored and other
                                // characters are dropped. Typing A writes 0x41 and advances the
                                // caret as the second hex digit does.
                                var buffer = Encoding.UTF8.GetBytes(this.EventArgs.KeyCode);
                                this.ByteProvider.Position = this.ByteProvider.CaretOffset;
                                var data = new byte[1];
                                var isNew = this.ByteProvider.CaretOffset == this.ByteProvider.Length;
                                if (isNew || this.ByteProvider.Read(data, 0, data.Length) == 1)
                                {
                                    if (buffer.Length == 1)
                                    {
                                        this.ByteProvider.Position = this.ByteProvider.CaretOffset;
                                        this.ByteProvider.WriteByte(buffer[0]);
                                        var isOffsetChange = false;
                                        if ((this.ByteProvider.CaretOffset + 1) <= this.ByteProvider.Length)
                                        {
                                            this.ByteProvider.CaretOffset++;
                                            this.ByteProvider.Select(this.ByteProvider.CaretOffset, this.ByteProvider.CaretOffset);
                                            isOffsetChange = ByteProvider.NextOffset(this.ByteProvider, this.Controls, this.DataStackPanel);
                                        }
                                        else
                                        {
                                            this.ByteProvider.CaretOffset = -1;
                                            this.ByteProvider.SelectClear();
                                        }
                                        if (!isOffsetChange)
                                        {
                                            this.ByteProvider.OnPropertyChanged("ViewBuffer");
                                        }
                                        this.ByteProvider.CaretIsSecond = false;
                                        if (isNew)
                                        {
                                            this.ByteProvider.OnPropertyChanged("Length");
                                            this.ByteProvider.OnPropertyChanged("MaxLine");
                                            this.ByteProvider.OnPropertyChanged("Maximum");
                                            this.ByteProvider.OnPropertyChanged("StartOffset");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// The UserControl is replaced on every call, while the Window and the Grid named
            /// DataStackPanel are found once. Keys held with Alt or Control, an inactive window or
            /// a closed provider disable the command.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                (var parameters, var info) = parameter as Tuple<object, KeyboardHook.KeyEventArgs> ?? Tuple.Create<object, KeyboardHook.KeyEventArgs>(null, null);
                this.EventArgs = info;
                this.UserControl = parameters as UserControl;
                if (this.UserControl != null)
                {
                    if (this.Window == null)
                    {
                        this.Window = GuiFactory.GetWindow(this.UserControl);
                    }
                }
                if (this.UserControl != null)
                {
                    if (this.DataStackPanel == null)
                    {
                        foreach (var stack in DependencyFactory.GetChildOfTypes<Grid>(this.UserControl))
                        {
                            if (this.DataStackPanel == null && stack.Name == "DataStackPanel")
                            {
                                this.DataStackPanel = stack;
                                break;
                            }
                        }
                    }
                }
                if (this.UserControl != null)
                {
                    if (ActualHeight < this.UserControl.ActualHeight)
                    {
                        this.ActualHeight = this.UserControl.ActualHeight;
                        this.Controls = DependencyFactory.GetChildOfTypes<AbstractByte>(this.UserControl);
                    }
                }
                return this.EventArgs != null && this.Window != null && !this.EventArgs.Alt && !this.EventArgs.Control && this.Window.IsActive && this.ByteProvider.IsOpen && this.DataStackPanel != null && this.Controls != null;
            }
        }
        /// <summary>
        /// Execute does nothing; CanExecute only captures the event arguments and the window, and
        /// reports whether data is open.
        /// </summary>
        private class KeyboardUpCommand : AbstractCommand
        {
            private ByteProvider ByteProvider { get; }
            private KeyboardHook.KeyEventArgs EventArgs { get; set; }
            private Window Window { get; set; } = null;
            private UserControl UserControl { get; set; } = null;
            internal KeyboardUpCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
            }
            public override bool CanExecute(object parameter)
            {
                (var parameters, var info) = parameter as Tuple<object, KeyboardHook.KeyEventArgs> ?? Tuple.Create<object, KeyboardHook.KeyEventArgs>(null, null);
                this.EventArgs = info;
                this.UserControl = parameters as UserControl;
                if (this.UserControl != null)
                {
                    if (this.Window == null)
                    {
                        this.Window = GuiFactory.GetWindow(this.UserControl);
                    }
                }
                return EventArgs != null && this.Window != null && this.ByteProvider.IsOpen;
            }
        }
        /// <summary>
        /// Opens the padding form as a modal dialog owned by the window. The form's DataContext is
        /// this provider, so its bindings reach HexEditorPaddingViewModel and the padding commands
        /// in Commands.
        /// </summary>
        private class PaddingCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal PaddingCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }

                // The view model is pointed at this provider and reset before the form is shown.
                this.ByteProvider.HexEditorPaddingViewModel.ByteProvider = this.ByteProvider;
                this.ByteProvider.HexEditorPaddingViewModel.OptionInitialization();

                HexEditorPaddingForm hexEditorPaddingForm = new HexEditorPaddingForm();
                hexEditorPaddingForm.DataContext = this.ByteProvider;
                hexEditorPaddingForm.Owner = this.Window;
                hexEditorPaddingForm.Icon = this.Window.Icon;
                hexEditorPaddingForm.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // Clears any cursor override so the dialog shows the normal pointer.
                Mouse.OverrideCursor = null;
                hexEditorPaddingForm.ShowDialog();
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null;
            }
        }
        /// <summary>
        /// Accepts either the form itself, which it closes after cancelling, or a
        /// CommandInformation&lt;CancelEventArgs&gt; from the form's closing event. In that case
        /// the window is already closing, so only OptionCancel runs.
        /// </summary>
        internal class PaddingCancelCommand : AbstractCommand
        {
            private readonly ByteProvider ViewModel;
            public PaddingCancelCommand(ByteProvider viewModel) : base()
            {
                ViewModel = viewModel;
            }
            public override void Execute(object parameter)
            {
                if (!(parameter is Window window))
                {
                    window = null;
                    switch (parameter)
                    {
                        case CommandInformation<CancelEventArgs> ignore:
                            window = ignore.Window;
                            break;
                        default:
                            break;
                    }
                }
                if (ViewModel == null || window == null)
                {
                    return;
                }
                ViewModel.HexEditorPaddingViewModel.OptionCancel();
                if (!(parameter is CommandInformation<CancelEventArgs>))
                {
                    window.Close();
                }
            }
            public override bool CanExecute(object parameter) { return true; }
        }
        /// <summary>
        /// Validates the padding length, 1 to 65536, and the fill value, 0 to 255, applies Padding,
        /// and closes the form. CanExecute only records the window found from its parameter and
        /// returns true; Execute does nothing until that has happened.
        /// </summary>
        internal class PaddingVerifyCommand : AbstractCommand
        {
            private MessageCollection MESSAGES { get { return new MessageCollection(); } }
            private ByteProvider ViewModel { get; }
            protected Window Window { get; private set; }
            public PaddingVerifyCommand(ByteProvider viewModel) : base()
            {
                ViewModel = viewModel;
            }
            protected bool CanExecute()
            {
                return Window != null;
            }
            public override void Execute(object parameter)
            {
                if (ViewModel == null || Window == null)
                {
                    return;
                }
                // Keyboard focus moves to the first Button of the form before the view model
                // strings are parsed.
                var button = DependencyFactory.GetFirstChildOfTypes<Button>(this.Window);
                if (button != null)
                {
                    Keyboard.Focus(button);
                }
                int lengthValue;
                // Parsed with StringUtils.TryParseInteger with the argument 1024. Text that does
                // not parse shows one error and a number out of range shows another; in both cases
                // the form stays open.
                if (StringUtils.TryParseInteger(ViewModel.HexEditorPaddingViewModel.Length, out lengthValue, 1024))
                {
                    if (lengthValue < 1 || lengthValue > 65536)
                    {
                        MessageBoxShow(this.Window, string.Format(this.MESSAGES["E004B"], "1", "64K"), MessageBoxImage.Hand);
                        return;
                    }
                }
                else
                {
                    MessageBoxShow(this.Window, this.MESSAGES["E004D"], MessageBoxImage.Hand);
                    return;
                }
                int valueValue;
                if (StringUtils.TryParseInteger(ViewModel.HexEditorPaddingViewModel.DefaultValue, out valueValue, 1024))
                {
                    if (valueValue < 0 || valueValue > 255)
                    {
                        MessageBoxShow(this.Window, string.Format(this.MESSAGES["E004C"], "0", "255"), MessageBoxImage.Hand);
                        return;
                    }
                }
                else
                {
                    MessageBoxShow(this.Window, this.MESSAGES["E004F"], MessageBoxImage.Hand);
                    return;
                }
                // OptionVerify runs before the data changes; the bytes are then appended through
                // the view model's provider.
                ViewModel.HexEditorPaddingViewModel.OptionVerify("");
                ViewModel.HexEditorPaddingViewModel.ByteProvider.Padding(lengthValue, (byte)valueValue);

                // The form is closed only if it has an owner. The Window reference is dropped
                // either way, so the next CanExecute has to supply it again.
                var parent = Window.Owner;
                if (parent != null)
                {
                    Window.Close();
                    Window = parent;
                }
                Window = null;
            }
            public override bool CanExecute(object parameter)
            {
                if (parameter != null)
                {
                    Window = GuiFactory.GetWindow(parameter);
                }
                return true;
            }
        }
        /// <summary>
        /// Same as PaddingCommand, but opens the clear form and resets HexEditorClearViewModel.
        /// </summary>
        private class ClearCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal ClearCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) { return; }

                this.ByteProvider.HexEditorClearViewModel.ByteProvider = this.ByteProvider;
                this.ByteProvider.HexEditorClearViewModel.OptionInitialization();

                HexEditorClearForm hexEditorClearForm = new HexEditorClearForm();
                hexEditorClearForm.DataContext = this.ByteProvider;
                hexEditorClearForm.Owner = this.Window;
                hexEditorClearForm.Icon = this.Window.Icon;
                hexEditorClearForm.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                Mouse.OverrideCursor = null;
                hexEditorClearForm.ShowDialog();
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null;
            }
        }
        /// <summary>
        /// Same two parameter forms and closing rule as PaddingCancelCommand, for the clear form.
        /// </summary>
        internal class ClearCancelCommand : AbstractCommand
        {
            private readonly ByteProvider ViewModel;
            public ClearCancelCommand(ByteProvider viewModel) : base()
            {
                ViewModel = viewModel;
            }
            public override void Execute(object parameter)
            {
                if (!(parameter is Window window))
                {
                    window = null;
                    switch (parameter)
                    {
                        case CommandInformation<CancelEventArgs> ignore:
                            window = ignore.Window;
                            break;
                        default:
                            break;
                    }
                }
                if (ViewModel == null || window == null)
                {
                    return;
                }
                ViewModel.HexEditorClearViewModel.OptionCancel();
                if (!(parameter is CommandInformation<CancelEventArgs>))
                {
                    window.Close();
                }
            }
            public override bool CanExecute(object parameter) { return true; }
        }
        /// <summary>
        /// Validates only the fill value, 0 to 255, then replaces all data with NewDataLength bytes
        /// of that value through Load. That drops FilePath and the old snapshot, so the result is a
        /// new unnamed document.
        /// </summary>
        internal class ClearVerifyCommand : AbstractCommand
        {
            private MessageCollection MESSAGES { get { return new MessageCollection(); } }
            private ByteProvider ViewModel { get; }
            protected Window Window { get; private set; }
            public ClearVerifyCommand(ByteProvider viewModel) : base()
            {
                ViewModel = viewModel;
            }
            protected bool CanExecute()
            {
                return Window != null;
            }
            public override void Execute(object parameter)
            {
                if (ViewModel == null || Window == null)
                {
                    return;
                }
                var button = DependencyFactory.GetFirstChildOfTypes<Button>(this.Window);
                if (button != null)
                {
                    Keyboard.Focus(button);
                }
                int valueValue;
                if (StringUtils.TryParseInteger(ViewModel.HexEditorClearViewModel.DefaultValue, out valueValue, 1024))
                {
                    if (valueValue < 0 || valueValue > 255)
                    {
                        MessageBoxShow(this.Window, string.Format(this.MESSAGES["E004C"], "0", "255"), MessageBoxImage.Hand);
                        return;
                    }
                }
                else
                {
                    MessageBoxShow(this.Window, this.MESSAGES["E004F"], MessageBoxImage.Hand);
                    return;
                }
                ViewModel.HexEditorClearViewModel.OptionVerify("");
                ViewModel.HexEditorClearViewModel.ByteProvider.Load(Enumerable.Repeat((byte)valueValue, ViewModel.HexEditorClearViewModel.ByteProvider.NewDataLength).ToArray());

                var parent = Window.Owner;
                if (parent != null)
                {
                    Window.Close();
                    Window = parent;
                }
                Window = null;
            }
            public override bool CanExecute(object parameter)
            {
                if (parameter != null)
                {
                    Window = GuiFactory.GetWindow(parameter);
                }
                return true;
            }
        }
        /// <summary>
        /// Filters typed text for the padding length box. Any character other than hex digits, x,
        /// X, k or K marks the event handled, which stops that text from reaching the box. The
        /// parameter is an object[] holding the event args and the sender, and Execute uses the
        /// args stored by the latest CanExecute.
        /// </summary>
        internal class PaddingLengthPreviewTextInputCommand : AbstractCommand
        {
            protected Window Window { get; private set; }
            protected internal EventArgs EventArgs { get; private set; }
            protected internal object[] Objects { get; private set; }
            protected internal System.Windows.Input.TextCompositionEventArgs TextCompositionEventArgs { get; private set; }
            public override void Execute(object parameter)
            {
                if (new System.Text.RegularExpressions.Regex("[^0-9A-Fa-fxXkK]").IsMatch(this.TextCompositionEventArgs.Text))
                {
                    this.TextCompositionEventArgs.Handled = true;
                }
            }
            public override bool CanExecute(object parameter)
            {
                try
                {
                    // The window is found once from the sender; the event args are replaced on
                    // every call.
                    this.Objects = parameter as object[];
                    if (this.Objects == null || this.Objects.Length != 2)
                    {
                        return false;
                    }
                    if (this.Window == null)
                    {
                        this.Window = GuiFactory.GetWindow(this.Objects[1]);
                    }
                    this.EventArgs = this.Objects[0] as EventArgs;
                    if (this.EventArgs == null)
                    {
                        return false;
                    }
                    if (this.Window == null)
                    {
                        return false;
                    }
                    this.TextCompositionEventArgs = this.EventArgs as System.Windows.Input.TextCompositionEventArgs;
                    if (this.TextCompositionEventArgs == null)
                    {
                        return false;
                    }
                    return this.Window != null;
                }
                catch { return false; }
            }
        }
        /// <summary>
        /// Same filter as PaddingLengthPreviewTextInputCommand for the default value boxes, but
        /// without k and K.
        /// </summary>
        internal class PaddingDefaultValuePreviewTextInputCommand : AbstractCommand
        {
            protected Window Window { get; private set; }
            protected internal EventArgs EventArgs { get; private set; }
            protected internal object[] Objects { get; private set; }
            protected internal System.Windows.Input.TextCompositionEventArgs TextCompositionEventArgs { get; private set; }
            public override void Execute(object parameter)
            {
                if (new System.Text.RegularExpressions.Regex("[^0-9A-Fa-fxX]").IsMatch(this.TextCompositionEventArgs.Text))
                {
                    this.TextCompositionEventArgs.Handled = true;
                }
            }
            public override bool CanExecute(object parameter)
            {
                try
                {
                    this.Objects = parameter as object[];
                    if (this.Objects == null || this.Objects.Length != 2)
                    {
                        return false;
                    }
                    if (this.Window == null)
                    {
                        this.Window = GuiFactory.GetWindow(this.Objects[1]);
                    }
                    this.EventArgs = this.Objects[0] as EventArgs;
                    if (this.EventArgs == null)
                    {
                        return false;
                    }
                    if (this.Window == null)
                    {
                        return false;
                    }
                    this.TextCompositionEventArgs = this.EventArgs as System.Windows.Input.TextCompositionEventArgs;
                    if (this.TextCompositionEventArgs == null)
                    {
                        return false;
                    }
                    return this.Window != null;
                }
                catch { return false; }
            }
        }

        /// <summary>
        /// Prompt used before the editor closes. It asks about saving unsaved changes and sets
        /// Result to tell Close(Window) whether closing may continue.
        /// </summary>
        internal class CloseCommand : AbstractCommand
        {
            private Window Window { get; set; } = null;
            private ByteProvider ByteProvider { get; }
            internal bool Result { get; private set; }
            internal CloseCommand(ByteProvider byteProvider) : base()
            {
                this.ByteProvider = byteProvider;
            }
            public override void Execute(object parameter)
            {
                // Result is reset first, so every early return reports false.
                this.Result = false;
                if (!this.CanExecute(parameter)) { return; }

                // The question box has no owner window; answering No skips saving and still lets
                // closing continue.
                if (this.ByteProvider != null && this.ByteProvider.IsSave() && MessageBox.Show(
                    string.IsNullOrEmpty(this.ByteProvider.FilePath) || this.ByteProvider.SaveAsOnly ? Messages["W0001"] : string.Format(Messages["W0000"], this.ByteProvider.FilePath),
                    this.ToolName, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    var filePath = string.Empty;
                    // A Save As dialog is shown when there is no path or the file must be saved
                    // under a new name.
                    if (string.IsNullOrEmpty(this.ByteProvider.FilePath) || this.ByteProvider.SaveAsOnly)
                    {
                        var outFileDialog = new SaveFileDialog() { Title = Messages["SaveAs"] };
                        if (outFileDialog.ShowDialog(this.Window) == true)
                        {
                            filePath = outFileDialog.FileName;
                        }
                        else
                        {
                            return;
                        }
                        if (!string.IsNullOrEmpty(filePath) && SystemInfo.AreAccessRulesProtected(filePath) && !SystemInfo.IsUserAdministrator)
                        {
                            this.MessageBoxShow(Messages["E000A"], MessageBoxImage.Hand);
                            return;
                        }
                    }
                    //ファイル保存
                    if (this.ByteProvider.Save(true, filePath))
                    {
                        // Save(true, ...) keeps the old snapshot, and FilePath is not updated
                        // after a newly chosen name.
                        this.MessageBoxShow(Messages["I0000"], MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        this.MessageBoxShow(Messages["E0000"], MessageBoxImage.Hand);
                    }
                }
                // Reached after No, or after Yes with a save attempt that succeeded or failed.
                // Only a cancelled dialog or a refused path keeps Result false.
                this.Result = true;
            }
            public override bool CanExecute(object parameter)
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                return this.Window != null;
            }
        }
    }
}
