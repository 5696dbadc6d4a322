using System.Globalization;
using Boomlagoon.JSON;

/// <summary>
/// An int kept protected in memory: it is held masked with a random key beside a check value, so a
/// value changed in memory by another program no longer matches and is reported to PintHelper.
/// Its save form is "masked:checksum", masked with the path of the member it is saved under
/// (PintHelper.PushMemberName), so an edited value, or one moved to another member, is caught when
/// it is read back.
/// </summary>
public struct pint
{
	private static readonly System.Random keys = new System.Random();
	private int masked;
	private int key;
	private int check;

	public pint(int value)
	{
		key = keys.Next(1, int.MaxValue);
		masked = value ^ key;
		check = value ^ Scramble(key);
	}

	public int GetValue()
	{
		int value = masked ^ key;
		if ((check ^ Scramble(key)) != value)
		{
			PintHelper.ReportHacking("memory");
		}
		return value;
	}

	public static implicit operator int(pint value)
	{
		return value.GetValue();
	}

	public static implicit operator pint(int value)
	{
		return new pint(value);
	}

	public override string ToString()
	{
		return GetValue().ToString(CultureInfo.InvariantCulture);
	}

	public string EncryptForSave()
	{
		int salt = PintHelper.MemberSalt();
		int value = GetValue();
		return (value ^ salt).ToString(CultureInfo.InvariantCulture) + ":" + Checksum(value, salt).ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Reads the save form back under the same member path; a value that does not check out reads
	/// as 0 and is reported.
	/// </summary>
	public static pint Parse(JSONValue source)
	{
		int salt = PintHelper.MemberSalt();
		string[] parts = source.ToString().Split(':');
		int maskedValue;
		int checksum;
		if (parts.Length == 2
			&& int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out maskedValue)
			&& int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out checksum)
			&& Checksum(maskedValue ^ salt, salt) == checksum)
		{
			return maskedValue ^ salt;
		}
		PintHelper.ReportHacking("saved " + PintHelper.MemberPath);
		return 0;
	}

	private static int Scramble(int value)
	{
		return unchecked(value * 0x2F0B3A5B);
	}

	private static int Checksum(int value, int salt)
	{
		return unchecked((value * 31 + salt) * 0x5BD1E99) & 0x7FFFFFFF;
	}
}
