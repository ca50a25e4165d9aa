using LitJson;

/// <summary>
/// Reads a JsonData value as its own type (the library keeps these getters on its wrapper
/// interface), and asks an object for a key.
/// </summary>
public static class JsonDataExtension
{
	public static int GetInt(this JsonData self)
	{
		return ((IJsonWrapper)self).GetInt();
	}

	public static string GetString(this JsonData self)
	{
		return ((IJsonWrapper)self).GetString();
	}

	public static bool GetBoolean(this JsonData self)
	{
		return ((IJsonWrapper)self).GetBoolean();
	}

	public static bool Contains(this JsonData self, string key)
	{
		return self.ContainsKey(key);
	}
}
