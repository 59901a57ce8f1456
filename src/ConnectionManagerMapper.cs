/*
 * Converts connection-manager data to and from server EsObjects. A logout request is written as a
 * single boolean, and a logout response is read back as a ConnectionManagerEvent. Both directions
 * use the same key string, each on its own object.
 */
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;
using com.branevia.ballistic.network.mapping;

internal class ConnectionManagerMapper
{
    private class MappingConstants
    {
        internal const string SERVER_LOGOUT_EVENT_SUCCESS = "b";

        internal const string SERVER_LOGOUT_REQUEST_FREE_AFTER_SAVE = "b";
    }

    internal static EsObject LogoutRequestToEsObject(ConnectionManagerRequest p_request)
    {
        var esObject = new EsObject();
        esObject.setBoolean(ConnectionManagerMapper.MappingConstants.SERVER_LOGOUT_REQUEST_FREE_AFTER_SAVE, p_request.ReleaseProfileAfterSave);

        return esObject;
    }

    internal static ConnectionManagerEvent EsObjectToConnectionManagerEvent(EsObject p_data)
    {
        // If the key is missing, the default argument makes the result false.
        return new ConnectionManagerEvent(p_data.getBoolean(ConnectionManagerMapper.MappingConstants.SERVER_LOGOUT_EVENT_SUCCESS, false));
    }
}
