/*
 * Lists a language's release stage: development, staging, or released.
 */
namespace com.branevia.ballistic.localization
{
    public enum LanguageReleaseState
    {
        Development,
        Staging,
        Released
    }
}
