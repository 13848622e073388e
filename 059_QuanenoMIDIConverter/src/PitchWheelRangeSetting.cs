/*
 * Records one pitch-bend range setting: its channel, its absolute tick and its range in semitones,
 * all as plain settable values.
 */
namespace Quaneno.MIDIConverter
{
	public class PitchWheelRangeSetting
	{
		public PitchWheelRangeSetting(int channel,
									  long absoluteTime,
									  int semitoneNumber)
		{
			Channel = channel;
			AbsoluteTime = absoluteTime;
			SemitoneNumber = semitoneNumber;
		}


		#region Properties
		public int Channel { get; set; }

		public long AbsoluteTime { get; set; }

		public int SemitoneNumber { get; set; }
		#endregion
	}
}
