/*
 * Builds drum files with DrumFile, loads each one through LoadMidi and checks what Anasyssheet
 * derives from the hits. The checks cover bars, the beat grid, note kinds, hand marks, rests,
 * tuplet and grace groups, retiming and empty input. Most results are compared as tick:key:kind
 * strings, so the order within each list is part of every assertion. Files use 480 ticks per
 * quarter unless a test passes another value. When no tempo or signature event is written,
 * MidiFile supplies 500000 µs per quarter and 4/4.
 */
using AnasysSheet;
using Xunit;

namespace AnasysSheet.Tests
{
    public class AnalysisTests
    {
        /// <summary>
        /// Starttime:Noteid:Type per note; Noteid -1 marks a rest and -2 a tuplet placeholder in
        /// the expectations below.
        /// </summary>
        private static string[] Kinds(IEnumerable<Note> notes)
        {
            return notes.Select(n => $"{n.Starttime}:{n.Noteid}:{n.Type}").ToArray();
        }

        [Fact]
        public void LoadMidi_analyses_a_groove()
        {
            // Keys 36 and 44 end up in the foot lists and 38 and 42 in the hand list, as the
            // assertions below show.
            var sheet = new DrumFile()
                .Note(0, 36).Note(0, 42).Note(480, 38).Note(960, 36).Note(960, 42).Note(1200, 42).Note(1440, 44)
                .Note(1920, 36).Note(2400, 42)
                .HandMark(480, 1, 38)
                .Load();

            Assert.Equal(480, sheet.Out_Ticks);
            Assert.Equal(500000, sheet.Out_tempo);
            Assert.Equal(2000, sheet.Time_Length);
            // A 4/4 bar at 480 ticks lasts 1920 ticks, so the note at 2400 opens bar 2;
            // Changetimesigl is True only for the bar where the signature first applies.
            Assert.Equal(new[] { "1 0 4/4 True", "2 1920 4/4 False" },
                sheet.Bars_List.Select(b => $"{b.Bar_id} {b.StartTime} {b.Numerator}/{b.Denominator} {b.Changetimesigl}"));
            // One grid entry per quarter across both bars, from 0 to 3360.
            Assert.Equal(new[] { 0, 480, 960, 1440, 1920, 2400, 2880, 3360 }, sheet.TimesignalList.Select(t => t.StartTime));
            // Qnum counts the hits within one beat, with chord members counted separately: at 960
            // the two hits and the one at 1200 give 1, 2, 3.
            Assert.Equal(new[] { 1, 2, 1, 1, 2, 3, 1, 1, 1 }, sheet.Midinotes.Select(m => m.Qnum));

            // 960 and 1200 share a beat and become eighths, while a lone hit on a beat stays a
            // quarter.
            Assert.Equal(new[] { "0:42:QuarterNote", "480:38:QuarterNote", "960:42:EightNote", "1200:42:EightNote", "2400:42:QuarterNote" },
                Kinds(sheet.Out_Normal_Hands));
            Assert.Equal(new[] { "0:36:QuarterNote", "960:36:QuarterNote", "1440:44:QuarterNote", "1920:36:QuarterNote" },
                Kinds(sheet.Out_Normal_Foots));
            // LR is 1 only at 480, the note that HandMark(480, 1, 38) names.
            Assert.Equal(new[] { 0, 1, 0, 0, 0 }, sheet.Out_Normal_Hands.Select(n => n.LR));
            // A rest falls on each beat without a note of that limb: 1440 and 1920 hold only foot
            // hits, and 2880 and 3360 are empty.
            Assert.Equal(new[] { "1440:-1:NullQuarterNote", "1920:-1:NullQuarterNote", "2880:-1:NullQuarterNote", "3360:-1:NullQuarterNote" },
                Kinds(sheet.Out_Normal_Hands_Restsymbol));
            Assert.Equal(new[] { "480:-1:NullQuarterNote", "2400:-1:NullQuarterNote", "2880:-1:NullQuarterNote", "3360:-1:NullQuarterNote" },
                Kinds(sheet.Out_Normal_Foots_Restsymbol));
        }

        [Fact]
        public void Empty_bar_gets_a_whole_rest_and_Qnum_restarts_in_each_beat()
        {
            // 3840 is twice 1920, the start of bar 3, so bar 2 holds no hits.
            var sheet = new DrumFile().Note(0, 38).Note(3840, 38).Load();

            Assert.Equal(new[] { 1, 2, 3 }, sheet.Bars_List.Select(b => b.Bar_id));
            Assert.Equal(new[] { 1, 1 }, sheet.Midinotes.Select(m => m.Qnum));
            // The whole rest for bar 2, which spans 1920 to 3840, sits at 2880, the bar's
            // midpoint.
            Assert.Contains("2880:-1:NullWholeNote", Kinds(sheet.Out_Normal_Hands_Restsymbol));
        }

