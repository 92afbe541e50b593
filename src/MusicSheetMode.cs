namespace AnasysSheet
{
	public  class MusicSheetMode
	{
		public const int Top = 100;
		public const  int Left = 100;
		public const  int Width = 1920;
		public  const int Height = 800;

		public const  int Bars_per_line = 2;
		public  const int Drum_tip_left = 2;
		public  const int Drum_tip_width = 3;

		public const  int Draw_Area_X= 50;
		public  const int Draw_Fugan_Top_y= 40;
		public  const int Draw_Fugan_Botton_y = 40;

		public MusicSheetMode()
		{

		}

		/// <summary>
		/// Height grows by one staff for every two lines, plus three spare staffs; with 20,20,2,50
		/// settings and 5 lines: 20+80+10=110, times 5 staffs gives 550.
		/// </summary>
		public  static int Canvas_Height(int line_count)
		{
			int line = 3 + line_count / 2;
			int onestaff_height=GrobalVariable.staffmode.line_padding_top 
					+4*GrobalVariable.staffmode.in_line_padding_top
					+5* GrobalVariable.staffmode.line_border;

			return onestaff_height*line;
		}
	}
}
