/*
 * Holds staff spacing settings as public mutable fields; MusicSheetMode.Canvas_Height reads three
 * of them from the shared instance.
 */
namespace AnasysSheet
{
	public class StaffMode
	{
		public int line_padding_top=100;
		public int in_line_padding_top=20;
		public int line_border=2;
		public int line_left=50;
		public int line_right=50;

		/// <summary>
		/// line_right is not a parameter, so it keeps its field default of 50 after construction.
		/// </summary>
		public StaffMode(int line_padding_top=100,int in_line_padding_top=20
					,int line_border=2,int line_left=50)
		{
			this.line_padding_top = line_padding_top;
			this.in_line_padding_top = in_line_padding_top;
			this.line_border = line_border;
			this.line_left = line_left;
		}
	}
}
