/*
 * Plays configured music and sound effects by config id, using one shared AudioSource for music
 * and a pool of sound GameObjects grouped by config id. PlayAudio looks the id up in AudioCfg and
 * then takes one of two paths: music starts straight from Resources, while a sound comes from an
 * idle pooled object, a clone of a playing one, or an asynchronous LoadMgr load that ends in
 * OnSoundLoaded. A repeating timer registered in Init drives update, which moves finished sounds
 * from the playing sets to the idle sets, reapplies sound volumes and restarts interval-looping
 * music. Init must run before any play call, because mAudio and the music source are created
 * there; Release tears all of it down.
 */
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using cfg;
using UnityEngine;
using System.Collections.Generic;
using AudioType = cfg.AudioType;
using LoadTask = Assets.Scripts.Load.LoadTask;

namespace Assets.Scripts.Audio
{
    public class AudioMgr : Singleton<AudioMgr>
    {
        /// <summary>
        /// Caches music clips by config id after their first Resources.Load; ReleaseMusics empties
        /// it.
        /// </summary>
        private readonly Dictionary<int, AudioClip> mDicAudioClip = new Dictionary<int, AudioClip>();
        /// <summary>
        /// Sound objects currently counted as playing, per config id; PlayAudio refuses a new sound
        /// of an id once its set holds more than three.
        /// </summary>
        private readonly Dictionary<int, HashSet<GameObject>> mDicPlaying = new Dictionary<int, HashSet<GameObject>>();
        /// <summary>
        /// Maps the instance id returned by PlayAudio to its sound object so StopSound can find it;
        /// update drops the entry when the sound finishes.
        /// </summary>
        private readonly Dictionary<int, GameObject> mDicSoundInstance = new Dictionary<int, GameObject>();
        /// <summary>
        /// Instance ids stopped before their asynchronous load finished, mapped to their config id;
        /// OnSoundLoaded parks such objects as idle instead of playing them.
        /// </summary>
        private readonly Dictionary<int, int> mDicSoundStopBeforePlay = new Dictionary<int, int>();
        /// <summary>
        /// Finished sound objects, and objects stopped before they were loaded, per config id; they
        /// are kept under mAudio for reuse by getSound.
        /// </summary>
        private readonly Dictionary<int, HashSet<GameObject>> mDicUnplaying = new Dictionary<int, HashSet<GameObject>>();

        private GameObject mAudio;
        /// <summary>
        /// Time.time at which update first saw the music stopped; together with mRecordMusicEndTime
        /// it is written once per stop, and the loop interval is counted from it.
        /// </summary>
        private float mLastMusicEndTime;
        private AudioContext mMusicAudioContext;
        private AudioSource mMusicAudioSource;
        private float mMusicVolume;
        private float mSoundVolume;
        private float mHeroSoundVolume;
        /// <summary>
        /// Set by playMusic and cleared by StopMusic, so a looping track that was stopped on
        /// purpose is not restarted by update.
        /// </summary>
        private bool mPlayingMusic;

        private bool mRecordMusicEndTime;
        /// <summary>
        /// Seed for genSoundInstanceId; the first id handed out is 10001, so instance ids never
        /// equal the 0 that PlayAudio returns on failure or for music.
        /// </summary>
        private int mSoundInstanceId = 10000;

        private int mTimerId;

        /// <summary>
        /// Remembered by PlayBattleMusic so StopBattleMusic stops the track that was actually
        /// chosen; 4 is also the fallback id.
        /// </summary>
        private int mBattleMusicId = 4;

        private int genSoundInstanceId()
        {
            return mSoundInstanceId += 1;
        }

        public void Init()
        {
            // Removes every leftover object named AudioMgr, one per pass; the loop ends once Find
            // returns null.
            for (GameObject obj = GameObject.Find("AudioMgr"); obj != null; obj = GameObject.Find("AudioMgr"))
            {
                Main.DestroyImmediate1(obj);
            }

            mAudio = new GameObject("AudioMgr");
            // DontSave keeps the host object out of saved scenes and keeps it alive when a new
            // scene loads.
            mAudio.hideFlags = HideFlags.DontSave;
            mMusicAudioSource = mAudio.AddComponent<AudioSource>();
            mMusicAudioSource.rolloffMode = AudioRolloffMode.Linear;

            // The returned id lets Release cancel this repeating call.
            mTimerId = TimeUtil.RepeatCall(1f, 1f, update);
        }

