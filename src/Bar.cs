/*
 * Holds one bar's data as read-write properties over private fields: its id, Numerator and
 * Denominator, an int StartTime, a float Absolutetime, Quarternote, a float Tempo and the
 * Changetimesigl flag. No setter checks its value or links it to another, so callers must keep the
 * values consistent.
 */
namespace AnasysSheet  
{
	//小节
	public class Bar
	{
		private int bar_id;

		public int Bar_id {
			get {
				return this.bar_id;
			}
			set {
				this.bar_id = value;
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

		public int Denominator {
			get {
				return this.denominator;
			}
			set {
				this.denominator = value;
			}
		}

		public int StartTime {
			get {
				return this.starttime;
			}
			set {
				this.starttime = value;
			}
		}

		public float Absolutetime {
			get {
				return this.absolutetime;
			}
			set {
				this.absolutetime = value;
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

		public float Tempo {
			get {
				return this.tempo;
			}
			set {
				this.tempo = value;
			}
		}

		public bool Changetimesigl {
			get {
				return this.changetimesigl;
			}
			set {
				this.changetimesigl = value;
			}
		}

		/// <summary>
		/// StartTime is an int while Absolutetime and Tempo are floats, and nothing here converts
		/// between them.
		/// </summary>
		private int numerator;

		private int denominator;

		private int starttime;

		private float absolutetime;

		private int quarternote;

		private float tempo;

		private bool changetimesigl;

		/// <summary>
		/// The text leaves out Absolutetime and Quarternote, so two bars that differ only in those
		/// print the same; Numerator and Denominator print as n/d, e.g. 3/4.
		/// </summary>
		public override string ToString()
		{
			return string.Format ("Bar id={0} n/d={1}/{2} starttime={3} tempo={4} changetimesigl={5}", 
				this.bar_id,this.numerator,this.denominator,this.starttime,this.tempo,this.changetimesigl);
		}
	}
}
