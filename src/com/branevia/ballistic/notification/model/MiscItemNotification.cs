/*
 * Describes a gear notification that also records an integer slot, which is written and read
 * alongside ItemId and Count.
 */
using System;
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    public class MiscItemNotification : GearNotification
    {
        //--------------------------------------
        // MEMBERS
        //--------------------------------------
        protected Int32 m_slot;
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public MiscItemNotification(string p_itemId, Int32 p_slot) : base(p_itemId)
        {
            Slot = p_slot;
        }

        public MiscItemNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            // Slot is parsed from its text form, so a saved 2 comes back as the integer 2.
            // Non-numeric text throws, and the loader discards the entry.
            Slot = Int32.Parse(p_jsonData["Slot"].ToString());
        }
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------
        public Int32 Slot
        {
            get { return m_slot; }
            set { m_slot = value; }
        }        
    }
}
