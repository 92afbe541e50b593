/*
 * Defines the note-kind and drum-kind enums used by Note and Note_Struct, a class of sheet layout
 * defaults, and LY_Ticks, which pairs a note kind with a list of times and compares by value.
 */
using System;
using System.Collections.Generic;
using MidiSheetMusic ;

namespace AnasysSheet  
{
	/// <summary>
	/// The first nine members take the implicit values 0 to 8, and each later member has its own
	/// explicit value, so casting an int back yields at most one name.
	/// </summary>
	public enum NoteType
	{
		WholeNote,
		HalfNote,
		QuarterNote,
		QuarterDotNote,
		EightNote,
		EightDotNote,
		SixteenNote,
		SixteenDotNote,
		ThirtytwoNote,
		Quarter3=320,
		Eight3=160,
		Sixteen3=80,
		Thirtytwo3=40,
		Eight5=192,
		Sixteen5=96,
		Thirtytwo5=48,
		Eight6=49,
		Sixteen6=50,
		Thirtytwo6=51,
		Eight7=137,
		Sixteen7=68,
		Thirtytwo7=34,
		Eight9=213,
		Sixteen9=107,
		Thirtytwo9=53,
		Eight10=54,
		Sixteen10=55,
		Thirtytwo10=56,
		Eight11=174,
		Sixteen11=87,
		Thirtytwo11=44,
		NullWholeNote=1001,
		NullHalfNote=1002,
		NullQuarterNote=1003,
		NullEightNote=1004,
		NullEightDotNote=1005,
		NullSixteenNote=1006,
		NullSixteenDotNote=1007,
		NullThirtytwoNote=1008,
		NullThirtytwoDotNote=1009,
		NullQuarterDotNote=1010,
		YiyinNote=1011,
		NullNote=9999,
	}

	/// <summary>
	/// These values are the keys the Note constructor switches on to set Drumtype; declaration
	/// order differs from numeric order, so code must not rely on the order.
	/// </summary>
	public enum DrumType
	{
		BaseDrum=36,
		SnareBell=37,
		Snare=38,
		Tom1=47,
		HitHatC=42,
		HitHatO=46,
		Tom2=45,
		Tom3=43,
		Pedal_Hihat=44,
		Crash1=49,
		Ride=51,
		RideBell=53,
		Crash2=57,
		NullDrum=-1,
	}



	/// <summary>
	/// Mutable per-instance copies of the first ten MusicSheetMode constants with the same
	/// defaults, plus four padding and border fields; changing one instance affects no other.
	/// </summary>
	public class SheetParamas
	{

		public  int Top = 100;
		public  int Left = 100;
		public  int Width = 1920;
		public  int Height = 800;

		public  int Bars_per_line = 2;
		public  int Drum_tip_left = 2;
		public  int Drum_tip_width = 3;

		public  int Draw_Area_X= 50;
		public  int Draw_Fugan_Top_y= 40;
		public  int Draw_Fugan_Botton_y = 40;

		public int line_padding_top=50;

		public int line_border=2;

		public int in_line_padding_top=20;

		public int padding_left=50;

	}


	public class LY_Ticks
	{

		/// <summary>
		/// Two entries match only when notetype is equal and times holds the same values in the
		/// same order; e.g. [0,160] against [160,0] gives false, and null gives false.
		/// </summary>
		public bool Compare(LY_Ticks n)
		{
			if (n == null)
				return false;
			if (n.notetype == this.notetype) {
				if (n.times.Count != this.times.Count)
					return false;
				for (int i = 0; i < n.times.Count; i++) {
					if (n.times[i] != this.times[i])
						return false;
				}
				return true;
			}
			return false;
		}

		public List<int> times=new List<int>();

		public NoteType notetype=NoteType.NullNote;
	}


}
