/*
 * Debug overlay that, each frame while enabled, writes the local character's skill modifiers,
 * abilities and computed totals into two NGUI labels. The key press cycles a four-step mode (0
 * off, 1 left panel, 2 right panel, 3 both) that controls panel visibility and which text is
 * rebuilt.
 */
using System;
using UnityEngine;

/// <summary>
/// Used to display info about skill buffs in the form of on-screen labels.  Prints stuff out by category and shows stuff like total values as well.  Only kept in debug builds; the display mode is switched with the L key.
/// </summary>
public class SkillOnScreenDebug : MonoBehaviour 
{
    public KeyCode KeyToSwitchModes = KeyCode.L;
    public bool DebugOn;
    public UIPanel DebugPanelLeft;
    public UILabel DebugLabelLeft;

    public UIPanel DebugPanelRight;
    public UILabel DebugLabelRight;

    /// <summary>
    /// Current display mode in the range 0 to 3, advanced by SwitchDebug.
    /// </summary>
    private int m_mode = 0;
    LocalCharacter m_localChar;

    void Awake()
    {
        // The character may not exist yet at Awake, so Update keeps retrying the lookup until it
        // succeeds.
        if (LocalCharacter.Instance != null)
            {
                m_localChar = LocalCharacter.Instance;
            }

        if (!Debug.isDebugBuild)
        {

                // Removes only this component outside debug builds, so Update never runs and the
                // panels keep whatever state they already had.
                Destroy (this);
        }

    }
    void Update()
    {
        if(m_localChar == null)
        {
            m_localChar = LocalCharacter.Instance;
        }
        if(Input.GetKeyDown(KeyCode.L))
        {
            SwitchDebug();
        }

        if (DebugOn)
            UpdateValues();
	}

    /// <summary>
    /// Modes wrap 3 back to 0. DebugOn is set true in mode 1 and false only in mode 0, so it stays
    /// true through modes 2 and 3 and values keep updating.
    /// </summary>
    private void SwitchDebug()
    {
        if (m_mode != 3)
            m_mode += 1;
        else
            m_mode = 0;

        switch (m_mode)
        {
            case 0:
                NGUITools.SetActive(DebugPanelLeft.gameObject, false);
                NGUITools.SetActive(DebugPanelRight.gameObject, false);
                DebugOn = false;

                break;

            case 1:
                DebugOn = true;
                NGUITools.SetActive(DebugPanelLeft.gameObject, true);
                NGUITools.SetActive(DebugPanelRight.gameObject, false);

                break;

            case 2:
                NGUITools.SetActive(DebugPanelLeft.gameObject, false);
                NGUITools.SetActive(DebugPanelRight.gameObject, true);
               

                break;

            case 3:
                NGUITools.SetActive(DebugPanelLeft.gameObject, true);
                NGUITools.SetActive(DebugPanelRight.gameObject, true);


                break;

        }
    }

    private void UpdateValues()
    {
        if (m_localChar == null || DebugLabelLeft == null || DebugLabelRight == null)
            return;

        // The left text is rebuilt in every active mode, including mode 2 where its panel is
        // hidden.
        string nonzeroModifiers = m_localChar.Skills.GetNonZeroModifiers();
        nonzeroModifiers += "\nAbilities:\n";
        nonzeroModifiers += m_localChar.Skills.GetActiveAbilities();
        
        DebugLabelLeft.text = nonzeroModifiers;


        // The right-hand totals are only built when the right panel is visible.
        if (m_mode == 2 || m_mode == 3)
        {
            string _newString = "Totals";
            _newString += "\nMove Speed: " + m_localChar.Skills.GetMoveSpeed();
            _newString += "\nAim mvSpeed: " + m_localChar.Skills.GetAimMoveSpeed();
            _newString += "\nCrouch mvSpeed: " + m_localChar.Skills.GetCrouchMoveSpeed();
            _newString += "\nSprint Duration: " + m_localChar.Skills.GetStamina();
            _newString += "\nSprint Speed: " + m_localChar.Skills.GetSprintMoveSpeed();
            _newString += "\nSprint Recvry time: " + m_localChar.Skills.GetStaminaRecoveryTime();
            _newString += "\nExplosiveRng: " + m_localChar.Skills.GetExplosiveRange();
            _newString += "\nFire Rate: " + m_localChar.Skills.GetFireRate();
            _newString += "\nWeapon Handling: " + m_localChar.Skills.GetWeaponHandling();

            // Effective range is the damage curve's maximum X scaled by the skill multiplier, e.g.
            // 50 × 1.2 = 60.
            _newString += "\nWeapon Range: " + m_localChar.currentWeapon.shootController.shootData.damageCurve.MaxX*m_localChar.Skills.GetWeaponRange();
            
            _newString += "\nSwap Speed: " + m_localChar.Skills.GetWeaponSwapSpeed(true);
            _newString += "\nReload Speed: " + m_localChar.Skills.GetReloadSpeed(true);
            
            _newString += "\nStats";
            // Energy and armor are stored as fractions and shown as percentages, e.g. 0.755
            // becomes 75.5.
            _newString += "\nHP: " + (m_localChar.energy * 100).ToString("#.##") + "/" + (m_localChar.MaxEnergy * 100).ToString("#.##");
            _newString += "\nArmor: " + (m_localChar.armor * 100).ToString("#.##") + "/" + (m_localChar.MaxArmor * 100).ToString("#.##");
            
            DebugLabelRight.text = _newString;
        }

        
    }
}
