/*
 * Exposes one lockbox prefab's inspector-assigned settings as read-only properties: its lockbox
 * type, box and hover objects, prize renderer, prize glow and audio group name.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.lockbox;

/// <summary>
/// Expected on the root of each custom lockbox model, where the loader fetches it with GetComponent
/// and hands it to the popup controller.
/// </summary>
public class DynamicLockboxConfigComponent : MonoBehaviour
{
    [SerializeField]
    private LockboxType m_type;

    [SerializeField]
    private GameObject m_boxObject;

    [SerializeField]
    private MeshRenderer m_prizeRenderer;

    [SerializeField]
    private AnimatedMaterialProperty m_prizeGlow;

    [SerializeField]
    private GameObject m_hover;
    
    [SerializeField]
    private string m_audioGroup;

    public LockboxType BoxType { get { return m_type; } }
    public GameObject BoxObject { get { return m_boxObject; } }
    public GameObject Hover { get { return m_hover; } }
    public MeshRenderer PrizeRenderer { get { return m_prizeRenderer; } }
    public AnimatedMaterialProperty PrizeGlow { get { return m_prizeGlow; } }
    public string AudioGroup { get { return m_audioGroup; } }
} 
