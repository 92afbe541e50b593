// Stand-ins for the MidiSheetMusic event records that AnasysSheet was written against: the tempo
// and time-signature points and the sequencer-specific (FF 7F) events that MidiFile lists.
namespace MidiSheetMusic
{
	public class TempoSignature
	{
		public int Starttime { get; set; }

		/// <summary>
		/// Microseconds per quarter note.
		/// </summary>
		public float Tempo { get; set; }

		public double Absolutetime { get; set; }

		public TempoSignature Clone()
		{
			return (TempoSignature)this.MemberwiseClone();
		}
	}

	public class TimeSignature
	{
		public int Starttime { get; set; }

		public int Numerator { get; set; }

		public int Denominator { get; set; }

		public TimeSignature Clone()
		{
			return (TimeSignature)this.MemberwiseClone();
		}
	}

	public class MidiEvent
	{
		public int StartTime { get; set; }

		/// <summary>
		/// The event's data bytes.
		/// </summary>
		public byte[] Value { get; set; }
	}
}
