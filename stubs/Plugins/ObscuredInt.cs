// Stand-in for ACTk's ObscuredInt (Code Stage Anti-Cheat Toolkit): an int kept in memory mixed with a per-value key, used as a plain int through implicit conversions.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		private int currentCryptoKey;
		private int hiddenValue;

		private ObscuredInt(int value)
		{
			currentCryptoKey = ObscuredKeys.NextInt();
			hiddenValue = value ^ currentCryptoKey;
		}

		/// <summary>The plain value; a default ObscuredInt (key 0, hidden 0) is 0.</summary>
		private int Value
		{
			get { return hiddenValue ^ currentCryptoKey; }
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.Value;
		}

		public static ObscuredInt operator ++(ObscuredInt value)
		{
			return new ObscuredInt(value.Value + 1);
		}

		public static ObscuredInt operator --(ObscuredInt value)
		{
			return new ObscuredInt(value.Value - 1);
		}

		public bool Equals(ObscuredInt other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredInt && Equals((ObscuredInt)obj);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public string ToString(string format)
		{
			return Value.ToString(format);
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return Value.ToString(format, provider);
		}
	}

	/// <summary>Random keys for the obscured values.</summary>
	internal static class ObscuredKeys
	{
		private static readonly Random random = new Random();

		public static int NextInt()
		{
			lock (random)
			{
				return random.Next(1, int.MaxValue);
			}
		}
	}
}