        private void update(object[] args)
        {
            // Stopped sounds are first gathered in list and moved afterwards, because the set
            // being enumerated cannot be changed inside the loop.
            foreach (KeyValuePair<int, HashSet<GameObject>> pair in mDicPlaying)
            {
                int key = pair.Key;
                HashSet<GameObject> list = null;
                foreach (GameObject obj in pair.Value)
                {
                    AudioSource audioSource = obj.GetComponent<AudioSource>();
                    AudioContext audioContext = UIContext.Get<AudioContext>(obj);
                    if (!audioSource.isPlaying)
                    {
                        if (list == null)
                            list = new HashSet<GameObject>();
                        list.Add(obj);
                        // After this, StopSound can no longer find this instance by its id.
                        mDicSoundInstance.Remove(audioContext.soundInstanceId);
                    }
                    else
                    {
                        // Volume is recomputed on every tick. This is how SetSoundVolume and
                        // SetHeroSoundVolume, which only store a value, reach sounds that are
                        // already playing.
                        float volume = audioContext.audioCfg.Type == AudioType.AUDIO_TYPE_HERO_SOUND ? mHeroSoundVolume : mSoundVolume;
                        audioSource.volume = audioContext.audioCfg.Volume*volume;
                    }
                }

                if (list != null)
                {
                    if (!mDicUnplaying.ContainsKey(key))
                        mDicUnplaying[key] = new HashSet<GameObject>();
                    foreach (GameObject item in list)
                    {
                        pair.Value.Remove(item);
                        mDicUnplaying[key].Add(item);
                        // Idle objects go back under mAudio at its origin, which detaches them
                        // from any object they followed in 3D mode.
                        item.transform.parent = mAudio.transform;
                        item.transform.localPosition = Vector3.zero;
                    }
                }
            }

            if (mMusicAudioContext != null)
            {
                if (!mMusicAudioSource.isPlaying)
                {
                    // The end time is recorded only on the first tick that sees the music stopped;
                    // later ticks keep that value until the music plays again.
                    if (!mRecordMusicEndTime)
                    {
                        mLastMusicEndTime = Time.time;
                        mRecordMusicEndTime = true;
                    }
                }
                else
                {
                    mRecordMusicEndTime = false;
                }

                // Restarts only looping music that was not stopped by StopMusic. Tracks with
                // LoopInterval 0 loop natively and never stop here. LoopInterval is scaled by
                // 0.001, so a value of 2000 restarts the track once at least 2 seconds have passed
                // since the recorded end.
                if (mPlayingMusic && !mMusicAudioSource.isPlaying && mMusicAudioContext.audioCfg.loop &&
                    Time.time - mLastMusicEndTime >= mMusicAudioContext.audioCfg.LoopInterval*0.001f)
                {
                    // The clip comes from the cache filled by PlayAudio; playMusic sees the same
                    // cfg id but a stopped source, so it does restart.
                    playMusic(mDicAudioClip[mMusicAudioContext.audioCfg.CfgId], mMusicAudioContext);
                }
            }
        }