        [Fact]
        public void Hand_eighth_triplet_becomes_one_group()
        {
            // The hits are 480 / 3 = 160 ticks apart, an eighth triplet; the mark at 160 gives the
            // middle note LR 2.
            var sheet = new DrumFile().Note(0, 38).Note(160, 38).Note(320, 38).Note(480, 38).HandMark(160, 2, 38).Load();

            var group = Assert.Single(sheet.Out_Legato_Hands);
            Assert.Equal(new[] { "0:38:Eight3", "160:38:Eight3", "320:38:Eight3" }, Kinds(group));
            Assert.Equal(new[] { 0, 2, 0 }, group.Select(n => n.LR));
            Assert.Equal(new[] { "480:38:QuarterNote" }, Kinds(sheet.Out_Normal_Hands));
        }

        [Fact]
        public void Triplet_with_an_empty_slot_gets_a_placeholder_and_no_bogus_rest()
        {
            // In the beat from 960 to 1440 the eighth-triplet slots are 960, 1120 and 1280, so
            // only the middle one is empty.
            var sheet = new DrumFile().Note(960, 38).Note(1280, 38).Load();

            var group = Assert.Single(sheet.Out_Legato_Hands);
            Assert.Equal(new[] { "960:38:Eight3", "1120:-2:NullEightNote", "1280:38:Eight3" }, Kinds(group));
            // The beat at 960 holds the triplet, so it gets no rest.
            Assert.Equal(new[] { "0:-1:NullQuarterNote", "480:-1:NullQuarterNote", "1440:-1:NullQuarterNote" },
                Kinds(sheet.Out_Normal_Hands_Restsymbol));
        }

        [Fact]
        public void Quarter_triplets_are_found()
        {
            // A quarter triplet spans 960 ticks with slots at 0, 320 and 640; each file fills two
            // of the three.
            var firstTwo = new DrumFile().Note(0, 38).Note(320, 38).Note(960, 38).Load();
            var outer = new DrumFile().Note(0, 38).Note(640, 38).Load();

            var group = Assert.Single(firstTwo.Out_Legato_Hands);
            Assert.Equal(new[] { "0:38:Quarter3", "320:38:Quarter3", "640:-2:NullQuarterNote" }, Kinds(group));
            // The placeholder's Absolutetime is asserted as 0, not as a time for tick 640.
            Assert.Equal(0, group[2].Absolutetime);
            Assert.Equal(new[] { "0:38:Quarter3", "320:-2:NullQuarterNote", "640:38:Quarter3" }, Kinds(Assert.Single(outer.Out_Legato_Hands)));

            // The slots follow the file's ticks per quarter: at 960 they are 0, 640 and 1280.
            var fine = new DrumFile(960).Note(0, 38).Note(640, 38).Note(1920, 38).Load();
            Assert.Equal(new[] { "0:38:Quarter3", "640:38:Quarter3", "1280:-2:NullQuarterNote" }, Kinds(Assert.Single(fine.Out_Legato_Hands)));
            // At 960 ticks the fourth beat starts at 2880 and is the only empty one.
            Assert.Equal(new[] { "2880:-1:NullQuarterNote" }, Kinds(fine.Out_Normal_Hands_Restsymbol));
        }

        [Fact]
        public void Foot_triplet_before_a_three_four_bar_is_found()
        {
            // The second argument of Signature is the power of two, so both signatures are x/4;
            // the triplet fills the last beat of the 4/4 bar, just before the 3/4 bar.
            var sheet = new DrumFile().Signature(0, 4, 2).Signature(1920, 3, 2)
                .Note(1440, 36).Note(1600, 36).Note(1760, 36).Note(1920, 38).Note(2400, 38)
                .Load();

            Assert.Equal(new[] { "1440:36:Eight3", "1600:36:Eight3", "1760:36:Eight3" }, Kinds(Assert.Single(sheet.Out_Legato_Foots)));
            Assert.Empty(sheet.Out_Normal_Foots);
        }

        [Fact]
        public void Grace_note_before_a_snare_makes_a_group()
        {
            // The hit at 940 is 20 ticks before the snare at 960; it leaves the normal list, and
            // the group holds only the main note, as NullNote.
            var sheet = new DrumFile().Note(480, 42).Note(940, 38).Note(960, 38).Load();

            Assert.Equal(new[] { "960:38:NullNote" }, Kinds(Assert.Single(sheet.Out_YY_Hands)));
            Assert.Equal(new[] { "480:42:QuarterNote", "960:38:QuarterNote" }, Kinds(sheet.Out_Normal_Hands));
        }

