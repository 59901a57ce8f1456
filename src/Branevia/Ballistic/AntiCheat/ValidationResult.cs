/*
 * Outcome levels for an anti-cheat check: pass, suspicious, fail or invalid.
 */
namespace Branevia.Ballistic.AntiCheat
{
	public enum ValidationResult
	{
		Pass,
		Suspicious,
		Fail,
		Invalid
	}
}
