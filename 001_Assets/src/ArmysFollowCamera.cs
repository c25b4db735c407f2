/*
 * On Start, moves and rotates this object to EndPos and EndRotation over MoveTime seconds with
 * iTween; StopFollow and ResetFollow both just halt those tweens.
 */
using UnityEngine;

/// <summary>
/// 阵型进攻时的起始相机
/// </summary>
public class ArmysFollowCamera : MonoBehaviour {

    public Vector3 EndPos;
    public Vector3 EndRotation;
    public float MoveTime;

    public void Start () {
        StartFollow();
    }

    public void StartFollow()
    {
        iTween.MoveTo(this.gameObject, EndPos, MoveTime);
        iTween.RotateTo(this.gameObject, EndRotation, MoveTime);
    }

    public void StopFollow()
    {
        iTween.Stop(this.gameObject);
    }

    public void ResetFollow()
    {
        StopFollow();
    }
}