        [Fact]
        public void Chord_notes_get_their_kind_and_a_triplet_of_chords_is_one_group()
        {
            var sheet = new DrumFile()
                .Note(0, 42).Note(240, 42).Note(480, 38).Note(480, 42).Note(720, 42)
                .Note(960, 38).Note(960, 42).Note(1120, 38).Note(1120, 42).Note(1280, 38).Note(1280, 42)
                .Load();

            // Eighths at 240-tick spacing, including the chord at 480, stay in the normal list.
            Assert.Equal(new[] { "0:42:EightNote", "240:42:EightNote", "480:38:EightNote", "480:42:EightNote", "720:42:EightNote" },
                Kinds(sheet.Out_Normal_Hands));
            Assert.Equal(new[] { "1440:-1:NullQuarterNote" }, Kinds(sheet.Out_Normal_Hands_Restsymbol));
            // Three two-key chords 160 ticks apart form one group of six, ordered by tick and then
            // key; chords sharing a tick make no grace group.
            Assert.Equal(new[] { "960:38:Eight3", "960:42:Eight3", "1120:38:Eight3", "1120:42:Eight3", "1280:38:Eight3", "1280:42:Eight3" },
                Kinds(Assert.Single(sheet.Out_Legato_Hands)));
            Assert.Empty(sheet.Out_YY_Hands);
        }

        [Fact]
        public void Six_eight_bar_has_eighth_beats()
        {
            // Power 3 gives 6/8, a bar of 6 × 480 × 4 / 8 = 1440 ticks with 240-tick eighth beats.
            var sheet = new DrumFile().Signature(0, 6, 3).Signature(1440, 4, 2)
                .Note(0, 38).Note(720, 38).Note(1440, 38).Note(1920, 38)
                .Load();

            Assert.Equal(new[] { "1 0 6/8 240 True", "2 1440 4/4 480 True" },
                sheet.Bars_List.Select(b => $"{b.Bar_id} {b.StartTime} {b.Numerator}/{b.Denominator} {b.Quarternote} {b.Changetimesigl}"));
            Assert.Equal(new[] { 0, 240, 480, 720, 960, 1200, 1440, 1920, 2400, 2880 }, sheet.TimesignalList.Select(t => t.StartTime));
            // Quarterid counts beats from 1 within each bar: 720 / 240 + 1 = 4, and 1920 is the
            // second 480-tick beat of bar 2.
            Assert.Equal(new[] { 1, 4, 1, 2 }, sheet.Midinotes.Select(m => m.Quarterid));
        }

        [Fact]
        public void Tempo_change_and_ChangeTempo_retime_notes_bars_and_beats()
        {
            var sheet = new DrumFile().Tempo(0, 500000).Tempo(1920, 250000)
                .Note(0, 38).Note(1920, 38).Note(2400, 38)
                .Load();

            // After loading, each time is four fifths of the tempo-map time: 1920 ticks at 500000
            // µs give 2000 ms, asserted as 1600, and the next 480 ticks at 250000 µs add 250,
            // asserted as 200.
            Assert.Equal(new[] { 0, 1600, 1800 }, sheet.Midinotes.Select(m => (int)Math.Round(m.Absolutetime)));
            Assert.Equal(1800, sheet.Time_Length);

            sheet.ChangeTempo(1.0f);

            // After ChangeTempo(1.0f) the plain tempo-map times remain: 2000, then 2000 + 250 =
            // 2250; Time_Length follows the last note.
            Assert.Equal(new[] { 0, 2000, 2250 }, sheet.Midinotes.Select(m => (int)Math.Round(m.Absolutetime)));
            Assert.Equal(2250, sheet.Time_Length);
            Assert.Equal(new[] { 0, 2000 }, sheet.Bars_List.Select(b => (int)Math.Round(b.Absolutetime)));
            // The grid steps by 500 ms before the change at 2000 and by 250 ms after it.
            Assert.Equal(new[] { 0, 500, 1000, 1500, 2000, 2250, 2500, 2750 }, sheet.TimesignalList.Select(t => (int)Math.Round(t.Absolutetime)));
        }

        [Fact]
        public void File_without_drum_notes_loads_empty()
        {
            // Without notes there are no bars or beats either, even though MidiFile supplies a
            // default signature.
            var sheet = new DrumFile().Load();

            Assert.Empty(sheet.Midinotes);
            Assert.Empty(sheet.Bars_List);
            Assert.Empty(sheet.TimesignalList);
            Assert.Equal(0, sheet.Time_Length);
            sheet.ChangeTempo(1.0f);
            Assert.Equal(0, sheet.Time_Length);
        }

        [Fact]
        public void Empty_path_keeps_the_last_results()
        {
            var sheet = new DrumFile().Note(0, 36).Note(480, 38).Load();
            var hands = sheet.Out_Normal_Hands.ToArray();

            // An empty path leaves the notes, bars and outputs of the previous load in place.
            sheet.LoadMidi("");

            Assert.Equal(hands, sheet.Out_Normal_Hands);
            Assert.Equal(2, sheet.Midinotes.Count);
            Assert.Single(sheet.Bars_List);
        }
    }
}