        private void OnSoundLoaded(string resource, object obj, object context)
        {
            // Contexts that are not an AudioContext, and loads that did not yield an AssetBundle,
            // are ignored.
            var audioContext = context as AudioContext;
            if (audioContext != null)
            {
                var soundInstanceId = audioContext.soundInstanceId;
                var assetBundle = obj as AssetBundle;

                if (assetBundle != null)
                {
                    // Each load creates a new instance of the bundle's main asset.
                    var soundObject = UnityEngine.Object.Instantiate(assetBundle.mainAsset) as GameObject;
                    // StopSound was called for this instance id before the load finished. The
                    // object is stopped and stored as idle instead of being played, and onLoaded
                    // is not called.
                    if (mDicSoundStopBeforePlay.ContainsKey(soundInstanceId))
                    {
                        var id = mDicSoundStopBeforePlay[soundInstanceId];
                        // The destroy callback is hooked here too, so an idle object destroyed
                        // elsewhere is removed from the sets.
                        soundObject.AddComponentIfNotExist<Signal>().OnSignalDestroy = OnSoundObjectDestroy;
                        soundObject.transform.parent = mAudio.transform;
                        var stoppedSource = soundObject.GetComponent<AudioSource>();
                        if (stoppedSource != null)
                            stoppedSource.Stop();
                        if (!mDicUnplaying.ContainsKey(id))
                            mDicUnplaying[id] = new HashSet<GameObject>();
                        mDicUnplaying[id].Add(soundObject);
                        mDicSoundStopBeforePlay.Remove(audioContext.soundInstanceId);
                    }
                    else
                    {
                        playSound(soundObject, audioContext);
                        if (audioContext.onLoaded != null)
                            audioContext.onLoaded(soundObject);
                    }
                }
            }
        }

        private int PlayAudio(int id)
        {
            return PlayAudio(id, null, Vector3.zero, null);
        }

        private int PlayAudio(int id, GameObject attachObject, Vector3 position, ObjectDelegate onLoaded)
        {
            // Ids of 0 or less are rejected with a warning and return 0.
            if (id <= 0)
            {
                GameDebug.LogWarning("play audio error. cfg id = 0");
                return 0;
            }

            // At most four sounds of one config id play at once: with 4 in the set the call
            // returns 0, with 3 it goes ahead. Music never enters mDicPlaying, so this only limits
            // sounds.
            if (mDicPlaying.ContainsKey(id))
                if (mDicPlaying[id].Count > 3)
                    return 0;

            var cfg = CfgGenericity<AudioCfg>.Get(id);

            if (cfg == null)
                return 0;

            var audioContext = new AudioContext
            {
                audioCfg = cfg,
                attachObject = attachObject,
                position = position,
                onLoaded = onLoaded
            };

            // Music plays synchronously from Resources and PlayAudio returns 0 for it, so music is
            // stopped by config id rather than by instance id.
            if (cfg.Type == AudioType.AUDIO_TYPE_MUSIC)
            {
                var audioClip = getMusic(cfg.CfgId);

                if (audioClip == null)
                {
                    // A failed load caches null, so the next call tries Resources.Load again.
                    audioClip = Resources.Load(cfg.Resource, typeof (AudioClip)) as AudioClip;
                    mDicAudioClip[cfg.CfgId] = audioClip;
                }

                playMusic(audioClip, audioContext);

                // Here onLoaded receives the AudioClip; on the sound paths it receives the sound
                // GameObject.
                if (audioContext.onLoaded != null)
                    audioContext.onLoaded(audioClip);

                return 0;
            }

            if (cfg.Type == AudioType.AUDIO_TYPE_SOUND || cfg.Type == AudioType.AUDIO_TYPE_HERO_SOUND)
            {
                // getSound may return an idle pooled object or a fresh clone of a playing one;
                // null means no object of this id exists yet.
                var soundObject = getSound(cfg.CfgId);

                if (soundObject == null)
                {
                    // The instance id is assigned before the load starts, so the caller can stop
                    // the sound before OnSoundLoaded runs.
                    audioContext.soundInstanceId = genSoundInstanceId();
                    var task = new LoadTask
                    {
                        resource = cfg.Resource,
                        onLoaded = OnSoundLoaded,
                        context = audioContext
                    };

                    Singleton<Load.LoadMgr>.Instance.Load(task);
                }
                else
                {
                    audioContext.soundInstanceId = genSoundInstanceId();
                    playSound(soundObject, audioContext);
                    if (audioContext.onLoaded != null)
                        audioContext.onLoaded(soundObject);
                }
                // The id is returned at once on both paths, even while the sound is still loading.
                return audioContext.soundInstanceId;
            }

            // Config types other than music, sound and hero sound are not played.
            return 0;
        }

