// Stand-in for ACTk's ObscuredFloat (Code Stage Anti-Cheat Toolkit): a float kept in memory as its bits mixed with a per-value key, used as a plain float through implicit conversions.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
	{
		private int currentCryptoKey;
		private int hiddenValue;

		private ObscuredFloat(float value)
		{
			currentCryptoKey = ObscuredKeys.NextInt();
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
		}

		/// <summary>The plain value; a default ObscuredFloat (key 0, hidden 0) is 0.</summary>
		private float Value
		{
			get { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat value)
		{
			return value.Value;
		}

		public static ObscuredFloat operator ++(ObscuredFloat value)
		{
			return new ObscuredFloat(value.Value + 1);
		}

		public static ObscuredFloat operator --(ObscuredFloat value)
		{
			return new ObscuredFloat(value.Value - 1);
		}

		public bool Equals(ObscuredFloat other)
		{
			return Value.Equals(other.Value);
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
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
}
