/*
 * Keeps the player's settings in one singleton: audio toggles, a game-speed step, debug,
 * energy-push and auto-battle flags, plus public switches that disable display features. Init
 * loads each stored value from PlayerPrefs only when its key exists, so field defaults apply on
 * first run, then pushes the three audio states to AudioMgr. The audio and energy setters change
 * only memory (and AudioMgr), so callers run SaveSettings afterwards to persist; SetDebugMode and
 * SetAutoBattle write and flush on their own. Game speed is a step multiplied into Time.timeScale,
 * with the previous scale kept for RestoreDefaultSpeed.
 */
using Assets.Scripts.Audio;
using UnityEngine;

namespace Assets.Scripts.Setting
{
    public class Settings : Singleton<Settings>
    {
        const string KEY_MUSIC_ON = "KEY_MUSIC_ON";
        const string KEY_SOUND_ON = "KEY_SOUND_ON";
        const string KEY_HEROSOUND_ON = "KEY_HEROSOUND_ON";
        /// <summary>
        /// Multiplied by the speed step to get Time.timeScale: step 1 gives 0.2, step 5 gives 1.0,
        /// step 10 gives 2.0.
        /// </summary>
        const float GameDefaultSpeed = 0.2f;
        const string KEY_ACCELERATE_GAME = "KEY_ACCELERATE_GAME";
        const string KEY_AUTO_BATTLE = "KEY_AUTO_BATTLE";
        const string KEY_DEBUG_SWITCH = "DEBUG_SWITCH";
        const string KEY_ENERGY_SWITCH = "ENERGY_SWITCH";
        bool _autoBattle = false;
        bool _isDebugMode = false;
        bool _mEnergyOn = false;
        bool _mMusicOn = true;
        bool _mSoundOn = true;
        bool _mHeroSoundOn = true;
        /// <summary>
        /// Speed step; the default of 5 yields a timeScale of 1.0 once UpdateGameSpeed runs.
        /// </summary>
        int _accelerateGame = 5;

        public bool DisablePrompt = false;

        public bool DisableBanner = false;
        public bool DisableShadow = false;
        public bool DisableEffects = false;
        public bool DisableHitEffects = false;
        public bool DisableArrowsLogic = false;
        public bool DisableAllHp = false;
        public bool DisableSoliderBlood = false;
        public bool DisableArrowsShow = true;

        public bool IsDebugMode {
            get {
                return _isDebugMode;
            }
        }

        public bool DisableAllDebugSwitch = true;
        public bool DisableSkillLog = true;

        /// <summary>
        /// Cycles the step 1 → 5 → 10 → 1 and applies it at once; any other value, such as a stored
        /// 3, takes the else branch and becomes 1. The new step is not saved until SaveSettings
        /// runs.
        /// </summary>
        public void ChangeSpeed()
        {
            if (_accelerateGame == 1)
            {
                _accelerateGame = 5;
            }
            else if (_accelerateGame == 5)
            {
                _accelerateGame = 10;
            }
            else
            {
                _accelerateGame = 1;
            }

            UpdateGameSpeed();
        }

        /// <summary>
        /// Holds the timeScale from just before the latest UpdateGameSpeed; each call overwrites
        /// it, so after two calls RestoreDefaultSpeed returns to the first accelerated scale, not
        /// the one before both.
        /// </summary>
        float _oldGameSpeed = 1.0f;
        public void UpdateGameSpeed()
        {
            _oldGameSpeed = Time.timeScale;
            Time.timeScale = _accelerateGame * GameDefaultSpeed;
        }

        public void RestoreDefaultSpeed()
        {
            Time.timeScale = _oldGameSpeed;
        }

