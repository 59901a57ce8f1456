using System;
using UnityEngine;
using System.Collections.Generic;
using Ballistic.Appendages;


/// <summary>
/// weapon skin definition holds a list of materials to replace on the weapon renderers as well as appendages to instantiate on the weapon.
/// </summary>
public class WeaponSkinDefinition : MonoBehaviour
{
    [Serializable]
    public class RendererReplacementInfo
    {
        public string PathToRenderer; //relative to the skin static data object 
        public int MaterialIndex;
    }

    [Serializable]
    public class MaterialPair
    {
        public Material MaterialToReplace;
        public Material SkinMaterial;
        public List<RendererReplacementInfo> RenderersToReplace;
    }

    public List<Transform> TargetWeapons;
    public List<MaterialPair> FirstPerson;
    public List<MaterialPair> ThirdPerson;

    Dictionary<Transform, List<Renderer>> m_testingRenderers;

    /// <summary>
    /// Discards the third person list, so after this only first person data can be applied.
    /// </summary>
    public void ProcessForFirst(bool p_clearAppendages = false)
    {
        ProcessRenderersToReplace(FirstPerson);
        ThirdPerson = null;

        //clear third person appendages
        if (p_clearAppendages)
        {
            foreach(var a in GetComponentsInChildren<Appendage>(true))
            {
                //if the attachment point starts with "thirdperson"
                if(a.PointToAttachTo.ToString().ToLower().StartsWith("thirdperson"))
                {
                    // Appendages are matched by the enum name of their attach point,
                    // case-insensitively; destroying with the asset flag set also works on prefab
                    // assets.
                    DestroyImmediate(a.gameObject, true);
                }
            }
        }
    }

    /// <summary>
    /// Discards the first person list, so after this only third person data can be applied.
    /// </summary>
    public void ProcessForThird(bool p_clearAppendages = false)
    {
        FirstPerson = null;
        ProcessRenderersToReplace(ThirdPerson);

        //clear first person appendages
        if (p_clearAppendages)
        {
            foreach(var a in GetComponentsInChildren<Appendage>(true))
            {
                //if the attachment point starts with "firstperson"
                if(a.PointToAttachTo.ToString().ToLower().StartsWith("firstperson"))
                {
                    DestroyImmediate(a.gameObject, true);
                }
            }
        }
    }


    /// <summary>
    /// Records, for every pair, each renderer path relative to its target weapon plus the slot
    /// index that holds the material to replace.
    /// </summary>
    void ProcessRenderersToReplace(List<MaterialPair> p_part)
    {
        //for all pairs
        foreach (MaterialPair pair in p_part)
        {
            // A pair with only one material set uses it for both sides.
            if (pair.MaterialToReplace == null && pair.SkinMaterial != null)
                pair.MaterialToReplace = pair.SkinMaterial;

            if (pair.MaterialToReplace != null && pair.SkinMaterial == null)
                pair.SkinMaterial = pair.MaterialToReplace;


            // The list is rebuilt from scratch, so earlier entries are dropped.
            pair.RenderersToReplace = new List<RendererReplacementInfo>();

            //for given weapon
            foreach (Transform item in TargetWeapons)
            {
                //for all renderers
                foreach (Renderer r in item.GetComponentsInChildren<Renderer>(true))
                {
                    //find all that match the required materials
                    for (int l = 0; l < r.sharedMaterials.Length; l++)
                    {
                        if (r.sharedMaterials[l] == pair.MaterialToReplace)
                        {
                            RendererReplacementInfo node = new RendererReplacementInfo();
                            node.PathToRenderer = TransformTools.GetPath(r.transform, item);
                            node.MaterialIndex = l;

                            pair.RenderersToReplace.Add(node);

                            //if for third person, duplicate/tweak path to pickup lod_A,B child renderers
                            string[] p = node.PathToRenderer.Split('/');

                            // For "Gun_3rd/Gun_LOD_A/Mesh" a second entry "Gun_LOD_A/Mesh" is
                            // added, so the path also resolves from a root one level lower.
                            if (p.Length >= 2 && p[0].EndsWith("_3rd"))
                            {
                                if (p[1].EndsWith("_LOD_A") || p[1].EndsWith("_LOD_B"))
                                {
                                    RendererReplacementInfo dupe = new RendererReplacementInfo();
                                    dupe.PathToRenderer = node.PathToRenderer.Substring(node.PathToRenderer.IndexOf("/") + 1);
                                    dupe.MaterialIndex = l;

                                    pair.RenderersToReplace.Add(dupe);
                                }
                            }
                        }
                    }
                }
            }

            //clear hot assigned material
            pair.MaterialToReplace = null;
        }

        // The weapons list is consumed; it has to be reassigned before processing again.
        TargetWeapons = null;
    }

    /// <summary>
    /// Stored paths are changed in place, so each call strips one more leading segment.
    /// </summary>
    public void ApplyFor3dView(Transform p_weaponRoot)
    {
        //we switch the configured values because the 3D stuff will have the weapon as its own root, which means paths should be relative to that instead of relative to firstpersoncharacter/gun or thirdPerson
        foreach (MaterialPair pair in FirstPerson)
        {
            foreach (RendererReplacementInfo info in pair.RenderersToReplace)
            {
                // "Gun/Body/Mesh" becomes "Body/Mesh"; a path without "/" gives IndexOf -1 and is
                // left unchanged.
                info.PathToRenderer = info.PathToRenderer.Substring(info.PathToRenderer.IndexOf("/") + 1);
            }
        }

        Apply(p_weaponRoot, true);
    }


