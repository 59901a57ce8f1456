/*
 * Builds the client request that names a resupply location and says whether to activate its
 * station. ToEsObject writes both under action byte 26, and IsValid refuses a request without a
 * location name.
 */
using Electrotank.Electroserver5.Api;

namespace com.branevia.ballistic.network.request
{
    public class ResupplyRequest : GameClientNetworkEvent
    {
        private const string LOCATION_NAME = "l";
        private const string ACTIVATE_STATION = "e";

        private string m_resupplyLocationName;
        private bool m_activateStation;

        public ResupplyRequest(string p_resupplyLocationName, bool p_activateStation)
            : base()
        {
            m_resupplyLocationName = p_resupplyLocationName;
            m_activateStation = p_activateStation;
        }

        /// <summary>
        /// Both properties can be written, so the values can change between construction and
        /// serialization.
        /// </summary>
        public string ResupplyLocationName
        {
            get
            {
                return m_resupplyLocationName;
            }
            set
            {
                m_resupplyLocationName = value;
            }
        }

        public bool ActivateStation
        {
            get
            {
                return m_activateStation;
            }
            set
            {
                m_activateStation = value;
            }
        }

        override public EsObject ToEsObject()
        {
            // Extends the object the base serializer returns instead of a fresh one, so it keeps
            // whatever the base writes.
            EsObject obj = base.ToEsObject();

            obj.setByte("a", 26);

            // The name is written as given, with no check at this point.
            obj.setString(ResupplyRequest.LOCATION_NAME, m_resupplyLocationName);
            obj.setBoolean(ResupplyRequest.ACTIVATE_STATION, m_activateStation);

            return obj;
        }

        /// <summary>
        /// Null or empty names fail; for example, "" returns false.
        /// </summary>
        public override bool IsValid()
        {
            return !string.IsNullOrEmpty(m_resupplyLocationName);
        }

        override public string ToString()
        {
            return string.Format("[ResupplyRequest: ResupplyLocationName={0}, ActivateStation={1}]", ResupplyLocationName, ActivateStation);
        }
    }
}