        /// <summary>
        /// Calls the audio setters at the end, so AudioMgr's singleton must be usable when this
        /// runs.
        /// </summary>
        public void Init()
        {
            if (PlayerPrefs.HasKey(KEY_MUSIC_ON))
            {
                _mMusicOn = PlayerPrefs.GetInt(KEY_MUSIC_ON) > 0;
            }
            if (PlayerPrefs.HasKey(KEY_SOUND_ON))
            {
                _mSoundOn = PlayerPrefs.GetInt(KEY_SOUND_ON) > 0;
            }
            if (PlayerPrefs.HasKey(KEY_HEROSOUND_ON))
            {
                _mHeroSoundOn = PlayerPrefs.GetInt(KEY_HEROSOUND_ON) > 0;
            }
            if (PlayerPrefs.HasKey(KEY_ACCELERATE_GAME))
            {
                // Stored as-is with no range check, and timeScale is not touched here; the step
                // takes effect only on a later UpdateGameSpeed or ChangeSpeed.
                _accelerateGame = PlayerPrefs.GetInt(KEY_ACCELERATE_GAME);
            }
            if (PlayerPrefs.HasKey(KEY_DEBUG_SWITCH))
            {
                _isDebugMode = PlayerPrefs.GetInt(KEY_DEBUG_SWITCH) > 0;
            }
            if (PlayerPrefs.HasKey(KEY_ENERGY_SWITCH))
            {
                // Counts as on only when the stored value is exactly 1, while the other flags
                // accept any positive value.
                _mEnergyOn = PlayerPrefs.GetInt(KEY_ENERGY_SWITCH)==1?true:false;
            }
            // Auto battle starts false on every Init; the KEY_AUTO_BATTLE value written by
            // SetAutoBattle is not read back here.
            _autoBattle = false;

            SetMusicOn(_mMusicOn);
            SetSoundOn(_mSoundOn);
            SetHeroSoundOn(_mHeroSoundOn);
        }

        public bool IsAutoBattle()
        {
            return _autoBattle;
        }

        public bool IsMusicOn()
        {
            return _mMusicOn;
        }

        public bool IsSoundOn()
        {
            return _mSoundOn;
        }

        public bool IsHeroSoundOn()
        {
            return _mHeroSoundOn;
        }

        /// <summary>
        /// Writes every loaded setting as 1/0 (or the raw speed step) and flushes to disk; auto
        /// battle is not among them.
        /// </summary>
        public void SaveSettings()
        {
            PlayerPrefs.SetInt(KEY_MUSIC_ON, _mMusicOn == true ? 1 : 0);
            PlayerPrefs.SetInt(KEY_SOUND_ON, _mSoundOn == true ? 1 : 0);
            PlayerPrefs.SetInt(KEY_HEROSOUND_ON, _mHeroSoundOn == true ? 1 : 0);
            PlayerPrefs.SetInt(KEY_ACCELERATE_GAME, _accelerateGame);
            PlayerPrefs.SetInt(KEY_DEBUG_SWITCH, _isDebugMode == true ? 1 : 0);
            PlayerPrefs.SetInt(KEY_ENERGY_SWITCH, _mEnergyOn == true ? 1 : 0);
            PlayerPrefs.Save();
        }

        public void SetDebugMode(bool debug)
        {
            _isDebugMode = debug;
            PlayerPrefs.SetInt(KEY_DEBUG_SWITCH, _isDebugMode ? 1 : 0);
            PlayerPrefs.Save();
        }

        public void SetAutoBattle(bool autoBattle)
        {
            _autoBattle = autoBattle;
            PlayerPrefs.SetInt(KEY_AUTO_BATTLE, _autoBattle == true ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Volume is all or nothing: 1 when on, 0 when off.
        /// </summary>
        public void SetMusicOn(bool musicOn)
        {
            _mMusicOn = musicOn;

            Singleton<AudioMgr>.Instance.SetMusicVolume(musicOn ? 1 : 0);
        }

        public void SetSoundOn(bool soundOn)
        {
            _mSoundOn = soundOn;
            Singleton<AudioMgr>.Instance.SetSoundVolume(soundOn ? 1 : 0);
        }

        public void SetHeroSoundOn(bool heroSoundOn)
        {
            _mHeroSoundOn = heroSoundOn;
            Singleton<AudioMgr>.Instance.SetHeroSoundVolume(heroSoundOn ? 1 : 0);
        }

        internal bool IsEnergyPush()
        {
            return _mEnergyOn;
        }

        /// <summary>
        /// Memory only; SaveSettings is what writes it under KEY_ENERGY_SWITCH.
        /// </summary>
        internal void SetEnergyPushOn(bool energyOn)
        {

            _mEnergyOn = energyOn;
        }
    }
}
