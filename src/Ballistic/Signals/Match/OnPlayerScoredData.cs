/*
 * Holds one scoring event with its points and the kill streak amount.
 */
namespace Ballistic.Signals.Match
{
    internal struct OnPlayerScoredData
    {
        internal ScoreSystem.Event Event;

        internal int Points;
        internal int KillStreakAmount;
    }
}
