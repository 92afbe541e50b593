/*
 * Stores a position and size as four mutable ints and exposes them as a Rectangle.
 */
namespace AnasysSheet
{
	public class D_line
	{
		private int x;
		private int y;
		private int width;
		private int height;

		public int X {
			get {
				return x;
			}
			set {
				x = value;
			}
		}

		public int Y {
			get {
				return y;
			}
			set {
				y = value;
			}
		}

		public int Width {
			get {
				return width;
			}
			set {
				width = value;
			}
		}

		public int Height {
			get {
				return height;
			}
			set {
				height = value;
			}
		}

		/// <summary>
		/// Each read builds a new Rectangle from the current values, so changes to the returned
		/// object never reach this D_line, and later edits here never reach it.
		/// </summary>
		public Rectangle Rect {
			get {
				return new Rectangle (this.x, this.y, this.width, this.height);

			}
		}


		public D_line(int x=0, int y=0, int width=0,int height=0)
		{

			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;

		}

	}
}
