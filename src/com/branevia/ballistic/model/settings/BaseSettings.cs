/*
 * Base for the settings classes; it stores the SettingType tag given by each subclass constructor
 * and exposes it read-only.
 */
namespace com.branevia.ballistic.model.settings
{
    public class BaseSettings
    {

        private SettingType settingType;

        public BaseSettings(SettingType settingType)
        {
            this.settingType = settingType;
        }

        public SettingType SettingType
        {
            get { return settingType; }
        }

    }


    
}
