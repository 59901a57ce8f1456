/// <summary>
/// An empty MonoBehaviour that declares no fields or methods.
/// </summary>
public class BuyWeaponComponent : UnityEngine.MonoBehaviour
{

}
