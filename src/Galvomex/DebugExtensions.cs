namespace Galvomex
{
	public static class DebugExtensions
	{
		/// <summary>
		/// Logs with the object's type in front, as Debug.Log(context, obj) does.
		/// </summary>
		public static void Log(this UnityEngine.Object context, object obj)
		{
			Debug.Log(context, obj);
		}
	}
}
