using UnityEngine;
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// Carries one hit from shooter to victim, with the server's resulting life, armor and second wind
/// values on the way back.
/// </summary>
public class UserHitEvent : GameClientNetworkEvent
{
	/// <summary>
	/// Gets the user being hit identifier.
	/// </summary>
	private const string USER_BEING_HIT_ID = "uh";

	/// <summary>
	/// Gets the victim body part hit.
	/// </summary>
	private const string BODY_PART = "b";

	/// <summary>
	/// Gets the damage delt by the player.
	/// </summary>
	private const string DAMAGE = "d";

	/// <summary>
	/// Gets the victim pet hit.
	/// </summary>
	private const string PET_HIT = "p";

    /// <summary>
    /// Gets whether the shot was made with the second function.
    /// </summary>
    private const string IS_SECOND_FUNCTION = "f";

	/// <summary>
	/// Gets the damage delt to armor by the player.
	/// </summary>
	private const string DAMAGE_INT = "di";

	/// <summary>
	/// Gets a value indicating whether the user who was hit suffered a headshot.
	/// </summary>
	private const string HEADSHOT = "h";

	/// <summary>
	/// Gets the shooter's position.
	/// </summary>
	private const string SHOOTER_POSITION = "s";

	/// <summary>
	/// Gets the position of the player being damaged.
	/// </summary>
	private const string VICTIM_POSITION = "v";

	/// <summary>
	/// Gets type of the weapon.
	/// </summary>
	private const string WEAPON_CLASS = "w";

	/// <summary>
	/// Gets the name of the weapon.
	/// </summary>
	private const string WEAPON_MODEL = "m";

	/// <summary>
	/// Gets the weapon identifier.
	/// </summary>
	private const string WEAPON_ID = "wi";

	/// <summary>
	/// Gets the hit effect identifier.
	/// </summary>
	private const string HIT_EFFECT = "he";

	/// <summary>
	/// Gets the remaining life of the victim.
	/// </summary>
	private const string REMAINING_LIFE = "l";

	/// <summary>
	/// Gets the shots fired.
	/// </summary>
	private const string SHOTS_FIRED = "sf";

	/// <summary>
	/// Gets the remaining armor of the victim.
	/// </summary>
	private const string REMAINING_ARMOR = "ra";

	/// <summary>
	/// Gets the second wind recover time.
	/// </summary>
	private const string SECOND_WIND_RECOVER_TIME = "sw";

	/// <summary>
	/// Gets the second wind recover life.
	/// </summary>
	private const string SECOND_WIND_RECOVER_LIFE = "sl";

    private const string DELTA_LIFE = "dl";

    private const string DELTA_ARMOR = "da";
	/// <summary>
	/// Gets or sets the victim game client identifier.
	/// </summary>
	/// <value>The victim game client identifier.</value>
	private int m_victimGameClientId;

	/// <summary>
	/// The victim game client
	/// </summary>
	public GameClient victimGameClient;

	/// <summary>
	/// The body part hit.
	/// </summary>
	public int bodyPartHit;

	/// <summary>
	/// The damage delt.
	/// </summary>
	public float damage;

	/// <summary>
	/// Determine if the player suffered a headshot.
	/// </summary>
	public bool headshot = false;

	/// <summary>
	/// The victim position.
	/// </summary>
	public Vector3 victimPosition;

	/// <summary>
	/// The shooter position.
	/// </summary>
	public Vector3 shooterPosition;

	/// <summary>
	/// The weapon category.
	/// </summary>
	public WeaponCategory weaponCategory;

	/// <summary>
	/// The weapon model.
	/// </summary>
	public string weaponModel;

	/// <summary>
	/// The weapon identifier.
	/// </summary>
	public string weaponId;

	/// <summary>
	/// The effect carried by a hit.
	/// </summary>
	private int m_effect = 0;

	/// <summary>
	/// The victim's remaining life.
	/// </summary>
	public float VictimRemainingLife;

	/// <summary>
	/// shotsFired
	/// </summary>
	public int shotsFired = 0;

