/*
 * Maps a BoostListType to a new boost list. All gives BoostList, Ingame gives InGameBoostList, and
 * any other value throws ArgumentOutOfRangeException naming that value. Each call returns a fresh
 * instance.
 */
using com.branevia.ballistic.factory.boost;
using UnityEngine;
using System;

namespace com.branevia.ballistic.factory
{
    public class BoostListFactory : MonoBehaviour
    {
        public static IBoostList GetBoostList(BoostComponentController.BoostListType p_type)
        {
            switch (p_type)
            {
                case BoostComponentController.BoostListType.All:
                    {
                        return new BoostList();
                    }
                case BoostComponentController.BoostListType.Ingame:
                    {
                        return new InGameBoostList();
                    }
                default:
                    {
                        throw new System.ArgumentOutOfRangeException("BoostListType is not valid: " + p_type);
                    }
            }
        }
    }
}
