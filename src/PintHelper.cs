using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the path of the member being saved or read (for pint's save form) and the tampering that
/// pints report.
/// </summary>
public static class PintHelper
{
	private static readonly List<string> memberNames = new List<string>();
	private static string detected;

	public static bool WasHacked { get; private set; }

	public static void PushMemberName(string name)
	{
		memberNames.Add(name);
	}

	public static void PopMemberName()
	{
		memberNames.RemoveAt(memberNames.Count - 1);
	}

	internal static string MemberPath
	{
		get { return string.Join(".", memberNames); }
	}

	/// <summary>
	/// A hash of the member path that stays the same from one run to the next.
	/// </summary>
	internal static int MemberSalt()
	{
		unchecked
		{
			int hash = (int)2166136261;
			foreach (char c in MemberPath)
			{
				hash = (hash ^ c) * 16777619;
			}
			return hash;
		}
	}

	internal static void ReportHacking(string where)
	{
		if (detected == null)
		{
			detected = where;
		}
	}

	/// <summary>
	/// Runs each frame: tampering reported since the last check marks the game as hacked.
	/// </summary>
	public static void CheckHacking()
	{
		if (detected != null)
		{
			WasHacked = true;
			Debug.LogError("Hacking detected: " + detected);
			detected = null;
		}
	}
}
