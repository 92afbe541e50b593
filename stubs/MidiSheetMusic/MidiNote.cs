// Stand-in for the MidiSheetMusic note that AnasysSheet was written against: one drum hit read by
// MidiFile, with the members the analysis reads and writes.
namespace MidiSheetMusic
{
	public class MidiNote
	{
		/// <summary>
		/// Absolute tick of the note-on.
		/// </summary>
		public int StartTime { get; set; }

		/// <summary>
		/// Ticks to the note-off.
		/// </summary>
		public int Duration { get; set; }

		/// <summary>
		/// The MIDI key.
		/// </summary>
		public int Number { get; set; }

		public int Velocity { get; set; }

		public int Numerator { get; set; }

		/// <summary>
		/// 2, 4, 8 ..., not the power of two that the file stores.
		/// </summary>
		public int Denominator { get; set; }

		/// <summary>
		/// Microseconds per quarter note in force at StartTime.
		/// </summary>
		public float Tempo { get; set; }

		/// <summary>
		/// The bar, counted from 1 at tick 0.
		/// </summary>
		public int Barid { get; set; }

		public double Absolutetime { get; set; }

		public int Leftorright { get; set; }

		public int Notetype { get; set; }

		public int Quarterid { get; set; }

		public int Qnum { get; set; }

		public MidiNote Copy()
		{
			return (MidiNote)this.MemberwiseClone();
		}

		public MidiNote Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// The same note position: same tick, so the members of a chord match. False for null.
		/// </summary>
		public bool Compare(MidiNote other)
		{
			return other != null && other.StartTime == this.StartTime;
		}
	}
}
