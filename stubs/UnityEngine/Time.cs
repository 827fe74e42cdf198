// Stand-in for Unity's Time: advances by EngineLoop's fixed step each frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		// As Unity: inside FixedUpdate deltaTime is the fixed step.
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; } private set { frameDeltaTime = value; } }
		static float frameDeltaTime;
		internal static bool inFixedStep;
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			unscaledTime += step;
			time += deltaTime;
		}

		static float fixedTime;

		// Unity runs FixedUpdate as many times as fixed steps fit into the time that has passed.
		internal static bool NextFixedStep()
		{
			if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > time) return false;
			fixedTime += fixedDeltaTime;
			return true;
		}

		internal static void Reset()
		{
			timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = 0f;
		}
	}
}
