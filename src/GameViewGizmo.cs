/*
 * Editor-only holder of ScriptableObjects: it runs in edit mode, destroys its own GameObject once
 * play mode starts, and Add and Remove keep the list free of duplicates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GameViewGizmo : MonoBehaviour
{
    public List<ScriptableObject> List;
	public Action<Vector2> MouseInputReceived;

    private void Awake()
    {
    }

    private void Start()
    {
		if(Application.isPlaying)
        	GameObject.Destroy(gameObject);
    }

    private void OnEnable()
    {		
		if(Application.isPlaying)
        	GameObject.Destroy(gameObject);
    }

    public void Add(ScriptableObject p_target)
    {
        if (List.Contains(p_target))
            return;

        List.Add(p_target);
    }

    public void Remove(ScriptableObject p_target)
    {
        if (!List.Contains(p_target))
            return;

        List.Remove(p_target);
    }
}
