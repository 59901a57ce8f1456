/*
 * Fills a BoostComponent with the boosts from an IBoostList picked by Type, marking each boost as
 * locked when it needs a higher level than the best hero has. Once server time is available, it
 * also lays the player's own boosts over the list with their time left. Start picks the list and
 * hooks the profile and clock events. OnComponentEnabled and the profile-update handler refill the
 * view, and OnComponentDisabled empties it. m_synced holds back the timed part until the server
 * clock can be used.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.factory;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.platform;
using UnityEngine;

public class BoostComponentController : MonoBehaviour
{
    public enum BoostListType
    {
        None,
        All,
        Ingame
    }

    public BoostComponentController.BoostListType Type;

    [SerializeField]
    private BoostComponent m_component;

    private IBoostList m_boostListGetter;
    private bool m_started;
    private bool m_synced;

    /// <summary>
    /// Guarded by m_started because OnComponentEnabled can call it before Unity does; without the
    /// guard the profile handler would be subscribed twice.
    /// </summary>
    private void Start()
    {
        if (m_started)
        {
            return;
        }
        m_boostListGetter = BoostListFactory.GetBoostList(Type);
        m_started = true;
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += new Action(HandleonProfileUpdated);
        // When already connected, the clock counts as ready; otherwise the timed part waits for
        // HandleonClockReady.
        if (NetworkManager.networkManager.serverController.isConnected)
        {
            m_synced = true;
        }
        else
        {
            NetworkManager.networkManager.clock.onClockReady += new OnClockReady(HandleonClockReady);
        }
    }

    private void HandleonProfileUpdated()
    {
        // Updates that arrive while the component is hidden are ignored; OnComponentEnabled
        // refills the view when it is next shown.
        if (m_component.IsVisible)
        {
            FillInfo();
        }
    }

    private void OnDestroy()
    {
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= new Action(HandleonProfileUpdated);
        NetworkManager.networkManager.clock.onClockReady -= new OnClockReady(HandleonClockReady);
    }

    private void HandleonClockReady(ClockReadyEvent clockReadyEvent)
    {
        // Unsubscribes itself so that later clock-ready events do not trigger another refill.
        NetworkManager.networkManager.clock.onClockReady -= new OnClockReady(HandleonClockReady);
        m_synced = true;
        FillInfo();
    }

    public void Buy(Branevia.Ballistic.Presentation.Adapter.IItemAdapter p_boost)
    {
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayGameItem(p_boost, null);
    }

    public void OnComponentEnabled()
    {
        if (!m_started)
        {
            Start();
        }
        FillInfo();
    }

    public void FillInfo()
    {
        m_component.Clear();

        List<Boost> boostList = m_boostListGetter.GetBoostList();
        for (int i = 0; i < boostList.Count; i++)
        {
            int lowestLevelRequirement = boostList[i].GetLowestLevelRequirement();
            // A boost is locked when its lowest requirement is above every hero's level, e.g. a
            // requirement of 10 with the best hero at 8 gives true.
            bool flag = lowestLevelRequirement > PlayerItemUtils.GetHighestLevelAmongHeroes();
            m_component.AddBoost(boostList[i], flag, lowestLevelRequirement);
        }
        if (!m_synced)
        {
            return;
        }
        List<PlayerBoost> playerBoostList = this.m_boostListGetter.GetPlayerBoostList();
        for (int j = 0; j < playerBoostList.Count; j++)
        {
            Boost boost = playerBoostList[j].BaseGameItem as Boost;
            // Time left is ExpireDate minus server time, e.g. 1000 - 400 = 600, in whatever unit
            // both values share.
            long expire = playerBoostList[j].ExpireDate - NetworkManager.networkManager.clock.ServerTime;
            m_component.SetBoost(boost, expire);
        }
    }

    public void OnComponentDisabled()
    {
        m_component.Clear();
    }
}