    /// <summary>
    /// Evaluates the item references of this skin instance and grabs their associated renderers underneath the specified weapon GameObject and assigns a new material to specified on both lod versions of the renderers for specified person class as well as to cover a 3rd person character context.
    /// </summary>
    /// <param name="p_weaponRoot">the weapon GameObject to look for renderers</param>
    /// <param name="p_isFirstPerson">if true, the first person round of renderers will replace materials with skin info, otherwise, will replace for third person</param>
    /// <param name="p_duplicateMaterials">should this method duplicate the specified materials to make it safe for use on one instance of a weapon (shooter, not walker)?</param>
    public void Apply(Transform p_weaponRoot, bool p_isFirstPerson, bool p_duplicateMaterials = false, List<Material> m_duplicatedMaterialsList = null)
    {
        //for target person section
        List<MaterialPair> pairs = FirstPerson;

        if (!p_isFirstPerson)
            pairs = ThirdPerson;

        //for all pairs
        foreach (MaterialPair pair in pairs)
        {
            //duplicated material if necessary
            Material materialToUse = pair.SkinMaterial;

            // m_duplicatedMaterialsList must be non-null here; the copies are added to it so the
            // caller can release them.
            if (p_duplicateMaterials)
            {
                materialToUse = Instantiate(pair.SkinMaterial) as Material;
                m_duplicatedMaterialsList.Add(materialToUse);
            }

            foreach (RendererReplacementInfo node in pair.RenderersToReplace)
            {
                // Paths that do not resolve, or resolve to a transform without a renderer, are
                // skipped silently.
                Transform trans = p_weaponRoot.Find(node.PathToRenderer);

                if (trans != null)
                {
                    Renderer targetRenderer = trans.renderer;

                    if (targetRenderer != null)
                    {
                        // sharedMaterials returns a copy of the array, so the edited array has to
                        // be assigned back; MaterialIndex must be below its length.
                        Material[] assignedMaterials = targetRenderer.sharedMaterials;
                        assignedMaterials[node.MaterialIndex] = materialToUse;

                        targetRenderer.sharedMaterials = assignedMaterials;
                    }
                }
            }
        }

        ApplyAppendages(p_weaponRoot);
    }

    /// <summary>
    /// Matches materials by name instead of by recorded path, for weapons shown in the editor.
    /// </summary>
    public void ApplyForTesting(List<Transform> p_roots,bool p_isFirst)
    {
        if (m_testingRenderers == null)
            m_testingRenderers = new Dictionary<Transform, List<Renderer>>();

        //for each weapon root instance
        foreach (Transform root in p_roots)
        {
            if (root == null)
                continue;

            //for all renderers
            foreach (Renderer r in root.GetComponentsInChildren<Renderer>())
            {
                Material[] assignedMaterials = r.sharedMaterials;

                for (int i = 0; i < assignedMaterials.Length; i++)
                {
                    //param passed in?
                    List<MaterialPair> pairs = FirstPerson;

                    if (!p_isFirst)
                        pairs = ThirdPerson;

                    //for all pairs
                    foreach (MaterialPair pair in pairs)
                    {
                        // Instanced materials carry a "(Instance)" suffix, so it is removed before
                        // comparing with the source name.
                        string name = assignedMaterials[i].name.Replace("(Instance)", string.Empty).Trim();

                        if (pair.MaterialToReplace != null && name == pair.MaterialToReplace.name)
                        {
                            assignedMaterials[i] = pair.SkinMaterial;

                            // A pair without a skin material keeps the original material.
                            if(assignedMaterials[i] == null)
                                assignedMaterials[i] = pair.MaterialToReplace;
                        }
                    }
                }

                //re-apply materials
                r.sharedMaterials = assignedMaterials;
            }

            ApplyAppendages(root);
						
        }
    }

    /// <summary>
    /// Uses the first AppendageRoot under the root, then one in the parents, and only adds a new
    /// one when neither exists.
    /// </summary>
    void ApplyAppendages(Transform p_root)
    {
        AppendageRoot appRoot = null;

        AppendageRoot[] ar = p_root.GetComponentsInChildren<AppendageRoot>(true);

        if (ar != null && ar.Length > 0)
        {
            appRoot = ar[0];
        }
        else
        {
            appRoot = TransformTools.FindInParents<AppendageRoot>(p_root);

            if (appRoot == null)
            {
                appRoot = p_root.gameObject.AddComponent<AppendageRoot>();
            }
        }

        foreach (Appendage existing in p_root.GetComponentsInChildren<Appendage>(true))
        {
            // Destroy is deferred to the end of the frame, so the old appendages are still present
            // while the new ones are attached.
            GameObject.Destroy(existing.gameObject);
        }

        //loop skin appendages
        foreach (var a in GetComponentsInChildren<Appendage>(true))
        {
            // Only appendages active on themselves are copied; activeSelf ignores the parents'
            // state.
            if (a.gameObject.activeSelf == false)
                continue;

            //can it be attachd to the specified root?
            if (appRoot.CanAttach(a))
            {
                Appendage instance = Instantiate(a) as Appendage;

                appRoot.Attach(instance, true);
            }
        }
    }
}
