// Stand-in for the MidiSheetMusic reader that AnasysSheet was written against, with only the
// members the library calls. The NAudio.Midi package parses the Standard MIDI File; this class
// gathers its events from all tracks into the lists below.
using System.Collections.Generic;
using System.Linq;
using NAudio.Midi;

namespace MidiSheetMusic
{
	public class MidiFile
	{
		/// <summary>
		/// The General MIDI drum channel, as NAudio numbers channels (1 to 16).
		/// </summary>
		private const int DrumChannel = 10;

		/// <summary>
		/// Ticks per quarter note.
		/// </summary>
		public int Quarternote { get; private set; }

		/// <summary>
		/// Every sounding note on the drum channel, sorted by StartTime, then Number.
		/// </summary>
		public List<MidiNote> Drumnotes { get; private set; } = new List<MidiNote>();

		/// <summary>
		/// One entry per tempo event; 500000 at tick 0 when the file has none.
		/// </summary>
		public List<TempoSignature> Tempolist { get; private set; } = new List<TempoSignature>();

		/// <summary>
		/// One entry per time-signature event; 4/4 at tick 0 when the file has none.
		/// </summary>
		public List<TimeSignature> Timel { get; private set; } = new List<TimeSignature>();

		/// <summary>
		/// One entry per sequencer-specific (FF 7F) event: the hand marks.
		/// </summary>
		public List<MidiEvent> HandTip { get; private set; } = new List<MidiEvent>();

		public MidiFile(string path)
		{
			var file = new NAudio.Midi.MidiFile(path, false);
			this.Quarternote = file.DeltaTicksPerQuarterNote;
			var notes = new List<NoteOnEvent>();
			foreach (var e in file.Events.SelectMany(track => track).OrderBy(e => e.AbsoluteTime))
			{
				int tick = (int)e.AbsoluteTime;
				if (e is TempoEvent tempo)
				{
					this.Tempolist.Add(new TempoSignature { Starttime = tick, Tempo = tempo.MicrosecondsPerQuarterNote });
				}
				else if (e is TimeSignatureEvent signature)
				{
					this.Timel.Add(new TimeSignature { Starttime = tick, Numerator = signature.Numerator, Denominator = 1 << signature.Denominator });
				}
				else if (e is SequencerSpecificEvent tip)
				{
					this.HandTip.Add(new MidiEvent { StartTime = tick, Value = tip.Data });
				}
				else if (e is NoteOnEvent on && on.Velocity > 0 && on.Channel == DrumChannel)
				{
					notes.Add(on);
				}
			}
			if (this.Tempolist.Count == 0)
			{
				this.Tempolist.Add(new TempoSignature { Starttime = 0, Tempo = 500000 });
			}
			if (this.Timel.Count == 0)
			{
				this.Timel.Add(new TimeSignature { Starttime = 0, Numerator = 4, Denominator = 4 });
			}
			foreach (var on in notes.OrderBy(n => n.AbsoluteTime).ThenBy(n => n.NoteNumber))
			{
				var note = new MidiNote();
				note.StartTime = (int)on.AbsoluteTime;
				note.Duration = on.OffEvent == null ? 0 : on.NoteLength;
				note.Number = on.NoteNumber;
				note.Velocity = on.Velocity;
				note.Tempo = this.Tempolist.LastOrDefault(t => t.Starttime <= note.StartTime, this.Tempolist[0]).Tempo;
				this.PlaceInBar(note);
				this.Drumnotes.Add(note);
			}
		}

		/// <summary>
		/// Sets the time signature in force at the note's tick and its bar, counting bars from 1 at
		/// tick 0 through the signatures; a bar lasts Numerator x Quarternote x 4 / Denominator ticks.
		/// </summary>
		private void PlaceInBar(MidiNote note)
		{
			int bar = 1;
			int start = 0;
			for (int i = 0; i < this.Timel.Count; i++)
			{
				var signature = this.Timel[i];
				int length = signature.Numerator * this.Quarternote * 4 / signature.Denominator;
				int end = i + 1 < this.Timel.Count ? this.Timel[i + 1].Starttime : int.MaxValue;
				if (note.StartTime < end)
				{
					note.Numerator = signature.Numerator;
					note.Denominator = signature.Denominator;
					note.Barid = bar + (note.StartTime - start) / length;
					return;
				}
				bar += (end - start) / length;
				start = end;
			}
		}
	}
}
