/*
 * Reads the drum notes of a MIDI file through MidiFile and turns them into score data for hands
 * and feet: bars, a beat list, tuplet groups, grace-note groups, plain notes with note values, and
 * rests. LoadMidi is the entry point, and its order matters. It resets state, keeps unscaled
 * copies of notes, tempo changes and time signatures, and lays out Bars from them. It then
 * rescales time with ResetAbsolutetime, builds the beat list, and only then classifies notes in
 * SplitHandFoot, which looks up bars through Get_Bar. ChangeTempo reruns only the timing steps
 * from the unscaled copies, so scales never compound, while the field lt is shared state that
 * SplitHandFoot replaces with each bar's tuplet grid before the CorrectLegato_* checks read it.
 */
using MidiSheetMusic;
using System;
using System.Collections.Generic;
using System.Linq;
namespace AnasysSheet
{
    /// <summary>
    /// One instance holds the results for one loaded file; every LoadMidi and ChangeTempo
    /// overwrites the earlier results in place rather than building new objects.
    /// </summary>
    public class Anasyssheet
    {
        /// <summary>
        /// Unscaled copies of the file's drum notes, the only source ResetAbsolutetime copies from.
        /// InitBars writes Quarterid and Qnum onto these notes.
        /// </summary>
        private List<MidiSheetMusic.MidiNote> Original_notes = new List<MidiSheetMusic.MidiNote>();
        /// <summary>
        /// Tempo changes as read from the file, never scaled. Each rescale clones from here, so
        /// LoadMidi with 0.8 followed by ChangeTempo(0.5) gives 0.5 of the file's tempo values, not
        /// 0.4.
        /// </summary>
        private List<MidiSheetMusic.TempoSignature> Original_tempo = new List<MidiSheetMusic.TempoSignature>();
        /// <summary>
        /// Time signatures as read from the file; InitBars looks up each bar's Numerator and
        /// Denominator in them by start tick.
        /// </summary>
        private List<MidiSheetMusic.TimeSignature> Original_Time = new List<MidiSheetMusic.TimeSignature>();

        /// <summary>
        /// Ticks per quarter note from the file header. Every tick-to-time conversion divides by
        /// it, and the tuplet grids, the plain-note grid and the duration rules are all built from
        /// it.
        /// </summary>
        private int out_ticks;
        // 四分音符时值
        private int out_tempo;

        /// <summary>
        /// 连音音符格式
        /// </summary>
        private List<LY_Ticks> lt = new List<LY_Ticks>();

        /// <summary>
        /// Set to the absolute time of the last note's start, truncated to int, so it does not
        /// include that note's own length.
        /// </summary>
        private int _Time_Length;    // 时间总长度
        /// <summary>
        /// Scaled clones of Original_tempo with Absolutetime filled in; null until the first
        /// LoadMidi with a non-empty path.
        /// </summary>
        private List<TempoSignature> tempolist;
        // 时间列表
        private List<Timesignal> timesignalList;
        // 三种手型
        private Dictionary<int, List<List<int>>> HandtipList;
        // 组织成小节的数据
        private List<Bar> Bars = new List<Bar>();
        /// <summary>
        /// Working copies of the drum notes on the current time scale. ResetAbsolutetime clears and
        /// refills this list, so references to its notes taken before a rescale no longer point
        /// into it.
        /// </summary>
        private List<MidiNote> midinotes;

        /// <summary>
        /// Plain hand notes as Note objects, built by AnalysisNotes; LoadMidi fills their LR
        /// afterwards from the hand-tip events. Notes taken into tuplet or grace groups are not in
        /// this list.
        /// </summary>
        private List<Note> Normal_Hands = new List<Note>();
        /// <summary>
        /// Hand rests. AnalysisRestsymbol adds beat-start and whole-bar rests first, then
        /// RestsymbolinBack appends gap rests after notes, so the list as a whole is not in time
        /// order.
        /// </summary>
        private List<Note> Normal_Hands_Restsymbol = new List<Note>();
        /// <summary>
        /// One inner list per accepted hand tuplet, in slot order, holding every note on a filled
        /// slot and a filler rest with Noteid -2 for each empty slot.
        /// </summary>
        private List<List<Note>> Legato_Hands = new List<List<Note>>();
        private List<MidiNote> YY_Hands_Notes = new List<MidiNote>();
        /// <summary>
        /// Hand grace-note groups from AnalysisYYNotes; element 0 of each group is the plain note
        /// the graces lead into.
        /// </summary>
        private List<List<Note>> YY_Hands = new List<List<Note>>();

        /// <summary>
        /// The foot lists mirror the hand ones for notes numbered as bass drum or pedal hi-hat, but
        /// LoadMidi assigns no LR to foot notes.
        /// </summary>
        private List<Note> Normal_Foots = new List<Note>();
        private List<Note> Normal_Foots_Restsymbol = new List<Note>();
        private List<List<Note>> Legato_Foots = new List<List<Note>>();
        private List<MidiNote> YY_Foots_Notes = new List<MidiNote>();
        private List<List<Note>> YY_Foots = new List<List<Note>>();

        /// <summary>
        /// These getters expose the state of the last successful load; Out_Ticks and the lists keep
        /// their old contents when LoadMidi returns early on an empty path.
        /// </summary>
        public int Out_Ticks
        {
            get
            {
                return out_ticks;
            }
        }
        /// <summary>
        /// The file's first tempo value cast to int, read before temposcale is applied, so
        /// ChangeTempo does not alter it.
        /// </summary>
        public int Out_tempo
        {
            get
            {
                return out_tempo;
            }
        }
        public int Time_Length
        {
            get
            {
                return _Time_Length;
            }
        }
        public List<TempoSignature> Tempolist
        {
            get
            {
                return tempolist;
            }
        }
        public List<Timesignal> TimesignalList
        {
            get
            {
                return timesignalList;
            }
        }
        /// <summary>
        /// Each list getter returns the analyzer's own list, not a copy of it. Callers that edit it
        /// change this object's state, and the next LoadMidi empties it in place.
        /// </summary>
        public List<Note> Out_Normal_Hands
        {
            get
            {
                return Normal_Hands;
            }
        }
        public List<Note> Out_Normal_Hands_Restsymbol
        {
            get
            {
                return Normal_Hands_Restsymbol;
            }
        }
        public List<List<Note>> Out_Legato_Hands
        {
            get
            {
                return Legato_Hands;
            }
        }
        public List<List<Note>> Out_YY_Hands
        {
            get
            {
                return YY_Hands;
            }
        }
        public List<Note> Out_Normal_Foots
        {
            get
            {
                return Normal_Foots;
            }
        }
        public List<Note> Out_Normal_Foots_Restsymbol
        {
            get
            {
                return Normal_Foots_Restsymbol;
            }
        }
        public List<List<Note>> Out_Legato_Foots
        {
            get
            {
                return Legato_Foots;
            }
        }
        public List<List<Note>> Out_YY_Foots
        {
            get
            {
                return YY_Foots;
            }
        }
        public List<Bar> Bars_List
        {
            get
            {
                return Bars;
            }
        }
        public List<MidiNote> Midinotes
        {
            get
            {
                return midinotes;
            }
        }
        /// <summary>
        /// Loads a file and rebuilds all derived data. temposcale multiplies every tempo value, and
        /// every absolute time is proportional to those values, so the default 0.8 makes each time
        /// 80% of its unscaled value. The file needs at least one tempo entry, because the first
        /// one is read without a check.
        /// </summary>
        public void LoadMidi(string MidiPath, float temposcale = 0.8f)
        {
            // An empty path leaves every earlier result untouched; a null path throws on the
            // Equals call.
            if (MidiPath.Equals(""))
            {
                return;
            }
            // Existing collections are emptied rather than replaced, so references held by callers
            // stay valid; Bars and the output lists are emptied later, in InitData.
            if (tempolist != null)
            {
                tempolist.Clear();
            }
            else
            {
                tempolist = new List<TempoSignature>();
            }
            if (midinotes != null)
            {
                midinotes.Clear();
            }
            else
            {
                midinotes = new List<MidiNote>();
            }
            if (HandtipList != null)
            {
                HandtipList.Clear();
            }
            else
            {
                HandtipList = new Dictionary<int, List<List<int>>>();
            }
            if (Original_notes != null)
            {
                Original_notes.Clear();
            }
            else
            {
                Original_notes = new List<MidiNote>();
            }
            if (Original_Time != null)
            {
                Original_Time.Clear();
            }
            else
            {
                Original_Time = new List<TimeSignature>();
            }

            var midifile = new MidiFile(MidiPath);
            // out_ticks must be set before initLY_Ticks, InitBars and the timing steps, which all
            // read it directly or through Out_Ticks.
            out_ticks = midifile.Quarternote;
            out_tempo = (int)midifile.Tempolist[0].Tempo;
            // Hand-tip events are grouped by start tick. Each event's values become one list, and
            // events that share a tick are kept as separate lists under that key. Later, value 1
            // of such a list is compared with a note id, and value 0 becomes the note's LR.
            foreach (var midiEvent in midifile.HandTip)
            {
                if (HandtipList.ContainsKey(midiEvent.StartTime))
                {
                    var lis = new List<int>();
                    foreach (var byts in midiEvent.Value)
                    {
                        lis.Add(byts);
                    }
                    HandtipList[midiEvent.StartTime].Add(lis);
                }
                else
                {
                    var lis = new List<int>();
                    foreach (var byts in midiEvent.Value)
                    {
                        lis.Add(byts);
                    }
                    var listlis = new List<List<int>>();
                    listlis.Add(lis);
                    HandtipList.Add(midiEvent.StartTime, listlis);
                }
            }
            // The Original_* lists are refilled from the file here; every later rescale, including
            // ChangeTempo, starts from these lists and not from midinotes.
            Original_notes.Clear();
            foreach (var note in midifile.Drumnotes)
            {
                Original_notes.Add(note.Copy());
            }
            Original_tempo.Clear();
            foreach (var tempo in midifile.Tempolist)
            {
                Original_tempo.Add(tempo.Clone());
            }
            Original_Time.Clear();
            foreach (var tls in midifile.Timel)
            {
                Original_Time.Add(tls.Clone());
            }
            // 设置连音音符格式
            initLY_Ticks(midifile.Quarternote);

            // InitData has to run before InitBars, because InitBars appends to Bars instead of
            // replacing it.
            InitData();
            // InitBars must come before ResetAbsolutetime, which times the bars, and before
            // SplitHandFoot, which calls Get_Bar for every note. It also writes Quarterid and Qnum
            // onto Original_notes.
            InitBars();
            // 先根据temposcale修改tempolist和midinotes的时间轴
            ResetAbsolutetime(temposcale);
            // Playback length is the absolute time of the last note after tempo scaling, so it
            // reads from midinotes rather than Original_notes and must come after
            // ResetAbsolutetime. A file with no drum notes has length 0.
            _Time_Length = midinotes.Count == 0 ? 0 : (int)midinotes[midinotes.Count - 1].Absolutetime;
            // The beat list reads the absolute times of the tempo changes, so it must follow
            // ResetAbsolutetime.
            InstanceTimeSignalList();
            // The output lists are passed in, but SplitHandFoot and its helpers also write to
            // several of these fields directly; both routes reach the same list objects.
            SplitHandFoot(midinotes, Normal_Hands, Legato_Hands, YY_Hands, Normal_Foots, Legato_Foots, YY_Foots);
        
            // 添加左右手信息
            foreach (var note in Normal_Hands)
            {
                // A hand-tip event applies to a plain hand note when it is stored under the note's
                // start tick and its second value equals the note id; its first value then becomes
                // LR. When several events match, the last one listed wins, and a note with no
                // match keeps the LR the Note constructor gave it.
                if (HandtipList.ContainsKey(note.Starttime))
                {
                    foreach (var lis in HandtipList[note.Starttime])
                    {
                        if (note.Noteid == lis[1])
                        {
                            note.LR = lis[0];
                        }
                    }
                }
            }
            // Tuplet members get LR by the same rule, matched on their own start tick and note id.
            foreach (var lis in Legato_Hands)
            {
                foreach (var note in lis)
                {
                    if (HandtipList.ContainsKey(note.Starttime))
                    {
                        foreach (var _lis in HandtipList[note.Starttime])
                        {
                            if (note.Noteid == _lis[1])
                            {
                                note.LR = _lis[0];
                            }
                        }
                    }
                }
            }
        }

        // 根据规定的速度比例，变换tempolist，And midinotes的时间轴会跟随变化
        public void ChangeTempo(float temposcale = 1.0f)
        {
            // 先根据temposcale修改tempolist和midinotes的时间轴
            ResetAbsolutetime(temposcale);
            // Only tempolist, midinotes, bar times, this length and the beat list are redone. The
            // Note lists, tuplet groups and rests built at load keep the absolute times they were
            // given then. The scale applies to the file's tempo values, not on top of the current
            // scale.
            _Time_Length = midinotes.Count == 0 ? 0 : (int)midinotes[midinotes.Count - 1].Absolutetime;
            InstanceTimeSignalList();
        }

