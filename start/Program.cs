// The start: plays the engine's part (see README).
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
