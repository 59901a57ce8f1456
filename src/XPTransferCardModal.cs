/*
 * Shows the XP reward card for a hero. CallIn hides the continue button, waits a second, shows the
 * modal and brings the card in, then starts its animation after another second. StartCard passes
 * the XP figures, hero name and picture, and this modal to the card. StartBarSound and
 * StopBarSound loop the bar sound, and OnCardEnded brings back the continue button.
 */
using System.Collections.Generic;
using UnityEngine;

public class XPTransferCardModal : BallisticScreen {
    
    [SerializeField()]
    private XPCardComponent m_card;
    
    private AudioSource m_audio;
    
    [SerializeField()]
    private AudioClip m_levelUpBarSound;
    
    public List<Texture> HeroTextures;
    
    private bool m_started;
    
    [SerializeField()]
    private UIButtonMultiTarget m_continueButton;
    
    public float BarFillSpeed = 0.5f;
    
    protected XPTransferModalController m_controller {
        get {
            return base.m_controller as XPTransferModalController;
        }
    }
    
    protected override void Start() {
        if (m_started) {
            return;
        }
        base.Start();
        // Reuses an AudioSource already on the object and adds one only if none exists.
        if ((m_audio == null)) {
            m_audio = gameObject.GetComponent<AudioSource>();
            if ((m_audio == null)) {
                m_audio = gameObject.AddComponent<AudioSource>();
            }
        }
        m_started = true;
    }
    
    public System.Collections.IEnumerator CallIn() {
        m_continueButton.gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        this.Show();
        m_card.CallIn();
        yield return new WaitForSeconds(1f);
        m_card.StartCardAnimation();
    }
    
    public void StartCard(com.branevia.ballistic.model.item.game.hero.HeroClass p_class, int p_earnedXp, float p_previousXpPercent, float p_earnedXpPercent, int p_levelUp, float p_newLevelPercent, int p_level) {
        // HeroTextures is indexed by the numeric HeroClass value, so its order must follow that
        // enum.
        m_card.StartCard(this, NGUILocalization.Localize((("item_" + p_class.ToString().ToLower()) + "_name")), p_earnedXp, p_previousXpPercent, p_earnedXpPercent, HeroTextures[((int)(p_class))], p_levelUp, p_newLevelPercent, BarFillSpeed, p_level);
    }
    
    public void StartBarSound() {
        // Runs Start early so the AudioSource exists if sound starts before Unity's own Start.
        if (!m_started) {
            Start();
        }
        m_audio.loop = true;
        m_audio.clip = m_levelUpBarSound;
        m_audio.Play();
    }
    
    public void StopBarSound() {
        m_audio.Stop();
    }
    
    public void OnCardEnded() {
        m_continueButton.gameObject.SetActive(true);
    }
}
