// Stand-in for the game engine's scripting API (UnityEngine): AsyncOperation, an operation a coroutine can wait on.
namespace UnityEngine
{
	/// <summary>An operation that finishes later (e.g. Application.LoadLevelAsync); yielding it waits until it is done.</summary>
	public class AsyncOperation
	{
		internal bool m_isDone;

		public bool isDone
		{
			get { return m_isDone; }
		}
	}
}
