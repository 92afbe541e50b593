/*
 * Holds process-wide static state: a string-keyed Bitmap dictionary and one shared StaffMode.
 */
using System.Drawing;
using System.Collections.Generic;


namespace AnasysSheet
{
	internal class GrobalVariable
	{
		public GrobalVariable ()
		{
		}

		public static Dictionary<string,Bitmap> Sprite_List= new Dictionary<string, Bitmap>();

		public  static  StaffMode staffmode = new StaffMode(20, 20, 2, 50);

	}
}