	/// <summary>
	/// The victim's remaining armor.
	/// </summary>
	public float VictimRemainingArmor;

	/// <summary>
	/// The victim's second wind recover time.
	/// </summary>
	public float VictimSecondWindRecoverDuration;

	/// <summary>
	/// The victim's second wind recover life.
	/// </summary>
	public float VictimSecondWindRecoverLife;
	//Used to know which pet is Hit
	public byte PetHit;
    //Used to know if the shot of the fps was made with shoot1 or shoot2
    public bool IsSecondFunction;

	public UserHitEvent() : base()
	{
	}

	public UserHitEvent(EsObject data) : base(data)
	{
		bodyPartHit = data.getInteger(UserHitEvent.BODY_PART);
		damage = data.getFloat(UserHitEvent.DAMAGE);
		headshot = data.getBoolean(UserHitEvent.HEADSHOT);
		// Goes through the property setter, so the victim client is looked up here; IsValid fails
		// if the lookup finds none.
		victimGameClientId = data.getInteger(UserHitEvent.USER_BEING_HIT_ID);

		// A missing position falls back to a zero array, giving Vector3.zero instead of an
		// exception.
		float[] shooterPositionArray = data.getFloatArray(UserHitEvent.SHOOTER_POSITION, new float[3]);
		shooterPosition = new Vector3(shooterPositionArray[0], shooterPositionArray[1], shooterPositionArray[2]);

		float[] victimPositionArray = data.getFloatArray(UserHitEvent.VICTIM_POSITION, new float[3]);
		victimPosition = new Vector3(victimPositionArray[0], victimPositionArray[1], victimPositionArray[2]);

		weaponCategory = (WeaponCategory)data.getByte(UserHitEvent.WEAPON_CLASS);
		weaponModel = data.getString(UserHitEvent.WEAPON_MODEL, string.Empty);
		weaponId = data.getString(UserHitEvent.WEAPON_ID, string.Empty);

		m_effect = data.getInteger(UserHitEvent.HIT_EFFECT, 0);

        VictimRemainingLife = data.getFloat(UserHitEvent.REMAINING_LIFE, 0f);

		VictimRemainingArmor = data.getFloat(UserHitEvent.REMAINING_ARMOR, 0f);

		// Zero means no pet was hit.
		PetHit = data.getByte(UserHitEvent.PET_HIT, 0);

        IsSecondFunction = data.getBoolean(UserHitEvent.IS_SECOND_FUNCTION, false);

        DeltaLife = data.getFloat(UserHitEvent.DELTA_LIFE, 0f);
        DeltaArmor = data.getFloat(UserHitEvent.DELTA_ARMOR, 0f);

		// Both second wind keys must be present; if either is missing both values become -1 so
		// callers can tell "not sent" from zero.
		if (data.variableExists(UserHitEvent.SECOND_WIND_RECOVER_TIME) && data.variableExists(UserHitEvent.SECOND_WIND_RECOVER_LIFE))
		{
			VictimSecondWindRecoverDuration = data.getFloat(UserHitEvent.SECOND_WIND_RECOVER_TIME);
			VictimSecondWindRecoverLife = data.getFloat(UserHitEvent.SECOND_WIND_RECOVER_LIFE);
		}
		else
		{
			VictimSecondWindRecoverDuration = -1f;
			VictimSecondWindRecoverLife = -1f;
		}
	}

	/// <summary>
	/// Gets or sets the victim game client identifier.
	/// </summary>
	/// <value>The victim game client identifier.</value>
	public int victimGameClientId
	{
		get
		{
			return m_victimGameClientId;
		}
		set
		{
			m_victimGameClientId = value;
			victimGameClient = NetworkManager.networkManager.gameController.GetClient(m_victimGameClientId);
		}
	}

	public float DeltaLife
	{
		get;
		private set;
	}

	public float DeltaArmor
	{
		get;
		private set;
	}

