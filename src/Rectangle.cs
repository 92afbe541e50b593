/*
 * Plain mutable box of x, y, width and height ints, returned by D_line.Rect.
 */
namespace AnasysSheet
{
	public class Rectangle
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
		/// Every value defaults to 0 and is stored unchecked, so negative sizes are kept as given.
		/// </summary>
		public Rectangle(int x=0, int y=0, int width=0,int height=0)   { 
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;             
		}

	}
}
