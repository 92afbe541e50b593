/*
 * Declares an internal class with no state and only an empty constructor.
 */
namespace AnasysSheet
{
	internal class Staffs
	{
		public Staffs ()
		{
		}
	}
}