        private void playMusic(AudioClip audioClip, AudioContext audioContext)
        {
            // Requesting the track that is already playing leaves it running without a restart.
            if (mMusicAudioContext != null)
                if (mMusicAudioContext.audioCfg.CfgId == audioContext.audioCfg.CfgId && mMusicAudioSource.isPlaying)
                    return;

            if (mMusicAudioSource.clip != null) mMusicAudioSource.Stop();

            mMusicAudioContext = audioContext;
            mMusicAudioSource.clip = audioClip;
            // A looping config with a nonzero LoopInterval gets loop false here, and update
            // replays it after the interval. With LoopInterval 0 the AudioSource loops by itself.
            mMusicAudioSource.loop = audioContext.audioCfg.loop;
            if (audioContext.audioCfg.loop)
                mMusicAudioSource.loop = audioContext.audioCfg.LoopInterval == 0;

            // Final volume is the config volume times the music setting; for example, 0.8 * 0.5
            // gives 0.4.
            mMusicAudioSource.volume = mMusicAudioContext.audioCfg.Volume*mMusicVolume;
            mMusicAudioSource.Play();
            mPlayingMusic = true;
        }

        private void playSound(GameObject soundObject, AudioContext audioContext)
        {
            // The destroy callback removes the object from both sets if it is destroyed outside
            // this class, for example together with an object it was attached to.
            soundObject.AddComponentIfNotExist<Signal>().OnSignalDestroy = OnSoundObjectDestroy;

            // Only 3D sounds with an attach object follow that object. All others sit under mAudio
            // at the given world position, which is Vector3.zero for PlayAudio(id).
            if (audioContext.attachObject != null && audioContext.audioCfg.Mode == AudioMode.AUDIO_MODE_3D)
            {
                soundObject.transform.parent = audioContext.attachObject.transform;
                soundObject.transform.localPosition = Vector3.zero;
            }
            else
            {
                soundObject.transform.parent = mAudio.transform;
                soundObject.transform.position = audioContext.position;
            }

            var audioSource = soundObject.GetComponent<AudioSource>();
            soundObject.SetActive(true);
            if (audioSource != null)
            {
                audioSource.enabled = true;
                audioSource.loop = audioContext.audioCfg.loop;
                audioSource.minDistance = audioContext.audioCfg.MinDistance;
                audioSource.maxDistance = audioContext.audioCfg.MaxDistance;
                audioSource.rolloffMode = AudioRolloffMode.Linear;

                // Hero sounds use their own volume setting; in both cases the volume is the config
                // volume times the setting.
                if (audioContext.audioCfg.Type == AudioType.AUDIO_TYPE_SOUND)
                    audioSource.volume = audioContext.audioCfg.Volume*mSoundVolume;
                if (audioContext.audioCfg.Type == AudioType.AUDIO_TYPE_HERO_SOUND)
                    audioSource.volume = audioContext.audioCfg.Volume*mHeroSoundVolume;
                audioSource.Play();
            }

            var id = audioContext.audioCfg.CfgId;
            if (!mDicPlaying.ContainsKey(id))
                mDicPlaying[id] = new HashSet<GameObject>();
            mDicPlaying[id].Add(soundObject);

            // A reused idle object is taken out of the idle set here, since getSound only reads
            // it.
            if (mDicUnplaying.ContainsKey(id))
                mDicUnplaying[id].Remove(soundObject);

            // UIContext.Attach stores the context on the object so that update can read its config
            // and instance id.
            mDicSoundInstance[audioContext.soundInstanceId] = soundObject;
            UIContext.Attach(soundObject, audioContext);
        }

        private void OnSoundObjectDestroy(Signal signal)
        {
            // The callback is cleared first so it runs at most once per object.
            signal.OnSignalDestroy = null;
            foreach (HashSet<GameObject> ary in mDicUnplaying.Values)
                ary.Remove(signal.gameObject);

            foreach (HashSet<GameObject> ary in mDicPlaying.Values)
                ary.Remove(signal.gameObject);
        }

