/// <summary>
/// Reverses a position-keyed XOR on each character's two bytes and returns the interned result.
/// </summary>
public class StringDecoder
{
	public static string Decode(string encoded)
	{
		int length = encoded.Length;
		char[] chars = new char[length];
		for (int index = 0; index < chars.Length; index++)
		{
			char current = encoded[index];
			// The low byte is XORed with the characters remaining; for length 5, index 0 uses 5
			// and index 4 uses 1.
			byte low = (byte)(current ^ length - index);
			// The high byte is XORed with the index itself.
			byte high = (byte)(current >> 8 ^ index);
			chars[index] = (char)(high << 8 | low);
		}
		string decoded = new string(chars);
		return string.Intern(decoded);
	}
}
