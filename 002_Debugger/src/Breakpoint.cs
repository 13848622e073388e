/*
 * Represents one source breakpoint, identified by file, line, column, an optional condition string
 * and an optional ConditionalBreakPointParameter, and adds it to or removes it from the target
 * through DeviceService. A plain breakpoint is resolved to one or more program-counter addresses
 * through an IDebugInformationProvider: the file name gives a file index, and the file index plus
 * the line give the addresses. Each address is then sent to the device on its own. A conditional
 * breakpoint hands its parameter object to the device instead. IsSet and PcValue record the
 * outcome, Set is raised after a successful SetBreakPoint, and Hit is raised through NotifyHit.
 */
using System;
using Miviria.ValneBex.Device;
using Debugger.DebugInfomation;
using Quaneno.USBClassLibrary;
using DeviceService = Miviria.ValneBex.Device.DeviceService;
namespace Debugger
{
	public class Breakpoint
	{
		/// <summary>
		/// Raised by NotifyHit; when nothing is subscribed, no handler runs.
		/// </summary>
		public event EventHandler<BreakpointEventArgs> Hit;
		/// <summary>
		/// Raised after either SetBreakPoint overload succeeds; RemoveBreakPoint does not raise it.
		/// </summary>
		public event EventHandler<BreakpointEventArgs> Set;

		private readonly string _fileName;
		private readonly int _lineNumber;
		private readonly int _columnNumber;
		private readonly string _condition;
		/// <summary>
		/// When non-null, every set and remove path treats the breakpoint as conditional and
		/// addresses the device through this object rather than through resolved addresses.
		/// </summary>
		private readonly ConditionalBreakPointParameter _parameter;

		public Breakpoint(string fileName, int lineNumber, int columnNumber, bool breakpointStatus, string condition = "", ConditionalBreakPointParameter parameter = null)
		{
			_fileName = fileName;
			_lineNumber = lineNumber;
			_columnNumber = columnNumber;
			BreakPointStatus = breakpointStatus;
			_condition = condition;
			_parameter = parameter;
			PcValue = null;
		}

		public string FileName
		{
			get { return _fileName; }
		}
		public int Line
		{
			get { return _lineNumber; }
		}
		public int Column
		{
			get { return _columnNumber; }
		}
		public string Condition
		{
			get { return _condition; }
		}
        public ConditionalBreakPointParameter Parameter
        {
            get { return _parameter; }
        }
		/// <summary>
		/// Holds the addresses last resolved by the provider-based SetBreakPoint. It is null until
		/// then and {-1} for a conditional breakpoint. The file-and-line overload and
		/// RemoveBreakPoint leave it unchanged.
		/// </summary>
		public int[] PcValue { get; set; }
		public bool IsSet { get; set; }
		public bool BreakPointStatus { get; set; }

		// SUPPRESS override, this uses different equality
		public override bool Equals(object obj)
		{
			// Equality needs a case-insensitive file name match, the same line, column and
			// condition string, and the very same parameter instance, because the parameters are
			// compared as object references.
			Breakpoint other = (Breakpoint)obj;

			if (String.Compare(_fileName, other.FileName, StringComparison.OrdinalIgnoreCase) == 0
                && (_lineNumber == other.Line) && (_columnNumber == other.Column) && (_condition == other.Condition)
                && ((object)_parameter == (object)other.Parameter))
			{
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// The hash uses the file name (ignoring case), line and column, so two breakpoints that
			// are Equal land in the same hash bucket.
			int hash = (_fileName == null) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_fileName);
			return ((hash * 397) ^ _lineNumber) * 397 ^ _columnNumber;
		}

		/// <summary>
		/// Returns false without changing state when no device is present or the addresses cannot
		/// be resolved. Addresses are sent one at a time, and the loop stops at the first device
		/// failure. Addresses handled earlier in that call stay added or removed, while IsSet and
		/// PcValue keep their old values.
		/// </summary>
		public bool SetBreakPoint(IDebugInformationProvider debugInformationProvider, bool isSet)
		{
            if (!DeviceService.DeviceExist())
            {
                return false;
            }

            if (null == _parameter)
            {
                int[] pcValue = GetCorrespondingPcValue(debugInformationProvider);
                if (null == pcValue)
                {
                    return false;
                }

                if (isSet)
                {
                    foreach (int t in pcValue)
                    {
                        if (!DeviceService.AddBreakPoint(t))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    foreach (int t in pcValue)
                    {
                        if (!DeviceService.RemoveBreakPoint(t))
                        {
                            return false;
                        }
                    }
                }

                PcValue = pcValue;
            }
            else
            {
                if (isSet)
                {
                    if (!DeviceService.AddConditionalBreakpoint(_parameter))
                    {
                        return false;
                    }
                    
                    // Do not use previous HitCount setting
                    _parameter.HitCount = -1;
                }
                else
                {
                    if (!DeviceService.RemoveConditionalBreakpoint(_parameter))
                    {
                        return false;
                    }
                }

                // A single -1 marks a conditional breakpoint that owns no resolved address.
                PcValue = new int[1];
                PcValue[0] = -1;
            }

            IsSet = isSet;
            OnSet(new BreakpointEventArgs(this));
            return true;
		}

        /// <summary>
        /// Lets the device resolve the location from FileName and Line, so the column is never
        /// sent. A conditional breakpoint always returns false here.
        /// </summary>
        public bool SetBreakPoint(bool isSet)
        {
            if (!DeviceService.DeviceExist())
            {
                return false;
            }

            if (null == _parameter)
            {
                if (isSet)
                {
                    if (!DeviceService.AddBreakPoint(FileName, Line))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!DeviceService.RemoveBreakPoint(FileName, Line))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            IsSet = isSet;
            OnSet(new BreakpointEventArgs(this));
            return true;
        }

        /// <summary>
        /// Unlike SetBreakPoint, this does not check that a device exists and raises no Set event.
        /// On success only IsSet is cleared, and PcValue keeps its last value.
        /// </summary>
        public bool RemoveBreakPoint(IDebugInformationProvider debugInformationProvider)
        {
            if (null == _parameter)
            {
                int[] pcValue = GetCorrespondingPcValue(debugInformationProvider);
                if (null == pcValue)
                {
                    return false;
                }


                foreach (int t in pcValue)
                {
                    if (!DeviceService.RemoveBreakPoint(t))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (!DeviceService.RemoveConditionalBreakpoint(_parameter))
                {
                    return false;
                }
            }

            IsSet = false;

            return true;
        }

        public void NotifyHit()
        {
            OnHit(new BreakpointEventArgs(this));
        }



        protected void OnHit(BreakpointEventArgs e)
        {
            if (Hit != null)
            {
                Hit(this, e);
            }
        }

        protected void OnSet(BreakpointEventArgs e)
        {
            if (Set != null)
            {
                Set(this, e);
            }
        }

        /// <summary>
        /// Returns null if either lookup fails. Only the line is used, so two breakpoints on the
        /// same line but different columns resolve to the same addresses.
        /// </summary>
        protected int[] GetCorrespondingPcValue(IDebugInformationProvider debugInformationProvider)
        {
            int fileIndex;
            if (!debugInformationProvider.GetFileIndexByFileName(_fileName, out fileIndex))
            {
                return null;
            }

            int[] pcValue;
            if (!debugInformationProvider.GetPcBySourceLine(fileIndex, Line, out pcValue))
            {
                return null;
            }

            return pcValue;
        }
	}
}
