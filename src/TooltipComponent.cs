/*
 * Base tooltip content that shows and hides itself by toggling its own GameObject.
 */
using UnityEngine;

public class TooltipComponent : MonoBehaviour
{
    public virtual void Show(bool p_show)
    {
        gameObject.SetActive(p_show);
    }
}
