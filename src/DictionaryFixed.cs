using System.Collections.Generic;

/// <summary>
/// A dictionary whose Add replaces the value of a key already present instead of throwing, so an
/// enchant given again is renewed.
/// </summary>
public class DictionaryFixed<K, V> : Dictionary<K, V>
{
	public new void Add(K key, V value)
	{
		this[key] = value;
	}
}
