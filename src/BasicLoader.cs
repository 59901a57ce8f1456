/*
 * Queues executors and runs at most eight at a time. Each load gets a prepared executor, and
 * CheckForNextExecution starts queued ones while slots are free; each finished executor frees its
 * slot and pulls in the next. Images use the shared cache by address, while text does not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasicLoader
{
	private const int MAX_CONNECTIONS = 8;
	
	protected List<BasicExecutor> m_callList;
	protected Queue<BasicExecutor> m_callQueue;

	private BasicLoader ()
	{
		m_callQueue = new Queue<BasicExecutor>();
		m_callList = new List<BasicExecutor>();
	}

	public void LoadImage(string p_key, string p_address, Action<string, object> p_callback)
	{
		ExecutePlatformCall(p_key, p_address, BasicExecutor.ContentType.texture, p_callback, true);
	}
	
	public void LoadText(string p_key, string p_address, Action<string, object> p_callback)
	{
		ExecutePlatformCall(p_key, p_address, BasicExecutor.ContentType.text, p_callback, false);
	}
	
	private void ExecutePlatformCall (string p_key, string p_address, BasicExecutor.ContentType p_contentType, Action<string, object> p_callback, bool p_useCache)
	{
		BasicExecutor exec = BasicExecutor.GetExecutor();
		exec.Prepare(p_key, p_address, p_contentType, p_callback, p_useCache);
		m_callQueue.Enqueue(exec);
		CheckForNextExecution();
	}

	private void ExecutorDone (BasicExecutor executor)
	{
		m_callList.Remove(executor);
		CheckForNextExecution ();
	}

	public void CheckForNextExecution ()
	{
		BasicExecutor executor = null;
		// The loop starts at most one executor per call, because executor is non-null once one is
		// dequeued. Example: with eight running, a ninth waits until one of them reports done.
		while(executor == null && m_callQueue.Count > 0 && m_callList.Count < MAX_CONNECTIONS)
		{
			executor = m_callQueue.Dequeue();
			if(executor != null) {
				// Subscribed before Execute so that an executor which completes inside Execute, on
				// a cache hit or an empty address, still frees its slot and re-enters this method.
				executor.onExecutorDone += ExecutorDone;
				m_callList.Add (executor);
				executor.Execute ();
			}
		} 
	}
}
