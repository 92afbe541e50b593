/*
 * Pairs a start time and a note kind with a list of MidiNote objects, and sorts the kind into one
 * of three groups.
 */
using System.Collections.Generic;
using MidiSheetMusic;

namespace AnasysSheet
{
	public class Note_Struct
	{
		
		public int Starttime;

		/// <summary>
		/// Set only by the constructor and never exposed, so the group that Get_NoteType returns is
		/// fixed once the object exists.
		/// </summary>
		private NoteType notetype = NoteType.NullNote;

		/// <summary>
		/// Starts empty; callers add to it directly because it is a public field.
		/// </summary>
		public List<MidiNote> Notes = new List<MidiNote>();

		public Note_Struct(int starttime=0,NoteType ntype=NoteType.NullNote)
		{
			this.Starttime=starttime;
			this.notetype = ntype;
		}

		/// <summary>
		/// Groups note kinds: 0 for plain kinds, 1 for listed tuplets, 2 for everything else,
		/// including the ten-groupings except Eight10, elevens and all Null kinds.
		/// </summary>
		public int Get_NoteType()
		{
			// e.g. Sixteen7 gives 1 while Sixteen10 gives 2, and the default NullNote also gives
			// 2.
			int size=0;
			switch (this.notetype) {
			case NoteType.WholeNote:
			case NoteType.HalfNote:
			case NoteType.QuarterNote:
			case NoteType.QuarterDotNote:
			case NoteType.EightNote:
			case NoteType.EightDotNote:
			case NoteType.SixteenNote:
			case NoteType.SixteenDotNote:
			case NoteType.ThirtytwoNote:
				size = 0;
				break;
			case NoteType.Thirtytwo7:
			case NoteType.Thirtytwo3:
			case NoteType.Thirtytwo5:
			case NoteType.Eight6:
			case NoteType.Sixteen6:
			case NoteType.Thirtytwo6:
			case NoteType.Thirtytwo9:
			case NoteType.Eight10:
			case NoteType.Sixteen3:
			case NoteType.Sixteen5:
			case NoteType.Sixteen9:
			case NoteType.Eight7:
			case NoteType.Eight3:
			case NoteType.Eight5:
			case NoteType.Eight9:
			case NoteType.Quarter3:
			case NoteType.Sixteen7:
				size = 1;
				break;
			default:
				size = 2;
				break;
			}
			return size;

		}

		}
}
