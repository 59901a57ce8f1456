/*
 * Carries a party's map, game mode and bracket; the parameterless form uses the any-map, any-mode,
 * bracket 0 defaults.
 */
namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when the party info is updated.
    /// </summary>
    public class PartyUpdateInfoEvent : PartyEvent {
        public PartyUpdateInfoEvent() {
            // global:: names the top-level GameMap type, so this line does not depend on how the
            // same-named GameMap property resolves inside this class.
            GameMap = global::GameMap.ANY;
            GameMode = GameModeType.Any;
            Bracket = 0;
        }

        public PartyUpdateInfoEvent(
            GameMap m_gameMap,
            GameModeType m_gameMode,
            byte p_bracket) {
            GameMap = m_gameMap;
            GameMode = m_gameMode;
            Bracket = p_bracket;
        }

        public GameMap GameMap { get; private set; }

        public GameModeType GameMode { get; private set; }

        public byte Bracket { get; private set; }

        public override string ToString() {
            return string.Format("(PartyUpdateInfoEvent GameMap={0}, " +
                "GameMode={1}, Bracket={2})",
                GameMap.ToString(),
                GameMode.ToString(),
                Bracket.ToString());
        }
    }
}
