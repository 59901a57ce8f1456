/*
 * Drives the local player's on-screen damage effects and keeps post effects in line with the
 * options. Each frame it runs the blood overlay (a low-energy pulse or a hit splash, written to
 * the renderer's "_Multiplier"), prunes destroyed splatters, syncs tonemapping, glow, VSync,
 * anti-aliasing and motion blur to OptionController, and feeds summed desaturation to the
 * tonemapper. The pulse and splash modes share m_timeBlood, so each switch between them resets it.
 * ShowBloodSplash and ShowBloodEffect are called on hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerFXCamera : SingletonBehaviour<PlayerFXCamera>
{
    /// <summary>
    /// ShowBloodEffect checks this cap against m_BloodEffetsOnScreen, and ControlBloodEffects
    /// removes destroyed entries so that new splatters can spawn.
    /// </summary>
    public const int MAX_BLOOD_ON_SCREEN = 3;
    
    public GlowEffect GlowEffect;
    public BallisticTonemapper Tonemapping;
    public AntialiasingAsPostEffect AntiAlias;
    public MonoBehaviour MotionBlur;

    public Material BloodMaterial;
    public AnimationCurve SpeedAppear;
    public AnimationCurve SpeedDisappar;

	public Renderer BlooRenderer;

    //!Blood
    public float BloodTimeToAppear;
    public float BloodTimeToDisappear;

    public AnimationCurve IncreaseBloodSpeed;
    public AnimationCurve PulsingSpeed;

    public float BloodMaxLerp = 0.5f;
    public float EnergyToStartBloodPulse = 0.25f;
    public float EnergyToStartBlendingLifeMultiplier = 0.5f;
    public float LifeMultiplier;
    public bool PulseRamp = false;

    public GameObject[] BloodEffects;
    /// <summary>
    /// The last energy ratio seen by UpdateDesaturate; a drop below it counts as damage.
    /// </summary>
    private float m_lastEnergy = 1.0f;

    //!Desaturate when hit
    public AnimationCurve DesaturateDamageCurve;
    public AnimationCurve DesaturateAmountByDamage;
    private float m_currentDesaturate = 0;

    //!Pulse Ramp calc
    private float m_RampPulseAngle = 0;
    private bool m_RampBackToPulse = false;

    private List<GameObject> m_BloodEffetsOnScreen;

    /// <summary>
    /// Counts up while pulsing or appearing, and counts down from BloodTimeToDisappear while
    /// fading.
    /// </summary>
    private float m_timeBlood = 0;

    private bool m_isBloodPulsing = false;
    private float m_BloodLerp = 0;

    public bool m_BloodScaleUp = false;
    private bool m_disableMotionBlurByPerformance = false;
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // Re-enabling destroys splatters left from the previous activation and resets the overlay
        // to invisible.
        if(m_BloodEffetsOnScreen != null)
        {
            foreach(var t in m_BloodEffetsOnScreen)
                Destroy(t);
            m_BloodEffetsOnScreen.Clear();
        } else {
            m_BloodEffetsOnScreen = new List<GameObject>();
        }

		m_timeBlood = 0;
        m_BloodLerp = 0;
        m_BloodScaleUp = false;
        
        SetBloodBlend(m_BloodLerp);
        BlooRenderer.material.SetFloat("_Life", 0);
    }

    private void OnDisable()
    {
        m_timeBlood = 0;
        m_BloodLerp = 0;
        m_BloodScaleUp = false;

        SetBloodBlend(m_BloodLerp);
        if(BlooRenderer == null)
			return;

        BlooRenderer.material.SetFloat("_Life", 0);
    }

    private void Update()
    {
        UpdateBloodSplash();
        ControlBloodEffects();
        UpdateEffectsBasedOnQuality();
        UpdateDesaturate();
    }

    private void UpdateEffectsBasedOnQuality()
    {
        if(OptionController.CurrentQualityLevel >= OptionPresetLevel.Medium){
            Tonemapping.enabled = true;
            GlowEffect.enabled = true;
        } else{
            Tonemapping.enabled = false;
            GlowEffect.enabled = false;
        }

        //! VSYNC
        var vsync = QualitySettings.vSyncCount == 1 ? true : false;
        // Writes vSyncCount only when it differs from the option, mapping on to 1 and off to 0.
        if(vsync != OptionController.VSync)
        {
            QualitySettings.vSyncCount = OptionController.VSync ? 1 : 0;
        }

        //! AA
        if(AntiAlias != null && AntiAlias.enabled != OptionController.AntiAliasing){
            AntiAlias.enabled = OptionController.AntiAliasing;
        }

        //! MB
        if(MotionBlur != null && MotionBlur.enabled != OptionController.MotionBlur && m_disableMotionBlurByPerformance == false){
            MotionBlur.enabled = OptionController.MotionBlur;
            if(OptionController.MotionBlur)
                MotionBlur.SendMessage("EnableMotionBlur", true);
        }
    }

    private void ControlBloodEffects()
    {
        if(m_BloodEffetsOnScreen == null)
			return;

        // Unity's destroyed objects compare equal to null. After RemoveAt the next element shifts
        // into slot i, so i and m both step back to check that element against the shorter count.
        for(int i = 0, m = m_BloodEffetsOnScreen.Count; i < m; ++i)
        {
            if(m_BloodEffetsOnScreen[i] != null)
                continue;
            
            m_BloodEffetsOnScreen.RemoveAt(i);
            --i;
            --m;
        }
    }

    private void UpdateBloodSplash()
    {
        //! Check if needs to pulse
        if(LocalCharacter.Instance.GetEnergyRatio() <= EnergyToStartBloodPulse){
            if(!m_isBloodPulsing){
                m_timeBlood = 0;
                m_isBloodPulsing = true;
                SetBloodBlend(0);
            }
        }
        else{
            if(m_isBloodPulsing){
                m_timeBlood = 0;
                m_isBloodPulsing = false;
                SetBloodBlend(0);
                BlooRenderer.material.SetFloat("_Life", 0);
            }
        }


        //! Pulse
        if(m_isBloodPulsing)
        {
            // Example: an energy ratio of 0.2 gives lowEnergy 0.8, so with BloodMaxLerp at 0.5 the
            // pulse peaks at a blend of 0.4.
            float lowEnergy = Mathf.Clamp(1f-LocalCharacter.Instance.GetEnergyRatio(), 0, 1);
            float increaseSpeed = IncreaseBloodSpeed.Evaluate(lowEnergy);
            // Each frame the timer advances by the curve value, with no deltaTime scaling, plus
            // the deltaTime added below, so the pulse quickens as energy falls.
            m_timeBlood +=  increaseSpeed;
            float pulsing = PulsingSpeed.Evaluate(m_timeBlood);
            // Mathf.Lerp clamps t to the range 0 to 1, so pulsing values outside that range hold
            // the blend at 0 or at the peak.
            m_BloodLerp = Mathf.Lerp(0, BloodMaxLerp*lowEnergy, pulsing);
            SetBloodBlend(m_BloodLerp);
            m_timeBlood += Time.deltaTime;
        }

        //! Splash Fade in and out
        if(!m_isBloodPulsing)
        {
            float m_lastLerp = 0;
            if(m_BloodScaleUp){
                // Appear phase: evaluates SpeedAppear at the elapsed fraction of BloodTimeToAppear
                // until the curve reaches 1, then sets the timer to BloodTimeToDisappear to begin
                // the fade.
                m_lastLerp = SpeedAppear.Evaluate(m_timeBlood/BloodTimeToAppear);
                m_timeBlood += Time.deltaTime;
                if(m_lastLerp >= 1){
                    m_BloodScaleUp = false;
                    m_timeBlood = BloodTimeToDisappear;
                }
            }else{
                if(m_timeBlood >= 0){
                    // The fade counts the timer down, so SpeedDisappar is read from 1 towards 0.
                    // Once the timer is negative the lerp stays 0 and the overlay is hidden.
                    m_lastLerp = SpeedDisappar.Evaluate(m_timeBlood/BloodTimeToDisappear);
                    m_timeBlood -= Time.deltaTime;
                }
            }

            m_BloodLerp = Mathf.Lerp(0, BloodMaxLerp, m_lastLerp);
            SetBloodBlend(m_BloodLerp);
        }
    }
    
    
    public void ShowBloodSplash()
    {
        // A call made while the splash is still appearing does not restart it; a call during the
        // fade restarts it from 0.
        if(!m_BloodScaleUp){
			m_timeBlood = 0;
			m_BloodScaleUp = true;
        }
    }

    public void ShowBloodEffect(float p_angle, Vector3 p_shooterDirection)
    {
        if(m_BloodEffetsOnScreen.Count >= MAX_BLOOD_ON_SCREEN)
            return;

        // Maps the shooter direction's x and z onto screen x and y. For example, a direction with
        // x 0 and z 1 becomes (0, 1, 0) and places the splatter at the top centre, while x 1 and z
        // 0 places it at the right centre.
        p_shooterDirection.y = p_shooterDirection.z;
        p_shooterDirection.z = 0;
        p_shooterDirection.Normalize();

        Vector3 center = new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0);
        // The offset from the screen centre is at most half the screen size. The z value of 1.5 is
        // the distance in front of the camera that ScreenToWorldPoint uses.
        Vector3 target = center + new Vector3(p_shooterDirection.x * Screen.width*0.5f, p_shooterDirection.y * Screen.height*0.5f, 1.5f);
        
        GameObject fx = Instantiate(BloodEffects[0]) as GameObject;
        fx.transform.position = camera.ScreenToWorldPoint(target);
        fx.transform.parent = transform;
        fx.transform.localRotation = Quaternion.Euler(new Vector3(0,0,Random.Range(0f,360f)));

        m_BloodEffetsOnScreen.Add(fx);

        // Example: at an energy ratio of 0.3 (under the default threshold of 0.5), "_Life" becomes
        // 0.7 times LifeMultiplier.
        if(LocalCharacter.Instance.GetEnergyRatio() <= EnergyToStartBlendingLifeMultiplier){
            BlooRenderer.material.SetFloat("_Life", Mathf.Lerp(0, LifeMultiplier, 1-LocalCharacter.Instance.GetEnergyRatio()));
        }
    }

    public void SetBloodBlend(float blend)
    {
        if(BlooRenderer == null)
            return;
        BlooRenderer.material.SetFloat("_Multiplier", blend);
    }

    private void DisableMotionBlur()
    {
        m_disableMotionBlurByPerformance = true;
        if(MotionBlur != null)
            MotionBlur.enabled = false;
    }

#region desaturate
    private IEnumerator DesaturateEffectRoutine (float p_amount)
    {
        // The routine runs until the time of the damage curve's last key.
        float totalTime = DesaturateDamageCurve.keys[DesaturateDamageCurve.keys.Length-1].time;
		float time = 0;

        while (time < totalTime)
        {
            // Adds this hit's share to the frame's sum, so overlapping hits stack. The share
            // scales with the damage, the amount curve for that damage and the time curve.
            m_currentDesaturate += p_amount * DesaturateAmountByDamage.Evaluate(p_amount) * DesaturateDamageCurve.Evaluate(time);
            time += Time.deltaTime;
            yield return null;
        }
    }

    private void UpdateDesaturate()
    {
        // Applies the sum that coroutines built after the previous Update, clamped to 0..0.7, then
        // clears it so they can rebuild it.
        Tonemapping.DamageFX = Mathf.Clamp(m_currentDesaturate, 0, .7f);
        m_currentDesaturate = 0;

        //! new fx
        if(LocalCharacter.Instance.GetEnergyRatio() < m_lastEnergy)
        {
            // Example: a ratio falling from 1.0 to 0.7 starts a routine with a damage of 0.3.
            float damage = m_lastEnergy - LocalCharacter.Instance.GetEnergyRatio();
            m_lastEnergy = LocalCharacter.Instance.GetEnergyRatio();
            StartCoroutine(DesaturateEffectRoutine(damage));
        } 
        else if(LocalCharacter.Instance.GetEnergyRatio() > m_lastEnergy + 0.01f)
        {
            m_lastEnergy = LocalCharacter.Instance.GetEnergyRatio();
        }
    }
#endregion desaturate
}
