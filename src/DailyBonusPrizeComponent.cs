/*
 * Shows one daily bonus prize: a label with the given text and a PNG texture fetched
 * asynchronously through TextureLoader.
 */
using UnityEngine;
using com.branevia.platform;

public class DailyBonusPrizeComponent : MonoBehaviour
{
    [SerializeField] private UITexture m_prizeTexture;
    [SerializeField] private UILabel m_prizeLabel;

    internal void SetPrize(InGameCurrency p_currency, string p_localizationKey, string p_prizeTextureName)
    {
        m_prizeLabel.text = p_localizationKey;

        // Load texture.
        TextureLoader.Instance.GetTexture(GetPrizeUrl(p_prizeTextureName), TextureLoader.ImageFileFormat.Png, OnTextureLoaded);
    }

    private string GetPrizeUrl(string p_prizeTextureName)
    {
        // e.g. "coins.png" gives "lockbox_prize_textures/coins.png".
        return "lockbox_prize_textures/" + p_prizeTextureName;
    }

    private void OnTextureLoaded(string p_textureName, Texture2D p_texture)
    {
        // A failed load leaves whatever texture the widget already showed.
        if (p_texture == null)
        {
            return;
        }

        this.m_prizeTexture.mainTexture = p_texture;
    }
}
