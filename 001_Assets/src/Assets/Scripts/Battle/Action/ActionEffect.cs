/*
 * Base for actions that play a particle effect loaded by resource name. Init records the settings
 * and the start time. Play waits until the fill flag is set and the delay has passed, then takes
 * an instance from EffectPool or loads the asset bundle. play parents and positions the instance
 * under a root chosen by the subclass and starts a coroutine on a helper component. That coroutine
 * ends the action when the duration elapses or Stop is called, raises OnFinish and, for
 * non-looping effects, pushes the instance back to the pool.
 */
using System.Collections;
using Assets.Scripts.BattleView;
using Assets.Scripts.Load;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Battle.Action
{
    public class ActionEffect : Action
    {
        public delegate void OnEffectLoaded(ActionEffect action, GameObject effect);

        /// <summary>
        /// Name of the scene object that global effects parent under and whose EmptyComponent hosts
        /// their coroutines.
        /// </summary>
        protected const string RootActionEffects = "Root_ActionEffects";
        /// <summary>
        /// A positive _finishTime is a fixed duration in seconds; otherwise the particle duration
        /// capped by _maxTime is used.
        /// </summary>
        private float _finishTime;

        private bool _loop;
        private float _maxTime;

        protected GameObject Effect;
        protected EmptyComponent EmptyComponent;

        public OnEffectLoaded onEffectLoaded;
        private string _resource;
        private float _scale;
        /// <summary>
        /// Together with _startTime, this holds back Play: nothing starts until Time.time -
        /// _startTime reaches _delayTime.
        /// </summary>
        private float _startTime;
        private float _delayTime;

        private bool _mIsDirection;

        /// <summary>
        /// Set by Stop and read by the load callback, the delay check and the play coroutine;
        /// ActionFinish clears it again.
        /// </summary>
        private bool _stop;

        public ActionEffect()
        {
        }

        protected void Init(string resource, float scale, bool loop, float maxtime, float finishtime, float delay, bool isDirection = false)
        {
            _stop = false;
            Effect = null;

            EmptyComponent = GetEmptyComponent();

            _resource = resource;
            _loop = loop;
            _scale = scale;

            _maxTime = maxtime;
            _finishTime = finishtime;
            // The delay is measured from Init, not from the first Play call.
            _startTime = Time.time;
            _delayTime = delay;

            _mIsDirection = isDirection;
        }

        protected virtual GameObject GetActionEffectRoot()
        {
            return Utils.GetGameObject(RootActionEffects);
        }

        protected virtual EmptyComponent GetEmptyComponent()
        {
            return GetGlobalEmptyComponent();
        }

        /// <summary>
        /// Finds the root object and adds an EmptyComponent only if it has none, so every global
        /// effect runs its coroutine on that one component.
        /// </summary>
        protected static EmptyComponent GetGlobalEmptyComponent()
        {
            var rootEffect = Utils.GetGameObject(RootActionEffects);
            EmptyComponent emptyComponent = Utils.AddComponentIfNotExist<EmptyComponent>(rootEffect);
            return emptyComponent;
        }

        /// <summary>
        /// A load failure destroys any instance and still finishes the action and raises OnFinish,
        /// so listeners are notified either way.
        /// </summary>
        private void OnError(string resource, string error, object context)
        {
            GameDebug.LogError("actionEffect load resource error. resource name: " + resource + ",  error: " + error +
                               ",  context: " + context);
            if (Effect != null)
            {
                Object.Destroy(Effect);
            }
            ActionFinish();
        }

        /// <summary>
        /// Common exit for every path. It hides the instance without destroying it, clears the stop
        /// flag, marks the action finished and raises OnFinish.
        /// </summary>
        private void ActionFinish()
        {
            if (Effect != null)
            {
                Effect.SetActive(false);
            }

            _stop = false;
            CurrentActionState = ActionState.FinishedAction;
            if (OnFinish != null)
            {
                OnFinish();
            }
        }

        private void OnLoaded(string resource, object data, object context)
        {
            // Stop can arrive while the asset is loading. In that case the bundle is not
            // instantiated and the action simply finishes.
            if (_stop)
            {
                ActionFinish();
                return;
            }
            var assetBundle = data as AssetBundle;
            // The bundle's main asset is used as the prefab. The pool receives the prefab under
            // the resource name, while this action keeps the instantiated copy.
            var go = assetBundle.mainAsset as GameObject;

            Effect = Object.Instantiate(go) as GameObject;
            Effect.name = assetBundle.mainAsset.name;

            Singleton<EffectPool>.Instance.AddResource(resource, go);

            play();
        }

        protected virtual void play()
        {
            if (OnStart != null)
            {
                OnStart();
            }

            // The instance stays inactive while it is reparented and reset to identity under the
            // root. It is activated only after the subclass positions it and onEffectLoaded runs.
            Effect.SetActive(false);
            Effect.transform.parent = GetActionEffectRoot().transform;
            Effect.transform.localRotation = Quaternion.identity;
            Effect.transform.localScale = Vector3.one;
            Effect.transform.localPosition = Vector3.zero;
            SetEffectPosition();
            if (_mIsDirection)
            {
                SetEffectRotation();
            }

            if (onEffectLoaded != null)
            {
                onEffectLoaded(this, Effect);
            }

            Effect.SetActive(true);

            // The scaler is added if missing, and its particleScale is set from the scale given to
            // Init.
            var particleScaler = View.AddComponentIfNotExist<ParticleScaler>(Effect);
            if (particleScaler != null)
            {
                particleScaler.particleScale = _scale;
            }

            // The coroutine is hosted on the component from GetEmptyComponent, and ContinuePlay
            // later stops all coroutines on that same component.
            EmptyComponent.StartCoroutine(playEffect());
        }

        protected virtual void SetEffectPosition()
        {
        }

        protected virtual void SetEffectRotation()
        {
        }

        /// <summary>
        /// Only raises a flag. The effect then ends on the coroutine's next frame, on the next Play
        /// call during the delay, or when a pending load completes.
        /// </summary>
        public override void Stop()
        {
            _stop = true;
        }

        public override void Play()
        {
            // Returns with no change of state until the creator sets IsFinishFillData.
            if (!IsFinishFillData)
            {
                return;
            }

            // Still inside the delay window, so nothing starts and the state is unchanged. For
            // example, with delay 0.5 and Init at t=10, a call at t=10.3 returns and a call at
            // t=10.6 proceeds.
            if (Time.time - _startTime < _delayTime)
            {
                if (_stop)
                {
                    ActionFinish();
                }
                return;
            }

            base.Play();

            // A pooled instance skips loading and is reset before play. Otherwise the resource is
            // registered with BattleResourceMgr and queued with LoadMgr, and OnLoaded or OnError
            // continues the action.
            Effect = Singleton<EffectPool>.Instance.Pop(_resource);

            if (Effect == null)
            {
                Singleton<BattleResourceMgr>.Instance.AddResource(_resource);
                var loadTask = new LoadTask()
                    {
                        resource = _resource,
                            onLoaded = OnLoaded,
                            onError = OnError
                    };
                Singleton<LoadMgr>.Instance.Load(loadTask);
            }
            else
            {
                Utils.ResetEffect(Effect);
                play();
            }
        }

        private IEnumerator playEffect()
        {
            if (!_loop)
            {
                float duration;
                // Duration choice: finishTime 3 gives 3 seconds, while finishTime 0 with a
                // 12-second particle system and maxTime 10 gives 10.
                if (_finishTime > 0)
                {
                    duration = _finishTime;
                }
                else
                {
                    duration = Utils.GetEffectDuration(Effect, !_loop);
                    if (duration > _maxTime)
                    {
                        duration = _maxTime;
                    }
                }

                float currentTime = Time.time;
                while (true)
                {
                    if (_stop)
                    {
                        break;
                    }
                    // Checked once per frame; the loop ends once more than duration seconds have
                    // passed since the coroutine started.
                    if (Time.time - duration > currentTime)
                    {
                        break;
                    }
                    yield return true;
                }
                ActionFinish();

                // Only the non-looping branch returns the instance to the pool, after ActionFinish
                // has hidden it.
                Singleton<EffectPool>.Instance.Push(_resource, Effect);
            }
            else
            {
                // Looping effects run until Stop is called.
                while (!_stop)
                {
                    yield return true;
                }
                ActionFinish();
            }
        }

        /// <summary>
        /// Restarts timing for an effect that has already played. It cancels every coroutine on the
        /// host component, reactivates the instance and begins a fresh duration count. Effect must
        /// already be assigned by an earlier play.
        /// </summary>
        public void ContinuePlay()
        {
            EmptyComponent.StopAllCoroutines();
            Effect.SetActive(true);
            EmptyComponent.StartCoroutine(playEffect());
        }

        protected virtual void DumpInfo(string str)
        {
            Debug.LogError(str + ", ActionEffect: " + _resource + ", _finishTime: " + _finishTime + ", _loop: " + _loop + ", _maxTime: " + _maxTime + ", _scale: " + _scale + ", _loop: " + _loop);
        }
    }
}
