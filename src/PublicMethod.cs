using System.Text;

public static class PublicMethod
{
	/// <summary>
	/// Joins the arguments' text with nothing between them.
	/// </summary>
	public static string StringBuild(params object[] values)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			builder.Append(values[i]);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Percent-encodes the UTF-8 bytes of value for a URL query; A-Z a-z 0-9 - _ . ~ stay as they
	/// are, a space becomes %20.
	/// </summary>
	public static string MyEscapeURL(string value)
	{
		StringBuilder builder = new StringBuilder();
		byte[] bytes = Encoding.UTF8.GetBytes(value);
		for (int i = 0; i < bytes.Length; i++)
		{
			char c = (char)bytes[i];
			bool isunreserved = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9')
				|| c == '-' || c == '_' || c == '.' || c == '~';
			if (isunreserved)
			{
				builder.Append(c);
			}
			else
			{
				builder.Append('%').Append(bytes[i].ToString("X2"));
			}
		}
		return builder.ToString();
	}
}
