/*
 * At start, gives each object in TweenObjects a TweenColor, adding one when it is missing. That
 * tween runs from the enabled color to the disabled color at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorPaletteContainer : MonoBehaviour
{
    public Color[] listOfColorsEnabled = null;

    public Color[] listOfColorsDisabled = null;

    public List<GameObject> TweenObjects = null;

    void Start()
    {
        for (int i = 0; i < TweenObjects.Count; i++)
        {
            // Stops with a warning at the first object that lies beyond either color array;
            // objects before it stay configured.
            if (i >= listOfColorsEnabled.Length || i >= listOfColorsDisabled.Length)
            {
                Debug.LogWarning("Insufficient colors set for the number of objects to initialize", gameObject);
                break;
            }
            TweenColor colorTween = TweenObjects[i].GetComponent<TweenColor>();
            if (colorTween == null)
            {
                colorTween = TweenObjects[i].AddComponent<TweenColor>();
            }
            colorTween.from = listOfColorsEnabled[i];
            colorTween.to = listOfColorsDisabled[i];
        }
    }
}
