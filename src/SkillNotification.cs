using com.branevia.ballistic.model.item.game.hero.skill;

/// <summary>
/// A skill notice for the HUD, kept by SkillNotificationManager under its Id and changed in place when the
/// same skill and modifier (or bonus) is shown again.
/// </summary>
public class SkillNotification
{
	/// <summary>
	/// "Skill.Modifier" or "Skill.Bonus", e.g. "Bloodlust.Damage".
	/// </summary>
	public string Id;
	public SkillNotificationManager.NotificationType Type;
	public HeroSkill Skill;
	/// <summary>
	/// True when the notice is about Bonus, false when about Modifier.
	/// </summary>
	public bool IsBonus;
	public SkillEnums.ModifierType Modifier;
	public SkillEnums.BonusType Bonus;
	public float ModifierValue;
	/// <summary>
	/// The cap of a cumulative modifier (the bar's full value); -1 when there is none.
	/// </summary>
	public float MaxModifierValue;
	/// <summary>
	/// Seconds the notice stays up; infinity for sticky and cumulative notices, which stay until removed.
	/// </summary>
	public float Duration;
}
