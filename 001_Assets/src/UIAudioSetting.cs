/*
 * Runs a settings panel with four on/off sliders bound to the Settings singleton's music,
 * sound-effect, hero-voice and energy-push flags. Awake finds the widgets by their hierarchy
 * paths, hooks each slider's onChange to a handler, and wires an announcement button and a close
 * button. Every time the panel is enabled, ShowData copies the current flags into the sliders and
 * shows the matching on or off label. Each change handler treats a slider value of exactly 1 as
 * on, applies it to Settings, updates the two labels and saves every setting.
 */
using Assets.Scripts.Audio;
using UnityEngine;
using Assets.Scripts.Login;
using Assets.Scripts.Setting;
using Assets.Scripts.UI;
using Assets.Scripts;


/// <summary>
/// Sliders act as switches: only a value of exactly 1 counts as on, so any position short of the
/// end is off.
/// </summary>
public class UIAudioSetting : Assets.Scripts.UI.View
{
    /*Slider*/
    UISlider mSliderMusic;
    UISlider mSliderEffect;
    UISlider mSliderVoice;
    UISlider mSliderEnergyPush;

    /*TipOn*/
    UILabel mToggleMusicTipOn;
    UILabel mToggleEffectTipOn;
    UILabel mToggleVoiceTipOn;
    UILabel mToggleEnergyPushTipOn;

    /*TipOff*/
    UILabel mToggleMusicTipOff;
    UILabel mToggleEffectTipOff;
    UILabel mToggleVoiceTipOff;
    UILabel mToggleEnergyPushTipOff;

