/*
 * UI panel that shows which hero released an active skill. It puts the caster's portrait and name
 * on the caster's own side and adds the skill's name, description and type icon. Awake caches the
 * child objects by path, registers the view with ViewManager and stores the panel as the static
 * instance. PlaySkillAnimation then fills those objects from the army's model config and the skill
 * config.
 */
using Assets.Scripts.Battle;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.UI;
using cfg;

namespace Assets.Scripts.BattleView
{
    using UnityEngine;


    public class WuJiangSkillPanel : View
    {
        private GameObject m_back1;
        private GameObject m_back2;

        private GameObject m_enemy_head_bg;
        private GameObject m_enemy_head ;
        private GameObject m_enemy_name ;

        private GameObject m_player_head_bg;
        private GameObject m_player_head;
        private GameObject m_player_name;

        private GameObject m_release_skill;
        private GameObject m_gongjitisheng ;
        private GameObject m_jinengming ;
        private GameObject m_jinengmiaoshu ;
        

        // Use this for initialization
       protected override void Start ()
        {
        
        }

        /// <summary>
        /// Every Find path must exist in the prefab, because a missing child makes Find return null
        /// and the .gameObject access then throws.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_enemy_head_bg = transform.Find("enemy_head").gameObject;
            m_enemy_head = transform.Find("enemy_head/enemay").gameObject;
            m_enemy_name = transform.Find("enemyname").gameObject;

            m_player_head_bg = transform.Find("player_head").gameObject;
            m_player_head = transform.Find("player_head/player").gameObject;
            m_player_name = transform.Find("playername").gameObject;
            m_gongjitisheng = transform.Find("gongjitisheng").gameObject;
            m_jinengming = transform.Find("jinengming").gameObject;
            m_jinengmiaoshu = transform.Find("jinengmiaoshu").gameObject;
            
            ViewManager.GetInstance().addView(this);
           // Each Awake overwrites the shared instance, so GetInstance returns the panel that woke
           // most recently, or null before any has woken.
           instance  = this;
        }

        private static WuJiangSkillPanel instance;
        public static WuJiangSkillPanel GetInstance()
        {
            return instance;
        }

        protected override void onDestroy()
        {
        }

        protected override void onInit()
        {
        }

        //开始播放技能展示动画
        public void PlaySkillAnimation(bool isBlueSide, int armyId,int skillId)
        {
            // armyId must belong to the current battle and skillId must name an ActiveSkillCfg;
            // any other config type makes the as-cast below yield null.
            Army army = Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(armyId);
            var heroModelCfg =army.CfgModel;
            
            string heroHeadAtlasName = string.Empty;
            string heroHeadSprintName = string.Empty;

            string skill_release_tip_atlasName =string.Empty;
            string skill_release_tip_spriteName = string.Empty;

            

            GameObject head = null ;
            GameObject name = null ;
            // For a blue-side caster the player head and name are filled and shown while the
            // enemy's are hidden, and otherwise the reverse, so only one side is visible at a
            // time.
            if (isBlueSide)
            {
                head = m_player_head;
                name = m_player_name;
                m_player_head_bg.SetActive(true);
                m_player_name.SetActive(true);

                m_enemy_head_bg.SetActive(false);
                m_enemy_name.SetActive(false);
            }
            else
            {
                head = m_enemy_head;
                name = m_enemy_name;
                m_player_head_bg.SetActive(false);
                m_player_name.SetActive(false);

                m_enemy_head_bg.SetActive(true);
                m_enemy_name.SetActive(true);
            }
           
            heroHeadAtlasName = heroModelCfg.headAtlas;
            heroHeadSprintName = heroModelCfg.headSprite;

            string skillName =string.Empty;
            string skillMiaoShu = string.Empty;

            ActiveSkillCfg skillCfg = SkillCfgs.Get(skillId) as ActiveSkillCfg;
            skillName = skillCfg.Name;
            skillMiaoShu = skillCfg.Desc;
            skill_release_tip_atlasName = skillCfg.SkillTypeAtlas;
            skill_release_tip_spriteName = skillCfg.SkillTypeSprite;


            // The head sprite comes from the hero model config, but the name shown comes from the
            // army's own config.
            SetUISpriteName(head, heroHeadAtlasName, heroHeadSprintName);
            SetLabelText(name,army.Cfg.Name);
            SetLabelText(m_jinengming, skillName);
            SetLabelText(m_jinengmiaoshu, skillMiaoShu);
            SetUISpriteName(m_gongjitisheng, skill_release_tip_atlasName, skill_release_tip_spriteName);
           
        }

    }
}
