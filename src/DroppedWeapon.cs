/*
 * Gives a dropped weapon a spin, destroys it after lifeTime seconds, and destroys it earlier when
 * a pick event names its droppedID.
 */
using UnityEngine;

public class DroppedWeapon : MonoBehaviour
{
    public int droppedID;
    public int remmainingAmmo;
    public NewWeaponData weaponData;
    public bool[] attachments;
    public string weaponId;


    public float lifeTime=10;

	// Use this for initialization
	void Start () 
    {
        if (rigidbody != null)
        {
            rigidbody.AddTorque((Vector3.right + Vector3.up * 3) * 10, ForceMode.Impulse);
        }
        NetworkManager.networkManager.gameController.onWeaponPick += new OnWeaponPick(OnWeaponPicked);

	}
	
	// Update is called once per frame
	void Update () 
    {
        lifeTime -= Time.deltaTime;
        if ( lifeTime <= 0 )
        {
            Destroy(gameObject);
        }
	
	}

    void OnWeaponPicked(WeaponPickEvent p_evt)
    {
        if (p_evt.droppedWeaponId != this.droppedID)
        {

            return;
        }
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Removing a new delegate built from the same method and target drops the subscription
        // that Start added.
        NetworkManager.networkManager.gameController.onWeaponPick -= new OnWeaponPick(OnWeaponPicked);
    }
}
