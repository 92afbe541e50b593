// Loads the drum MIDI file named on the command line and prints what AnasysSheet computed from it.
using AnasysSheet;

// Exits with code 1 and a usage line on stderr unless exactly one argument, the MIDI path, is
// given.
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- FILE.mid");
    return 1;
}

var sheet = new Anasyssheet();
sheet.LoadMidi(args[0]);

Console.WriteLine($"Ticks per quarter: {sheet.Out_Ticks}, Time_Length: {sheet.Time_Length}");
Print("Bars", sheet.Bars_List.Select(bar => bar.ToString()));
Print("Hand notes", sheet.Out_Normal_Hands.Select(note => $"{note} Drumtype={note.Drumtype} LR={note.LR}"));
Print("Foot notes", sheet.Out_Normal_Foots.Select(note => $"{note} Drumtype={note.Drumtype}"));
Print("Hand rests", sheet.Out_Normal_Hands_Restsymbol.Select(note => note.ToString()));
Print("Foot rests", sheet.Out_Normal_Foots_Restsymbol.Select(note => note.ToString()));
Print("Tuplet groups", sheet.Out_Legato_Hands.Concat(sheet.Out_Legato_Foots).Select(Group));
Print("Grace groups", sheet.Out_YY_Hands.Concat(sheet.Out_YY_Foots).Select(Group));
Print("JSON", sheet.Out_Normal_Hands.Concat(sheet.Out_Normal_Foots).Select(note => note.ToJason()));

// Rounds the line count up, so a partly filled last line still counts: with 9 bars and 4 bars per
// line, (9 + 3) / 4 gives 3.
int lines = (sheet.Bars_List.Count + MusicSheetMode.Bars_per_line - 1) / MusicSheetMode.Bars_per_line;
Console.WriteLine($"Canvas height for {lines} lines: {MusicSheetMode.Canvas_Height(lines)}");

// The last note is read before ChangeTempo so the next lines can print its Absolutetime before and
// after retiming.
var last = sheet.Midinotes[sheet.Midinotes.Count - 1];
Console.Write($"Last note Absolutetime: {last.Absolutetime}");
// ChangeTempo retimes the notes in Midinotes, so reading the last entry again shows the new value.
sheet.ChangeTempo(1.0f);
Console.WriteLine($", after ChangeTempo(1.0f): {sheet.Midinotes[sheet.Midinotes.Count - 1].Absolutetime}");
return 0;

// Formats a tuplet or grace group as tick:key:kind:LR entries joined by commas.
static string Group(List<Note> group)
{
    return string.Join(", ", group.Select(note => $"{note.Starttime}:{note.Noteid}:{note.Type}:LR={note.LR}"));
}

// Prints the title, then each entry on its own indented line.
static void Print(string title, IEnumerable<string> lines)
{
    Console.WriteLine(title + ":");
    foreach (var line in lines)
    {
        Console.WriteLine("  " + line);
    }
}
