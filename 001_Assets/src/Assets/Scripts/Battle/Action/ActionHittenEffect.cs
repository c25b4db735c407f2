/*
 * Optionally shakes the main camera for 0.15 seconds using the configured vibration factors, then
 * finishes within the same Play call.
 */
using cfg;
using UnityEngine;
using System;
using Assets.Scripts.Public;

namespace Assets.Scripts.Battle.Action
{
    public class ActionHittenEffect : Action
    {
        private bool mExplode;
        private long mId;
        private bool mVibrate;

        public ActionHittenEffect()
        {
        }

        public void Init(long id, bool explode, bool vibrate)
        {
            mId = id;
            mExplode = explode;
            mVibrate = vibrate;
            CurrentActionState = ActionState.IdleAction;
        }

        public override void Play()
        {
            base.Play();

            if (mVibrate)
            {
                var playtime = 0.15f;
                var vib = new Vector3(Consts.VibrationFactorX, Consts.VibrationFactorY, Consts.VibrationFactorZ);
                var mainCam = GameObject.FindWithTag("MainCamera");
                // The shake coroutine runs on a helper component added to the camera if missing,
                // so it keeps going after this action has finished.
                Utils.AddComponentIfNotExist<EmptyComponent>(mainCam)
                    .StartCoroutine(Utils.Vibration(mainCam, playtime, vib.x, vib.y, vib.z));
            }

            CurrentActionState = ActionState.FinishedAction;
        }
    }
}