        public void Release()
        {
            // Sounds and music are released before mAudio is destroyed; the timer is then
            // cancelled so update stops running.
            ReleaseSounds();
            ReleaseMusics();
            Main.DestroyImmediate1(mAudio);

            if (mTimerId != 0)
            {
                TimeUtil.CancelCall(mTimerId);
                mTimerId = 0;
            }
        }

        public void ReleaseMusics()
        {
            if (mMusicAudioSource != null)
            {
                mMusicAudioSource.Stop();
                mMusicAudioSource.clip = null;
                mMusicAudioContext = null;
            }
            mDicAudioClip.Clear();
        }

        public void ReleaseSounds()
        {
            foreach (HashSet<GameObject> list in mDicUnplaying.Values)
            {
                foreach (GameObject obj in list)
                {
                    // Idle objects may already have been destroyed elsewhere, hence the null
                    // check.
                    if (obj != null)
                    {
                        // Destroy callbacks are cleared first so that destroying the object does
                        // not call OnSoundObjectDestroy while these sets are being enumerated.
                        var signal = obj.GetComponent<Signal>();
                        if (signal != null)
                            signal.OnSignalDestroy = null;

                        obj.GetComponent<AudioSource>().Stop();
                        Main.DestroyImmediate1(obj);
                    }
                }
            }
            mDicUnplaying.Clear();
            foreach (HashSet<GameObject> list in mDicPlaying.Values)
            {
                foreach (GameObject obj in list)
                {
                    var signal = obj.GetComponent<Signal>();
                    if (signal != null)
                        signal.OnSignalDestroy = null;
                    obj.GetComponent<AudioSource>().Stop();
                    Main.DestroyImmediate1(obj);
                }
            }
            mDicPlaying.Clear();
            mDicSoundInstance.Clear();
        }


        private void StopSound(int id, int instanceId)
        {
            // Only AUDIO_TYPE_SOUND configs are handled here; stopping a hero sound this way does
            // nothing.
            if (CfgGenericity<AudioCfg>.Get(id).Type == AudioType.AUDIO_TYPE_SOUND)
            {
                // If the instance cannot be found playing, the stop is recorded for OnSoundLoaded.
                // This covers a sound that is still loading and whose object does not exist yet.
                if (!mDicPlaying.ContainsKey(id))
                {
                    mDicSoundStopBeforePlay[instanceId] = id;
                }
                else if (!mDicSoundInstance.ContainsKey(instanceId))
                {
                    mDicSoundStopBeforePlay[instanceId] = id;
                }
                else
                {
                    var obj = mDicSoundInstance[instanceId];
                    // The object is mapped but not in the playing set, so it is treated like a
                    // pending instance.
                    if (!mDicPlaying[id].Contains(obj))
                    {
                        mDicSoundInstance.Remove(instanceId);
                        mDicSoundStopBeforePlay[instanceId] = id;
                    }
                    else
                    {
                        // Stop only halts playback; the next update tick sees the sound not
                        // playing and moves it to the idle pool.
                        obj.GetComponent<AudioSource>().Stop();
                        mDicSoundInstance.Remove(instanceId);
                    }
                }
            }
        }

        private void StopMusic(int id)
        {
            // Stops only if this id's cached clip is the one on the music source, so stopping
            // another track leaves the current one alone; clearing mPlayingMusic also blocks the
            // loop restart.
            if (CfgGenericity<AudioCfg>.Get(id).Type == AudioType.AUDIO_TYPE_MUSIC)
            {
                var clip = getMusic(id);
                if (clip != null)
                    if (mMusicAudioSource.clip == clip)
                    {
                        mMusicAudioSource.Stop();
                        mPlayingMusic = false;
                    }
            }
        }

        private AudioClip getMusic(int id)
        {
            if (mDicAudioClip.ContainsKey(id))
                return mDicAudioClip[id];
            return null;
        }

