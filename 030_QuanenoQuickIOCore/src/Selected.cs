/*
 * Holds a start and end sample address for a selection and keeps six text options in step with
 * them: start, end and length, each in a sample and a time form. Each edit to a text is parsed,
 * clamped below MaxSampleCount and applied to the addresses through the start or end handler, and
 * then the affected texts are rewritten from the addresses. LockStack depth marks those rewrites
 * so the handlers ignore them instead of recursing. The time texts get the same numbers as the
 * sample texts, except a nonzero length, where the sample form shows Length + 1. A blank end text
 * with zero lengths stands for a single-point selection.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 選取範圍的資料結構
    /// </summary>
    public class Selected : NotifyData
    {
        /// <summary>
        /// 開始點的資料點
        /// </summary>
        private int _startAddress;

        /// <summary>
        /// 結束點的資料點
        /// </summary>
        private int _endAddress;

        /// <summary>
        /// lock堆疊
        /// </summary>
        protected Stack<bool> LockStack { get; } = new Stack<bool>();

        /// <summary>
        /// 最大的資料點數量
        /// </summary>
        public BaseOption<int> MaxSampleCount { get; } = new BaseOption<int>(int.MaxValue, true);

        /// <summary>
        /// 資料列表選取的Index
        /// </summary>
        public int SelectedIndex { get; set; } = -1;

        /// <summary>
        /// Sample時的起始地址
        /// </summary>
        public BaseOption<string> StartSampleText { get; } = new BaseOption<string>(string.Empty, true);

        /// <summary>
        /// Sample時的結束地址
        /// </summary>
        public BaseOption<string> EndSampleText { get; } = new BaseOption<string>(string.Empty, true);

        /// <summary>
        /// Sample時的長度
        /// </summary>
        public BaseOption<string> LengthSampleText { get; } = new BaseOption<string>(string.Empty, true);

        /// <summary>
        /// 時間時的起始地址
        /// </summary>
        public BaseOption<string> StartTimeText { get; } = new BaseOption<string>(string.Empty, true);

        /// <summary>
        /// 時間時的結束地址
        /// </summary>
        public BaseOption<string> EndTimeText { get; } = new BaseOption<string> (string.Empty, true);

        /// <summary>
        /// 時間時的長度
        /// </summary>
        public BaseOption<string> LengthTimeText { get; } = new BaseOption<string>(string.Empty, true);

        /// <summary>
        /// 建構子
        /// </summary>
        public Selected()
        {
            // Both start texts share one handler and both end texts another, so sample and time
            // forms are read identically; the two length handlers differ only in the offset they
            // pass on.
            StartTimeText.ValueChanged += StartTextOnValueChanged;
            StartSampleText.ValueChanged += StartTextOnValueChanged;
            EndSampleText.ValueChanged += EndTextOnValueChanged;
            EndTimeText.ValueChanged += EndTextOnValueChanged;
            LengthSampleText.ValueChanged += LengthSampleTextOnValueChanged;
            LengthTimeText.ValueChanged += LengthTimeTextOnValueChanged;
        }

        /// <summary>
        /// StartText改變值
        /// </summary>
        /// <param name="oldValue">舊數值</param>
        /// <param name="newValue">新數值</param>
        private void StartTextOnValueChanged(string oldValue, string newValue)
        {
            // A pending lock means this change is one of the class's own rewrites, so it is
            // dropped rather than re-entering the handlers.
            if (LockStack.Count > 0)
            {
                return;
            }

            // The lock is pushed before the rewrites and popped in finally, so an exception cannot
            // leave the handlers locked.
            LockStack.Push(true);
            try
            {
                int address;
                // Unparseable text keeps the current start, which the rewrites below then put back
                // into the text.
                if (!Quaneno.Core.StringUtils.TryParseInteger(newValue, out address))
                {
                    address = _startAddress;
                }

                // The address is clamped to the last valid sample: with MaxSampleCount 1000,
                // typing 5000 gives 999.
                if (address >= MaxSampleCount.Value)
                {
                    address = MaxSampleCount.Value - 1;
                }

                // With a single-point selection the whole point moves, so start and end both take
                // the new address and the end texts are blanked.
                if (Length == 0)
                {
                    _startAddress = address;
                    _endAddress = address;

                    StartSampleText.Value = $"{StartAddress}";
                    StartTimeText.Value = $"{StartAddress}";
                    EndSampleText.Value = string.Empty;
                    EndTimeText.Value = string.Empty;
                    LengthSampleText.Value = $"{0}";
                    LengthTimeText.Value = $"{0}";

                    OnPropertyChanged(nameof(StartAddress));
                    OnPropertyChanged(nameof(EndAddress));
                    OnPropertyChanged(nameof(Length));
                }
                else if (_endAddress > address)
                {
                    // Start is still below end, so only start moves; e.g. 10..20 shows a sample
                    // length of 11, counting both endpoints, and a time length of 10.
                    _startAddress = address;

                    StartSampleText.Value = $"{StartAddress}";
                    StartTimeText.Value = $"{StartAddress}";
                    LengthSampleText.Value = $"{Length + 1}";
                    LengthTimeText.Value = $"{Length}";

                    OnPropertyChanged(nameof(StartAddress));
                    OnPropertyChanged(nameof(Length));
                }
                else
                {
                    // A start at or past the end becomes the new end, and the old end becomes the
                    // new start.
                    _startAddress = _endAddress;
                    // E.g. 10..20 with 30 typed gives 20..30; typing exactly 20 gives 20..20, and
                    // this branch still fills the end texts and shows a sample length of 1.
                    _endAddress = address;

                    StartSampleText.Value = $"{StartAddress}";
                    StartTimeText.Value = $"{StartAddress}";
                    EndSampleText.Value = $"{EndAddress}";
                    EndTimeText.Value = $"{EndAddress}";
                    LengthSampleText.Value = $"{Length + 1}";
                    LengthTimeText.Value = $"{Length}";

                    OnPropertyChanged(nameof(StartAddress));
                    OnPropertyChanged(nameof(EndAddress));
                    OnPropertyChanged(nameof(Length));
                }
            }
            finally
            {
                LockStack.Pop();
            }
        }

        /// <summary>
        /// EndText改變值
        /// </summary>
        /// <param name="oldValue">舊數值</param>
        /// <param name="newValue">新數值</param>
        private void EndTextOnValueChanged(string oldValue, string newValue)
        {
            if (LockStack.Count > 0)
            {
                return;
            }

            LockStack.Push(true);
            try
            {
                int address;
                // A blank end text collapses the selection onto the start; unparseable text keeps
                // the current end.
                if (string.IsNullOrEmpty(newValue))
                {
                    address = _startAddress;
                }
                else if (!Quaneno.Core.StringUtils.TryParseInteger(newValue, out address))
                {
                    address = _endAddress;
                }

                if (address >= MaxSampleCount.Value)
                {
                    address = MaxSampleCount.Value - 1;
                }

                // Only an end strictly above start keeps a range; an equal or lower end falls to
                // the branch below.
                if (_startAddress < address)
                {
                    _endAddress = address;

                    StartSampleText.Value = $"{StartAddress}";
                    StartTimeText.Value = $"{StartAddress}";
                    EndSampleText.Value = $"{EndAddress}";
                    EndTimeText.Value = $"{EndAddress}";
                    LengthSampleText.Value = $"{Length + 1}";
                    LengthTimeText.Value = $"{Length}";

                    OnPropertyChanged(nameof(EndAddress));
                    OnPropertyChanged(nameof(Length));
                }
                else
                {
                    // An end at or below start makes a single point at the typed address, even
                    // below the old start; e.g. 50..80 with 30 typed gives 30..30.
                    _startAddress = address;
                    _endAddress = address;

                    StartSampleText.Value = $"{StartAddress}";
                    StartTimeText.Value = $"{StartAddress}";
                    EndSampleText.Value = string.Empty;
                    EndTimeText.Value = string.Empty;
                    LengthSampleText.Value = $"{0}";
                    LengthTimeText.Value = $"{0}";

                    OnPropertyChanged(nameof(StartAddress));
                    OnPropertyChanged(nameof(EndAddress));
                    OnPropertyChanged(nameof(Length));
                }
            }
            finally
            {
                LockStack.Pop();
            }
        }

        /// <summary>
        /// LengthSampleText改變值
        /// </summary>
        /// <param name="oldValue">舊數值</param>
        /// <param name="newValue">新數值</param>
        private void LengthSampleTextOnValueChanged(string oldValue, string newValue)
        {
            // Sample length counts both endpoints, hence the -1: a length of 11 from start 10 ends
            // at 20.
            LengthTextOnValueChanged(newValue, -1);
        }

        /// <summary>
        /// LengthTimeText改變值
        /// </summary>
        /// <param name="oldValue">舊數值</param>
        /// <param name="newValue">新數值</param>
        private void LengthTimeTextOnValueChanged(string oldValue, string newValue)
        {
            // Time length is the plain distance, so 10 from start 10 also ends at 20.
            LengthTextOnValueChanged(newValue);
        }

        /// <summary>
        /// LengthText改變值
        /// </summary>
        /// <param name="value">新數值</param>
        /// <param name="sub">修改量</param>
        private void LengthTextOnValueChanged(string value, int sub = 0)
        {
            // No lock is pushed here, because EndTextOnValueChanged below pushes its own.
            if (LockStack.Count > 0)
            {
                return;
            }

            int address;
            if (string.IsNullOrEmpty(value))
            {
                // A blank length sets the end to the start, which the end handler turns into a
                // single point.
                address = _startAddress;
            }
            else if (!Quaneno.Core.StringUtils.TryParseInteger(value, out address))
            {
                // Unparseable input resubmits the current end, so the selection normally stays as
                // it is.
                address = _endAddress;
            }
            else
            {
                address = address + _startAddress + sub;
            }

            // A negative result falls back to the start; e.g. a sample length of 0 at start 0
            // gives -1, then 0.
            if (address < 0)
            {
                address = _startAddress;
            }

            if (address >= MaxSampleCount.Value)
            {
                address = MaxSampleCount.Value - 1;
            }

            // Passing the end as text reuses the end handler's parsing, clamping, collapse rules
            // and lock.
            EndTextOnValueChanged(string.Empty, $"{address}");
        }

        /// <summary>
        /// Sample時的起始地址
        /// </summary>
        public int StartAddress
        {
            get
            {
                return _startAddress;
            }
            set
            {
                // Values above the end are silently ignored, so raising both bounds means setting
                // EndAddress first, e.g. 10..20 to 30..40.
                if (value <= EndAddress)
                {
                    _startAddress = value;

                    // The lock keeps the text rewrites from firing the handlers, which would
                    // otherwise reparse what was just written.
                    LockStack.Push(true);
                    try
                    {
                        StartSampleText.Value = $"{StartAddress}";
                        StartTimeText.Value = $"{StartAddress}";
                        if (Length == 0)
                        {
                            EndSampleText.Value = string.Empty;
                            EndTimeText.Value = string.Empty;
                            LengthSampleText.Value = $"{0}";
                            LengthTimeText.Value = $"{0}";
                        }
                        else
                        {
                            EndSampleText.Value = $"{EndAddress}";
                            EndTimeText.Value = $"{EndAddress}";
                            LengthSampleText.Value = $"{Length + 1}";
                            LengthTimeText.Value = $"{Length}";
                        }
                    }
                    finally
                    {
                        LockStack.Pop();
                    }
                    // These notifications are raised after the lock is released; EndAddress is not
                    // announced because it does not change here.
                    OnPropertyChanged(nameof(StartAddress));
                    OnPropertyChanged(nameof(Length));
                }
            }
        }

        /// <summary>
        /// Sample時的結束地址
        /// </summary>
        public int EndAddress
        {
            get
            {
                return _endAddress;
            }
            set
            {
                // Values below the start are silently ignored, so lowering both bounds means
                // setting StartAddress first.
                if (value >= StartAddress)
                {
                    _endAddress = value;

                    LockStack.Push(true);
                    try
                    {
                        EndSampleText.Value = $"{EndAddress}";
                        EndTimeText.Value = $"{EndAddress}";
                        if (Length == 0)
                        {
                            // A zero length replaces the end texts just written with blanks,
                            // matching the single-point form.
                            EndSampleText.Value = string.Empty;
                            EndTimeText.Value = string.Empty;
                            LengthSampleText.Value = $"{0}";
                            LengthTimeText.Value = $"{0}";
                        }
                        else
                        {
                            LengthSampleText.Value = $"{Length + 1}";
                            LengthTimeText.Value = $"{Length}";
                        }
                    }
                    finally
                    {
                        LockStack.Pop();
                    }
                    OnPropertyChanged(nameof(EndAddress));
                    OnPropertyChanged(nameof(Length));
                }
            }
        }

        /// <summary>
        /// 線段長度
        /// </summary>
        public int Length => Math.Abs(StartAddress - EndAddress);

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // The order matters: from 10..20, StartAddress = 0 passes since 0 is not above 20,
            // then EndAddress = 0 passes; setting the end first would be refused because 0 is
            // below 10.
            StartAddress = 0;
            EndAddress = 0;

            LockStack.Push(true);
            try
            {
                StartSampleText.Value = $"{StartAddress}";
                StartTimeText.Value = $"{StartAddress}";
                EndSampleText.Value = string.Empty;
                EndTimeText.Value = string.Empty;
                // StartAddress is 0 at this point, so both length texts read 0.
                LengthSampleText.Value = $"{StartAddress}";
                LengthTimeText.Value = $"{StartAddress}";
            }
            finally
            {
                LockStack.Pop();
            }
        }

        /// <summary>
        /// 更改數值
        /// </summary>
        /// <param name="address">位置</param>
        public void Change(int address)
        {
            // The fields are written directly, bypassing the setters' ordering checks, and
            // SelectedIndex takes the same address.
            _startAddress = address;
            _endAddress = address;
            SelectedIndex = address;

            LockStack.Push(true);
            try
            {
                StartSampleText.Value = $"{StartAddress}";
                StartTimeText.Value = $"{StartAddress}";
                EndSampleText.Value = string.Empty;
                EndTimeText.Value = string.Empty;
                LengthSampleText.Value = $"{0}";
                LengthTimeText.Value = $"{0}";
            }
            finally
            {
                LockStack.Pop();
            }

            OnPropertyChanged(nameof(StartAddress));
            OnPropertyChanged(nameof(EndAddress));
            OnPropertyChanged(nameof(Length));
        }

        /// <summary>
        /// 更改數值
        /// </summary>
        /// <param name="startAddress">起始位置</param>
        /// <param name="endAddress">結束位置</param>
        public void Change(int startAddress, int endAddress)
        {
            // The pair is stored as given, with no ordering check; since Length is absolute, (20,
            // 10) still shows lengths 11 and 10.
            _startAddress = startAddress;
            _endAddress = endAddress;

            LockStack.Push(true);
            try
            {
                StartSampleText.Value = $"{StartAddress}";
                StartTimeText.Value = $"{StartAddress}";
                if (Length == 0)
                {
                    EndSampleText.Value = string.Empty;
                    EndTimeText.Value = string.Empty;
                    LengthSampleText.Value = $"{0}";
                    LengthTimeText.Value = $"{0}";
                }
                else
                {
                    EndSampleText.Value = $"{EndAddress}";
                    EndTimeText.Value = $"{EndAddress}";
                    LengthSampleText.Value = $"{Length + 1}";
                    LengthTimeText.Value = $"{Length}";
                }
            }
            finally
            {
                LockStack.Pop();
            }

            // All three notifications follow the popped lock, since either bound may have changed.
            OnPropertyChanged(nameof(StartAddress));
            OnPropertyChanged(nameof(EndAddress));
            OnPropertyChanged(nameof(Length));
        }
    }
}
