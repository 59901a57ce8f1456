// Stand-in for the game engine's scripting API (UnityEngine): the runtime's coroutines, Invoke timers, frame loop (with the physics step), scenes and reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Runtime
	{
		#region Coroutines

		/// <summary>Runs the routine at once up to its first yield; null (and an error logged) when the object is inactive.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour p_owner, IEnumerator p_routine)
		{
			if (p_owner.m_destroyed || !p_owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + p_owner.name + "' is inactive!");
				return null;
			}
			Coroutine l_coroutine = new Coroutine();
			l_coroutine.m_owner = p_owner;
			l_coroutine.m_routine = p_routine;
			s_coroutines.Add(l_coroutine);
			Advance(l_coroutine);
			return l_coroutine;
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
		private static void Advance(Coroutine p_coroutine)
		{
			while (true)
			{
				bool l_more;
				try
				{
					l_more = p_coroutine.m_routine.MoveNext();
				}
				catch (Exception l_exception)
				{
					Debug.LogError(l_exception.ToString());
					l_more = false;
				}
				if (p_coroutine.m_done)
				{
					return;
				}
				if (!l_more)
				{
					Finish(p_coroutine);
					return;
				}
				object l_yielded = p_coroutine.m_routine.Current;
				p_coroutine.m_yieldFrame = Time.s_frameCount;
				p_coroutine.m_yieldTick = s_tick;
				p_coroutine.m_waitKind = WaitKind.Frame;
				if (l_yielded is WaitForSeconds)
				{
					p_coroutine.m_waitKind = WaitKind.Seconds;
					p_coroutine.m_resumeTime = Time.s_time + ((WaitForSeconds)l_yielded).m_seconds;
				}
				else if (l_yielded is WaitForEndOfFrame)
				{
					p_coroutine.m_waitKind = WaitKind.EndOfFrame;
				}
				else if (l_yielded is AsyncOperation)
				{
					p_coroutine.m_waitKind = WaitKind.Operation;
					p_coroutine.m_waitOperation = (AsyncOperation)l_yielded;
				}
				else if (l_yielded is Coroutine || l_yielded is IEnumerator)
				{
					Coroutine l_child = l_yielded as Coroutine ?? StartCoroutine(p_coroutine.m_owner, (IEnumerator)l_yielded);
					if (l_child == null || l_child.m_done)
					{
						continue;
					}
					p_coroutine.m_waitKind = WaitKind.Coroutine;
					if (l_child.m_waiters == null)
					{
						l_child.m_waiters = new List<Coroutine>();
					}
					l_child.m_waiters.Add(p_coroutine);
				}
				return;
			}
		}

		/// <summary>A routine ran to its end: the coroutines waiting for it go on at once.</summary>
		private static void Finish(Coroutine p_coroutine)
		{
			p_coroutine.m_done = true;
			if (p_coroutine.m_waiters == null)
			{
				return;
			}
			foreach (Coroutine l_waiter in p_coroutine.m_waiters)
			{
				if (!l_waiter.m_done)
				{
					Advance(l_waiter);
				}
			}
			p_coroutine.m_waiters = null;
		}

		/// <summary>Stops the owner's coroutines running p_routine (all of them when null).</summary>
		internal static void StopCoroutines(MonoBehaviour p_owner, IEnumerator p_routine)
		{
			foreach (Coroutine l_coroutine in s_coroutines)
			{
				if (l_coroutine.m_owner == (object)p_owner && !l_coroutine.m_done
					&& (p_routine == null || l_coroutine.m_routine == p_routine))
				{
					l_coroutine.m_done = true;
				}
			}
		}

		private static void ResumeCoroutines(bool p_endOfFrame)
		{
			int l_tick = ++s_tick;
			foreach (Coroutine l_coroutine in new List<Coroutine>(s_coroutines))
			{
				if (l_coroutine.m_done || l_coroutine.m_yieldTick >= l_tick)
				{
					continue;
				}
				bool l_resume;
				switch (l_coroutine.m_waitKind)
				{
					case WaitKind.EndOfFrame:
						l_resume = p_endOfFrame;
						break;
					case WaitKind.Frame:
						l_resume = !p_endOfFrame && Time.s_frameCount > l_coroutine.m_yieldFrame;
						break;
					case WaitKind.Seconds:
						l_resume = !p_endOfFrame && Time.s_frameCount > l_coroutine.m_yieldFrame && Time.s_time >= l_coroutine.m_resumeTime;
						break;
					case WaitKind.Operation:
						l_resume = !p_endOfFrame && Time.s_frameCount > l_coroutine.m_yieldFrame && l_coroutine.m_waitOperation.isDone;
						break;
					default:
						l_resume = false;
						break;
				}
				if (l_resume)
				{
					Advance(l_coroutine);
				}
			}
		}

		#endregion

		#region Invoke

		internal static void Invoke(MonoBehaviour p_owner, string p_methodName, float p_time)
		{
			PendingInvoke l_invoke = new PendingInvoke();
			l_invoke.Owner = p_owner;
			l_invoke.MethodName = p_methodName;
			l_invoke.DueTime = Time.s_time + p_time;
			s_invokes.Add(l_invoke);
		}

		internal static void CancelInvoke(MonoBehaviour p_owner, string p_methodName)
		{
			s_invokes.RemoveAll(p_invoke => p_invoke.Owner == (object)p_owner && (p_methodName == null || p_invoke.MethodName == p_methodName));
		}

		internal static bool IsInvoking(MonoBehaviour p_owner, string p_methodName)
		{
			return s_invokes.Exists(p_invoke => p_invoke.Owner == (object)p_owner && p_invoke.MethodName == p_methodName);
		}

		private static void RunInvokes()
		{
			foreach (PendingInvoke l_invoke in new List<PendingInvoke>(s_invokes))
			{
				if (l_invoke.DueTime > Time.s_time || !s_invokes.Contains(l_invoke))
				{
					continue;
				}
				s_invokes.Remove(l_invoke);
				if (l_invoke.Owner.m_destroyed)
				{
					continue;
				}
				MethodInfo l_method = FindMethod(l_invoke.Owner.GetType(), l_invoke.MethodName, 0);
				if (l_method == null)
				{
					Debug.LogError("Trying to Invoke method: " + l_invoke.Owner.GetType().Name + "." + l_invoke.MethodName + " couldn't be called.");
					continue;
				}
				Call(l_method, l_invoke.Owner, null);
			}
		}

		#endregion

		#region Frame loop

		internal static void Step(float p_deltaTime)
		{
			s_inFrame = true;
			Time.s_frameCount++;
			Time.s_time += p_deltaTime;
			Time.s_realtimeSinceStartup += p_deltaTime;
			Time.s_deltaTime = p_deltaTime;
			Input.BeginFrame();

			RunStarts();

			s_fixedAccumulator += p_deltaTime;
			// This loop has no cap on the fixed steps in one frame, unlike Unity, which limits how
			// far a frame may advance to Time.maximumDeltaTime. A single long p_deltaTime
			// therefore runs every FixedUpdate and physics step that fits. For example, 1 second
			// at a fixed step of 0.02 gives 50 steps, with the 1e-6 tolerance keeping float
			// rounding from dropping the last one.
			while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				Time.s_deltaTime = Time.fixedDeltaTime;
				RunMessage("FixedUpdate");
				PhysicsStep.MoveBodies(Time.fixedDeltaTime);
			}
			Time.s_deltaTime = p_deltaTime;
			PhysicsStep.SendTriggerMessages();

			RunMessage("Update");
			ResumeCoroutines(false);
			RunInvokes();
			RunMessage("LateUpdate");
			GuiPass.Begin();
			RunMessage("OnGUI");
			GuiPass.End();
			ResumeCoroutines(true);

			s_inFrame = false;
			RunDestroys();
			RunLoads();
			Compact();
		}

		/// <summary>Start for every live behaviour not yet started (again for those that Start itself brought in).</summary>
		private static void RunStarts()
		{
			for (int l_pass = 0; l_pass < 8; l_pass++)
			{
				bool l_any = false;
				foreach (MonoBehaviour l_behaviour in new List<MonoBehaviour>(s_behaviours))
				{
					if (l_behaviour.m_started || !l_behaviour.m_live || l_behaviour.m_destroyed)
					{
						continue;
					}
					l_any = true;
					l_behaviour.m_started = true;
					IEnumerator l_routine = Message(l_behaviour, "Start") as IEnumerator;
					if (l_routine != null && !l_behaviour.m_destroyed)
					{
						StartCoroutine(l_behaviour, l_routine);
					}
				}
				if (!l_any)
				{
					return;
				}
			}
		}

		/// <summary>OnApplicationQuit to every live behaviour, as the player quits.</summary>
		internal static void Quit()
		{
			RunMessage("OnApplicationQuit");
		}

		private static void RunMessage(string p_name)
		{
			foreach (MonoBehaviour l_behaviour in new List<MonoBehaviour>(s_behaviours))
			{
				if (!l_behaviour.m_started || !l_behaviour.m_live || l_behaviour.m_destroyed)
				{
					continue;
				}
				MethodInfo l_method = FindMethod(l_behaviour.GetType(), p_name, 0);
				if (l_method != null)
				{
					Call(l_method, l_behaviour, null);
				}
			}
		}

		private static void RunDestroys()
		{
			foreach (PendingDestroy l_pending in new List<PendingDestroy>(s_destroys))
			{
				if (l_pending.DueTime <= Time.s_time)
				{
					s_destroys.Remove(l_pending);
					DestroyImmediate(l_pending.Target);
				}
			}
			s_destroys.RemoveAll(p_pending => p_pending.Target.m_destroyed);
		}

		#endregion

		#region Scenes

		internal static void RegisterScene(string p_name, Action p_builder)
		{
			if (!s_scenes.ContainsKey(p_name))
			{
				s_sceneNames.Add(p_name);
			}
			s_scenes[p_name] = p_builder;
		}

		internal static bool HasScene(string p_name)
		{
			return s_scenes.ContainsKey(p_name);
		}

		/// <summary>Queues a level load; it takes effect at the end of the frame, or at once outside a frame.</summary>
		internal static AsyncOperation RequestLoad(string p_name, bool p_additive)
		{
			PendingLoad l_load = new PendingLoad();
			l_load.Name = p_name;
			l_load.Additive = p_additive;
			l_load.Operation = new AsyncOperation();
			if (!s_scenes.ContainsKey(p_name))
			{
				Debug.LogError("Level '" + p_name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return l_load.Operation;
			}
			s_loads.Add(l_load);
			if (!s_inFrame)
			{
				RunLoads();
			}
			return l_load.Operation;
		}

		private static void RunLoads()
		{
			if (s_loading)
			{
				return;
			}
			s_loading = true;
			try
			{
				while (s_loads.Count > 0)
				{
					PendingLoad l_load = s_loads[0];
					s_loads.RemoveAt(0);
					Load(l_load);
				}
			}
			finally
			{
				s_loading = false;
			}
		}

		private static void Load(PendingLoad p_load)
		{
			if (!p_load.Additive)
			{
				foreach (GameObject l_object in new List<GameObject>(s_gameObjects))
				{
					if (!l_object.m_destroyed && l_object.m_transform.m_parent == null && !l_object.m_dontDestroyOnLoad)
					{
						DestroyImmediate(l_object);
					}
				}
			}
			s_scenes[p_load.Name]();
			p_load.Operation.m_isDone = true;
			if (p_load.Additive)
			{
				return;
			}
			s_loadedLevelName = p_load.Name;
			s_loadedLevel = s_sceneNames.IndexOf(p_load.Name);
			s_levelLoadTime = Time.s_time;
			object[] l_arguments = new object[] { s_loadedLevel };
			foreach (MonoBehaviour l_behaviour in new List<MonoBehaviour>(s_behaviours))
			{
				if (l_behaviour.m_destroyed || !l_behaviour.m_awoken || !l_behaviour.m_gameObject.activeInHierarchy)
				{
					continue;
				}
				MethodInfo l_method = FindMethod(l_behaviour.GetType(), "OnLevelWasLoaded", 1);
				if (l_method != null)
				{
					Call(l_method, l_behaviour, l_arguments);
				}
			}
		}

		#endregion

		#region Reset

		internal static void Reset()
		{
			s_loads.Clear();
			s_destroys.Clear();
			s_invokes.Clear();
			foreach (Coroutine l_coroutine in s_coroutines)
			{
				l_coroutine.m_done = true;
			}
			s_coroutines.Clear();
			// OnDestroy code may make new objects: a few rounds until none is left.
			for (int l_round = 0; l_round < 4 && s_gameObjects.Exists(p_object => !p_object.m_destroyed); l_round++)
			{
				foreach (GameObject l_object in new List<GameObject>(s_gameObjects))
				{
					if (!l_object.m_destroyed && l_object.m_transform.m_parent == null)
					{
						DestroyImmediate(l_object);
					}
				}
			}
			foreach (Object l_object in new List<Object>(s_objects))
			{
				if (!l_object.m_destroyed)
				{
					l_object.DestroyNow();
				}
			}
			s_objects.Clear();
			s_gameObjects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			s_batchPending.Clear();
			s_batchDepth = 0;
			s_scenes.Clear();
			s_sceneNames.Clear();
			s_inFrame = false;
			s_loading = false;
			s_fixedAccumulator = 0f;
			s_removedSinceCompact = 0;
			s_loadedLevelName = "";
			s_loadedLevel = 0;
			s_levelLoadTime = 0f;
			Time.Reset();
			PhysicsStep.Reset();
			Input.Reset();
			GuiPass.Reset();
		}

		#endregion
	}
}
