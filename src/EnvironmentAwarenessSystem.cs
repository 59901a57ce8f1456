/*
 * Tracks capture points for the current game mode and offers static line-of-sight and targeting
 * checks. Awake reads point positions from lettered children of the '_minimap' object, marks the
 * static list ready, then starts a coroutine that waits for the game controller and its game mode
 * before subscribing to their events. Those handlers find a point by its letter, update owner,
 * contestant and claim amount, and raise OnCapturePointChanged. Visibility checks first test a
 * flat triangular field of view, then cast a ray between points raised 1.5 units.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentAwarenessSystem : MonoBehaviour
{
    /// <summary>
    /// Handlers change these objects in place and pass the same instance to OnCapturePointChanged
    /// subscribers.
    /// </summary>
    public class CapturePointInfo
    {
        public string Name;
        public Vector3 Position;
        public PointOwner Owner;
        public PointOwner Contestant;
        /// <summary>
        /// The larger of the two teams' gauge-to-capture-value ratios; reset to 0 when a capture
        /// completes.
        /// </summary>
        public float ClaimAmount;
        public CapturePointInfo(string p_name, Vector3 p_position, PointOwner p_owner, PointOwner p_contestant, float p_claimAmount)
        {
            Name = p_name;
            Position = p_position;
            Owner = p_owner;
            Contestant = p_contestant;
            ClaimAmount = p_claimAmount;
        }
    }

    private static EnvironmentAwarenessSystem m_instance;
    /// <summary>
    /// Raised for every point in each game mode update, and once for a point whose capture
    /// completes.
    /// </summary>
    public static event Action<CapturePointInfo> OnCapturePointChanged;

    /// <summary>
    /// On first access with no instance, Init creates a new one.
    /// </summary>
    public static EnvironmentAwarenessSystem Instance
    {
        get
        {
            if(m_instance == null)
            {
                Debug.LogWarning("[EnvironmentAwarenessSystem] No instance found, instantiating...");
                Init();
            }

            return m_instance;
        }
    }

    public static void Init()
    {
        // AddComponent runs Awake at once, so capture points are loaded before Init returns.
        m_instance = new GameObject("_EnvironmentAwarenessSystem").AddComponent<EnvironmentAwarenessSystem>();
    }
    public static bool IsCharacterVisibleLocally(FPSCharacter p_char)
    {
        if(LocalCharacter.Instance == null) { return false; }

        // Local checks use a 90-degree field of view from the local character's transform.
        return IsCharacterVisibleFromPoint(p_char, LocalCharacter.Instance.transform, 90);
    }

    /// <summary>
    /// Returns a value indicating whether a character is targeted by another one (that is, whether it is directly in front of
    /// another character and visible) based on given field of view.
    /// </summary>
    public static bool IsCharacterVisibleFromPoint(FPSCharacter p_char, Transform p_origin, float p_angle)
    {
        // Range is 1000 times the minimap range skill when looking from the local character and 20
        // units from any other origin. Width is the half-span at that range: for 90 degrees
        // tan(45) = 1, so the far corners sit one range to each side.
        float frustumRange = p_origin == LocalCharacter.Instance.transform ? 1000f * LocalCharacter.Instance.Skills.GetMinimapRange() : 20f;
        float frustumWidth = frustumRange * Mathf.Tan(p_angle * Mathf.Deg2Rad / 2f);
        // The field of view is the triangle from the origin to the two far corners, tested on the
        // XZ plane only.
        bool inFrustum = IsInsideArea(p_char.transform.position, p_origin.position, p_origin.position + frustumRange * p_origin.forward + frustumWidth * p_origin.right, p_origin.position + frustumRange * p_origin.forward - frustumWidth * p_origin.right);

        if(!inFrustum)
            return false;

        return VisibilityRayToCharacter(p_origin.position, p_char.transform.position);
    }

    /// <summary>
    /// Determines whether a character is visible from a transform's position through a raycast.
    /// </summary>
    public static bool VisibilityRayToCharacter(Vector3 p_originChar, Vector3 p_targetChar)
    {
        const float halfHeight = 1.5f;
        p_targetChar.y += halfHeight;
        p_originChar.y += halfHeight;

        Vector3 dir = p_originChar - p_targetChar;
        RaycastHit _rcHit;

        float _disTo = Mathf.Abs(Vector3.Distance(p_targetChar, p_originChar));

        // The ray goes from target to origin on the player collision layers; any hit within the
        // distance between them counts as blocked.
        bool _visibilityBlocked = Physics.Raycast(p_targetChar, dir.normalized, out _rcHit, _disTo, World.AllPlayerCollisionLayers);

        return _visibilityBlocked ? false : true;
    }

    public static NetworkCharacter GetCharacterTargetedByLocalPlayer()
    {
        RaycastHit hit;

        // A 50-unit ray from the look reference on body-part or shootable layers. The
        // NetworkCharacter is read from the root of whatever was hit, so a root without one yields
        // null.
        if(Physics.Raycast(LocalCharacter.LookDirectionReference.position, LocalCharacter.LookDirectionReference.forward, out hit, 50, World.bodyPartLayer | World.AllShootableLayers))
        {
            return hit.transform.root.GetComponent<NetworkCharacter>();
        }

        return null;
    }

    /// <summary>
    /// Set once Awake has filled CapturePoints; nothing here resets it.
    /// </summary>
    public static bool CapturePointsReady { get; private set; }
    public static List<CapturePointInfo> CapturePoints { get; private set; }

    void Awake()
    {
        GameObject _minimap = GameObject.Find("_minimap");
        CapturePoints = new List<CapturePointInfo>();

        string _path = string.Empty;
        // Only Conquest and KingOfTheHill pick a path; other modes leave it empty.
        if(GameController.gameModeType == GameModeType.Conquest)
            _path = "modes/capture_point";

        if(GameController.gameModeType == GameModeType.KingOfTheHill)
            _path = "modes/king_of_the_hill";

        int _j = 0;
        // Points are looked up as A, B, C and so on, and the loop stops at the first missing
        // letter, so letters must be contiguous. A point's list index equals its letter's offset
        // from 'A', which both handlers rely on.
        while(true)
        {
            string _letter = ((char)('A' + _j)).ToString();
            string _name = _path + "/" + _letter;

            Transform _t = _minimap.transform.Find(_name);

            if(_t == null)
                break;

            CapturePoints.Add(new CapturePointInfo(_letter, _t.position, PointOwner.NEUTRAL, PointOwner.NEUTRAL, 0f));

            _j++;
        }

        CapturePointsReady = true;

        StartCoroutine(DelayedInitRoutine());
    }
    /// <summary>
    /// Polls once per frame until the controller and its game mode exist; the event subscription
    /// goes through NetworkManager.networkManager.gameController.
    /// </summary>
    private System.Collections.IEnumerator DelayedInitRoutine()
    {
        while(GameController.gameController == null)
            yield return null;

        while(GameController.gameController.gameMode == null)
            yield return null;

        NetworkManager.networkManager.gameController.onGameModeEvent += OnGameModeEvent;

        GameController.gameController.gameMode.onGameModeUpdate += OnGameModeUpdate;
    }
    private void OnGameModeEvent(GameModeEvent p_evt)
    {
        // Only completed captures are handled: the owner is set, the claim reset to 0, and the
        // contestant left unchanged.
        if(p_evt.action == GameModeAction.CompletePointCapture)
        {
            CapturePointEvent _capturePointEvent = new CapturePointEvent(p_evt.parameters);
            // 65 is 'A', so a point named 'C' maps to index 2.
            int _index = _capturePointEvent.PointName[0] - 65;
            CapturePoints[_index].Owner = _capturePointEvent.Owner;
            CapturePoints[_index].ClaimAmount = 0f;

            if(OnCapturePointChanged != null)
            {
                OnCapturePointChanged(CapturePoints[_index]);
            }
        }
    }
    private void OnGameModeUpdate(GameModeUpdateEvent p_evt)
    {
        // Without subscribers the whole update is skipped, so CapturePoints is not refreshed from
        // it either.
        if(OnCapturePointChanged != null)
        {
            for(int _i = 0; _i < p_evt.gameModeInfo.points.Count; ++_i)
            {
                PointInfo _point = p_evt.gameModeInfo.points[_i];

                // Each team's progress is its gauge over its capture value, or 0 when that value
                // is 0.
                float _conquerGaugeMfa = _point.mfaCaptureValue == 0 ? 0f : ((float)_point.mfaConquerGauge / (float)_point.mfaCaptureValue);
                float _conquerGaugeSmokes = _point.smokesCaptureValue == 0 ? 0f : ((float)_point.smokesConquerGauge / (float)_point.smokesCaptureValue);

                int _index = _point.pointName[0] - 65;
                CapturePoints[_index].Owner = _point.owner;
                // An owned point is contested by the other team; a neutral one by the team with
                // the higher ratio, with ties going to SMOKES. Example: neutral, MFA 30/100 = 0.3
                // and SMOKES 50/100 = 0.5 give contestant SMOKES and ClaimAmount 0.5.
                CapturePoints[_index].Contestant = _point.owner != PointOwner.NEUTRAL ? _point.owner == PointOwner.MFA ? PointOwner.SMOKES : PointOwner.MFA : _conquerGaugeMfa > _conquerGaugeSmokes ? PointOwner.MFA : PointOwner.SMOKES;
                CapturePoints[_index].ClaimAmount = Mathf.Max(_conquerGaugeMfa, _conquerGaugeSmokes);

                OnCapturePointChanged(CapturePoints[_index]);
            }
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Point-in-triangle test: the point is inside when, for each edge, it lies on the same side as
    /// the opposite vertex; points on an edge count as inside.
    /// </summary>
    private static bool IsInsideArea(Vector3 point, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        bool isWithinTriangle = false;
        if (SameSide(point, p1, p2, p3) && SameSide(point, p2, p1, p3) && SameSide(point, p3, p1, p2))
        {
            isWithinTriangle = true;
        }

        return isWithinTriangle;
    }

    /// <summary>
    /// Flattens all points onto the XZ plane, then compares the cross products of edge a-b with
    /// each point; a non-negative dot product means p1 and p2 are on the same side or on the line.
    /// </summary>
    private static bool SameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
    {
        p1.y = 0f;
        p2.y = 0f;
        a.y = 0f;
        b.y = 0f;

        Vector3 cp1 = Vector3.Cross(b - a, p1 - a);
        Vector3 cp2 = Vector3.Cross(b - a, p2 - a);
        if (Vector3.Dot(cp1, cp2) >= 0)
        {
            return true;
        }
        return false;
    }
}
