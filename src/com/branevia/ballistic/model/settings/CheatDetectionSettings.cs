/*
 * Holds tuning values for three cheat checks, tagged SettingType.CheatDetection. The speed-hack
 * check takes an error margin, a validation window size and an outlier pruning threshold. The
 * packet check takes a counting time window with lower and upper error margins. The hit check
 * takes a distance threshold for invalid hit events. Each value is set once in the constructor.
 */
namespace com.branevia.ballistic.model.settings
{
    public class CheatDetectionSettings : BaseSettings
    {

        public float SpeedHackErrorMargin { get; private set; }
        public int SpeedHackValidationWindowSize { get; private set; }
        public float SpeedHackOutlierPruningThreshold { get; private set; }

        public float PacketCountingTimeWindow { get; private set; }
        public float TooLittlePacketsErrorMargin { get; private set; }
        public float TooManyPacketsErrorMargin { get; private set; }

        public float InvalidHitEventDistanceThreshold { get; private set; }

        /// <summary>
        /// Takes seven positional arguments, six of them floats, so an argument in the wrong slot
        /// still compiles. Keep the call order in step with this order.
        /// </summary>
        public CheatDetectionSettings(float p_speedHackErrorMargin, int p_speedHackValidationWindowSize, float p_speedHackOutlierPruningThreshold, float p_packetCountingTimeWindow, float p_tooLittlePacketsErrorMarginm, float p_tooManyPacketsErrorMargin, float p_invalidHitEventDistanceThreshold) : base(SettingType.CheatDetection)
        {
            this.SpeedHackErrorMargin = p_speedHackErrorMargin;
            this.SpeedHackValidationWindowSize = p_speedHackValidationWindowSize;
            this.SpeedHackOutlierPruningThreshold = p_speedHackOutlierPruningThreshold;

            this.PacketCountingTimeWindow = p_packetCountingTimeWindow;
            this.TooLittlePacketsErrorMargin = p_tooLittlePacketsErrorMarginm;
            this.TooManyPacketsErrorMargin = p_tooManyPacketsErrorMargin;

            this.InvalidHitEventDistanceThreshold = p_invalidHitEventDistanceThreshold;
    }

        public override string ToString()
        {
            // Writes the seven values in constructor order for logging.
            return string.Format("CheatDetectionSettings[SpeedHackErrorMargin={0}, SpeedHackValidationWindowSize={1}, SpeedHackOutlierPruningThreshold={2}PacketCountingTimeWindow={3}, TooLittlePacketsErrorMargin={4}, TooManyPacketsErrorMargin={5}InvalidHitEventDistanceThreshold={6}]", SpeedHackErrorMargin, SpeedHackValidationWindowSize, SpeedHackOutlierPruningThreshold, PacketCountingTimeWindow, TooLittlePacketsErrorMargin, TooManyPacketsErrorMargin, InvalidHitEventDistanceThreshold);
        }
    }
}
