/*
 * Holds the Facebook app id and namespace read by RAPIParser.ParseFacebookData, which passes empty
 * strings for keys that read as null; both values are fixed once constructed.
 */
namespace Branevia.Integration.Rumble.Data
{
    internal sealed class RAPIFacebook
    {
        internal RAPIFacebook(string p_facebookAppId, string p_facebookNamespace)
        {
            // apply the data values
            FacebookAppId = p_facebookAppId;
            FacebookNamespace = p_facebookNamespace;
        }

        internal string FacebookAppId { get; private set; }
        internal string FacebookNamespace { get; private set; }

        public override string ToString()
        {
            return string.Format("[RAPIFacebook: FacebookAppId={0}, FacebookNamespace={1}]", FacebookAppId, FacebookNamespace);
        }
    }
}
