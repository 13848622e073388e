/*
 * Wraps whichever debugger device is currently assigned, exposing Can flags and commands that
 * forward to it and fall back to false or no action when no device is set. Run and FreeRun compare
 * the project's hash with the hash held by the device service to decide whether the build result
 * must be downloaded first. A watch list is kept here, handed to the device on each download, and
 * written with the editor's breakpoints to a debug file by SaveDBG, which editor breakpoint events
 * and watch edits trigger. Device callbacks for execution results, mode changes and register
 * tables are relayed through static members, so listeners need no reference to an instance.
 */
using Quaneno.QCode.Refactor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using ICSharpCode.AvalonEdit.Document;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service.Device;
using Quaneno.QCode.Wpf.Service.Debug;
using Quaneno.QCode.Wpf.Utils;
using Quaneno.USBClassLibrary;

namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// 除錯服務
    /// </summary>
    public class DebugService
    {
        /// <summary>
        /// 執行結果
        /// </summary>
        internal static event Action<ExecuseResult> OnExecused;
        /// <summary>
        /// 新增監看事件
        /// </summary>
        public event Action<WatchItem> OnWatchAdd;
        /// <summary>
        /// 關閉除錯事件
        /// </summary>
        public event Action<DebugService> OnDispose;
        /// <summary>
        /// 監看項目
        /// </summary>
        private List<WatchItem> Watches { get; } = new List<WatchItem>();

        /// <summary>
        /// 建構式
        /// </summary>
        public DebugService()
        {
            // Every breakpoint change in the editor saves the debug file, so the file follows the
            // editor. A new breakpoint may be toggled only when the device allows it and its line
            // passes IsBreakpointLocation.
            LayoutManager.BreakpointAdd += (x) => {
                x.CanToggle = CanToggleBreakpoint && IsBreakpointLocation(x.LineNumber);
                SaveDBG();
            };
            LayoutManager.BreakpointRemove += (x) => { SaveDBG(); };
            LayoutManager.BreakpointClear += (x) => { SaveDBG(); };
        }

        private Debug.IDebugger _Debugger;
        /// <summary>
        /// 目前連接的除錯器
        /// </summary>
        public Debug.IDebugger Device
        {
            get { return _Debugger; }
            set
            {
                // Callbacks are rewired only when a different device is assigned, so assigning the
                // same device again does nothing. The handlers are static, so results reach the
                // static events whichever DebugService set the device.
                if (_Debugger != value)
                {
                    _Debugger = value;
                    _Debugger.RaiseModeChage = RaiseOnModeChange;
                    _Debugger.OnExecused = RaiseOnExecused;
                    _Debugger.OnRegisterTableChange = OnRegisterTableChange;
                }
            }
        }
        static void RaiseOnExecused(ExecuseResult e)
        {
            OnExecused?.Invoke(e);
        }
        /// <summary>
        /// 目前模式
        /// </summary>
        public DebugMode Mode
        {
            get
            {
                if (Device != null)
                {
                    return Device.Mode;
                }
                return DebugMode.None;
            }
        }
        internal static Action<RegisterColleciton> RegesterTableChange;
        /// <summary>
        /// Register table handlers always run on the UI dispatcher thread. A call from another
        /// thread re-enters this method through Dispatcher.Invoke, so the second call takes the
        /// first branch, and the calling thread blocks until the handlers finish.
        /// </summary>
        private static void OnRegisterTableChange(RegisterColleciton obj)
        {
            if (Application.Current.Dispatcher.Thread == Thread.CurrentThread)
            {
                RegesterTableChange?.Invoke(obj);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => OnRegisterTableChange(obj));
            }
        }

        //模式改變
        public static Action<DebugMode> OnModeChanged;
        private static void RaiseOnModeChange(DebugMode mode)
        {
            OnModeChanged?.Invoke(mode);
        }

        public IProject CurrentProject { get; set; }

        #region Download Download
        /// <summary>
        /// 可下載
        /// </summary>
        public bool CanDownload => Device?.CanDownload ?? false;
        /// <summary>
        /// 下載
        /// </summary>
        public void Download(IProject project, IBuildingResult result)
        {
            // CurrentProject is stored first because the private Download passes CurrentProject to
            // the device. The success flag is discarded here.
            CurrentProject = project;
            Download(result);
        }

        private bool Download(IBuildingResult result)
        {
            if (Device != null)
            {
                // The device receives this same list instance together with the build result.
                // AddWatch later reads Device.BuildingResult to resolve watch expressions.
                Device.Watches = Watches;
                Device.BuildingResult = result;

                return Device.Download(CurrentProject);
            }
            return false;
        }

        #endregion

        #region DownloadSPI DownloadSPI
        /// <summary>
        /// 可下載SPI
        /// </summary>
        public bool CanDownloadSPI => Device?.CanDownloadSPI ?? false;
        /// <summary>
        /// 下載SPI
        /// </summary>
        public void DownloadSPI(IProject project)
        {
            CurrentProject = project;
            DownloadSPI();
        }

        private bool DownloadSPI()
        {
            return Device?.DownloadSPI(CurrentProject) ?? false;
        }

        #endregion 

        #region FreeRun FreeRun
        /// <summary>
        /// 可自由執行
        /// </summary>
        public bool CanFreeRun => Device?.CanFreeRun ?? false;
        /// <summary>
        /// 自由執行
        /// </summary>
        public void FreeRun(IProject project, IBuildingResult result)
        {
            CurrentProject = project;

            // A matching hash means the device already holds this project, so it runs without a
            // download. Otherwise FreeRun starts only if Download returns true.
            if (project.HashCode == DeviceService.HashCode)
            {
                Device?.FreeRun();
                return;
            }
            FreeRun_Download(result);
        }

        private bool FreeRun_Download(IBuildingResult result)
        {
            if (Download(result))     //下載後立即執行     
            {
                return Device?.FreeRun() ?? false;
            }
            return false;
        }
        #endregion

        #region Run Run
        /// <summary>
        /// 可執行
        /// </summary>
        public bool CanRun => Device?.CanRun ?? false;
        /// <summary>
        /// 執行
        /// </summary>
        public void Run(IProject project, IBuildingResult result)
        {
            CurrentProject = project;

            if (project.HashCode != DeviceService.HashCode)  //目前執行的專案,跟目標不同.產生下載動作.
            {
                // The pin warning is shown only on the download path and does not stop the
                // download.
                WarringMessage(project);
                Run_Download(result);
            }
            else
            {
                Device?.Run();
            }
        }

        private void WarringMessage(IProject project)
        {
            // A single message listing the checked port A pins is shown when any one of them
            // carries the SPI flag in the project's pin manager. Other chip families get no check.
            if (project.CurrentChip.Family == ChipFamily.NY9T_B)
            {
                IoPin pin1 = new IoPin(MicronPort.PortA, 3); // PA.3
                IoPin pin2 = new IoPin(MicronPort.PortA, 4); // PA.4
                IoPin pin3 = new IoPin(MicronPort.PortA, 5); // PA.5

                // Masking with IOPinUsedType.SPI tests only the SPI bit, so a pin that also has
                // other usage flags still matches.
                if ((project.IoPinManager.GetPin(pin1, out var _) & IOPinUsedType.SPI) == IOPinUsedType.SPI ||
                    (project.IoPinManager.GetPin(pin2, out var _) & IOPinUsedType.SPI) == IOPinUsedType.SPI ||
                    (project.IoPinManager.GetPin(pin3, out var _) & IOPinUsedType.SPI) == IOPinUsedType.SPI)
                {
                    MessageService.Show("E0078", string.Format("{0}, {1}, {2}", pin1, pin2, pin3)); //Please change the pin of the USB.
                }
            }
            else if (project.CurrentChip.Family == ChipFamily.NY9T_C)
            {
                IoPin pin1 = new IoPin(MicronPort.PortA, 8); // PA.8
                IoPin pin2 = new IoPin(MicronPort.PortA, 12); // PA.12

                if ((project.IoPinManager.GetPin(pin1, out var _) & IOPinUsedType.SPI) == IOPinUsedType.SPI ||
                    (project.IoPinManager.GetPin(pin2, out var _) & IOPinUsedType.SPI) == IOPinUsedType.SPI)
                {
                    MessageService.Show("E0078", string.Format("{0}, {1}", pin1, pin2)); //Please change the pin of the USB.
                }
            }
        }

        private bool Run_Download(IBuildingResult result)
        {
            if (Download(result))     //下載後立即執行     
            {
                return Device?.Run() ?? false;
            }
            return false;
        }
        #endregion

        #region Reset Reset
        /// <summary>
        /// 可重設
        /// </summary>
        public bool CanReset => Device?.CanReset ?? false;
        /// <summary>
        /// 重設
        /// </summary>
        public void Reset()
        {
            Device?.Reset();
        }
        #endregion

        #region Pause Pause
        /// <summary>
        /// 可中斷
        /// </summary>
        public bool CanPause => Device?.CanPause ?? false;
        /// <summary>
        /// 中斷
        /// </summary>
        public void Pause()
        {
            Device?.Pause();
        }
        #endregion

        #region Stop Stop
        /// <summary>
        /// 可停止
        /// </summary>
        public bool CanStop => Device?.CanStop ?? false;
        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            Device?.Stop();
        }
        #endregion

        #region Step Step
        /// <summary>
        /// 可,單步除錯
        /// </summary>
        public bool CanStep => Device?.CanStep ?? false;
        /// <summary>
        /// 單步除錯
        /// </summary>
        public void Step()
        {
            Device?.Step();
        }
        #endregion

        #region StepOver StepOver
        /// <summary>
        /// 可,呼叫單步除錯
        /// </summary>
        public bool CanStepOver => Device?.CanStepOver ?? false;
        /// <summary>
        /// 呼叫單步除錯
        /// </summary>
        public void StepOver()
        {
            Device?.StepOver();
        }
        #endregion

        #region StepOut StepOut
        /// <summary>
        /// 可,跳出除錯
        /// </summary>
        public bool CanStepOut => Device?.CanStepOut ?? false;
        /// <summary>
        /// 跳出除錯
        /// </summary>
        public void StepOut()
        {
            Device.StepOut();
        }
        #endregion

        #region Close Close
        /// <summary>
        /// 關閉目前除錯器
        /// </summary>
        public bool CloseCurrentDevice()
        {
            // With no device, or a closed one, there is nothing to close and true is returned.
            // False means the user declined, so the caller can cancel what it was about to do.
            if (Device?.IsClosed ?? true)
            {
                return true;
            }
            //是否要中斷除錯，如果是則Close
            if (MessageService.Show("M0024") == MessageBoxResult.Yes)
            {
                Device?.Close();
                return true;
            }
            return false;
        }
        #endregion

        #region ToggleBreakpoint ToggleBreakpoint
        /// <summary>
        /// 可,切換中斷點
        /// </summary>
        public bool CanToggleBreakpoint => DeviceService.Target != DeviceTypes.None ? (Device?.CanToggleBreakpoint ?? true) : true;
        /// <summary>
        /// 判定是否可切換中斷
        /// </summary>
        /// <param name="lineNumber"></param>
        /// <returns></returns>
        static bool IsBreakpointLocation(int lineNumber)
        {
            // A line qualifies only when the editor has content, the line lies in a section whose
            // name is in DebugSecions (case-insensitive), and its text is non-empty and does not
            // start with ';'. Only the first character is tested: "  ;x" passes, while an empty
            // line fails.
            if (LayoutManager.Content != null)
            {
                CodeSection section = RefactoringService.FindSection(lineNumber);
                if (section != null)
                {
                    if (DebugSecions.Any(x => x.Equals(section.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        //如果是註解,不可設置中斷點
                        DocumentLine line = LayoutManager.Content.Document.GetLineByNumber(lineNumber);
                        string text = LayoutManager.Content.Document.GetText(line);
                        if (text.Length > 0 && text[0] != ';')
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        //除錯區塊
        private static IList<string> DebugSecions { get; } = new List<string>()
        {
            "C-Code", "Macro", "Sentence", "Subroutine", "Path","Background1", "Background2", "Background3"
        };
        /// <summary>
        /// 切換中斷點
        /// </summary>
        public static void ToggleBreakpoint()
        {
            // Acts on the active editor. The resulting BreakpointAdd or BreakpointRemove event
            // saves the debug file through the constructor's handlers.
            LayoutManager.Content.ToggleBreakpoint();
        }
        /// <summary>
        /// 清除中斷點
        /// </summary>
        public static void ClearBreakpoint()
        {
            LayoutManager.Content.ClearBreakpoint();
        }
        #endregion

        #region Watch Watch

        /// <summary>
        /// 可新增Watch
        /// </summary>
        public bool CanAddWatch => Watches.Count < 255;

        //新增Watch項目
        public void AddWatch(WatchItem item)
        {
            // A null item or one with an empty name is ignored. The 255 limit is exposed by
            // CanAddWatch and is not checked here.
            if (string.IsNullOrEmpty(item?.Name))
            {
                return;
            }

            //檢查重複項目
            foreach (var wItem in Watches)
            {
                // Names are compared case-insensitively, so "Count" after "count" is dropped and
                // the first entry is kept.
                if (string.Compare(item.Name, wItem.Name, true) == 0)
                {
                    return;
                }
            }

            Watches.Add(item);

            // Only in debug mode is the expression resolved: a case-insensitive match among the
            // GDB user variables supplies it, and otherwise the name is used as the expression.
            // Outside debug mode the item is listed but the file is not saved here.
            if (Device?.Mode == DebugMode.Debug)
            {
                GdbVariable variable =
                    Device.BuildingResult.GetExtraResult<IGdbDebugResult>().UserVariables
                    .FirstOrDefault(o => String.Compare(o.Name, item.Name, true) == 0);

                item.Expression = (variable != null) ? variable.Expression : item.Name;
                //變數是在除錯執行時才建立.如果是除錯執行中,則要回補.

                if (DeviceService.IceState.Status == DeviceStatus.Paused)
                {
                    // The device receives the new watch only while execution is paused.
                    Device?.AddWatch(item);
                }

                SaveDBG();
            }

            // Raised for every accepted item, whatever the mode.
            OnWatchAdd?.Invoke(item);
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="item"></param>
        public void RemoveWatch(WatchItem item)
        {
            // WatchItem does not override Equals, so Remove matches this exact instance. The
            // device is told as well, and the file is saved.
            Watches.Remove(item);
            Device?.RemoveWatch(item);
            SaveDBG();
        }
        /// <summary>
        /// 移動
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newIndex"></param>
        public void MoveWatch(int index, int newIndex)
        {
            // The item is removed before it is inserted, so newIndex counts positions after the
            // removal: [A,B,C] with Move(0,2) gives [B,C] and then [B,C,A]. An index out of range
            // throws ArgumentOutOfRangeException.
            WatchItem item = Watches[index];
            Watches.RemoveAt(index);
            Watches.Insert(newIndex, item);
            SaveDBG();
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // Only the local list is cleared and saved. The device is not told.
            Watches.Clear();
            SaveDBG();
        }
        #endregion

        #region Dbg file Dbg file

        public IList<BreakpointInfo> OpenDBG(string path)
        {
            // Watches are cleared even when the file cannot be opened, and in that case an empty
            // breakpoint list is returned.
            Watches.Clear();

            List<BreakpointInfo> breakpoints = new List<BreakpointInfo>();
            if (DBGFileUtility.Open(path, out var info))
            {
                if (info.Breakpoints?.Count > 0)
                {
                    foreach (var brakpoint in info.Breakpoints)
                    {
                        // Stored breakpoints whose lines no longer qualify as breakpoint locations
                        // are dropped from the result.
                        if (IsBreakpointLocation(brakpoint.Line))
                        {
                            breakpoints.Add(brakpoint);
                        }
                    }
                }

                if (info.WatchItems?.Count > 0)
                {
                    foreach (var wt in info.WatchItems)
                    {
                        // Labels are trimmed and go through AddWatch, so empty or duplicate labels
                        // are skipped and OnWatchAdd fires for each accepted one.
                        AddWatch(new WatchItem(wt.Label.Trim()));
                    }
                }
            }
            return breakpoints;
        }

        public void SaveDBG()
        {
            // LayoutManager.Content must be set. Breakpoints and watches are copied on the calling
            // thread, so later edits do not change what this call writes.
            var source = LayoutManager.Content.FileName;
            List<BreakpointInfo> bps = new List<BreakpointInfo>();
            foreach (var breakpoint in LayoutManager.Content.Breakpoints)
            {
                bps.Add(new BreakpointInfo()
                {
                    Line = breakpoint.LineNumber,
                    Column = breakpoint.Character
                });
            }
            List<WatchItemInfo> wts = new List<WatchItemInfo>();
            foreach (var item in Watches)
            {
                wts.Add(new WatchItemInfo()
                {
                    Label = item.Name
                });
            }

            // The write runs on a thread pool thread and is skipped when the editor's source file
            // does not exist on disk. DBGFileUtility derives the target from the source path.
            ThreadPool.QueueUserWorkItem(t =>
           {
               if (File.Exists(source))
               {
                   DBGFileUtility.Save(source, new NDBGInfo()
                   {
                       Breakpoints = bps.ToList(),
                       WatchItems = wts.ToList()
                   });
               }
           });
        }

        #endregion
        /// <summary>
        /// 關閉,中斷開所有已連線
        /// </summary>
        public void Dispose()
        {
            // Only raises OnDispose; any disconnecting is left to its handlers.
            OnDispose?.Invoke(this);
        }
    }
}
