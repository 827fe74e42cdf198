/// <summary>
/// True only when a non-null JSON object has the named field with the given type.
/// </summary>
public static class JSONObjectExtensions
{
	public static bool hasFieldOfType(this JSONObject obj, string name, JSONObject.Type type)
	{
		if (obj == null || !obj.HasField(name))
		{
			return false;
		}
		JSONObject field = obj.GetField(name);
		return field != null && field.type == type;
	}
}
