/*
 * Switches groups of scene objects on or off by a configurable key of type T. Each ScreenElement
 * pairs an object with the active state it should take. DeactivateAll hides every element, and
 * NotifyType applies the stored states only when the key matches. Elements of a configuration
 * whose key does not match keep their current state, so hiding them is left to DeactivateAll.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.Tools
{
    [System.Serializable]
    public class ScreenElement
    {
        [SerializeField]
        private GameObject m_element;

        [SerializeField]
        private bool m_active;

        public void ForceDeactivate() { m_element.SetActive(false); }
        /// <summary>
        /// Sets the object to the configured flag, so an element flagged false is hidden rather
        /// than left as it was.
        /// </summary>
        public void ScreenActive() { m_element.SetActive(m_active); }
    }

    [System.Serializable]
    public class ScreenElementConfiguration<T>
    {
        [SerializeField]
        protected T m_type;

        [SerializeField]
        protected List<ScreenElement> m_elements;

        public void DeactivateAll()
        {
            for (int i = 0; i < m_elements.Count; i++)
            {
                m_elements[i].ForceDeactivate();
            }
        }

        public void NotifyType(T p_type)
        {
            // Uses Equals, so value keys such as enums match by value.
            if (m_type.Equals(p_type))
            {
                for (int i = 0; i < m_elements.Count; i++)
                {
                    m_elements[i].ScreenActive();
                }
            }

        }
    }
}
