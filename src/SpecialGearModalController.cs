/*
 * Binds the popup at path _poupup_buy_general and exposes its view as SpecialGearModal, without
 * adding any behaviour of its own.
 */
using System;
using com.branevia.ballistic;
using com.branevia.ballistic.model;
using com.branevia.platform;
using Random = UnityEngine.Random;

public class SpecialGearModalController : BallisticScreenController
{
    public SpecialGearModalController(){}

    protected override string Path
    {        
        get { return "_poupup_buy_general"; }
    }

    protected SpecialGearModal m_view
    {
        // Yields null if the base view is of another type.
        get { return base.m_view as SpecialGearModal; }
    }
}
