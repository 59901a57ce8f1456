/*
 * Rebuilds the textures of the listed procedural materials in a coroutine and reports progress in
 * LoadPercentage as a fraction from 0 to 1. Start, and each level load when ReloadEachScene is
 * set, reset the counters and run LoadProceduralMaterials. That coroutine keeps only
 * ProceduralMaterial entries, starts every rebuild, then polls until each stops processing.
 * LoadSubstances rebuilds a given list without tracking progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadTextures : MonoBehaviour
{
    public List<Material> proceduralMaterials;
    public bool generateAtLoad = false;
    public float LoadPercentage = 0.0f;
    public bool ReloadEachScene = false;

    private float m_AlreadyLoaded = 0.0f;
    private List<ProceduralMaterial> m_validMaterials;

    void Start()
    {
        LoadPercentage = 0.0f;
        m_AlreadyLoaded = 0.0f;
        StartCoroutine(LoadProceduralMaterials());
    }

    private IEnumerator LoadProceduralMaterials()
    {
        if (m_validMaterials == null)
            m_validMaterials = new List<ProceduralMaterial>();
        else
            m_validMaterials.Clear();

        foreach (var mat in proceduralMaterials)
        {
            if (mat == null)
                continue;

            var substance = mat as ProceduralMaterial;

            if (substance == null)
                continue;

            m_validMaterials.Add(substance);
        }
        // Marks materials already counted, so each adds to m_AlreadyLoaded only once.
        var wasLoaded = new bool[m_validMaterials.Count];

        yield return null;
        for (int i = 0; i < m_validMaterials.Count; ++i)
            m_validMaterials[i].RebuildTextures();
        // Polls every 0.1 s; with no valid materials the loop is skipped and LoadPercentage stays
        // 0.
        while (m_AlreadyLoaded < m_validMaterials.Count)
        {
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < m_validMaterials.Count; ++i)
                if (!wasLoaded[i] && !m_validMaterials[i].isProcessing)
                {
                    wasLoaded[i] = true;
                    m_AlreadyLoaded++;
                    // With 4 materials, the third to finish sets 3 / 4 = 0.75; m_AlreadyLoaded is
                    // a float, so the division keeps the fraction.
                    LoadPercentage = m_AlreadyLoaded / m_validMaterials.Count;
                }
        }
    }

    public static void LoadSubstances(List<ProceduralMaterial> p_materials)
    {
        if (p_materials == null)
            return;
        foreach (var mat in p_materials)
        {
            if (mat == null)
                continue;

            var substance = mat as ProceduralMaterial;

            if (substance == null)
                continue;

            substance.RebuildTextures();
        }
    }

    public void OnLevelWasLoaded(int p_level)
    {
        if (ReloadEachScene)
        {
            LoadPercentage = 0.0f;
            m_AlreadyLoaded = 0.0f;
            StartCoroutine(LoadProceduralMaterials());
        }
    }
}
