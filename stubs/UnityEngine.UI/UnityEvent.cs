// Stand-in for Unity's UnityEvent: the project adds no listeners at run time and its descriptions set none, so Invoke calls nothing.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		public void Invoke() { }
	}
}
