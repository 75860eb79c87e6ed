namespace Obnedor
{
	/// <summary>
	/// メモリ上で値をそのまま持たない int.
	/// The value is kept XORed with a key drawn for each instance; Value gives it back unchanged.
	/// </summary>
	public class EntangledInt
	{
		private static System.Random random = new System.Random();

		private int key;
		private int entangled;

		public EntangledInt()
		{
			key = random.Next();
			entangled = key;
		}

		public int Value
		{
			get { return entangled ^ key; }
			set { entangled = value ^ key; }
		}
	}
}
