/*
 * Holds the selected chip body and derives from it the chip type and whether the chip is OTP.
 * Setting Value to a different body recomputes both, and a changed ICType raises OnICTypeChange
 * with the old and new type.
 */
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core
{
	public class ChipSetting
	{
		public ChipType _icType;

		private ICBody _icbody = ICBody.NY3A003B;

		public bool IsOTP { get; private set; }

		public ICBody Value
		{
			get
			{
				return _icbody;
			}
			set
			{
				if (_icbody != value)
				{
					_icbody = value;
					Initilaize();
				}
			}
		}

		public ChipSeries ICSeries { get; set; }

		public ChipType ICType
		{
			get
			{
				return _icType;
			}
			internal set
			{
				if (_icType != value)
				{
					ChipType oldType = _icType;
					_icType = value;
					// Raised after the field is updated, so handlers that read ICType see the new
					// type.
					this.OnICTypeChange?.Invoke(oldType, value);
				}
			}
		}

		public int RomSize { get; set; }

		public event ValueChangedEventHandle<ChipType> OnICTypeChange;

		public ChipSetting()
		{
			Value = ICBody.NY3A003B;
		}

		private void Initilaize()
		{
			ICType = ChipFactory.GetChipType(ChipFactory.GetICSeries(Value));
			IsOTP = ChipFactory.IsOTPChip(Value);
		}

		public override string ToString()
		{
			return $"{Value}";
		}
	}
}