        /// <summary>
        /// 重新设置midinote中的时间绝对值
        /// </summary>
        /// <param name="tempoScale"></param>
        private void ResetAbsolutetime(float tempoScale = 1.0f)
        {
            // Converts ticks to absolute times for tempo changes, notes and bars. midinotes and
            // tempolist are rebuilt from the unscaled originals on each call, so the scale passed
            // in is the only one in effect and repeated calls never stack.
            if (midinotes.Count != 0)
            {
                midinotes.Clear();
            }
            for (int i = 0; i < Original_notes.Count; i++)
            {
                midinotes.Add(Original_notes[i].Copy());
            }

            if (tempolist.Count != 0)
            {
                tempolist.Clear();
            }
            for (int i = 0; i < Original_tempo.Count; i++)
            {
                tempolist.Add(Original_tempo[i].Clone());
            }

            foreach (var tempo in tempolist)
            {
                // Each time below is a tick count times Tempo / 1000 / out_ticks, so scaling Tempo
                // scales every time by the same factor.
                tempo.Tempo *= tempoScale;
            }
            // 重新设置tempolist中的绝对值
            double abs = 0.0;
            // A tempo change's Absolutetime is the sum, over the segments before it, of segment
            // ticks times the earlier segment's Tempo / 1000 / out_ticks. The first change is at
            // time 0 whatever its tick. Example: with out_ticks 480, tempo 500000 at tick 0 and a
            // change at tick 1920, the change is at 1920 * 500000 / 1000 / 480 = 2000. With scale
            // 0.8 the tempo is 400000 and the change is at 1600. The sum assumes tempolist is
            // sorted by Starttime.
            for (int i = 0; i < tempolist.Count; i++)
            {
                if (i >= 1)
                {
                    abs += (tempolist[i].Starttime - tempolist[i - 1].Starttime) * ((double)tempolist[i - 1].Tempo / 1000 / out_ticks);
                }
                else
                {
                    abs = 0;
                }
                tempolist[i].Absolutetime = abs;
            }
            // 重新设置midinotes中的绝对值，分段来计算绝对值
            for (int i = 0; i < tempolist.Count; i++)
            {
                // 获取速度节点的起始时刻
                var st = tempolist[i].Starttime;
                // Segments include both their ends, so a note exactly on a tempo change tick is
                // timed by both segments; the later pass wins and gives it the new Tempo. Notes
                // before the first change's tick fall in no segment and are not touched here.
                var end = 0;
                // The last tempo segment runs to the last note's start tick; with no notes there
                // is nothing to time.
                if (i + 1 >= tempolist.Count)
                {
                    end = midinotes.Count == 0 ? st : midinotes[midinotes.Count - 1].StartTime;
                }
                else
                {
                    end = tempolist[i + 1].Starttime;
                }
                foreach (var note in midinotes)
                {
                    if (note.StartTime >= st && note.StartTime <= end)
                    {
                        note.Tempo = tempolist[i].Tempo;
                        // Example with the numbers above: a note at tick 2400, in the segment that
                        // starts at tick 1920 with time 2000 and tempo 500000, gets 2000 + 480 *
                        // 500000 / 1000 / 480 = 2500.
                        note.Absolutetime = tempolist[i].Absolutetime + (note.StartTime - st) * ((double)tempolist[i].Tempo / 1000 / Out_Ticks);
                    }
                }
            }
            // 重新设置小节的绝对值
            for (int i = 0; i < tempolist.Count; i++)
            {
                // 获取速度节点的起始时刻
                var st = tempolist[i].Starttime;
                var end = 0;
                if (i + 1 >= tempolist.Count)
                {
                    end = midinotes.Count == 0 ? st : midinotes[midinotes.Count - 1].StartTime;
                }
                else
                {
                    end = tempolist[i + 1].Starttime;
                }
                // Bars are timed over the same segments. The last segment ends at the last note's
                // start tick, so a bar that starts after it is not touched and keeps whatever
                // Absolutetime and Tempo it had before.
                foreach (var bar in Bars)
                {
                    if (bar.StartTime >= st && bar.StartTime <= end)
                    {
                        bar.Tempo = tempolist[i].Tempo;
                        bar.Absolutetime = (float)(tempolist[i].Absolutetime + (bar.StartTime - st) * ((double)tempolist[i].Tempo / 1000 / Out_Ticks));
                    }
                }
            }

        }



        // 取得时间等分列表
        private void InstanceTimeSignalList()
        {
            // Builds one beat entry for each Numerator count of every bar, then times each entry
            // from the tempo segments.
            if (timesignalList == null)
            {
                timesignalList = new List<Timesignal>();
            }
            else
            {
                timesignalList.Clear();
            }
            // Quartid numbers beats across the whole piece from 1; Bquartid numbers them within
            // their bar from 0.
            var qid = 0;
            foreach (var bar in Bars)
            {
                var num = bar.Numerator;
                // In x/8 bars Quarternote is half the file's ticks, so these entries fall on
                // eighths. Example at 480 ticks: a 6/8 bar starting at 1920 gives six entries, at
                // 1920, 2160 and so on up to 3120.
                for (int i = 0; i < num; i++)
                {
                    var signal = new Timesignal();
                    signal.Bar_id = bar.Bar_id;
                    signal.Quartid = ++qid;
                    signal.Bquartid = i;
                    signal.StartTime = bar.StartTime + i * bar.Quarternote;
                    signal.Quarternote = bar.Quarternote;
                    signal.Numerator = num;
                    timesignalList.Add(signal);
                }
            }
            // 重新设置小节的绝对值
            for (int i = 0; i < tempolist.Count; i++)
            {
                // 获取速度节点的起始时刻
                var st = tempolist[i].Starttime;
                var end = 0;
                if (i + 1 >= tempolist.Count)
                {
                    // The last segment ends at the last beat, so every beat gets a time. With no
                    // bars there are no beats to time.
                    end = timesignalList.Count == 0 ? st : timesignalList[timesignalList.Count - 1].StartTime;
                }
                else
                {
                    end = tempolist[i + 1].Starttime;
                }
                // A beat on a tempo change tick is timed by both adjacent segments, and the later
                // one wins, as for notes. Only Absolutetime is set here; the entries carry no
                // Tempo.
                foreach (var bar in timesignalList)
                {
                    if (bar.StartTime >= st && bar.StartTime <= end)
                    {
                        bar.Absolutetime = tempolist[i].Absolutetime + (bar.StartTime - st) * ((double)tempolist[i].Tempo / 1000 / Out_Ticks);
                    }
                }
            }
        }

        /// <summary>
        /// Empties Bars and every output list so a new load starts clean. HandtipList and the
        /// Original_* lists are reset in LoadMidi, and lt is reset in initLY_Ticks.
        /// </summary>
        private void InitData()
        {
            Bars.Clear();
            Normal_Hands.Clear();
            Normal_Hands_Restsymbol.Clear();
            Legato_Hands.Clear();
            YY_Hands.Clear();
            YY_Foots.Clear();
            YY_Hands_Notes.Clear();

            Normal_Foots.Clear();
            Normal_Foots_Restsymbol.Clear();
            Legato_Foots.Clear();
            YY_Foots_Notes.Clear();
        }

