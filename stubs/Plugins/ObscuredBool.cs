// Stand-in for ACTk's ObscuredBool (Code Stage Anti-Cheat Toolkit): a bool kept in memory mixed with a per-value key, used as a plain bool through implicit conversions.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		private int currentCryptoKey;
		private int hiddenValue;

		private ObscuredBool(bool value)
		{
			currentCryptoKey = ObscuredKeys.NextInt();
			hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
		}

		/// <summary>The plain value; a default ObscuredBool (key 0, hidden 0) is false.</summary>
		private bool Value
		{
			get { return (hiddenValue ^ currentCryptoKey) != 0; }
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool value)
		{
			return value.Value;
		}

		public bool Equals(ObscuredBool other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredBool && Equals((ObscuredBool)obj);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