    void Awake()
    {
        // The paths must match the prefab layout; if one is renamed, Find returns null and the
        // GetComponent call throws.
        mSliderMusic = transform.Find("subd_er/subd_YinYue/sld_Slider").GetComponent<UISlider>();
        mSliderEffect= transform.Find("subd_er/subd_YinXiao/sld_Slider").GetComponent<UISlider>();
        mSliderVoice = transform.Find("subd_er/subd_YuYin/sld_Slider").GetComponent<UISlider>();
        mSliderEnergyPush = transform.Find("subd_er/subd_NengLiangTuiSong/sld_Slider").GetComponent<UISlider>();

        mToggleMusicTipOn = transform.Find("subd_er/subd_YinYue/txt_On").GetComponent<UILabel>();
        mToggleEffectTipOn= transform.Find("subd_er/subd_YinXiao/txt_On").GetComponent<UILabel>();
        mToggleVoiceTipOn = transform.Find("subd_er/subd_YuYin/txt_On").GetComponent<UILabel>();
        mToggleEnergyPushTipOn = transform.Find("subd_er/subd_NengLiangTuiSong/txt_On").GetComponent<UILabel>();

        mToggleMusicTipOff= transform.Find("subd_er/subd_YinYue/txt_Off").GetComponent<UILabel>();
        mToggleEffectTipOff= transform.Find("subd_er/subd_YinXiao/txt_Off").GetComponent<UILabel>();
        mToggleVoiceTipOff = transform.Find("subd_er/subd_YuYin/txt_Off").GetComponent<UILabel>();
        mToggleEnergyPushTipOff = transform.Find("subd_er/subd_NengLiangTuiSong/txt_Off").GetComponent<UILabel>();

        // Both registration styles append to the slider's onChange list; the choice of form
        // changes nothing.
        EventDelegate.Add(mSliderMusic.onChange, OnMusicChange);
        mSliderEffect.onChange.Add(new EventDelegate(OnEffectChange));
        mSliderVoice.onChange.Add(new EventDelegate(OnVoiceChange));
        mSliderEnergyPush.onChange.Add(new EventDelegate(OnEnergyPushChange));
        UIEventListener.Get(transform.Find("subd_si/subd_button_ZXGongHui/buttonBk").gameObject).onClick = go =>
        {
            ViewManager.Ins.ShowView<GongGaoPanel>(500);
        };

        UIEventListener.Get(transform.Find("subd_san/subd_button_close/buttonBkclose").gameObject).onClick = go =>
        {
            // Only hides the panel; the next activation runs OnEnable and refreshes from Settings.
            gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// Each flag makes its handler skip the first onChange call after creation without applying or
    /// saving it. The flags are never reset, so every later call, including any raised by
    /// ShowData's own value writes, runs the full handler and saves.
    /// </summary>
    bool isInitMusic;
    bool isInitEffect;
    bool isInitVoice;
    bool isInitEnergy;
    private void OnEnergyPushChange() 
    {
        if(!isInitEnergy)
        {
            isInitEnergy = true;
            return;
        }
        // SetEnergyPushOn only updates memory, so the SaveSettings call below is what persists
        // this choice.
        Singleton<Settings>.Instance.SetEnergyPushOn(mSliderEnergyPush.value == 1);

        mToggleEnergyPushTipOn.gameObject.SetActive(mSliderEnergyPush.value == 1);
        mToggleEnergyPushTipOff.gameObject.SetActive(mSliderEnergyPush.value != 1);

        Singleton<Settings>.Instance.SaveSettings();
    }
    private void OnVoiceChange() 
    {
        if(!isInitVoice)
        {
            isInitVoice = true;
            return;
        }

        // The voice slider drives the hero-sound flag and its AudioMgr volume.
        Singleton<Settings>.Instance.SetHeroSoundOn(mSliderVoice.value == 1);

        mToggleVoiceTipOn.gameObject.SetActive(mSliderVoice.value == 1);
        mToggleVoiceTipOff.gameObject.SetActive(mSliderVoice.value != 1);

        Singleton<Settings>.Instance.SaveSettings();
    }

    void OnEffectChange()
    {
        if(!isInitEffect)
        {
            isInitEffect = true;
            return;
        }

        Singleton<Settings>.Instance.SetSoundOn(mSliderEffect.value == 1);

        mToggleEffectTipOn.gameObject.SetActive(mSliderEffect.value == 1);
        mToggleEffectTipOff.gameObject.SetActive(mSliderEffect.value != 1);

        // SaveSettings writes all settings, not only the one this slider changed.
        Singleton<Settings>.Instance.SaveSettings();
    }
    void OnMusicChange()
    {
        if (!isInitMusic)
        {
            isInitMusic = true;
            return;
        }
        Singleton<Settings>.Instance.SetMusicOn(mSliderMusic.value == 1);
        mToggleMusicTipOn.gameObject.SetActive(mSliderMusic.value == 1);
        mToggleMusicTipOff.gameObject.SetActive(mSliderMusic.value != 1);
        Singleton<Settings>.Instance.SaveSettings();
    }


    /// <summary>
    /// Runs on every reopen, so changes made to Settings elsewhere show up each time the panel
    /// opens.
    /// </summary>
    void OnEnable()
    {
        ShowData();
    }

    /// <summary>
    /// Sets each slider to 1 or 0, then derives the labels from the slider values, so labels and
    /// sliders always agree.
    /// </summary>
    private void ShowData()
    {
        mSliderMusic.value = Singleton<Settings>.Instance.IsMusicOn() ? 1 : 0;
        mSliderEffect.value = Singleton<Settings>.Instance.IsSoundOn() ? 1 : 0;
        mSliderVoice.value = Singleton<Settings>.Instance.IsHeroSoundOn() ? 1 : 0;
        mSliderEnergyPush.value = Singleton<Settings>.Instance.IsEnergyPush() ? 1 : 0;

        mToggleMusicTipOn.gameObject.SetActive(mSliderMusic.value == 1);
        mToggleMusicTipOff.gameObject.SetActive(mSliderMusic.value != 1);

        mToggleEffectTipOn.gameObject.SetActive(mSliderEffect.value == 1);
        mToggleEffectTipOff.gameObject.SetActive(mSliderEffect.value != 1);

        mToggleVoiceTipOn.gameObject.SetActive(mSliderVoice.value == 1);
        mToggleVoiceTipOff.gameObject.SetActive(mSliderVoice.value != 1);

        mToggleEnergyPushTipOn.gameObject.SetActive(mSliderEnergyPush.value == 1);
        mToggleEnergyPushTipOff.gameObject.SetActive(mSliderEnergyPush.value != 1);
    }

}
