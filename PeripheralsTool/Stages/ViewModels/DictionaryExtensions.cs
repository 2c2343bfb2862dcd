using System.Collections.Generic;

namespace Peripherals.Stages.ViewModels
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// Gets the value at the given key if exists, otherwise returns the given default value.
		/// </summary>
		/// <typeparam name="TKey">Dictionary key type.</typeparam>
		/// <typeparam name="TValue">Dictionary value type.</typeparam>
		/// <param name="dic">The current dictionary.</param>
		/// <param name="key">The key to search.</param>
		/// <param name="defaultValue">The default value to return in cae the key does not exist.</param>
		/// <returns>The value for the given key or the given default value on failure.</returns>
		public static TValue GetValueOrDefault<TKey, TValue>(
			this IDictionary<TKey, TValue> dic,
			TKey key,
			TValue defaultValue = default(TValue))
		{
			// A null dictionary or null key yields the default instead of throwing, since
			// TryGetValue would throw on a null key.
			return dic != null && key != null && dic.TryGetValue(key, out TValue val) ? val : defaultValue;
		}

		/// <summary>
		/// Updates the value of the given dictionary if a value is given
		/// </summary>
		/// <typeparam name="TKey">Dictionary key type.</typeparam>
		/// <typeparam name="TValue">Dictionary value type.</typeparam>
		/// <param name="dic">The current dictionary.</param>
		/// <param name="key">The key to search.</param>
		/// <param name="val">The new value.</param>
		public static void Update<TKey, TValue>(
			this IDictionary<TKey, TValue> dic,
			TKey key,
			TValue val)
		{
			// A null value is ignored so an existing entry is never cleared; value types always
			// pass this check.
			if (val != null)
			{
				// Overwrites an existing key instead of letting Add throw on a duplicate.
				if (dic.ContainsKey(key))
					dic[key] = val;
				else
					dic.Add(key, val);
			}
		}

	}
}
