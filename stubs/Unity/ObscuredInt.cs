// Stand-in for the Anti-Cheat Toolkit's ObscuredInt: the value is kept mixed with a random key.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int key;
		int hiddenValue;

		public static implicit operator ObscuredInt(int value)
		{
			int key = System.Random.Shared.Next();
			return new ObscuredInt { key = key, hiddenValue = value ^ key };
		}

		public static implicit operator int(ObscuredInt value) { return value.hiddenValue ^ value.key; }

		public override string ToString() { return ((int)this).ToString(); }
	}
}
