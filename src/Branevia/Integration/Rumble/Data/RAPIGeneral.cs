/*
 * Holds the general platform settings parsed by RAPIParser.ParseGeneralData and works out, on
 * first read, a local asset location from Unity's Application.dataPath.
 */
using UnityEngine;

namespace Branevia.Integration.Rumble.Data
{
    internal sealed class RAPIGeneral
    {
        /// <summary>
        /// Cache for AssetPath, filled on first read and returned unchanged afterwards.
        /// </summary>
        private string m_assetPath;

        internal RAPIGeneral(string p_channel, string p_gameGukey, string p_assetPath, string p_paywallHost, string p_platformUrl, string p_telemetryUrl, string p_requestId)
        {
            // apply the data values
            Channel = p_channel;
            GameGukey = p_gameGukey;
            CanvasAssetPath = p_assetPath;

            PaywallHost = p_paywallHost;

            PlatformUrl = p_platformUrl;
            TelemetryUrl = p_telemetryUrl;

            RequestId = p_requestId;
        }

        internal string Channel { get; private set; }
        internal string GameGukey { get; private set; }
        internal string CanvasAssetPath { get; private set; }

        /// <summary>
        /// AssetPath is derived from the running platform and does not use CanvasAssetPath, the
        /// value received in the platform data. ToString prints this derived path, so calling it
        /// also fills the cache.
        /// </summary>
        internal string AssetPath
        {
            get
            {
                if (string.IsNullOrEmpty(m_assetPath)) {
                    if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {
                        m_assetPath = Application.dataPath.Remove(Application.dataPath.LastIndexOf("/")) + "/assets";
                    } else {
                        m_assetPath = "file://" + Application.dataPath + "/metadata/media";
                    }
                }

                return m_assetPath;
            }
        }

        internal string PaywallHost { get; private set; }

        internal string PlatformUrl { get; private set; }
        internal string TelemetryUrl { get; private set; }
        internal string RequestId { get; private set; }

        public override string ToString()
        {
            return string.Format("[RAPIGeneral: Channel={0}, GameGukey={1}, AssetPath={2}, PaywallHost={3}, PlatformUrl={4}, TelemetryUrl={5}, RequestId={6}]", 
                Channel, GameGukey, AssetPath, PaywallHost, PlatformUrl, TelemetryUrl, RequestId);
        }
    }
}
