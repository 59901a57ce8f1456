/*
 * Stores at most one settings object per SettingType in a singleton that is created on first
 * access and can also be replaced through its setter. Settings arrive through AddSettings or
 * Synchronize and leave through RemoveSettingsById or ResetContainer; lookups give null or an
 * empty list when nothing matches.
 */
using com.branevia.ballistic.model.settings;
using com.branevia.platform.model.response;
using System.Collections.Generic;
using System.Linq;

namespace com.branevia.platform
{
    public class SettingsContainer
    {
        private Dictionary<SettingType, BaseSettings> SettingsList;

        private static SettingsContainer m_Instance;

        public SettingsContainer()
        {
            ResetContainer();
        }

        public static SettingsContainer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new SettingsContainer();
                }
                return m_Instance;
            }
            set
            {
                m_Instance = value;
            }
        }

        public void AddSettings(BaseSettings item)
        {
            // Dictionary.Add throws ArgumentException when this type is already stored, whereas
            // Synchronize overwrites it.
            SettingsList.Add(item.SettingType, item);
        }

        public void RemoveSettingsById(byte p_id)
        {
            // Id 0 is ignored; any other byte is cast straight to SettingType.
            if(p_id > 0)
            {
                SettingType settingType = (SettingType)p_id;

                SettingsList.Remove(settingType);
            }
        }

        public BaseSettings GetSettings(SettingType settingType)
        {
            if(SettingsList.ContainsKey(settingType))
            {
                return SettingsList[settingType];
            }

            return null;
        }

        public List<T> GetSettingsOfType<T>() where T : BaseSettings
        {
            return SettingsList.Values.OfType<T>().ToList();
        }

        public void ResetContainer()
        {
            if (SettingsList != null)
            {
                SettingsList.Clear();
            }

            SettingsList = new Dictionary<SettingType, BaseSettings>();
        }

        /// <summary>
        /// Updated settings replace any setting of the same type that is already stored.
        /// </summary>
        public void Synchronize(SettingsSyncResponse p_response)
        {
            if (p_response.UpdatedItems != null)
            {
                foreach (BaseSettings baseSettings in p_response.UpdatedItems)
                {
                    SettingsList[baseSettings.SettingType] = baseSettings;
                }
            }

            // Removals run after updates, so a type listed in both ends up removed.
            if (p_response.RemovedItems != null)
            {
                foreach (byte id in p_response.RemovedItems)
                {
                    RemoveSettingsById(id);
                }
            }
        }
    }
}
