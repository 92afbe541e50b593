/*
 * Holds one time signature's position and values as read-write properties over private fields: bar
 * id, Bquartid, Quartid, start time, absolute time, Numerator and Quarternote. Unlike Bar and
 * Note, it stores no denominator.
 */
namespace AnasysSheet  
{
	public class Timesignal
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

		public int Bquartid {
			get {
				return this.bquartid;
			}
			set {
				this.bquartid = value;
			}
		}

		public int Quartid {
			get {
				return this.quartid;
			}
			set {
				this.quartid = value;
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

		/// <summary>
		/// Absolutetime is a double here, as in Note, whereas Bar stores it as a float.
		/// </summary>
		public double Absolutetime {
			get {
				return this.absolutetime;
			}
			set {
				this.absolutetime = value;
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

		private int bquartid;

		private int quartid;

		private int starttime;

		private double absolutetime;

		private int numerator;

		private int quarternote;

		/// <summary>
		/// The text covers the bar id, both quart ids and both times, but leaves out Numerator and
		/// Quarternote.
		/// </summary>
		public override string ToString()
		{
			return string.Format ("Barid={0} quartid={1} bquartid={2} starttime={3} absolutetime={4}", 
				this.bar_id,this.quartid,this.bquartid,this.starttime,this.absolutetime);
		}
	}
}
