// Stand-in for NGUI's BetterList: a list read through size and an index.
public class BetterList<T>
{
	public T[] buffer = new T[0];
	public int size;

	public T this[int i]
	{
		get
		{
			return buffer[i];
		}
		set
		{
			buffer[i] = value;
		}
	}
}
