using AnasysSheet;
using NAudio.Midi;

namespace AnasysSheet.Tests
{
    /// <summary>
    /// Writes a drum MIDI file (480 ticks per quarter unless told otherwise) with NAudio and loads
    /// it through Anasyssheet.LoadMidi, as the example does.
    /// </summary>
    internal sealed class DrumFile
    {
        private readonly MidiEventCollection events;

        public DrumFile(int ticks = 480)
        {
            events = new MidiEventCollection(1, ticks);
            events.AddTrack();
            events.AddTrack();
        }

        public DrumFile Note(int tick, int key)
        {
            var on = new NoteOnEvent(tick, 10, key, 100, 60);
            events.AddEvent(on, 1);
            events.AddEvent(on.OffEvent, 1);
            return this;
        }

        public DrumFile Tempo(int tick, int microseconds)
        {
            events.AddEvent(new TempoEvent(microseconds, tick), 0);
            return this;
        }

        /// <summary>
        /// power is the denominator's power of two, as the file stores it: 2 for x/4, 3 for x/8.
        /// </summary>
        public DrumFile Signature(int tick, int numerator, int power)
        {
            events.AddEvent(new TimeSignatureEvent(tick, numerator, power, 24, 8), 0);
            return this;
        }

        public DrumFile HandMark(int tick, int hand, int key)
        {
            events.AddEvent(new SequencerSpecificEvent(new byte[] { (byte)hand, (byte)key }, tick), 0);
            return this;
        }

        public Anasyssheet Load()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mid");
            events.PrepareForExport();
            MidiFile.Export(path, events);
            try
            {
                var sheet = new Anasyssheet();
                sheet.LoadMidi(path);
                return sheet;
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