        // 设置连音音符格式
        private void initLY_Ticks(int ticks)
        {
            // Builds the default tuplet grid in lt: a list of groups, each a NoteType plus the
            // tick offsets of its slots from a bar's start. Counts are fixed for a four-beat bar.
            // There is one Quarter3 group, one Eight3, Sixteen5, Sixteen7 and Thirtytwo9 group per
            // beat, and one Sixteen3, Thirtytwo5 and Thirtytwo7 per half beat. There are sixteen
            // Thirtytwo3 groups, three two-beat groups each of Eight5, Eight7 and Sixteen9, and
            // one four-beat Eight9. Clear empties whatever list lt refers to at the time.
            lt.Clear();
            int notenum;
            int dividenum;
            LY_Ticks quarterT3 = new LY_Ticks();
            quarterT3.notetype = NoteType.Quarter3;
            // Quarter3 slots are two thirds of a beat apart. Example with 480 ticks: 0, 320, 640.
            quarterT3.times.Add(0);
            quarterT3.times.Add(2 * ticks / 3);
            quarterT3.times.Add(4 * ticks / 3);
            lt.Add(quarterT3);
            notenum = 4;
            dividenum = 3;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Eight3;
                var quartertime = ticks * i;
                // ticks / dividenum is integer division that happens before the float is assigned,
                // so the spacing is already truncated. Example with 480 ticks: Eight3 slots at 0,
                // 160 and 320 for beat 0, then 480, 640 and 800 for beat 1.
                float interval = ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                lt.Add(ly);
            }
            notenum = 8;
            dividenum = 3;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Sixteen3;
                var quartertime = (int)(0.5f * ticks * i);
                // Sixteen3 groups start every half beat and their slots are a sixth of a beat
                // apart; at 480 ticks group 1 has slots 240, 320 and 400.
                var interval = 0.5f * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                lt.Add(ly);
            }
            notenum = 16;
            dividenum = 3;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Thirtytwo3;
                var quartertime = (int)(0.25f * ticks * i);
                // Thirtytwo3 groups start every quarter beat; at 480 ticks their slots are 40
                // apart, so group 2 is 240, 280 and 320.
                var interval = 0.25f * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                lt.Add(ly);
            }
            notenum = 3;
            dividenum = 5;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Eight5;
                var quartertime = ticks * i;
                // Eight5 groups span two beats. The integer division 2 * ticks / 5 truncates
                // before conversion to float. At 480 ticks the slots are 0, 192, 384, 576 and 768
                // from each beat start, so neighbouring groups overlap.
                float interval = 2 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                lt.Add(ly);
            }
            notenum = 4;
            dividenum = 5;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Sixteen5;
                var quartertime = ticks * i;
                // Sixteen5 groups span one beat; at 480 ticks the slots are 96 apart, from 0 to
                // 384 within each beat.
                float interval = ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                lt.Add(ly);
            }
            notenum = 8;
            dividenum = 5;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Thirtytwo5;
                var quartertime = (int)(0.5f * ticks * i);
                // Thirtytwo5 groups span half a beat; at 480 ticks the slots are 48 apart,
                // starting at each half beat.
                var interval = 0.5f * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                lt.Add(ly);
            }
            notenum = 3;
            dividenum = 7;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Eight7;
                var quartertime = ticks * i;
                // From here on the interval is a float, and each slot is rounded to the nearest
                // tick by adding 0.5 before truncating, while the three- and five-note groups
                // above truncate. Eight7 at 480 ticks: 0, 137, 274, 411, 549, 686, 823.
                var interval = (float)2 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                lt.Add(ly);
            }
            notenum = 4;
            dividenum = 7;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Sixteen7;
                var quartertime = ticks * i;
                // Sixteen7 at 480 ticks, from each beat start: 0, 69, 137, 206, 274, 343, 411.
                var interval = (float)1 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                lt.Add(ly);
            }
            notenum = 8;
            dividenum = 7;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Thirtytwo7;
                var quartertime = (int)(0.5f * ticks * i);
                // Thirtytwo7 at 480 ticks, from each half beat: 0, 34, 69, 103, 137, 171, 206.
                var interval = 0.5f * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                lt.Add(ly);
            }
            notenum = 1;
            dividenum = 9;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Eight9;
                var quartertime = ticks * i;
                // Eight9 is a single group across the first four beats; at 480 ticks its slots are
                // 0, 213, 427, 640, 853, 1067, 1280, 1493 and 1707.
                var interval = (float)4 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                lt.Add(ly);
            }
            notenum = 3;
            dividenum = 9;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Sixteen9;
                var quartertime = ticks * i;
                // Sixteen9 spans two beats from each of the first three beats; at 480 ticks its
                // slots begin 0, 107, 213, 320, 427.
                var interval = (float)2 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                lt.Add(ly);
            }
            notenum = 4;
            dividenum = 9;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Thirtytwo9;
                var quartertime = ticks * i;
                // Thirtytwo9 has one group per beat; at 480 ticks its slots are 0, 53, 107, 160,
                // 213, 267, 320, 373 and 427.
                var interval = (float)1 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                lt.Add(ly);
            }
        }
        // 将小节分割成连音音符格式
        private List<LY_Ticks> initLY_Ticks(int bar_time, int ticks)
        {
            // Builds the same kinds of groups for a bar of bar_time ticks and returns a new list,
            // leaving lt alone. One-beat kinds get bar_time / ticks groups, half-beat kinds twice
            // that, Thirtytwo3 four times that, and two-beat kinds 1 + bar_time / (2 * ticks).
            // Quarter3 and Eight9 always get one group at the bar start. Example at 480 ticks: a
            // 4/4 bar of 1920 ticks gives exactly the default grid. A 3/4 or 6/8 bar of 1440 ticks
            // gives 3 Eight3, 6 Sixteen3, 12 Thirtytwo3 and 2 Eight5 groups.
            List<LY_Ticks> Ticks_List = new List<LY_Ticks>();
            int notenum;
            int dividenum;
            LY_Ticks quarterT3 = new LY_Ticks();
            quarterT3.notetype = NoteType.Quarter3;
            quarterT3.times.Add(0);
            quarterT3.times.Add(2 * ticks / 3);
            quarterT3.times.Add(4 * ticks / 3);
            Ticks_List.Add(quarterT3);
            notenum = bar_time / ticks;
            dividenum = 3;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Eight3;
                var quartertime = ticks * i;
                float interval = ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                Ticks_List.Add(ly);
            }
            notenum = bar_time / (int)(0.5f * ticks);
            dividenum = 3;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Sixteen3;
                var quartertime = (int)(0.5f * ticks * i);
                var interval = 0.5f * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                Ticks_List.Add(ly);
            }
            notenum = bar_time / (int)(0.25f * ticks);
            dividenum = 3;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Thirtytwo3;
                var quartertime = (int)(0.25f * ticks * i);
                var interval = 0.25f * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                Ticks_List.Add(ly);
            }
            notenum = 1 + bar_time / (2 * ticks);
            dividenum = 5;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Eight5;
                var quartertime = ticks * i;
                float interval = 2 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                Ticks_List.Add(ly);
            }
            notenum = bar_time / ticks;
            dividenum = 5;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Sixteen5;
                var quartertime = ticks * i;
                float interval = ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                Ticks_List.Add(ly);
            }
            notenum = bar_time / (int)(0.5f * ticks);
            dividenum = 5;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Thirtytwo5;
                var quartertime = (int)(0.5f * ticks * i);
                var interval = 0.5f * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval));
                }
                Ticks_List.Add(ly);
            }
            notenum = 1 + bar_time / (2 * ticks);
            dividenum = 7;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Eight7;
                var quartertime = ticks * i;
                var interval = (float)2 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                Ticks_List.Add(ly);
            }
            notenum = bar_time / ticks;
            dividenum = 7;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Sixteen7;
                var quartertime = ticks * i;
                var interval = (float)1 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                Ticks_List.Add(ly);
            }
            notenum = bar_time / (int)(0.5f * ticks);
            dividenum = 7;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Thirtytwo7;
                var quartertime = (int)(0.5f * ticks * i);
                var interval = 0.5f * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                Ticks_List.Add(ly);
            }
            notenum = 1;
            dividenum = 9;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Eight9;
                var quartertime = ticks * i;
                var interval = (float)4 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                Ticks_List.Add(ly);
            }
            notenum = 1 + bar_time / (2 * ticks);
            dividenum = 9;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Sixteen9;
                var quartertime = ticks * i;
                var interval = (float)2 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                Ticks_List.Add(ly);
            }
            notenum = bar_time / ticks;
            dividenum = 9;
            for (int i = 0; i < notenum; i++)
            {
                LY_Ticks ly = new LY_Ticks();
                ly.notetype = NoteType.Thirtytwo9;
                var quartertime = ticks * i;
                var interval = (float)1 * ticks / dividenum;
                for (int j = 0; j < dividenum; j++)
                {
                    ly.times.Add((int)(quartertime + j * interval + 0.5f));
                }
                Ticks_List.Add(ly);
            }
            return Ticks_List;
        }
        // 分离左右手
        private void SplitHandFoot(List<MidiNote> notelist, List<Note> normal_hands, List<List<Note>> legato_hands, List<List<Note>> yy_hands,
            List<Note> normal_foots, List<List<Note>> legato_foots, List<List<Note>> yy_foots)
        {
            // Splits the scaled notes into foot and hand streams and turns each stream into plain
            // notes, tuplet groups, grace groups and rests. The steps run in a fixed order:
            // classify every note, collect grace runs, index non-grace notes by tick, detect
            // tuplets note by note, set durations, then build Note objects and rests. Notetype
            // changes meaning along the way. It is 0 for a plain note not yet placed and -2 for a
            // grace or unplaceable note. It holds a NoteType value for a tuplet member, and after
            // AnalysisNotes it holds a plain note's length in ticks.
            List<MidiNote> notelist_hand = new List<MidiNote>();
            List<MidiNote> notelist_foot = new List<MidiNote>();
            List<MidiNote> N_Hands = new List<MidiNote>();
            List<MidiNote> N_Foots = new List<MidiNote>();
            foreach (var note in notelist)
            {
                // Only the bass drum and pedal hi-hat numbers go to the foot stream; every other
                // drum number is treated as a hand note.
                if (note.Number == (int)DrumType.BaseDrum || note.Number == (int)DrumType.Pedal_Hihat)
                {
                    notelist_foot.Add(note);
                }
                else
                {
                    notelist_hand.Add(note);
                }
            }
            foreach (var note in notelist_hand)
            {
                // Each note is classified once, in list order. A note on the 1/8-beat grid is
                // plain (0). Otherwise it is grace (-2) when the next non-grace note is under 30
                // ticks away. Failing that, it is plain when it lies within 2 ticks of a slot in
                // its bar's tuplet grid, and -2 when none of these hold. Example at 480 ticks: a
                // note 320 ticks into a bar fails the grid test (320 % 60 = 20), but with nothing
                // close after it, it matches a Quarter3 slot and stays plain for tuplet detection.
                if (ReturnNoteTypeinNormal(note, out_ticks))
                {
                    note.Notetype = 0;
                }
                else if (ReturnNoteTypeInYiYin(notelist_hand, note))
                {
                    note.Notetype = -2;
                }
                else
                    if (ReturnIsLYNoteType(initLY_Ticks(note.Numerator * out_ticks * 4 / note.Denominator, out_ticks), note) != NoteType.NullNote)
                {
                    note.Notetype = 0;
                }
                else
                {
                    note.Notetype = -2;
                }
            }
            // Foot notes are classified against the foot stream alone, so a hand hit never makes a
            // foot note a grace note.
            foreach (var note in notelist_foot)
            {
                if (ReturnNoteTypeinNormal(note, out_ticks))
                {
                    note.Notetype = 0;
                }
                else if (ReturnNoteTypeInYiYin(notelist_foot, note))
                {
                    note.Notetype = -2;
                }
                else
                    if (ReturnIsLYNoteType(initLY_Ticks(note.Numerator * out_ticks * 4 / note.Denominator, out_ticks), note) != NoteType.NullNote)
                {
                    note.Notetype = 0;
                }
                else
                {
                    note.Notetype = -2;
                }
            }

            // Grace runs are collected now, while -2 still marks exactly the grace and unplaceable
            // notes and before tuplet detection rewrites any Notetype.
            AnalysisYYNotes(notelist_hand, YY_Hands, out_ticks);
            AnalysisYYNotes(notelist_foot, YY_Foots, out_ticks);


            // 一个dic存同样时间的音符&&动作
            Dictionary<int, List<MidiNote>> dic_Handmidi = new Dictionary<int, List<MidiNote>>();
            Dictionary<int, List<MidiNote>> dic_Footmidi = new Dictionary<int, List<MidiNote>>();
            // 分离普通音符和非倚音的音符
            ChangeMidinote2Dic(notelist_hand, dic_Handmidi);
            // Both dictionaries are filled before tuplet detection and are not changed by it. The
            // CorrectLegato_* checks walk their values in insertion order, which follows the note
            // list, to find the ticks around a slot.
            ChangeMidinote2Dic(notelist_foot, dic_Footmidi);
            // 手音符分离
            int time = -1;
            foreach (var note in notelist_hand)
            {
                // Only notes marked plain go on.
                if (note.Notetype == 0)
                {
                    int b_time = Get_Bar(note.Barid).StartTime;
                    // A note on the same tick as the last tested one is copied as plain without
                    // its own test. If that tick had joined a tuplet, its notes were already
                    // retyped below and fail the Notetype test, so only the tuplet copies stand
                    // for them.
                    if (note.StartTime == time)
                    {
                        var note_p = note.Clone();
                        note_p.Numerator = note.Numerator;
                        note_p.Barid = note.Barid;
                        note_p.Quarterid = Get_quarterid(note_p.StartTime, b_time, out_ticks);
                        N_Hands.Add(note_p);
                    }
                    else
                    {
                        time = note.StartTime;
                        var notetype = NoteType.NullNote;
                        bool is_legato = false;
                        var LY_Ticks_List = initLY_Ticks(note.Numerator * out_ticks * 4 / note.Denominator, out_ticks);
                        // The per-bar grid replaces the field lt, because CorrectLegato_* walk lt
                        // and must see groups for this bar's length. The next note that starts a
                        // new tick replaces it again.
                        lt = LY_Ticks_List;
                        // Groups are tried in grid order and the first one that accepts wins, so
                        // Quarter3 is tried before Eight3, Eight3 before Sixteen3, and so on. Here
                        // a note must sit exactly on a slot, whereas classification allowed 2
                        // ticks either way; a note that matched only within that slack is kept as
                        // a plain note.
                        foreach (var ly in LY_Ticks_List)
                        {
                            notetype = ly.notetype;
                            foreach (var position in ly.times)
                            {
                                if ((b_time + position == note.StartTime))
                                {
                                    switch (ly.notetype)
                                    {
                                        case NoteType.Quarter3:
                                            is_legato = CorrectLegato_Quarter3(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Eight3:
                                            is_legato = CorrectLegato_Eight3(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Sixteen3:
                                            is_legato = CorrectLegato_Sixteen3(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Thirtytwo3:
                                            is_legato = CorrectLegato_Thirtytwo3(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Eight5:
                                            is_legato = CorrectLegato_Eight5(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Sixteen5:
                                            is_legato = CorrectLegato_Sixteen5(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Thirtytwo5:
                                            is_legato = CorrectLegato_Thirtytwo5(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;

                                        case NoteType.Eight7:
                                            is_legato = CorrectLegato_Eight7(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Sixteen7:
                                            is_legato = CorrectLegato_Sixteen7(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Thirtytwo7:
                                            is_legato = CorrectLegato_Thirtytwo7(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Eight9:
                                            is_legato = CorrectLegato_Eight9(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Sixteen9:
                                            is_legato = CorrectLegato_Sixteen9(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        case NoteType.Thirtytwo9:
                                            is_legato = CorrectLegato_Thirtytwo9(dic_Handmidi, Legato_Hands, ly, note, out_ticks);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            // On a match, the newest group's members in x/8 bars get their
                            // Quarternote halved, and every hand MidiNote at a member tick gets
                            // the member's NoteType as its Notetype. Those notes then fail the
                            // Notetype == 0 test above and are not handled again.
                            if (is_legato)
                            {
                                var ls = Legato_Hands[Legato_Hands.Count - 1];
                                foreach (var n in ls)
                                {
                                    var bar = Get_Bar(n.Bar_id);
                                    if (bar.Denominator == 8)
                                    {
                                        n.Quarternote = n.Quarternote / 2;
                                    }
                                    foreach (var m in notelist_hand)
                                    {
                                        if (m.StartTime == n.Starttime)
                                        {
                                            m.Notetype = (int)n.Type;
                                        }
                                    }
                                }
                                break;
                            }

                        }
                        if (is_legato)
                        {
                            // The tested note itself is not added. Each member of the new group,
                            // real note or filler rest, becomes a clone of it at the member's
                            // tick, with the member's NoteType in Notetype, all in the tested
                            // note's bar.
                            var ls = Legato_Hands[Legato_Hands.Count - 1];
                            foreach (var n in ls)
                            {
                                var m = note.Clone();
                                m.Notetype = (int)n.Type;
                                m.StartTime = n.Starttime;
                                m.Numerator = note.Numerator;
                                // notetype holds the kind of the last grid entry visited before
                                // the break, which is the matched one. Its value is the member's
                                // length at 480 ticks, scaled to the file's ticks in Duration.
                                m.Duration = (int)notetype * out_ticks / 480;
                                // Number -2 marks a tuplet copy. In 4/4-type bars the duration
                                // pass keeps the Duration set here unless the next note lies in
                                // the same bar and beat; in x/8 bars Duration is recomputed
                                // anyway.
                                m.Number = -2;
                                m.Quarterid = Get_quarterid(m.StartTime, b_time, out_ticks);
                                m.Barid = note.Barid;
                                N_Hands.Add(m);
                            }
                        }
                        else
                        {
                            if (note.Notetype == 0)
                            {
                                var _note = note.Clone();
                                _note.Numerator = note.Numerator;
                                _note.Barid = note.Barid;
                                _note.Quarterid = Get_quarterid(_note.StartTime, b_time, out_ticks);
                                N_Hands.Add(_note);
                            }
                        }
                    }
                }
            }
            // 脚符音符分离
            time = -1;
            foreach (var note in notelist_foot)
            {
                if (note.Notetype == 0)
                {
                    // Unlike the hand loop, there is no same-tick shortcut: every foot note still
                    // marked 0 runs the tuplet test. Notes on a tick already taken into a tuplet
                    // have been retyped and skip it.
                    time = note.StartTime;
                    int b_time = Get_Bar(note.Barid).StartTime;
                    var is_legato = false;
                    var notetype = NoteType.NullNote;
                    var LY_Ticks_List = initLY_Ticks(note.Numerator * out_ticks * 4 / note.Denominator, out_ticks);
                    lt = LY_Ticks_List;
                    foreach (var ly in LY_Ticks_List)
                    {
                        notetype = ly.notetype;
                        foreach (var position in ly.times)
                        {
                            if ((b_time + position == note.StartTime))
                            {
                                switch (ly.notetype)
                                {
                                    case NoteType.Quarter3:
                                        is_legato = CorrectLegato_Quarter3(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Eight3:
                                        is_legato = CorrectLegato_Eight3(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Sixteen3:
                                        is_legato = CorrectLegato_Sixteen3(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Thirtytwo3:
                                        is_legato = CorrectLegato_Thirtytwo3(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Eight5:
                                        is_legato = CorrectLegato_Eight5(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Sixteen5:
                                        is_legato = CorrectLegato_Sixteen5(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Thirtytwo5:
                                        is_legato = CorrectLegato_Thirtytwo5(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;

                                    case NoteType.Eight7:
                                        is_legato = CorrectLegato_Eight7(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Sixteen7:
                                        is_legato = CorrectLegato_Sixteen7(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Thirtytwo7:
                                        is_legato = CorrectLegato_Thirtytwo7(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Eight9:
                                        is_legato = CorrectLegato_Eight9(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Sixteen9:
                                        is_legato = CorrectLegato_Sixteen9(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    case NoteType.Thirtytwo9:
                                        is_legato = CorrectLegato_Thirtytwo9(dic_Footmidi, Legato_Foots, ly, note, out_ticks);
                                        break;
                                    default:
                                        break;
                                }
                            }

                        }
                        if (is_legato)
                        {
                            // As for hands: members in x/8 bars get half the Quarternote, and
                            // every foot note on a member tick takes the member's NoteType, so it
                            // leaves the plain path.
                            var lss = Legato_Foots[Legato_Foots.Count - 1];
                            foreach (var n in lss)
                            {
                                var bar = Get_Bar(n.Bar_id);
                                if (bar.Denominator == 8)
                                {
                                    n.Quarternote = n.Quarternote / 2;
                                }
                                foreach (var m in notelist_foot)
                                {
                                    if (m.StartTime == n.Starttime)
                                    {
                                        m.Notetype = (int)n.Type;
                                    }
                                }
                            }
                            break;
                        }
                    }
                    if (is_legato)
                    {
                        // The foot note is replaced by one clone per group member, built the same
                        // way as in the hand loop.
                        var lss = Legato_Foots[Legato_Foots.Count - 1];
                        foreach (var n in lss)
                        {
                            var m = note.Clone();
                            m.Notetype = (int)n.Type;
                            m.StartTime = n.Starttime;
                            m.Numerator = note.Numerator;
                            m.Barid = note.Barid;
                            m.Number = -2;
                            m.Duration = (int)notetype * out_ticks / 480;
                            m.Quarterid = Get_quarterid(m.StartTime, b_time, out_ticks);
                            N_Foots.Add(m);
                        }
                    }
                    else
                    {
                        if (note.Notetype == 0)
                        {
                            var nN_foot = note.Clone();
                            nN_foot.Numerator = note.Numerator;
                            nN_foot.Barid = note.Barid;
                            nN_foot.Quarterid = Get_quarterid(nN_foot.StartTime, b_time, out_ticks);
                            N_Foots.Add(nN_foot);
                        }
                    }
                }
            }
            // 右手
            foreach (var note_H in N_Hands)
            {
                // Durations depend on the bar's Denominator, and bars with any other denominator
                // keep the Duration the note already had. In 4/4-type bars the next non-grace note
                // decides. If it lies in the same bar and Quarterid, Duration is the gap to it;
                // otherwise a note that is not a tuplet copy lasts to the end of its beat.
                var bar = Get_Bar(note_H.Barid);
                if (bar.Denominator == 4)
                {
                    var _note = GetNextMidiNote(N_Hands, note_H);
                    if (_note != null)
                    {
                        if (note_H.Barid == _note.Barid && note_H.Quarterid == _note.Quarterid)
                        {
                            // A gap of exactly 420 ticks is replaced by 240.
                            note_H.Duration = _note.StartTime - note_H.StartTime;
                            if (note_H.Duration == 420)
                            {
                                note_H.Duration = 240;
                            }
                        }
                        else
                        {
                            if (note_H.Number != -2)
                            {
                                // Example at 480 ticks: a note at 2160 in a bar starting at 1920
                                // has Quarterid 1 (240 / 480 + 1), its beat ends at 1920 + 480 =
                                // 2400, so its Duration is 240.
                                note_H.Duration = (bar.StartTime + note_H.Quarterid * out_ticks - note_H.StartTime);
                            }
                        }
                    }
                    // 如果没有下一个音符
                    else
                    {
                        if (note_H.Number != -2)
                        {
                            note_H.Duration = (bar.StartTime + note_H.Quarterid * out_ticks - note_H.StartTime);
                        }
                    }

                }
                else
                    if (bar.Denominator == 8)
                {
                    // In x/8 bars Get8id splits the bar into cells three Quarternotes wide, a
                    // dotted quarter in 6/8. A note lasts up to the next note when both share bar
                    // and cell, else to the end of its own cell.
                    int etime = 0;
                    int etime2 = 0;
                    var id1 = Get8id(bar, note_H, ref etime);
                    var note_next = GetNextMidiNote(N_Hands, note_H);
                    var id2 = Get8id(bar, note_next, ref etime2);
                    // With no next note, id2 is 0; the null test comes first, so Barid is never
                    // read from a missing note.
                    if (note_next != null && note_H.Barid == note_next.Barid && id1 == id2)
                    {
                        note_H.Duration = note_next.StartTime - note_H.StartTime;
                    }
                    else
                    {
                        note_H.Duration = etime - note_H.StartTime;
                    }
                    // A cell-based length that is no standard note value and is exactly 600 ticks
                    // is cut to the end of the note's eighth. Example in 6/8 at 480 ticks: a note
                    // 120 ticks into a bar with nothing after it in its cell gets 720 - 120 = 600,
                    // then 240 - 120 = 120.
                    if (ReturnNormalNoteType(note_H.Duration, bar.Quarternote * 2) == NoteType.NullNote)
                    {
                        if (note_H.Duration == 600)
                        {
                            var qtime = Get_quarterid(note_H.StartTime, bar.StartTime, bar.Quarternote);
                            note_H.Duration = bar.StartTime + qtime * bar.Quarternote - note_H.StartTime;
                        }
                    }
                }


            }
            // 左脚
            foreach (var note_F in N_Foots)
            {
                // Foot notes get their durations by the same rules as hand notes, measured only
                // against other foot notes.
                var bar = Get_Bar(note_F.Barid);
                if (bar.Denominator == 4)
                {
                    var _note = GetNextMidiNote(N_Foots, note_F);
                    if (_note != null)
                    {
                        if (note_F.Barid == _note.Barid && note_F.Quarterid == _note.Quarterid)
                        {
                            note_F.Duration = _note.StartTime - note_F.StartTime;
                            if (note_F.Duration == 420)
                            {
                                note_F.Duration = 240;
                            }
                        }
                        else
                        {
                            if (note_F.Number != -2)
                            {
                                note_F.Duration = bar.StartTime + note_F.Quarterid * out_ticks - note_F.StartTime;
                            }
                        }
                    }
                    // 如果没有下一个这个音符
                    else
                    {
                        if (note_F.Number != -2)
                        {
                            note_F.Duration = bar.StartTime + note_F.Quarterid * out_ticks - note_F.StartTime;
                        }
                    }
                }
                else if (bar.Denominator == 8)
                {
                    int etime = 0;
                    int etime2 = 0;
                    var id1 = Get8id(bar, note_F, ref etime);
                    var note_next = GetNextMidiNote(N_Foots, note_F);
                    var id2 = Get8id(bar, note_next, ref etime2);
                    if (note_next != null && note_F.Barid == note_next.Barid && id1 == id2)
                    {
                        note_F.Duration = note_next.StartTime - note_F.StartTime;
                    }
                    else
                    {
                        note_F.Duration = etime - note_F.StartTime;
                    }
                    if (ReturnNormalNoteType(note_F.Duration, bar.Quarternote * 2) == NoteType.NullNote)
                    {
                        if (note_F.Duration == 600)
                        {
                            var qtime = Get_quarterid(note_F.StartTime, bar.StartTime, bar.Quarternote);
                            note_F.Duration = bar.StartTime + qtime * bar.Quarternote - note_F.StartTime;
                        }
                    }
                }
            }
            // AnalysisNotes must run before RestsymbolinBack: it replaces each plain note's
            // Notetype with its length in ticks, which RestsymbolinBack reads as that note's
            // length.
            AnalysisNotes(N_Hands, normal_hands, out_ticks);
            AnalysisNotes(N_Foots, normal_foots, out_ticks);
            // Rests are built from N_Hands and N_Foots, which hold plain notes and tuplet copies
            // but no grace notes, so a grace note never fills a beat here.
            AnalysisRestsymbol(N_Hands, dic_Handmidi, Normal_Hands_Restsymbol, out_ticks, -1);
            AnalysisRestsymbol(N_Foots, dic_Footmidi, Normal_Foots_Restsymbol, out_ticks, -2);
            // Adds gap rests after notes inside each beat, appending to the same rest lists that
            // AnalysisRestsymbol has just filled.
            RestsymbolinBack(N_Hands, N_Foots);
        }
        // 获取8分节奏
        /// <summary>
        /// 返回8分id，返回0表示不在小节内
        /// </summary>
        /// <returns></returns>
        private int Get8id(Bar bar, MidiNote note, ref int etime)
        {
            // Returns the 1-based cell of the bar that holds the note and sets etime to the end of
            // that cell. It returns 0, leaving etime unchanged, for a null note or one outside the
            // cells. A cell is three Quarternotes in x/8 bars and one Quarternote otherwise.
            // Example in 6/8 at 480 ticks: a note at 2700 in a bar starting at 1920 is 780 ticks
            // in, so it is in cell 2, and etime is 1920 + 1440 = 3360.
            if (note == null)
            {
                return 0;
            }
            int stime = bar.StartTime;
            int endtime = stime + bar.Numerator * bar.Quarternote;
            int eightt = 0;
            if (bar.Denominator == 8)
            {
                eightt = (endtime - stime) * 3 / bar.Numerator;
            }
            else
            {
                eightt = (endtime - stime) / bar.Numerator;
            }
            for (int i = 0; i < bar.Numerator; i++)
            {
                if (note.StartTime >= stime + i * eightt && note.StartTime < stime + (i + 1) * eightt)
                {
                    etime = stime + (i + 1) * eightt;
                    return i + 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// 返回8分id
        /// </summary>
        /// <param name="stime"></param>
        /// <returns></returns>
        private int Get8idbytime(Bar bar, int stime, ref int etime)
        {
            // Uses the same cells as Get8id, but for a raw tick and limited to the cells inside
            // the bar: Numerator / 3 cells in x/8 bars, Numerator otherwise. A tick outside them
            // returns 0 and leaves etime as passed in.
            int s_time = bar.StartTime;
            int e_time = s_time + bar.Numerator * bar.Quarternote;
            int eightt = 0;
            int num = 1;
            if (bar.Denominator == 8)
            {
                eightt = (e_time - s_time) * 3 / bar.Numerator;
                num = bar.Numerator / 3;
            }
            else
            {
                eightt = (e_time - s_time) / bar.Numerator;
                num = bar.Numerator;
            }
            for (int i = 0; i < num; i++)
            {
                if (stime >= s_time + i * eightt && stime < s_time + (i + 1) * eightt)
                {
                    etime = s_time + (i + 1) * eightt;
                    return i + 1;
                }
            }
            return 0;
        }
        private void RestsymbolinBack(List<MidiNote> hand, List<MidiNote> foot)
        {
            // For every beat of every bar, takes the hand and foot notes that start in it. For
            // each non-grace one it measures the silence after it, up to the next note in the beat
            // or, for the last note, up to the end of the beat. A positive gap becomes a rest at
            // the note's end. Rests go straight into the Restsymbol fields and are not merged with
            // those AnalysisRestsymbol added.
            foreach (var bar in Bars)
            {
                for (int i = 0; i < bar.Numerator; i++)
                {
                    // A beat here is Quarternote wide, so in x/8 bars each pass covers one eighth.
                    int st = bar.StartTime + i * bar.Quarternote;
                    int et = st + bar.Quarternote;
                    var lis = new List<MidiNote>();
                    foreach (var note in hand)
                    {
                        if (note.StartTime >= st && note.StartTime < et)
                        {
                            lis.Add(note);
                        }
                    }

                    if (lis.Count > 0)
                    {
                        for (int j = 0; j < lis.Count; j++)
                        {
                            var note = lis[j];
                            if (note.Notetype != -2)
                            {
                                // After AnalysisNotes, a plain note's Notetype holds its length in
                                // ticks, such as 240 for an eighth at 480 ticks; a note whose
                                // Duration matched no note value holds 0.
                                var length = note.Notetype;
                                double sticks = 0;
                                // Tuplet copies take their length from Duration rather than
                                // Notetype.
                                if (note.Number == -2)
                                {
                                    length = note.Duration;
                                }
                                var et_sticks = 0;
                                if (j + 1 >= lis.Count)
                                {
                                    // The beat end is counted in whole Quarternotes from tick 0,
                                    // not from the bar start. Example at 480 ticks: a sixteenth
                                    // (length 120) at 2160, last in its beat, ends at 2280. Its
                                    // beat ends at 480 * (2160 / 480 + 1) = 2400, so the 120-tick
                                    // gap gives a NullSixteenNote at 2280.
                                    et_sticks = bar.Quarternote * ((note.StartTime) / (bar.Quarternote) + 1);
                                    sticks = et_sticks - (length + note.StartTime);
                                }
                                else
                                {
                                    // Between two notes the gap is the next start minus this
                                    // note's end; overlapping or stacked notes give 0 or less and
                                    // add no rest.
                                    sticks = lis[j + 1].StartTime - note.StartTime - length;
                                }
                                if (sticks > 0)
                                {
                                    // The rest type comes from the gap in quarters; a gap that is
                                    // no listed fraction still adds a rest, typed NullNote.
                                    var rest = new Note(-1, GetNullNoteTypeByQuarters(sticks / Out_Ticks), length + note.StartTime, -1, bar.Bar_id, bar.Numerator, Out_Ticks, 0, 0, 0, 4);
                                    Normal_Hands_Restsymbol.Add(rest);
                                }
                            }
                        }
                    }


                    // Foot notes in the same beat are handled exactly like the hand notes above,
                    // into the foot rest list.
                    var lis2 = new List<MidiNote>();
                    foreach (var note in foot)
                    {
                        if (note.StartTime >= st && note.StartTime < et)
                        {
                            lis2.Add(note);
                        }
                    }
                    if (lis2.Count > 0)
                    {
                        for (int j = 0; j < lis2.Count; j++)
                        {
                            var note = lis2[j];
                            if (note.Notetype != -2)
                            {
                                var length = note.Notetype;
                                double sticks = 0;
                                // Tuplet copies take their length from Duration rather than
                                // Notetype, as for hands.
                                if (note.Number == -2)
                                {
                                    length = note.Duration;
                                }
                                var et_sticks = 0;
                                if (j + 1 >= lis2.Count)
                                {
                                    et_sticks = bar.Quarternote * ((note.StartTime) / (bar.Quarternote) + 1);
                                    sticks = et_sticks - (length + note.StartTime);
                                }
                                else
                                {
                                    sticks = lis2[j + 1].StartTime - note.StartTime - length;
                                }
                                if (sticks > 0)
                                {
                                    var rest = new Note(-1, GetNullNoteTypeByQuarters(sticks / Out_Ticks), length + note.StartTime, -1, bar.Bar_id, bar.Numerator, Out_Ticks, 0, 0, 0, 4);
                                    Normal_Foots_Restsymbol.Add(rest);
                                }
                            }
                        }
                    }
                }
            }
        }

        #region 连音音符纠正
        // Quarter3类型的纠正
        private bool CorrectLegato_Quarter3(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Decides whether the Quarter3 group lyticks holds a triplet and, if so, appends the
            // group to legato_note. It finds the group in lt that Compare matches with lyticks,
            // sees which of its three slots have notes in dic_midinote, and applies the rule for
            // that pattern. Slot 0 alone, or no filled slot, matches no branch and is refused. At
            // 480 ticks the slots are 0, 320 and 640 from the bar start.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    // All three slots filled: accepted when slot 0 holds the tick right before
                    // slot 1 and slot 2 the tick right after, so no other tick lies between them.
                    if ((dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);

                        if ((first_element.Compare(N_pre) && third_element.Compare(N_next)))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        // First two filled: the next note must be at least 4 * ticks / 3 after
                        // slot 1. N_next null is tested before its StartTime is read.
                        if ((first_element.Compare(N_pre) && N_next == null) || (first_element.Compare(N_pre) && N_next.StartTime - second_element.StartTime >= (4 * ticks / 3)))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((!dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slots 1 and 2 filled: slot 2 must be the tick right after slot 1, and
                        // any tick before slot 1 must be more than 2 * ticks / 3 (320 at 480)
                        // earlier.
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        if ((third_element.Compare(N_next) && N_pre == null) || (third_element.Compare(N_next) && second_element.StartTime - N_pre.StartTime > 2 * ticks / 3))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slot 1 alone: nothing within 4 * ticks / 3 after or 2 * ticks / 3 before
                        // it, and it must lie 640 ticks (at 480) before the end of the beat after
                        // its own. index treats bars as num * ticks long from tick 0. Example: in
                        // bar 1 of 4/4, a note at 320 has Quarterid 1, index 2 * 480 = 960, f =
                        // 640, accepted.
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        if ((N_next == null || N_next.StartTime - second_element.StartTime >= (4 * ticks / 3)))
                        {
                            if (N_pre == null || second_element.StartTime - N_pre.StartTime >= (2 * ticks / 3))
                            {
                                int index = (second_element.Barid - 1) * num * ticks + (second_element.Quarterid + 1) * ticks;
                                var f = index - second_element.StartTime;
                                if (f == 2 * (2 * ticks / 3))
                                {
                                    is_legato = true;
                                }
                            }
                        }
                    }
                    else if ((!dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        // Slots 0 and 2 filled: a triplet only if slot 2 is the first note's
                        // successor.
                        if (N_next.Compare(third_element))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((!dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slot 2 alone: the next tick at least 2 * ticks / 3 later, the previous
                        // one at least 4 * ticks / 3 earlier, and the note 2 * ticks / 3 before
                        // the end of its beat. Example at 480 ticks: a note at 640 in bar 1 has
                        // Quarterid 2, index 960, f = 320, accepted.
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, third_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, third_element);
                        if ((N_next == null || N_next.StartTime - third_element.StartTime >= (2 * ticks / 3)))
                        {
                            if ((N_pre == null || third_element.StartTime - N_pre.StartTime >= (4 * ticks / 3)))
                            {
                                int index = (third_element.Barid - 1) * num * ticks + third_element.Quarterid * ticks;
                                var f = index - third_element.StartTime;
                                if (f == 2 * ticks / 3)
                                {
                                    is_legato = true;
                                }
                            }
                        }

                    }
                }
                if (is_legato)
                {
                    // 确定正确的音符
                    var note_group = new List<Note>();
                    // The group takes every note on each filled slot's tick, typed with the
                    // group's NoteType, and a Noteid -2 filler rest of the matching rest value at
                    // each empty slot. A note's Q_id is its running beat number, (Barid - 1) *
                    // Numerator + Quarterid - 1, which assumes all earlier bars share its
                    // numerator.
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }

                        }
                        else
                        {
                            var _note = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_note);
                        }
                    }
                    legato_note.Add(note_group);
                    // At most one group is added per call; the walk through lt stops at the first
                    // accepted one.
                    break;
                }

            }
            return is_legato;

        }
        // Eight3类型的纠正
        private bool CorrectLegato_Eight3(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same approach as the Quarter3 check, for a one-beat Eight3 group; at 480 ticks group
            // n has slots 480n, 480n + 160 and 480n + 320. Slot 0 alone is refused.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    if ((dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // All three filled: as for Quarter3. In addition, when a tick follows slot
                        // 2, it must have a different Quarterid from slot 2.
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];

                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        var NNext = Get_Next_MidiNote_From_Dic(dic_midinote, third_element);
                        if (NNext != null)
                        {
                            if (first_element.Compare(N_pre) && third_element.Compare(N_next) &&
                            NNext.Quarterid != third_element.Quarterid)
                            {
                                is_legato = true;
                            }
                            else
                            {
                                is_legato = false;
                            }
                        }
                        else
                        {
                            if (first_element.Compare(N_pre) && third_element.Compare(N_next))
                            {
                                is_legato = true;
                            }
                        }
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slots 0 and 1 filled: slot 0 must be the tick right before slot 1, and
                        // the tick after slot 1 must be absent or at least 2 * ticks / 3 (320 at
                        // 480) later.
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        if ((first_element.Compare(N_pre) && N_next == null) || (first_element.Compare(N_pre) && (N_next.StartTime - second_element.StartTime >= (2 * ticks / 3))))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((!dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slots 1 and 2 filled: slot 2 must be the tick right after slot 1, and
                        // any tick before slot 1 more than ticks / 3 (160 at 480) earlier.
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        if ((third_element.Compare(N_next) && N_pre == null) || (third_element.Compare(N_next) && second_element.StartTime - N_pre.StartTime > (ticks / 3)))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slot 1 alone: 2 * ticks / 3 free after it, ticks / 3 free before it, and
                        // it must lie 2 * ticks / 3 before the end of its beat. Example at 480
                        // ticks: a note at 160 in bar 1 has Quarterid 1, index 480, f = 320,
                        // accepted.
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        if ((N_next == null || N_next.StartTime - second_element.StartTime >= (2 * ticks / 3)) && (N_pre == null || second_element.StartTime - N_pre.StartTime >= (ticks / 3)))
                        {
                            int index = (second_element.Barid - 1) * num * ticks + second_element.Quarterid * ticks;
                            var f = index - second_element.StartTime;
                            if (f == (2 * ticks / 3))
                            {
                                is_legato = true;
                            }
                        }
                    }
                    else if ((!dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slots 0 and 2 without slot 1: slot 2 must be the tick right after slot
                        // 0. The group is still refused when the tick before slot 0 or the tick
                        // after slot 2 has the same Quarterid as the note being tested.
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (N_next.Compare(third_element))
                        {
                            var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, first_element);
                            var N_next2 = Get_Next_MidiNote_From_Dic(dic_midinote, third_element);
                            is_legato = true;
                            if (N_pre != null)
                            {
                                if (N_pre.Quarterid == nownote.Quarterid)
                                {
                                    is_legato = false;
                                }

                            }
                            if (N_next2 != null)
                            {
                                if (N_next2.Quarterid == nownote.Quarterid)
                                {
                                    is_legato = false;
                                }
                            }
                        }

                    }
                    else if ((dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Only slot 2 alone reaches this branch, as every other pattern that
                        // includes it is handled above; it needs ticks / 3 free after it and 2 *
                        // ticks / 3 before it.
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, third_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, third_element);
                        if (N_next == null || N_next.StartTime - third_element.StartTime >= (ticks / 3))
                        {
                            if (N_pre == null || third_element.StartTime - N_pre.StartTime >= (2 * ticks / 3))
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }
            }
            return is_legato;

        }
        // Sixteen3类型的纠正
        private bool CorrectLegato_Sixteen3(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same rules as the Eight3 check with thresholds halved, for half-beat groups; at 480
            // ticks group n has slots 240n, 240n + 80 and 240n + 160. With all three slots filled,
            // nothing is checked after slot 2.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    if ((dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);

                        if (first_element.Compare(N_pre) && third_element.Compare(N_next))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slots 0 and 1 filled: slot 0 must be the tick right before slot 1, and
                        // the tick after slot 1 must be absent or at least ticks / 3 (160 at 480)
                        // later.
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        if ((first_element.Compare(N_pre) && N_next == null) || (first_element.Compare(N_pre) && (N_next.StartTime - second_element.StartTime >= (ticks / 3))))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((!dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slots 1 and 2 filled: slot 2 must be the tick right after slot 1, and
                        // any tick before slot 1 more than ticks / 6 (80 at 480) earlier.
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        if ((third_element.Compare(N_next) && N_pre == null) || (third_element.Compare(N_next) && second_element.StartTime - N_pre.StartTime > (ticks / 6)))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slot 1 alone: ticks / 3 free after it and ticks / 6 before it. It is
                        // then accepted when it lies exactly ticks / 3 before the end of its beat,
                        // or more than 80 ticks before it; that 80 is a fixed tick count that does
                        // not change with ticks. Example at 480 ticks: a note at 80 in bar 1 gives
                        // f = 480 - 80 = 400, accepted by the second test.
                        var second_element = dic_midinote[ly.times[1] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, second_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, second_element);
                        if ((N_next == null || N_next.StartTime - second_element.StartTime >= (ticks / 3)) && (N_pre == null || second_element.StartTime - N_pre.StartTime >= (ticks / 6)))
                        {
                            int index = (second_element.Barid - 1) * num * ticks + second_element.Quarterid * ticks;
                            var f = index - second_element.StartTime;
                            if (f == (ticks / 3))
                            {
                                is_legato = true;
                            }
                            else if (f > 80)
                            {
                                is_legato = true;
                            }
                        }

                    }
                    else if ((!dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        if (N_next.Compare(third_element))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        // Slot 2 alone: the next tick at least ticks / 6 later and the previous
                        // one at least ticks / 3 earlier.
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, third_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, third_element);
                        if (N_next == null || N_next.StartTime - third_element.StartTime >= (ticks / 6))
                        {
                            if (N_pre == null || third_element.StartTime - N_pre.StartTime >= (ticks / 3))
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Thirtytwo3类型的纠正
        private bool CorrectLegato_Thirtytwo3(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Thirtytwo3 groups use the loosest rules. Slot 1 together with any other slot, or
            // slot 1 alone, is accepted without looking at neighbours. Slots 0 and 2 without slot
            // 1 need slot 2 to be the tick right after slot 0. Slot 2 alone needs ticks / 12 free
            // after it and ticks / 6 before it (40 and 80 at 480). Slot 0 alone is refused.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    if ((dic_midinote.ContainsKey(ly.times[1] + _start_time)) && ((dic_midinote.ContainsKey(ly.times[0] + _start_time)) || (dic_midinote.ContainsKey(ly.times[2] + _start_time))))
                    {
                        is_legato = true;
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (!dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        is_legato = true;
                    }
                    else if ((!dic_midinote.ContainsKey(ly.times[1] + _start_time)) && (dic_midinote.ContainsKey(ly.times[0] + _start_time)) && (dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        var first_element = dic_midinote[ly.times[0] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        if (N_next.Compare(third_element))
                        {
                            is_legato = true;
                        }
                    }
                    else if ((dic_midinote.ContainsKey(ly.times[2] + _start_time)))
                    {
                        var third_element = dic_midinote[ly.times[2] + _start_time][0];
                        var N_next = Get_Next_MidiNote_From_Dic(dic_midinote, third_element);
                        var N_pre = Get_Pre_MidiNote_From_Dic(dic_midinote, third_element);
                        if (N_next == null || N_next.StartTime - third_element.StartTime >= (ticks / 12))
                        {
                            if (N_pre == null || third_element.StartTime - N_pre.StartTime >= (ticks / 6))
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Eight5类型的纠正
        private bool CorrectLegato_Eight5(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // The five-note checks ignore slot 0. They take the first two filled slots from slot 1
            // on, and accept when the later one is the tick right after the earlier and their
            // distance is a whole multiple of the unit, here 2 * ticks / 5 (192 at 480). Fewer
            // than two filled slots after slot 0 means no group. Example at 480 ticks: notes at
            // 192 and 576 with nothing between them are 384 = 2 * 192 apart, accepted.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = 2 * ticks / 5;
                            if (stick % unit == 0)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Sixteen5类型的纠正
        private bool CorrectLegato_Sixteen5(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same as the Eight5 check, for one-beat groups, with unit ticks / 5 (96 at 480).
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = ticks / 5;
                            if (stick % unit == 0)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Thirtytwo5类型的纠正
        private bool CorrectLegato_Thirtytwo5(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same as the Eight5 check, for half-beat groups, with unit ticks / 10 (48 at 480).
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = ticks / 10;
                            if (stick % unit == 0)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Eight7类型的纠正
        private bool CorrectLegato_Eight7(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // The seven- and nine-note checks follow the five-note ones but allow for rounded
            // slots. The distance between the first two filled slots (from slot 1 on) must be
            // within one tick of unitnum whole units, with the unit here 2 * ticks / 7 (137 at
            // 480). Example: notes at 137 and 411, slots 1 and 3, give unitnum 2 and 274 - 274 =
            // 0, accepted.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    int unitnum = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        // unitnum rises on the first filled slot and on each empty slot after it
                        // until the second filled slot is found, so it ends as the difference of
                        // the two slot indices.
                        if (filled >= 1 && filled < 2)
                        {
                            unitnum += 1;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = 2 * ticks / 7;
                            if (Math.Abs(stick - (unit * unitnum)) < 2)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Sixteen7类型的纠正
        private bool CorrectLegato_Sixteen7(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same as the Eight7 check, for one-beat groups, with unit ticks / 7 (68 at 480).
            // Example: slots 1 and 4 at 69 and 274 are 205 apart against 3 * 68 = 204, within one
            // tick, accepted.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    int unitnum = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        if (filled >= 1 && filled < 2)
                        {
                            unitnum += 1;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = ticks / 7;
                            if (Math.Abs(stick - (unit * unitnum)) < 2)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Thirtytwo7类型的纠正
        private bool CorrectLegato_Thirtytwo7(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same as the Eight7 check, for half-beat groups, with unit ticks / 14 (34 at 480).
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    int unitnum = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        if (filled >= 1 && filled < 2)
                        {
                            unitnum += 1;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = ticks / 14;
                            if (Math.Abs(stick - (unit * unitnum)) < 2)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Eight9类型的纠正
        private bool CorrectLegato_Eight9(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same as the Eight7 check for the single four-beat Eight9 group, with unit 4 * ticks
            // / 9 (213 at 480). Example: slots 1 and 2 at 213 and 427 are 214 apart against 213,
            // accepted.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    int unitnum = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        if (filled >= 1 && filled < 2)
                        {
                            unitnum += 1;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = 4 * ticks / 9;
                            if (Math.Abs(stick - (unit * unitnum)) < 2)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Sixteen9类型的纠正
        private bool CorrectLegato_Sixteen9(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same as the Eight7 check for two-beat Sixteen9 groups, with unit 2 * ticks / 9 (106
            // at 480). Example: slots 1 and 3 at 107 and 320 are 213 apart against 212, accepted.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    int unitnum = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        if (filled >= 1 && filled < 2)
                        {
                            unitnum += 1;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = 2 * ticks / 9;
                            if (Math.Abs(stick - (unit * unitnum)) < 2)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }
        // Thirtytwo9类型的纠正
        private bool CorrectLegato_Thirtytwo9(Dictionary<int, List<MidiNote>> dic_midinote, List<List<Note>> legato_note, LY_Ticks lyticks, MidiNote nownote, int ticks)
        {
            // Same as the Eight7 check for one-beat Thirtytwo9 groups, with unit ticks / 9 (53 at
            // 480). Example: slots 1 and 2 at 53 and 107 are 54 apart against 53, accepted.
            int num = nownote.Numerator;
            int bid = nownote.Barid;
            int _start_time = Get_Bar(bid).StartTime;
            bool is_legato = false;
            foreach (var ly in lt)
            {
                if (ly.Compare(lyticks))
                {
                    MidiNote first_element = null;
                    MidiNote second_element = null;
                    int filled = 0;
                    int unitnum = 0;
                    for (int i = 1; i < ly.times.Count; i++)
                    {
                        if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 0)
                        {
                            first_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        else if (dic_midinote.ContainsKey(ly.times[i] + _start_time) && filled == 1)
                        {
                            second_element = dic_midinote[ly.times[i] + _start_time][0];
                            filled++;
                        }
                        if (filled >= 1 && filled < 2)
                        {
                            unitnum += 1;
                        }
                    }
                    if (filled >= 2)
                    {
                        var nn = Get_Next_MidiNote_From_Dic(dic_midinote, first_element);
                        if (nn.Compare(second_element))
                        {
                            var stick = second_element.StartTime - first_element.StartTime;
                            var unit = ticks / 9;
                            if (Math.Abs(stick - (unit * unitnum)) < 2)
                            {
                                is_legato = true;
                            }
                        }
                    }
                }
                if (is_legato)
                {
                    var note_group = new List<Note>();
                    foreach (var t in ly.times)
                    {
                        if (dic_midinote.ContainsKey(t + _start_time))
                        {
                            var midi_group = dic_midinote[t + _start_time];
                            foreach (var m_n in midi_group)
                            {
                                var note = new Note(m_n.Number, ly.notetype, m_n.StartTime, ((m_n.Barid - 1) * m_n.Numerator + (m_n.Quarterid - 1)),
                                m_n.Barid, m_n.Numerator, ticks, m_n.Absolutetime, m_n.Leftorright, m_n.Velocity, 4);
                                note_group.Add(note);
                            }
                        }
                        else
                        {
                            var _n = new Note(-2, Get_Legato_NullType(ly.notetype), _start_time + t, 0, bid, num, ticks, 0, 0, 0, 4);
                            note_group.Add(_n);
                        }
                    }
                    legato_note.Add(note_group);
                    break;
                }

            }
            return is_legato;

        }

        #endregion
        #region 分割成小节

        /// <summary>
        /// Builds Bars from the notes: one bar per Barid up to the last note's Barid, filling any
        /// missing ids with copies of the bar before. Meter then comes from Original_Time, start
        /// ticks are laid out back to back, and every note gets Quarterid and Qnum. No notes give
        /// no bars; notes must be sorted by Barid.
        /// </summary>
        private void InitBars()
        {
            List<Bar> bars = new List<Bar>();
            // Bars are numbered from 1 up to the Barid of the last note.
            int number = Original_notes.Count == 0 ? 0 : Original_notes[Original_notes.Count - 1].Barid;
            for (int i = 0; i < number; i++)
            {
                Bar bar = new Bar();
                bar.Bar_id = i + 1;
                // The first note found in a bar sets its meter and tempo, and in x/8 bars the beat
                // unit Quarternote is half a quarter. Bars that hold no note are skipped here and
                // filled in below.
                var _midi = GetMidiNoteInBar(Original_notes, bar.Bar_id);
                if (_midi != null)
                {
                    bar.Numerator = _midi.Numerator;
                    bar.Denominator = _midi.Denominator;
                    bar.Tempo = _midi.Tempo;
                    if (bar.Denominator == 8)
                    {
                        bar.Quarternote = Out_Ticks / 2;
                    }
                    else
                    {
                        bar.Quarternote = Out_Ticks;
                    }
                    bars.Add(bar);
                }
            }
            var ct = bars.Count;
            for (int i = 0; i < ct; i++)
            {
                // Bars missing before the first bar with notes copy that bar's meter; bars missing
                // between two bars copy the earlier one. The StartTime set here is recomputed in
                // the next loop.
                if(i == 0)
                {
                    if(bars[i].Bar_id != 1)
                    {
                        for (int j = 1; j < bars[i].Bar_id; j++)
                        {
                            var _bar = new Bar();
                            _bar.Bar_id = j;
                            _bar.Denominator = bars[i].Denominator;
                            _bar.Numerator = bars[i].Numerator;
                            _bar.Quarternote = bars[i].Quarternote;
                            _bar.Tempo = bars[i].Tempo;
                            _bar.StartTime = (j - 1)*bars[i].Quarternote*bars[i].Numerator;
                            this.Bars.Add(_bar);
                        }
                    }
                }
                else
                {
                    if (bars[i].Bar_id - bars[i - 1].Bar_id > 1)
                    {
                        for (int j = bars[i - 1].Bar_id + 1; j < bars[i].Bar_id; j++)
                        {
                            var _bar = new Bar();
                            _bar.Bar_id = j;
                            _bar.Denominator = bars[i - 1].Denominator;
                            _bar.Numerator = bars[i - 1].Numerator;
                            _bar.Quarternote = bars[i - 1].Quarternote;
                            _bar.Tempo = bars[i - 1].Tempo;
                            _bar.StartTime = (j - 1)*bars[i-1].Quarternote*bars[i-1].Numerator;
                            this.Bars.Add(_bar);
                        }
                    }
                }
                this.Bars.Add(bars[i]);
            }



            int start_time = 0;
            int _num = -1, _denominator = -1;
            // Each bar's meter is looked up in Original_Time at the running start tick. A later
            // match overwrites an earlier one, so a sorted list yields the last signature starting
            // at or before that tick. A tick that no signature covers, or an empty list, leaves
            // num at 0, and the bar then has no length.
            for (int i = 0; i < Bars.Count; i++)
            {
                int num = 0, denominator = 0;
                for (int j = 0; j < Original_Time.Count; j++)
                {
                    var ni = j + 1;
                    // EndT starts as an end beyond any tick. Only entries before the
                    // second-to-last take the next signature's start as their end, so the last two
                    // keep this open end.
                    long EndT = 9999999999;
                    int SigStartT = Original_Time[j].Starttime;
                    if (ni < Original_Time.Count - 1)
                    {
                        EndT = Original_Time[ni].Starttime;
                    }


                    if ((start_time >= SigStartT) && (start_time < EndT))
                    {
                        num = Original_Time[j].Numerator;
                        denominator = Original_Time[j].Denominator;
                    }
                }

                Bars[i].StartTime = start_time;
                Bars[i].Numerator = num;
                Bars[i].Denominator = denominator;
                // Changetimesigl is true on the first bar and on each bar whose meter differs from
                // the bar before it.
                if ((num != _num) || (denominator != _denominator))
                {
                    Bars[i].Changetimesigl = true;
                    _num = num;
                    _denominator = denominator;
                }
                // Quarternote keeps the value derived from the notes' denominator above; the
                // signature found here changes Numerator and Denominator but not the beat unit.
                start_time += num * Bars[i].Quarternote;
            }
            // 重新排bars的拍号
            var dy_time = 0;
            // Bars lie back to back from tick 0, each Numerator * Quarternote long. Example at 480
            // ticks: a 4/4 bar, then two 6/8 bars, start at 0, 1920 and 1920 + 6 * 240 = 3360.
            foreach (var bar in Bars)
            {
                bar.StartTime = dy_time;
                dy_time += bar.Numerator * bar.Quarternote;
            }



            var pre_quarterid = -1;
            var pre_barid = -1;
            int qnum = 0;
            foreach (var note in Original_notes)
            {
                var bar = Get_Bar(note.Barid);

                // Quarterid is the 1-based beat within the bar in units of Quarternote, so it
                // counts eighths in x/8 bars. Example at 480 ticks: a note at 2400 in a 6/8 bar
                // starting at 1920 gives 480 / 240 + 1 = 3. Qnum counting assumes the notes of a
                // beat are listed together.
                note.Quarterid = (note.StartTime - bar.StartTime) / bar.Quarternote + 1;
                // Qnum numbers the notes within their beat from 1.
                if (note.Quarterid == pre_quarterid && note.Barid == pre_barid)
                {
                    note.Qnum = ++qnum;
                }
                else
                {
                    pre_quarterid = note.Quarterid;
                    pre_barid = note.Barid;
                    qnum = 0;
                    note.Qnum = ++qnum;
                }
            }
        }

        #endregion
        #region  辅助操作
        private bool ReturnNoteTypeinNormal(MidiNote note, int ticks)
        {
            // Plain-grid test: true when the note lies a whole multiple of ticks / 8 (60 at 480)
            // from bar start + (Quarterid - 1) * ticks. In x/8 bars Quarterid counts eighths, so
            // d_time can be negative; C# % keeps the sign, and a whole multiple still gives 0.
            // Example in 4/4: a note 360 ticks into its beat gives 0, true, while 320 gives 20,
            // false.
            var qtime = Get_Bar(note.Barid).StartTime + (note.Quarterid - 1) * ticks;
            int d_time = note.StartTime - qtime;
            var tk = ticks / 8;
            if (d_time % tk == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断音符是否是延长音
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        private bool ReturnRealNormalNote(List<MidiNote> notelist, MidiNote note, int ticks)
        {
            // Measures from the note to the next non-grace note when both have the same Quarterid,
            // otherwise to qtime, the end of the note's beat, and returns true when that distance
            // is one of the listed tick counts. Quarterid is compared without the bar id.
            var qtime = Get_Bar(note.Barid).StartTime + note.Quarterid * ticks;
            var next_note = GetNextMidiNote(notelist, note);
            if (next_note != null)
            {
                // 判断在小节内还是小节外
                if (note.Quarterid != next_note.Quarterid)
                {
                    int dtime = qtime - note.StartTime;
                    if (dtime == 480 || dtime == 240 || dtime == 120 || dtime == 60 || dtime == 720 || dtime == 360 || dtime == 180)
                    {
                        return true;
                    }
                }
                else
                {
                    int dtime = next_note.StartTime - note.StartTime;
                    if (dtime == 480 || dtime == 240 || dtime == 120 || dtime == 60 || dtime == 720 || dtime == 360 || dtime == 180)
                    {
                        return true;
                    }
                }
            }
            else
            {
                int dtime = qtime - note.StartTime;
                if (dtime == 480 || dtime == 240 || dtime == 120 || dtime == 60 || dtime == 720 || dtime == 360 || dtime == 180)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断是否是倚音音符
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        private bool ReturnNoteTypeInYiYin(List<MidiNote> notelist, MidiNote note)
        {
            // Grace test: true when the next non-grace note in the list starts fewer than 30 ticks
            // later, a fixed tick count. Example: hits at 1000 and 1020 are 20 apart, so the first
            // is grace. A note with no later non-grace note is never grace.
            var next_note = GetNextMidiNote(notelist, note);
            if (next_note == null)
            {
                return false;
            }
            if (next_note.StartTime - note.StartTime < 30)
            {
                return true;
            }
            return false;
        }
        private NoteType ReturnIsLYNoteType(MidiNote m)
        {
            // Looks up the note's offset from its bar start in the default grid lt, with 2 ticks
            // of slack either way. break leaves only the slot loop, so the scan goes on through
            // later groups. The result is the last group in grid order that contains the offset,
            // or NullNote.
            var nt = NoteType.NullNote;
            var start_time = Get_Bar(m.Barid).StartTime;
            foreach (var ly in lt)
            {
                foreach (var t in ly.times)
                {
                    if (Math.Abs(m.StartTime - start_time - t) <= 2)
                    {
                        nt = ly.notetype;
                        break;
                    }

                }
            }
            return nt;
        }
        private NoteType ReturnIsLYNoteType(List<LY_Ticks> lylist, MidiNote m)
        {
            // Same search over a given grid. SplitHandFoot only compares the result with NullNote,
            // so which of several matching groups wins makes no difference there.
            var nt = NoteType.NullNote;
            var start_time = Get_Bar(m.Barid).StartTime;
            foreach (var ly in lylist)
            {
                foreach (var t in ly.times)
                {
                    if (Math.Abs(m.StartTime - start_time - t) <= 2)
                    {
                        nt = ly.notetype;
                        break;
                    }
                }
            }
            return nt;
        }

        /// 分离普通音符和非倚音的音符
        private void ChangeMidinote2Dic(List<MidiNote> notelist, Dictionary<int, List<MidiNote>> dic)
        {
            // Groups notes by start tick. A grace note that comes first on its tick is left out,
            // and the next plain note on that tick starts the list, while a grace note after a
            // plain one on the same tick joins its list. Notes must be sorted by start tick: a
            // tick that reappears after another one would be added again, and Dictionary.Add
            // throws on a duplicate key.
            int time = -1;
            foreach (var note in notelist)
            {
                if (note.StartTime != time)
                {
                    if (note.Notetype != -2)
                    {
                        var lis = new List<MidiNote>();
                        lis.Add(note);
                        dic.Add(note.StartTime, lis);
                        time = note.StartTime;
                    }
                }
                else
                {
                    dic[note.StartTime].Add(note);
                }
            }
        }

        /// <summary>
        /// 返回拍子中的音符组数
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="barid">小节id</param>
        /// <param name="beatid">拍子id</param>
        /// <returns></returns>
        private int GetnuminBeat(Dictionary<int, List<MidiNote>> dic, int barid, int beatid)
        {
            // Counts tick groups whose first note lies in the given bar and beat, once per
            // distinct tick however many notes share it.
            int num = 0;
            foreach (var li in dic.Values)
            {
                if (li[0].Barid == barid && li[0].Quarterid == beatid)
                {
                    num++;
                }
            }
            return num;
        }
        /// <summary>
        /// 根据小节id返回小节
        /// </summary>
        /// <param name="bid"></param>
        /// <returns></returns>
        private Bar Get_Bar(int bid)
        {
            // Linear search by Bar_id that returns null when the id is absent. Most callers use
            // the result at once, so every Barid on a note must exist in Bars.
            foreach (var bar in Bars)
            {
                if (bar.Bar_id == bid)
                {
                    return bar;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取下一个音符
        /// </summary>
        /// <param name="dic_note"></param>
        /// <param name="Now"></param>
        /// <returns></returns>
        private MidiNote Get_Next_MidiNote_From_Dic(Dictionary<int, List<MidiNote>> dic_note, MidiNote Now)
        {
            // Walks the tick groups in the dictionary's enumeration order, which the code treats
            // as time order. Once a group holds a note with Now's StartTime and Number, it returns
            // the first note of the following group. It returns null when Now is null, not found,
            // or in the last group.
            bool is_now = false;
            if (Now == null)
            {
                return null;
            }
            foreach (var lis in dic_note.Values)
            {
                if (is_now)
                {
                    return lis[0];
                }
                foreach (var note in lis)
                {
                    if (note.StartTime == Now.StartTime && note.Number == Now.Number)
                    {
                        is_now = true;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取上一个音符
        /// </summary>
        /// <param name="dic_note"></param>
        /// <param name="Now"></param>
        /// <returns></returns>
        private MidiNote Get_Pre_MidiNote_From_Dic(Dictionary<int, List<MidiNote>> dic_note, MidiNote Now)
        {
            
            // Returns the first note of the group before the one holding a note with Now's
            // StartTime and Number. It returns null when Now is null, in the first group, or not
            // found.
            if (Now == null)
            {
                return null;
            }
            bool is_now = false;
            MidiNote pre = null;
            foreach (var lis in dic_note.Values)
            {
                foreach (var note in lis)
                {
                    if (note.StartTime == Now.StartTime && note.Number == Now.Number)
                    {
                        is_now = true;
                    }
                }
                if (is_now)
                {
                    return pre;
                }
                pre = lis[0];
            }
            return null;
        }
        /// <summary>
        /// 获取在四分音符的位置
        /// </summary>
        /// <param name="time">绝对时间</param>
        /// <param name="bar_start_time"></param>
        /// <returns>音符在小节中四分音符的位置</returns>
        private int Get_quarterid(int time, int bar_start_time, int ticks)
        {
            // Gives the 1-based index of the ticks-wide cell holding time, counted from
            // bar_start_time. Example: 2640 in a bar starting at 1920 with 480 ticks gives 720 /
            // 480 + 1 = 2. Integer division truncates toward zero, so a time less than ticks
            // before the bar start still gives 1.
            int xtime = time - bar_start_time;
            return (xtime / ticks) + 1;
        }

        private void AnalysisYYNotes(List<MidiNote> notelist, List<List<Note>> outnotes, int ticks)
        {
            // Collects runs of grace notes (Notetype -2): a grace within 30 ticks of the previous
            // grace joins its run, and a later one closes the run and starts a new one. Closing
            // copies the run and overwrites element 0, the run's first grace, with the first
            // non-grace note after that grace. A run that neither a later grace nor a plain note
            // on the list's last tick closes is not added.
            if (notelist.Count == 0)
            {
                return;
            }
            // 特殊情况提前判断最后一个音是不是倚音，如果是倚音的最后一个，那么必须接住前面的那个节拍非倚音的音，最后一个地方，一般是延长音
            var lastNote = notelist[notelist.Count - 1];
            MidiNote pre_grace = null;
            var legatolist = new List<Note>();
            foreach (var ms in notelist)
            {
                if (ms.Notetype != -2)
                {
                    // 倚音的最后一个
                    if (ms.StartTime == lastNote.StartTime && legatolist.Count > 0)
                    {
                        var legatolist2 = new List<Note>();
                        foreach (var note in legatolist)
                        {
                            legatolist2.Add(note.Clone());
                        }
                        // A run with no later plain note gets null from AnalysisYMNotes, and
                        // reading main_note then throws.
                        var main_note = AnalysisYMNotes(notelist, legatolist2[0]);
                        legatolist2[0] = new Note(main_note.Number, NoteType.NullNote, main_note.StartTime, 0, main_note.Barid,
                        main_note.Numerator, Get_Bar(main_note.Barid).Quarternote, main_note.Absolutetime, main_note.Leftorright,
                        main_note.Velocity, 4);
                        outnotes.Add(legatolist2);
                        legatolist.Clear();
                    }
                    continue;
                }
                if (pre_grace == null)
                {
                    var note = new Note(ms.Number, NoteType.NullNote, ms.StartTime,
                    0, ms.Barid, ms.Numerator, Get_Bar(ms.Barid).Quarternote, ms.Absolutetime, ms.Leftorright, ms.Velocity, 4);
                    legatolist.Add(note);
                }
                else if ((ms.StartTime - pre_grace.StartTime) <= 30)
                {
                    var note = new Note(ms.Number, NoteType.NullNote, ms.StartTime,
                    0, ms.Barid, ms.Numerator, Get_Bar(ms.Barid).Quarternote, ms.Absolutetime, ms.Leftorright, ms.Velocity, 4);
                    legatolist.Add(note);
                }
                else
                {
                    var legatolist2 = new List<Note>();
                    foreach (var note in legatolist)
                    {
                        legatolist2.Add(note.Clone());
                    }
                    var main_note = AnalysisYMNotes(notelist, legatolist2[0]);
                    legatolist2[0] = new Note(main_note.Number, NoteType.NullNote, main_note.StartTime, 0, main_note.Barid,
                        main_note.Numerator, Get_Bar(main_note.Barid).Quarternote, main_note.Absolutetime, main_note.Leftorright,
                        main_note.Velocity, 4);
                    outnotes.Add(legatolist2);
                    legatolist.Clear();
                    var note_1 = new Note(ms.Number, NoteType.NullNote, ms.StartTime,
                    0, ms.Barid, ms.Numerator, Get_Bar(ms.Barid).Quarternote, ms.Absolutetime, ms.Leftorright, ms.Velocity, 4);
                    legatolist.Add(note_1);
                }
                // pre_grace is only updated by grace notes, so plain notes between two graces do
                // not break a run; only the 30-tick gap does.
                pre_grace = ms;
            }
        }
        private MidiNote AnalysisYMNotes(List<MidiNote> notelist, Note note)
        {
            // Returns the first non-grace note, in list order, that starts after the given note's
            // start tick; null when there is none.
            foreach (var n in notelist)
            {
                if (n.StartTime > note.Starttime && n.Notetype != -2)
                {
                    return n;
                }
            }
            return null;
        }
        private void AnalysisNotes(List<MidiNote> notelist, List<Note> outnotes, int ticks)
        {
            if (notelist.Count == 0)
            {
                return;
            }
            // Turns each plain note (Notetype 0) into a Note. Its Duration in quarters picks the
            // NoteType, and Notetype is overwritten with that type's length in ticks for
            // RestsymbolinBack. Tuplet copies carry their member type in Notetype and are skipped.
            // Example at 480 ticks: Duration 360 gives EightDotNote and Notetype 360; a Duration
            // that matches no value gives NullNote and Notetype 0.
            foreach (var midnote in notelist)
            {
                if (midnote.Notetype == 0)
                {
                    // 音符正常的
                    var bar = Get_Bar(midnote.Barid);
                    NoteType tip = ReturnNormalNoteType(midnote.Duration, ticks);
                    midnote.Notetype = GetticksbyNoteType(tip);
                    // Q_id is the running beat number (Barid - 1) * Numerator + Quarterid - 1; bar
                    // 3, beat 2 in 4/4 gives 9. In x/8 bars it is replaced by Get8id's 1-based
                    // cell within the bar.
                    var qid = (midnote.Barid - 1) * midnote.Numerator + (midnote.Quarterid - 1);
                    // 如果是6,9,12，8分节拍的话
                    if (bar.Denominator == 8)
                    {
                        int etime = 0;
                        qid = Get8id(bar, midnote, ref etime);
                    }
                    var note = new Note(
                    midnote.Number, tip, midnote.StartTime,
                    qid,
                    midnote.Barid, midnote.Numerator, bar.Quarternote, midnote.Absolutetime, midnote.Leftorright, midnote.Velocity, 4);
                    outnotes.Add(note);
                }
            }
        }

        private void AnalysisRestsymbol(List<MidiNote> notelist, Dictionary<int, List<MidiNote>> diclist, List<Note> outnotelist, int ticks, int typeid)
        {
            // 去掉所有 typeid不相同的元素
            var _diclist = new Dictionary<int, MidiNote>();
            // Keeps the first note at each distinct tick and drops later notes on a tick already
            // seen, so stacked hits count once.
            int time = -1;
            foreach (var note in notelist)
            {
                if (time != note.StartTime)
                {
                    if (!_diclist.ContainsKey(note.StartTime))
                    {
                        _diclist.Add(note.StartTime, note);
                        time = note.StartTime;
                    }
                }
            }
            foreach (var bar in Bars)
            {
                // A bar without notes gets one rest typed from 4 quarters, placed at the middle of
                // the bar: in 4/4 at 480 ticks that is bar start + 960. The scan stops at the
                // first note of a later bar, so the notes must be ordered by Barid.
                bool isFreeBar = true;
                foreach (var mnote in _diclist.Values)
                {
                    if (mnote.Barid > bar.Bar_id)
                    {
                        break;
                    }
                    if (mnote.Barid == bar.Bar_id)
                    {
                        isFreeBar = false;
                        break;
                    }
                }
                if (isFreeBar)
                {
                    var tt = GetNullNoteTypeByQuarters(4d);
                    var _note = new Note(-1, tt, bar.StartTime + (int)(bar.Numerator * 0.5 * bar.Quarternote),
                    -1, bar.Bar_id, bar.Numerator, bar.Quarternote, 0, 0, 0, 4);
                    outnotelist.Add(_note);
                }
                else
                {
                    // In a bar with notes, each beat start that has no note may get a rest. A beat
                    // is Quarternote wide, so in x/8 bars it is an eighth.
                    for (int i = 0; i < bar.Numerator; i++)
                    {
                        int _time = bar.StartTime + i * bar.Quarternote;
                        if (!_diclist.ContainsKey(_time))
                        {
                            var pre_note = Get_Pre_MidiNote_By_Time(notelist, _time, bar.Bar_id);
                            var next_note = Get_Next_MidiNote_By_Time(notelist, _time, bar.Bar_id);
                            var prenotNull = Get_Pre_NullNote_By_Time(outnotelist, _time, bar.Bar_id);
                            // An earlier rest in this bar that still covers the beat blocks a new
                            // one; whole and half rests count as 0 ticks in GetticksbyNullNoteType
                            // and never block.
                            if (prenotNull != null)
                            {
                                if (prenotNull.Starttime + GetticksbyNullNoteType(prenotNull.Type) > _time)
                                {
                                    continue;
                                }
                            }
                            // The rest length dtime is the gap to the next note in the bar when
                            // both fall in the same Get8idbytime cell. Otherwise it is the
                            // distance to the cell end in x/8 bars, and 0 in other bars. Example
                            // in 4/4 at 480 ticks: an empty beat at 2400 in a bar starting at
                            // 1920, with a note at 2640, gives 240, an eighth rest.
                            double dtime = 0;
                            if (next_note != null)
                            {
                                int etime = 0;
                                var id1 = Get8idbytime(bar, _time, ref etime);
                                int etime2 = 0;
                                var id2 = Get8idbytime(bar, next_note.StartTime, ref etime2);
                                if (id1 == id2)
                                {
                                    dtime = next_note.StartTime - _time;
                                }
                                else
                                {
                                    if (bar.Denominator == 8)
                                    {
                                        dtime = etime - _time;
                                    }
                                }
                            }
                            // 如果是8分的。那么dtime特殊处理
                            else
                            {
                                if (bar.Denominator == 8)
                                {
                                    int etime = 0;
                                    Get8idbytime(bar, _time, ref etime);
                                    dtime = etime - _time;
                                }
                            }
                            if (pre_note != null)
                            {
                                // The rest is skipped while a note that started earlier in the bar
                                // is still sounding at this beat, judged by its start plus
                                // Duration.
                                if (_time < (pre_note.StartTime + pre_note.Duration))
                                {
                                    // 如果前面一个音符在这个位置上有声音，那么就跳过
                                    continue;
                                }
                            }


                            var typeid2 = -1;

                            var rest_ticks = dtime;
                            // A length of 0 stands for a full beat of ticks, so in 4/4 an empty
                            // beat whose next note lies in another beat gets a quarter rest.
                            if (rest_ticks == 0)
                            {
                                rest_ticks = ticks;
                            }
                            // Lengths that match no listed fraction fall to the special cases
                            // below, and any other unmatched length adds no rest.
                            var tip = GetNullNoteTypeByQuarters(rest_ticks / ticks);
                            if (tip == NoteType.NullNote)
                            {
                                // 420 splits into rests of 240 and 180 ticks, 600 gives one
                                // quarter rest, and 300 splits into 240 and 60. The second piece
                                // always starts 240 ticks after the beat, whatever the file's
                                // ticks.
                                if (dtime == 420)
                                {
                                    var tiptype = GetNullNoteTypeByQuarters((double)240 / ticks);
                                    var tip2 = new Note(typeid2, tiptype, bar.StartTime + i * bar.Quarternote,
                                    typeid2, bar.Bar_id, bar.Numerator, bar.Quarternote, 0, 0, 0, 4);
                                    outnotelist.Add(tip2);
                                    tiptype = GetNullNoteTypeByQuarters((double)180 / ticks);
                                    var tip4 = new Note(typeid2, tiptype, bar.StartTime + i * bar.Quarternote + 240, typeid2,
                                    bar.Bar_id, bar.Numerator, bar.Quarternote, 0, 0, 0, 4);

                                    outnotelist.Add(tip4);
                                }
                                else
                                    if (dtime == 600)
                                {
                                    var tiptype = GetNullNoteTypeByQuarters(1d);
                                    var tip3 = new Note(typeid2, tiptype, bar.StartTime + i * bar.Quarternote,
                                    typeid2, bar.Bar_id, bar.Numerator, bar.Quarternote, 0, 0, 0, 4);
                                    outnotelist.Add(tip3);

                                }
                                else
                                    if (dtime == 300)
                                {
                                    var tiptype = GetNullNoteTypeByQuarters((double)240 / ticks);
                                    var tip2 = new Note(typeid2, tiptype, bar.StartTime + i * bar.Quarternote,
                                    typeid2, bar.Bar_id, bar.Numerator, bar.Quarternote, 0, 0, 0, 4);
                                    outnotelist.Add(tip2);
                                    tiptype = GetNullNoteTypeByQuarters((double)60 / ticks);
                                    var tip4 = new Note(typeid2, tiptype, bar.StartTime + i * bar.Quarternote + 240, typeid2,
                                    bar.Bar_id, bar.Numerator, bar.Quarternote, 0, 0, 0, 4);
                                    outnotelist.Add(tip4);
                                }

                            }
                            else
                            {
                                var tip1 = new Note(typeid2, tip, bar.StartTime + i * bar.Quarternote,
                                typeid2, bar.Bar_id, bar.Numerator, bar.Quarternote, 0, 0, 0, 4);
                                outnotelist.Add(tip1);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the last note of bar b_id that starts before time. The scan stops at the first
        /// note of that bar at or after time, so the list must be ordered by start tick.
        /// </summary>
        private MidiNote Get_Pre_MidiNote_By_Time(List<MidiNote> notelist, int time, int b_id)
        {
            MidiNote pre_midi = null;
            foreach (var midi in notelist)
            {
                if (midi.Barid == b_id)
                {
                    if (midi.StartTime >= time)
                    {
                        break;
                    }
                    else
                    {
                        pre_midi = midi;
                    }
                }
            }
            return pre_midi;
        }
        /// <summary>
        /// Same as Get_Pre_MidiNote_By_Time, over rests: the last rest of the bar that starts
        /// before time, in list order.
        /// </summary>
        private Note Get_Pre_NullNote_By_Time(List<Note> notelist, int time, int b_id)
        {
            Note pre_midi = null;
            foreach (var midi in notelist)
            {
                if (midi.Bar_id == b_id)
                {
                    if (midi.Starttime >= time)
                    {
                        break;
                    }
                    else
                    {
                        pre_midi = midi;
                    }
                }
            }
            return pre_midi;
        }
        /// <summary>
        /// 获取此位置之后的第一个音符
        /// </summary>
        /// <param name="notelist"></param>
        /// <param name="time"></param>
        /// <param name="b_id"></param>
        /// <returns></returns>
        private MidiNote Get_Next_MidiNote_By_Time(List<MidiNote> notelist, int time, int b_id)
        {
            // Returns the first note in list order that belongs to bar b_id and starts strictly
            // after time, or null.
            MidiNote next_midi = null;
            foreach (var midi in notelist)
            {
                if (midi.Barid == b_id && midi.StartTime > time)
                {
                    next_midi = midi;
                    break;
                }
            }
            return next_midi;
        }
        /// <summary>
        /// Returns the first note in list order with Barid bid, or null; InitBars takes a bar's
        /// meter from it.
        /// </summary>
        private MidiNote GetMidiNoteInBar(List<MidiNote> tracknotes, int bid)
        {
            MidiNote midi = null;
            foreach (var note in tracknotes)
            {
                if (note.Barid == bid)
                {
                    midi = note;
                    break;
                }
            }
            return midi;
        }

        /// <summary>
        /// Returns the first non-grace note after the first one that Compare matches with now.
        /// Grace notes are passed over, and so are further notes that Compare equal to now. It
        /// returns null when no note matches now or nothing non-grace follows.
        /// </summary>
        private MidiNote GetNextMidiNote(List<MidiNote> tracknotes, MidiNote now)
        {
            bool had_init = false;
            foreach (var note in tracknotes)
            {
                if (note.Notetype != -2)
                {
                    if (note.Compare(now))
                    {
                        had_init = true;
                    }
                    if (had_init)
                    {
                        if (note.Compare(now))
                        {
                            continue;
                        }
                        return note;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the last non-grace note before the first one Compare matches with now; if none
        /// matches, it returns the list's last non-grace note.
        /// </summary>
        private MidiNote GetPreMidiNote(List<MidiNote> tracknotes, MidiNote now)
        {
            MidiNote pre_note = null;
            foreach (var note in tracknotes)
            {
                if (note.Notetype != -2)
                {
                    if (note.Compare(now))
                    {
                        break;
                    }
                    pre_note = note;
                }
            }
            return pre_note;
        }
        /// <summary>
        /// Maps a tuplet type to the rest of the same note value, used for filler slots; Quarter3
        /// gives a quarter rest, and any type not listed gives NullNote.
        /// </summary>
        private NoteType Get_Legato_NullType(NoteType LegatoType)
        {
            switch (LegatoType)
            {
                case NoteType.Quarter3:
                    return NoteType.NullQuarterNote;
                case NoteType.Eight7:
                case NoteType.Eight3:
                case NoteType.Eight11:
                case NoteType.Eight5:
                case NoteType.Eight9:
                    return NoteType.NullEightNote;
                case NoteType.Sixteen7:
                case NoteType.Sixteen3:
                case NoteType.Sixteen11:
                case NoteType.Sixteen5:
                case NoteType.Sixteen9:
                    return NoteType.NullSixteenNote;
                case NoteType.Thirtytwo7:
                case NoteType.Thirtytwo3:
                case NoteType.Thirtytwo11:
                case NoteType.Thirtytwo5:
                case NoteType.Thirtytwo9:
                    return NoteType.NullThirtytwoNote;
            }
            return NoteType.NullNote;
        }
        /// <summary>
        /// 返回是否是连音该有的类型
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        private bool Is_Legato_Type(Note note)
        {
            // 如果是连音的
            if (note.Noteid == -2)
            {
                return true;
            }
            // Any tuplet NoteType counts, as does a Noteid -2 filler rest whatever its type.
            switch (note.Type)
            {
                case NoteType.Thirtytwo7:
                case NoteType.Thirtytwo3:
                case NoteType.Thirtytwo11:
                case NoteType.Thirtytwo5:
                case NoteType.Thirtytwo9:
                case NoteType.Sixteen7:
                case NoteType.Sixteen3:
                case NoteType.Sixteen11:
                case NoteType.Sixteen5:
                case NoteType.Sixteen9:
                case NoteType.Eight7:
                case NoteType.Eight3:
                case NoteType.Eight11:
                case NoteType.Eight5:
                case NoteType.Eight9:
                case NoteType.Quarter3:
                    return true;

            }
            return false;
        }
        /// <summary>
        /// 根据时值返回音符类型
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        private NoteType ReturnNormalNoteType(int duration, int ticks)
        {
            // Compares duration / ticks exactly against fixed fractions; anything else is
            // NullNote. Example at 480 ticks: 360 gives 0.75, EightDotNote, while 350 gives
            // NullNote.
            double d = duration;
            d = d / ticks;
            if (d == 1.0)
            {
                return NoteType.QuarterNote;
            }
            if (d == 1.5)
            {
                return NoteType.QuarterDotNote;
            }
            if (d == 0.5)
            {
                return NoteType.EightNote;
            }
            if (d == 0.75)
            {
                return NoteType.EightDotNote;
            }
            if (d == 0.25)
            {
                return NoteType.SixteenNote;
            }
            if (d == 0.375)
            {
                return NoteType.SixteenDotNote;
            }
            if (d == 0.125)
            {
                return NoteType.ThirtytwoNote;
            }
            if (d == 0.625)
            {
                return NoteType.ThirtytwoNote;
            }
            if (d == 0.875)
            {
                return NoteType.SixteenDotNote;
            }
            return NoteType.NullNote;
        }
        private NoteType GetNullNoteTypeByQuarters(double quarters)
        {
            // Same kind of exact lookup for rests measured in quarters. 0 quarters gives a quarter
            // rest, and values not listed, such as 3, give NullNote. Example: a 120-tick gap at
            // 480 ticks is 0.25, NullSixteenNote.
            NoteType type = NoteType.NullNote;
            if (quarters == 4)
            {
                type = NoteType.NullWholeNote;
            }
            else if (quarters == 2)
            {
                type = NoteType.NullHalfNote;
            }
            else if (quarters == 1)
            {
                type = NoteType.NullQuarterNote;
            }
            else if (quarters == 1.5)
            {
                type = NoteType.NullQuarterDotNote;
            }
            else if (quarters == 0.5)
            {
                type = NoteType.NullEightNote;
            }
            else if (quarters == 0.75)
            {
                type = NoteType.NullEightDotNote;
            }
            else if (quarters == 0.25)
            {
                type = NoteType.NullSixteenNote;
            }
            else if (quarters == 0.375)
            {
                type = NoteType.NullSixteenDotNote;
            }
            else if (quarters == 0.125)
            {
                type = NoteType.NullThirtytwoNote;
            }
            else if (quarters == 0)
            {
                type = NoteType.NullQuarterNote;
            }
            return type;
        }
        // 通过比例计算时间
        private int GetticksbyNoteType(NoteType notetype)
        {
            // Converts a note value back to ticks with integer arithmetic; at 480 ticks a dotted
            // eighth is 360 and a dotted sixteenth 180. Types not listed, NullNote included, give
            // 0.
            int tk = 0;
            switch (notetype)
            {
                // 四分音符的处理
                case NoteType.QuarterNote:
                    tk = Out_Ticks;
                    break;
                // 四分附点音符
                case NoteType.QuarterDotNote:
                    tk = Out_Ticks + Out_Ticks / 2;
                    break;
                // 八分音符
                case NoteType.EightNote:
                    tk = Out_Ticks / 2;
                    break;
                // 八分附点音符
                case NoteType.EightDotNote:
                    tk = Out_Ticks * 3 / 4;
                    break;
                // 十六分音符
                case NoteType.SixteenNote:
                    tk = Out_Ticks / 4;
                    break;
                // 十六分附点音符
                case NoteType.SixteenDotNote:
                    tk = Out_Ticks * 3 / 8;
                    break;
                // 三十二分音符
                case NoteType.ThirtytwoNote:
                    tk = Out_Ticks / 8;
                    break;
            }
            return tk;
        }
        private int GetticksbyNullNoteType(NoteType notetype)
        {
            // The rest counterpart of GetticksbyNoteType; whole rests, half rests and NullNote
            // give 0, which keeps them from blocking later beats in AnalysisRestsymbol.
            int tk = 0;
            switch (notetype)
            {
                // 四分音符的处理
                case NoteType.NullQuarterNote:
                    tk = Out_Ticks;
                    break;
                // 四分附点音符
                case NoteType.NullQuarterDotNote:
                    tk = Out_Ticks + Out_Ticks / 2;
                    break;
                // 八分音符
                case NoteType.NullEightNote:
                    tk = Out_Ticks / 2;
                    break;
                // 八分附点音符
                case NoteType.NullEightDotNote:
                    tk = Out_Ticks * 3 / 4;
                    break;
                // 十六分音符
                case NoteType.NullSixteenNote:
                    tk = Out_Ticks / 4;
                    break;
                // 十六分附点音符
                case NoteType.NullSixteenDotNote:
                    tk = Out_Ticks * 3 / 8;
                    break;
                // 三十二分音符
                case NoteType.NullThirtytwoNote:
                    tk = Out_Ticks / 8;
                    break;
            }
            return tk;
        }
        private Note GetPreNote(List<Note> notelist, Note now)
        {
            // Returns the last note before now in list order that has the same Q_id and a
            // different start; the scan stops at the note matching now's Noteid and Starttime.
            Note pre_note = null;
            foreach (var note in notelist)
            {
                if (note.Noteid == now.Noteid && note.Starttime == now.Starttime)
                {
                    break;
                }
                else
                {
                    if (note.Starttime != now.Starttime && note.Q_id == now.Q_id)
                    {
                        pre_note = note;
                    }
                }
            }
            return pre_note;
        }
        private Note GetNextNote(List<Note> notelist, Note now)
        {
            // Returns the first note after now's position, found by Noteid and Starttime, that has
            // the same Q_id and a different start; null when there is none.
            bool had_init = false;
            foreach (var note in notelist)
            {
                if (note.Noteid == now.Noteid && note.Starttime == now.Starttime)
                {
                    had_init = true;
                }
                if (had_init && note.Starttime != now.Starttime && note.Q_id == now.Q_id)
                {
                    return note;
                }
            }
            return null;
        }

        #endregion
    }
}
