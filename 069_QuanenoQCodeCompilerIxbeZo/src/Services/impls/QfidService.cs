using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// QFID settings read from the options, and the QFID states of the program.
	/// </summary>
	class QfidService : IQfidService
	{
		public QfidService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		/// <summary>
		/// On when the Qfid option, also written as the QFID switch, is on.
		/// </summary>
		public bool Enable
		{
			get
			{
				return OptionSwitch.On.Equals(prog.Option.GetValue(OptionId.QFID)) ||
					OptionSwitch.On.Equals(prog.Option.GetValue(OptionId.QFIDSWITCH));
			}
		}

		/// <summary>
		/// Slow mode runs exactly when a slow pin is assigned.
		/// </summary>
		public bool Slow
		{
			get { return SlowPin != null; }
		}

		public PinName EnPin { get { return pin(OptionId.PIN_QFID_EN); } }
		public PinName RxPin { get { return pin(OptionId.PIN_QFID_RX); } }
		public PinName SlowPin { get { return pin(OptionId.PIN_QFID_SLOW); } }
		public PinName TxPin { get { return pin(OptionId.PIN_QFID_TX); } }

		/// <summary>
		/// -1 when the id is not set.
		/// </summary>
		public int Vid { get { return number(OptionId.QFID_VID, -1); } }
		public int Pid { get { return number(OptionId.QFID_PID, -1); } }

		public int ChargeTimeInUs { get { return number(OptionId.QFID_CHARGE_TIME, 0); } }
		public int Debounce { get { return number(OptionId.DEBOUNCE, 0); } }
		public int SlowGap { get { return number(OptionId.QFID_SLOW_REPEAT_GAP, 0); } }
		public int StableTimeInUs { get { return number(OptionId.QFID_STABLE_TIME, 0); } }
		public int TagGroupNum { get { return number(OptionId.QFIDTAGCOUNT, 0); } }

		public bool TagGroupInput
		{
			get { return OptionSwitch.On.Equals(prog.Option.GetValue(OptionId.QFID_IN)); }
		}

		public IEnumerable<IQCodeQfidState> States
		{
			get { return prog.QfidStates.Select(o => o.Value).ToList(); }
		}

		public bool IsOptionSet(OptionId id)
		{
			return prog.Option.IsOptionSet(id);
		}

		private PinName pin(OptionId id)
		{
			return prog.Option.GetValue(id) as PinName;
		}

		private int number(OptionId id, int unset)
		{
			var value = prog.Option.GetValue(id);
			return value is int ? (int)value : unset;
		}
	}
}
