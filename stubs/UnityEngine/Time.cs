// Stands in for the Unity engine.
namespace UnityEngine
{
	/// <summary>Frame time advanced by the fixed step of Engine.DeltaTime each frame, so runs repeat exactly.</summary>
	public static class Time
	{
		internal static int s_frameCount;
		internal static double s_time;

		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get { return Engine.DeltaTime; } }
		public static int frameCount { get { return s_frameCount; } }
	}
}
