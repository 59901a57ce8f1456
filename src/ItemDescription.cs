/*
 * Holds an item's name, category, availability and an icon for each team. Reset copies the
 * GameObject's name into itemName when the component is added or reset in the editor.
 */
using UnityEngine;

public class ItemDescription : MonoBehaviour
{
    public string itemName;
    public ItemCategory category;
    public bool available;
    public ItemAvailability availability;
    public Texture2D mfaIcon;
    public Texture2D smokeIcon;

    void Reset()
    {
        itemName = this.gameObject.name;
    }
}
