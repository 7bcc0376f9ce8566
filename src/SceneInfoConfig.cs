/*
 * Scene-level map configuration kept as a component: map id and name, scene path, size and
 * boundary rectangles, attacker and defender spawn points, a coin output point and a list of
 * intersection points, all serialized with the object. It also switches the main camera between
 * perspective and orthographic top-down views. That camera mode is NonSerialized, so each instance
 * starts with it set to Ortho.
 */
using Assets.Plugins.MobaEditor.Scripts;
using Assets.Plugins.SC.Basic.FixNum;
using DALRITRO.Basic.FixNum;
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class BornPosition
{
    [SerializeField]
    public FixVec2 Position;
    [SerializeField]
    public FixVec2 Forward;
}

[Serializable]
public class SceneInfoConfig : MonoBehaviour
{
    [SerializeField]
    public int mMapId;

    [SerializeField]
    public FixRect SceneSize;

    [SerializeField]
    public string mSceneName;

    [SerializeField]
    public string mScenePath;

    [SerializeField]
    private List<BornPosition> mAttackerPositions;
    public List<BornPosition> AttackerPositions
    {
        get
        {
            return mAttackerPositions;
        }
        set
        {
            mAttackerPositions = value;
        }
    }
    [SerializeField]
    private List<BornPosition> mDefenderPositions;
    public List<BornPosition> DefenderPositions
    {
        get
        {
            return mDefenderPositions;
        }
        set
        {
            mDefenderPositions = value;
        }
    }
    [SerializeField]
    private FixVec2 coinOut;
    public FixVec2 CoinOut
    {
        get { return coinOut; }
        set
        {
            coinOut = value;
        }
    }

    [SerializeField] //基地边界
    private FixRect mSceneMainBattleGround;
    public FixRect SceneMainBattleGround
    {
        get { return mSceneMainBattleGround; }
        set
        {
            mSceneMainBattleGround = value;
        }
    }

    [SerializeField] //边界
    private FixRect mSceneBoundaryRect;
    public FixRect SceneBoundaryRect
    {
        get { return mSceneBoundaryRect; }
        set
        {
            mSceneBoundaryRect = value;
        }
    }

    [SerializeField]
    private List<SceneIntersectionConfig> mIntersetionPtList = new List<SceneIntersectionConfig>();

    #region editor, unsaved
    [NonSerialized]
    public CameraType mCameraType = CameraType.Ortho;
    public enum CameraType { Perspective = 0, Ortho = 1 }
    #endregion

    /// <summary>
    /// i must be from 0 to getDataCount() - 1; otherwise the List indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public SceneIntersectionConfig getIntersetionPt(int i) { return mIntersetionPtList[i]; }
    public void addIntersetionPt(SceneIntersectionConfig elem) { mIntersetionPtList.Add(elem); }
    public void clearIntersetionPt() { mIntersetionPtList.Clear(); }
    public int getDataCount() { return mIntersetionPtList.Count; }

    /// <summary>
    /// Does nothing when the type is unchanged. Because mCameraType starts as Ortho, a first call
    /// with Ortho leaves the camera as it is. Camera.main must exist.
    /// </summary>
    public void changeCameraType(CameraType type)
    {
        if (mCameraType == type)
        {
            return;
        }
        mCameraType = type;
        switch (type)
        {
            case CameraType.Perspective:
                {
                    Camera.main.orthographic = false;
                    var pos = Camera.main.transform.position;
                    // Perspective keeps the camera's x and z, sets its height to 16 and points it
                    // straight down.
                    pos.y = 16f;
                    Camera.main.transform.position = pos;
                    Camera.main.transform.forward = Vector3.down;
                }
                break;
            case CameraType.Ortho:
                // Ortho keeps the current position and only sets a half-height of 10 world units
                // and a downward view.
                Camera.main.orthographic = true;
                Camera.main.orthographicSize = 10f;
                Camera.main.transform.forward = Vector3.down;
                break;
            default:
                break;
        }
    }
}