        private GameObject getSound(int id)
        {
            // Idle objects are preferred. The first one found is returned and stays in
            // mDicUnplaying until playSound removes it.
            if (mDicUnplaying.ContainsKey(id) || mDicPlaying.ContainsKey(id))
            {
                if (mDicUnplaying.ContainsKey(id))
                    foreach (var obj in mDicUnplaying[id])
                    {
                        return obj;
                    }

                // If there is no idle object, a playing object is cloned under the same name, so
                // no new load is needed.
                if (mDicPlaying.ContainsKey(id) && mDicPlaying[id].Count > 0)
                {
                    foreach (var obj in mDicPlaying[id])
                    {
                        var result = UnityEngine.Object.Instantiate(obj) as GameObject;
                        result.name = obj.name;
                        return result;
                    }
                }
            }

            return null;
        }

        public void SetMusicVolume(float volume)
        {
            mMusicVolume = volume;
            // The raw setting is applied first; when music has a context, it is replaced by the
            // setting times the config volume.
            if (mMusicAudioSource != null)
                mMusicAudioSource.volume = mMusicVolume;
            if (mMusicAudioContext != null)
                mMusicAudioSource.volume = mMusicVolume*mMusicAudioContext.audioCfg.Volume;
        }

        public void SetSoundVolume(float volume)
        {
            // Only stored; sounds already playing pick it up on the next update tick.
            mSoundVolume = volume;
        }

        public void SetHeroSoundVolume(float volume)
        {
            mHeroSoundVolume = volume;
        }

        public void PlayAudio1(int id)
        {
            PlayAudio(id);
        }

        public void PlayLoginMusic()
        {
            PlayAudio(1);
        }

        public void PlayMainMusic()
        {
            PlayAudio(2);
        }

        public void PlayLoadingMusic()
        {
            PlayAudio(3);
        }

        public void PlayBattleMusic()
        {
            // The terrain config of the current battle scene chooses the track; a MusicId of 0
            // falls back to config id 4.
            var musicId = CfgGenericity<TerrainCfg>.Get(Battle.Battle.Instance.SceneId).MusicId;
            if (musicId == 0)
                musicId = 4;
            mBattleMusicId = musicId;
            PlayAudio(musicId);
        }

        public void PlayClickButton()
        {
            PlayAudio(5);
        }

        public void PlayBoxOpen()
        {
            PlayAudio(6);
        }

        public void PlayBattlePrepare()
        {
            PlayAudio(7);
        }

        /// <summary>
        /// Returns the instance id that StopBattleWinSound needs, or 0 if the sound was not played.
        /// </summary>
        public int PlayBattleWinSound()
        {
            return PlayAudio(8);
        }

        public int PlayBattleLoseSound()
        {
            return PlayAudio(9);
        }

        public void StopMusicID(int id)
        {
            StopMusic(id);
        }

        public void StopSoundId(int id, int instanceId)
        {
            StopSound(id, instanceId);
        }

        public void StopLoginMusic()
        {
            StopMusic(1);
        }

        public void StopMainMusic()
        {
            StopMusic(2);
        }

        public void StopLOADINGMusic()
        {
            StopMusic(3);
        }

        public void StopBattleMusic()
        {
            StopMusic(mBattleMusicId);
        }

        public void StopBattlePrepare(int instanceId)
        {
            StopSound(7, instanceId);
        }

        /// <summary>
        /// Battle sounds are stopped by instance id, the value returned by PlayBattleWinSound or
        /// PlayBattleLoseSound.
        /// </summary>
        public void StopBattleWinSound(int instanceId)
        {
            StopSound(8, instanceId);
        }

        public void StopBattleLoseSound(int instanceId)
        {
            StopSound(9, instanceId);
        }

        /// <summary>
        /// One play request: the config, an optional attach object and position, a callback, and
        /// the instance id assigned in PlayAudio. It is attached to the sound object, or kept as
        /// the music context.
        /// </summary>
        public sealed class AudioContext
        {
            public GameObject attachObject;
            public AudioCfg audioCfg;
            public ObjectDelegate onLoaded;
            public Vector3 position;
            public int soundInstanceId;
        }
    }
}
