using UnityEngine;

/// <summary>
/// Container subclass that destroys its whole GameObject as soon as it is disabled.
/// </summary>
public class BallisticUIGameLoadContainer : BallisticUIContainer
{
    protected void OnDisable()
    {
        Destroy(gameObject);
    }
}
