/*
 * Represents one note as read-write properties over private fields. It has a constructor that also
 * derives Drumtype from the note number, a text form, a JSON form built with JsonData, and a copy
 * method. Drumtype is worked out only in the parameterised constructor, and the Noteid setter does
 * not update it. Clone and ToJason carry the same twelve fields plus Id, and Clone replaces Id
 * with a fresh GUID.
 */
using System;
using MidiSheetMusic;
using cn.Eric.Json;

namespace AnasysSheet  
{
	public class Note
	{


		private int noteid;

		public int Bar_id {
			get {
				return this.bar_id;
			}
			set {
				this.bar_id = value;
			}
		}

		/// <summary>
		/// Neither constructor sets Id, so it is null until it is assigned or produced by Clone.
		/// </summary>
		public string Id {
			get;
			set;
		}

		public int Q_id {
			get {
				return this.q_id;
			}
			set {
				this.q_id = value;
			}
		}

		public int Numerator {
			get {
				return this.numerator;
			}
			set {
				this.numerator = value;
			}
		}

		public int Quarternote {
			get {
				return this.quarternote;
			}
			set {
				this.quarternote = value;
			}
		}

		public int Noteid {
			get {
				return this.noteid;
			}
			set {
				this.noteid = value;
			}
		}

		/// <summary>
		/// Assigning Drumtype directly can leave it out of step with Noteid, because nothing ties
		/// the two after construction.
		/// </summary>
		public DrumType Drumtype {
			get {
				return this.drumtype;
			}
			set {
				this.drumtype = value;
			}
		}

		public int Starttime {
			get {
				return this.starttime;
			}
			set {
				this.starttime = value;
			}
		}

		public double Absolutetime {
			get {
				return this.absolutetime;
			}
			set {
				this.absolutetime = value;
			}
		}

		public int Velocity {
			get {
				return this.velocity;
			}
			set {
				this.velocity = value;
			}
		}

		public int LR {
			get {
				return this.lr;
			}
			set {
				this.lr = value;
			}
		}

		public NoteType Type {
			get {
				return this.type;
			}
			set {
				this.type = value;
			}
		}

		public int Denominator {
			get {
				return this.denominator;
			}
			set {
				this.denominator = value;
			}
		}

		private int bar_id;

		private int q_id;

		private int numerator;

		private int quarternote;

		private DrumType drumtype;

		private int starttime;

		private double absolutetime;

		private int velocity;

		private int lr;

		private NoteType type;

		private int denominator;

		/// <summary>
		/// Parameters map by position: nid to Noteid, tid to Type, stime to Starttime, qid to Q_id,
		/// barid to Bar_id, n to Numerator, t to Quarternote, ab to Absolutetime, hand to LR, veloc
		/// to Velocity; _denominator defaults to 4 and the rest default to zero or WholeNote.
		/// </summary>
		public Note(int nid=0,NoteType tid=NoteType.WholeNote,int stime=0,int qid=0,int barid=0,
			int n=0,int t=0 ,double ab=0.0 ,int hand=0,int veloc=0,int _denominator=4)
		{

			this.noteid = nid;
			this.type=tid;
			this.starttime = stime;
			this.q_id = qid;
			this.bar_id = barid;
			this.numerator = n;
			this.quarternote = t;
			this.absolutetime = ab;
			this.lr = hand;
			this.velocity = veloc;
			this.denominator = _denominator;

			// Unlisted keys give NullDrum.
			switch (nid) {
			// Each case value equals the matching DrumType value, so listed keys map to
			// themselves, e.g. nid 42 gives HitHatC and 46 gives HitHatO.
			case 36:
				
				this.Drumtype = DrumType.BaseDrum;
				break;
			case 37:
				this.Drumtype = DrumType.SnareBell;
				break;
			case 38:
				this.Drumtype = DrumType.Snare;
				break;
			case 47:
				this.Drumtype = DrumType.Tom1;
				break;
			case 42:
				this.Drumtype = DrumType.HitHatC;
				break;
			case 43:
				this.Drumtype = DrumType.Tom3;
				break;
			case 44:
				this.Drumtype = DrumType.Pedal_Hihat;
				break;
			case 45:
				this.Drumtype = DrumType.Tom2;
				break;
			case 46:
				this.Drumtype = DrumType.HitHatO;
				break;
			case 49:
				this.Drumtype = DrumType.Crash1;
				break;
			case 51:
				this.Drumtype = DrumType.Ride;
				break;
			case 53:
				this.Drumtype = DrumType.RideBell;
				break;
			case 57:
				this.Drumtype = DrumType.Crash2;
				break;
			default:
				this.Drumtype = DrumType.NullDrum;
				break;

			}
		}

		/// <summary>
		/// Leaves every field at its default and Id null; Clone starts from this and then fills
		/// each field itself.
		/// </summary>
		public Note ()
		{
		}

		public override string ToString ()
		{
			return string.Format ("Note StartTime={0} noteid={1} NoteType={2} ", this.starttime, this.noteid, this.type);

		}

		/// <summary>
		/// Key names match the property names, and Drumtype and Type are written as their int
		/// values, so a reader must cast them back to the enums.
		/// </summary>
		public string ToJason()
		{
			JsonData mydata=new JsonData();
			mydata["Id"]=this.Id;
			mydata["Starttime"]=	this.starttime;
			mydata["Absolutetime"]=this.absolutetime;
			 mydata["Bar_id"]=this.bar_id;
			 mydata["Drumtype"]=(int)this.drumtype;
			mydata["LR"]=this.LR;
			mydata["Noteid"]=this.Noteid;
			mydata["Numerator"]=this.Numerator;
			mydata["Q_id"]= this.Q_id;
			mydata["Quarternote"]=this.Quarternote;
			mydata["Type"]= (int)this.Type;
			mydata["Velocity"]= this.Velocity;
			mydata["Denominator"]= this.Denominator;
			return mydata.ToJson();
		}

		/// <summary>
		/// Copies fields directly rather than through setters, so Drumtype is copied as it is and
		/// not recomputed from Noteid; the new Id never equals the source's.
		/// </summary>
		public Note Clone ()
		{
			Note node = new Note ();
			node.Id = Guid.NewGuid ().ToString ();

			node.starttime = this.Starttime;
			node.absolutetime = this.Absolutetime;
			node.bar_id = this.Bar_id;
			node.drumtype = this.Drumtype;
			node.lr = this.LR;
			node.noteid = this.Noteid;
			node.numerator = this.Numerator;
			node.q_id = this.Q_id;
			node.quarternote = this.Quarternote;
			node.type = this.Type;
			node.velocity = this.Velocity;
			node.denominator = this.Denominator;

			return node;

		}
	}
}
