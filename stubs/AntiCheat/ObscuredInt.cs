// Stand-in for CodeStage Anti-Cheat's ObscuredInt: a plain int (nothing obscured); arithmetic goes through the int conversions.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		private int value;

		public static implicit operator ObscuredInt(int value)
		{
			ObscuredInt result = new ObscuredInt();
			result.value = value;
			return result;
		}

		public static implicit operator int(ObscuredInt obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredInt && ((ObscuredInt)obj).value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}
	}
}
