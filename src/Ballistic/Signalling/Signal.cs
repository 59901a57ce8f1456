/*
 * Gives each event data type T one shared strange.extensions Signal<T> held in a static field, so
 * every subclass of Signal<T> with the same T shares one listener list. AddOnce listeners are
 * dropped after their first dispatch.
 */
using System;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Ballistic.Signalling
{
	public class Signal< T >
	{
		static private strange.extensions.signal.impl.Signal<T> m_strangeSignal = new strange.extensions.signal.impl.Signal<T>();

		public static void AddListener( Action< T > p_callback )
		{
			m_strangeSignal.AddListener( p_callback );
		}

		public static void RemoveListener( Action< T > p_callback )
		{
			m_strangeSignal.RemoveListener( p_callback );
		}

		public static void AddOnce( Action< T > p_callback )
		{
			m_strangeSignal.AddOnce( p_callback );
		}

		public static void Dispatch( T p_data )
		{
			m_strangeSignal.Dispatch( p_data );
		}
	}
}
