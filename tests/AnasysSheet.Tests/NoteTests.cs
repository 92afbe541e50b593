/*
 * Checks the JSON of one loaded Note and the Id given to each clone, then the canvas height
 * helper, the kind groups that Get_NoteType returns, and the matching rule of LY_Ticks.Compare.
 */
using System.Text.Json;
using AnasysSheet;
using Xunit;

namespace AnasysSheet.Tests
{
    public class NoteTests
    {
        [Fact]
        public void ToJason_writes_a_loaded_note_and_a_clone_gets_a_new_id()
        {
            // One snare-bell hit with a hand mark on the same tick gives a single hand note.
            var note = new DrumFile().Note(480, 37).HandMark(480, 2, 37).Load().Out_Normal_Hands.Single();

            var json = JsonDocument.Parse(note.ToJason()).RootElement;
            // A note from LoadMidi has a null Id, while each clone gets its own non-null Id.
            Assert.Equal(JsonValueKind.Null, json.GetProperty("Id").ValueKind);
            Assert.Equal(480, json.GetProperty("Starttime").GetInt32());
            // 400 is four fifths of the 500 ms that one quarter lasts at 500000 µs, the same ratio
            // the tempo test shows.
            Assert.Equal(400.0, json.GetProperty("Absolutetime").GetDouble());
            Assert.Equal(1, json.GetProperty("Bar_id").GetInt32());
            Assert.Equal((int)DrumType.SnareBell, json.GetProperty("Drumtype").GetInt32());
            Assert.Equal(2, json.GetProperty("LR").GetInt32());
            Assert.Equal(37, json.GetProperty("Noteid").GetInt32());
            Assert.Equal(4, json.GetProperty("Numerator").GetInt32());
            Assert.Equal(1, json.GetProperty("Q_id").GetInt32());
            Assert.Equal(480, json.GetProperty("Quarternote").GetInt32());
            Assert.Equal((int)NoteType.QuarterNote, json.GetProperty("Type").GetInt32());
            Assert.Equal(100, json.GetProperty("Velocity").GetInt32());
            Assert.Equal(4, json.GetProperty("Denominator").GetInt32());

            var clone = note.Clone();
            Assert.NotNull(clone.Id);
            Assert.NotEqual(clone.Id, note.Clone().Id);
        }

        [Fact]
        public void Canvas_height_for_five_lines_is_550()
        {
            Assert.Equal(550, MusicSheetMode.Canvas_Height(5));
        }

        [Fact]
        public void Get_NoteType_groups_plain_tuplet_and_rest_kinds()
        {
            // Get_NoteType returns 0 for plain kinds, 1 for tuplet kinds and 2 for rest kinds.
            Assert.Equal(0, new Note_Struct(0, NoteType.QuarterDotNote).Get_NoteType());
            Assert.Equal(1, new Note_Struct(0, NoteType.Eight3).Get_NoteType());
            Assert.Equal(2, new Note_Struct(0, NoteType.NullQuarterNote).Get_NoteType());
        }

        [Fact]
        public void LY_Ticks_Compare_needs_the_same_kind_and_times_in_order()
        {
            // Builds an LY_Ticks grid of one kind with the given ticks in order.
            LY_Ticks Grid(NoteType kind, params int[] times)
            {
                var ly = new LY_Ticks { notetype = kind };
                ly.times.AddRange(times);
                return ly;
            }
            var grid = Grid(NoteType.Eight3, 0, 160, 320);

            // Compare is true only when the kind, the count and the order of ticks all match; a
            // null grid gives false.
            Assert.True(grid.Compare(Grid(NoteType.Eight3, 0, 160, 320)));
            Assert.False(grid.Compare(Grid(NoteType.Eight3, 0, 320, 160)));
            Assert.False(grid.Compare(Grid(NoteType.Eight3, 0, 160)));
            Assert.False(grid.Compare(Grid(NoteType.Sixteen3, 0, 160, 320)));
            Assert.False(grid.Compare(null));
        }
    }
}