	/// <summary>
	/// Determines whether a specified hit effect is being executed.
	/// </summary>
	/// <param name="p_effect">The hit effect to test.</param>
	/// <returns><b>true</b>if the effect is being executed; otherwise, <b>false</b>.</returns>
	public bool IsEffectActing(HitEffect p_effect)
	{
		return (p_effect & (HitEffect)m_effect) != 0;
	}

	/// <summary>
	/// Adds the specified effect.
	/// </summary>
	/// <param name="p_effect">The effect to add.</param>
	public void AddEffect(HitEffect p_effect)
	{
		// Bitwise OR, so adding an effect twice changes nothing.
		m_effect |= (int)p_effect;
	}

	/// <summary>
	/// Removes the specified hit effect.
	/// </summary>
	/// <param name="p_effect">The effect to remove.</param>
	public void RemoveEffect(HitEffect p_effect)
	{
		m_effect &= ~(int)p_effect;
	}

	/// <summary>
	/// Resets all effects.
	/// </summary>
	public void ResetEffects()
	{
		m_effect = 0;
	}

	/// <summary>
	/// Action code 6. Remaining life, armor, deltas and pet hit are only read from the server and
	/// never written here.
	/// </summary>
	override public EsObject ToEsObject()
	{
		EsObject obj = base.ToEsObject();
		obj.setByte("a", 6);
		obj.setInteger(UserHitEvent.USER_BEING_HIT_ID, victimGameClientId);
		obj.setInteger(UserHitEvent.BODY_PART, bodyPartHit);
		obj.setFloat(UserHitEvent.DAMAGE, damage);
		obj.setBoolean(UserHitEvent.HEADSHOT, headshot);
		obj.setFloatArray(UserHitEvent.SHOOTER_POSITION, new float[] { shooterPosition.x, shooterPosition.y, shooterPosition.z });
		obj.setFloatArray(UserHitEvent.VICTIM_POSITION, new float[] { victimPosition.x, victimPosition.y, victimPosition.z });
		obj.setByte(UserHitEvent.WEAPON_CLASS, (byte)weaponCategory);
		obj.setString(UserHitEvent.WEAPON_MODEL, weaponModel);
		obj.setString(UserHitEvent.WEAPON_ID, weaponId);
		// shotsFired is written but never read back by the receiving constructor.
		obj.setInteger(UserHitEvent.SHOTS_FIRED, shotsFired);
		obj.setInteger(UserHitEvent.HIT_EFFECT, m_effect);
        obj.setBoolean(UserHitEvent.IS_SECOND_FUNCTION, IsSecondFunction);
		// The model key was already set above; writing it again with the same value changes
		// nothing.
		if (!string.IsNullOrEmpty(weaponModel))
		{
			obj.setString(UserHitEvent.WEAPON_MODEL, weaponModel);
		}
		return obj;
	}

	public override bool IsValid()
	{
		// A hit whose victim is not known locally is dropped.
		return base.IsValid() && victimGameClient != null;
	}

	public override string ToString()
	{
		return "UserHitEvent[" +
		"," + "bodyPartHit=" + bodyPartHit +
		"," + "damage=" + damage +
		"," + "headshot=" + headshot +
        "," + "IsSecondFunction=" + IsSecondFunction +
		"," + "m_effect=" + m_effect +
		"," + "m_victimGameClientId=" + m_victimGameClientId +
		"," + "PetHit=" + PetHit +
		"," + "shooterPosition=" + shooterPosition +
		"," + "shotsFired=" + shotsFired +
		"," + "victimGameClient=" + victimGameClient +
		"," + "victimPosition=" + victimPosition +
		"," + "VictimRemainingArmor=" + VictimRemainingArmor +
		"," + "VictimRemainingLife=" + VictimRemainingLife +
		"," + "VictimSecondWindRecoverDuration=" + VictimSecondWindRecoverDuration +
		"," + "VictimSecondWindRecoverLife=" + VictimSecondWindRecoverLife +
		"," + "weaponCategory=" + weaponCategory +
		"," + "weaponId=" + weaponId +
		"," + "weaponModel=" + weaponModel +
		"]";
	}
}
