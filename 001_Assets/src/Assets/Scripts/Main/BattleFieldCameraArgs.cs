/*
 * Component on the main camera that holds the battle camera's tuning values: the clamp rectangle,
 * the follow and centre offsets with far and near presets, the focus offsets and the movement
 * speeds. ChangeFollowCameraDistance swaps the two presets in and out, and BattleFieldCamera and
 * CameraRotate read these fields.
 */
using UnityEngine;

public class BattleFieldCameraArgs : MonoBehaviour
{
    /// <summary>
    /// Its x range gives world x from 20 to 130, and its y range gives world z from -100 to -50.
    /// </summary>
    [HideInInspector]
    public Rect MRect = new Rect(20, -100, 110, 50);
    public static readonly Vector3 FollowCameraOffsetFar = new Vector3(105f, 100, -27);
    public static readonly Vector3 FollowCameraOffsetNear = new Vector3(30f, 40, -10); 
    public Vector3 FollowCameraOffset = new Vector3(105f, 100, -27);

    public static readonly Vector3 CenterPositionOffsetFar = new Vector3(40, 0, -30);
    public static readonly Vector3 CenterPositionOffsetNear = new Vector3(0, 0, -20); 

    public Vector3 CenterPositionOffset = new Vector3(40, 0, -30);
    [HideInInspector]
    public Vector3 FocusAtCarmeraOffset = new Vector3(18.2f, 15.9f, 3.5f);
    [HideInInspector]
    public Vector3 FocusAtBackupCarmeraOffset = new Vector3(32, 27.2f, -21.38f);

    public float MoveSpeed = 100f;
    [HideInInspector]
    public float MinMoveDistance = 3f;

    public float SwitchCameraStrength = 10f;

    /// <summary>
    /// Starts true to match the field defaults, which equal the far presets, so the first call
    /// switches to near.
    /// </summary>
    private bool _far = true;

    /// <summary>
    /// Each call flips between the far and near pairs. Offsets already copied elsewhere keep their
    /// old value.
    /// </summary>
    public void ChangeFollowCameraDistance()
    {
        _far = !_far;
        if (_far)
        {
            this.FollowCameraOffset = BattleFieldCameraArgs.FollowCameraOffsetFar;
            this.CenterPositionOffset = BattleFieldCameraArgs.CenterPositionOffsetFar;
        }
        else
        {
            this.FollowCameraOffset = BattleFieldCameraArgs.FollowCameraOffsetNear;
            this.CenterPositionOffset = BattleFieldCameraArgs.CenterPositionOffsetNear;
        }
    }
}
