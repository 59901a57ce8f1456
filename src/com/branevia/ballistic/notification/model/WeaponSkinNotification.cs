/*
 * Describes a skin item notification that may name the weapon the skin applies to. Empty and
 * missing names are both stored as null.
 */
using LitJson;
using com.branevia.ballistic.notification.model;

namespace com.branevia.ballistic.notification.model
{
    public class WeaponSkinNotification : GameItemNotification
    {
        protected string m_targetWeaponId;

        public WeaponSkinNotification(string p_itemId, string p_targetWeaponId) : base(p_itemId)
        {
            // Empty strings become null, so callers only need a null check to tell whether a
            // target weapon is set.
            if (string.IsNullOrEmpty(p_targetWeaponId))
            {
                TargetWeaponId = null;
            }
            else
            {
                TargetWeaponId = p_targetWeaponId;
            }
        }

        public WeaponSkinNotification(JsonData p_jsonData)
            : base(p_jsonData)
        {
            // The null check comes before ToString, so a saved null TargetWeaponId is restored as
            // null instead of failing the whole entry.
            if (p_jsonData["TargetWeaponId"] == null ||
                string.IsNullOrEmpty(p_jsonData["TargetWeaponId"].ToString()))
            {
                TargetWeaponId = null;
            }
            else
            {
                TargetWeaponId = p_jsonData["TargetWeaponId"].ToString();
            }
        }

        public string TargetWeaponId
        {
            get { return m_targetWeaponId; }
            set { m_targetWeaponId = value; }
        }
    }
}
