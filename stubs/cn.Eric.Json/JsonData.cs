// Stand-in for the cn.Eric.Json JSON class that Note.ToJason was written against. It only gives
// the JsonData of the LitJson package this name; all of its work is LitJson's.
namespace cn.Eric.Json
{
	public class JsonData : LitJson.JsonData
	{
	}
}
