// Completes the vendored StrangeIoC signal fragment (IBaseSignal, SignalException) with the one-argument signal.
using System;
using System.Collections.Generic;
using strange.extensions.signal.api;

namespace strange.extensions.signal.impl
{
	/// <summary>
	/// Signal carrying one value of type T. Listeners are called in the order they were added; a
	/// listener added with AddOnce is removed before its one call. Typed and untyped (IBaseSignal)
	/// listeners share the one ordered list.
	/// </summary>
	public class Signal<T> : IBaseSignal
	{
		/// <summary>
		/// One registration: either the typed or the untyped callback is set.
		/// </summary>
		private class Listener
		{
			public Action<T> Typed;
			public Action<IBaseSignal, object[]> Untyped;
			public bool Once;
		}

		private List<Listener> m_listeners = new List<Listener>();

		#region Typed listeners

		/// <summary>
		/// Adding a callback that is already listening (the same way) does nothing.
		/// </summary>
		public void AddListener(Action<T> p_callback)
		{
			Add(p_callback, null, false);
		}

		public void AddOnce(Action<T> p_callback)
		{
			Add(p_callback, null, true);
		}

		/// <summary>
		/// Removes the callback, whether added with AddListener or AddOnce.
		/// </summary>
		public void RemoveListener(Action<T> p_callback)
		{
			m_listeners.RemoveAll(l => l.Typed != null && l.Typed.Equals(p_callback));
		}

		/// <summary>
		/// Calls the listeners registered when the dispatch starts; ones added during it wait for the
		/// next dispatch.
		/// </summary>
		public void Dispatch(T p_value)
		{
			Listener[] listeners = m_listeners.ToArray();
			object[] args = null;
			foreach (Listener listener in listeners)
			{
				if (listener.Once)
				{
					m_listeners.Remove(listener);
				}
				if (listener.Typed != null)
				{
					listener.Typed(p_value);
				}
				else
				{
					if (args == null)
					{
						args = new object[] { p_value };
					}
					listener.Untyped(this, args);
				}
			}
		}

		#endregion

		#region IBaseSignal

		/// <summary>
		/// Dispatches p_args[0] as the value.
		/// </summary>
		public void Dispatch(object[] p_args)
		{
			Dispatch((T)p_args[0]);
		}

		public void AddListener(Action<IBaseSignal, object[]> p_callback)
		{
			Add(null, p_callback, false);
		}

		public void AddOnce(Action<IBaseSignal, object[]> p_callback)
		{
			Add(null, p_callback, true);
		}

		public void RemoveListener(Action<IBaseSignal, object[]> p_callback)
		{
			m_listeners.RemoveAll(l => l.Untyped != null && l.Untyped.Equals(p_callback));
		}

		public List<Type> GetTypes()
		{
			return new List<Type> { typeof(T) };
		}

		#endregion

		private void Add(Action<T> p_typed, Action<IBaseSignal, object[]> p_untyped, bool p_once)
		{
			foreach (Listener listener in m_listeners)
			{
				if (listener.Once == p_once && Equals(listener.Typed, p_typed) && Equals(listener.Untyped, p_untyped))
				{
					return;
				}
			}
			m_listeners.Add(new Listener { Typed = p_typed, Untyped = p_untyped, Once = p_once });
		}
	}
}
