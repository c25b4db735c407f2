/*
 * Loads hero model bundles for a formation view, instantiates one model per registered unit, and
 * places them on a grid under ModelsTransform. Callers register units with AddModels, which queues
 * one LoadTask per distinct resource and returns a ResInfo keyed by an increasing id, and then
 * call StartGroupLoad. OnModelsLoaded instantiates and positions the models once every queued
 * bundle has reported through OnLoaded, or when LoadMgr raises OnGroupLoadFinished. Placement,
 * swapping, lookups and highlight shaders then work on those ResInfo records. Grid positions come
 * from _intervelX, _intervelZ and _leftBottomPos through the Utils extension methods.
 */
using System.Collections.Generic;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Load;
using static Assets.Scripts.Public.Utils;
using GameServer.Proto.Protocol;
using UnityEngine;

/// <summary>
/// 布阵相机
/// </summary>
public class BuZhenModelCam : MonoBehaviour
{
    /// <summary>
    /// Source of AutoIdentity. It is incremented before use, so ids start at 1.
    /// </summary>
    private int _modelNum;
    public Transform ModelsTransform;
    private Dictionary<int, ResInfo> _listModels = new Dictionary<int, ResInfo>();
    /// <summary>
    /// Bundle per resource path. A null value means the resource is queued but not yet loaded.
    /// </summary>
    private Dictionary<string, AssetBundle> _setRes = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Counts OnLoaded callbacks for known resources. Reaching _setRes.Count marks the end of
    /// loading.
    /// </summary>
    private int _loadSuccessNum = 0;

    public Camera CameraBuZhen;

    public float _intervelX = 3.0f;
    public float _intervelZ = 5.0f;
    private float _leftBottomPosX = -8.4f;
    /// <summary>
    /// Grid corner Z, -16.8 by default, copied into _leftBottomPos by UpdatePosition.
    /// </summary>
    public float _leftBottomPosZ = -21.0f*0.8f;
    public void UpdateLeftBottomPosX()
    {
        // Puts the corner two X intervals left of origin, so _intervelX 3 gives -6.
        _leftBottomPosX = -2.0f*_intervelX;
    }

    /// <summary>
    /// Corner passed to the position helpers. Init sets it to (-8.4, -16.8), and each
    /// UpdatePosition overwrites it from the two fields above.
    /// </summary>
    public SVector2 _leftBottomPos;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Per-unit record linking a grid slot and side to a model resource and, after loading, its
    /// GameObject.
    /// </summary>
    public class ResInfo
    {
        public string ModeRes;
        public int AutoIdentity;
        public float Scale;
        public bool IsAttacker;
        public int BuzhenIndex;
        public int BuzhenIndexOld;        // 作为交换对象时的位置

        public GameObject Go;

        public long HeroId;         // 教学关卡的时候用到

        public cfg.ERushStrategy ZhanFa;
        public int CfgId;           // 用以确定配置表的信息,但是目前只用到了ModelId

        /// <summary>
        /// Commits the current BuzhenIndex as the index that GetResInfoFromBuzhenIndexOld searches.
        /// </summary>
        public void ValidationChange()
        {
            BuzhenIndexOld = BuzhenIndex;
        }
    }

    public void Init()
    {
        _loadSuccessNum = 0;
        _modelNum = 0;
        _setRes.Clear();
        _setRes.Clear();
        _leftBottomPos = new SVector2(-8.4f, -16.8f);
    }

    /// <summary>
    /// Defender-side entry. Resource and UI scale come from the card's HeroModelCfg, and HeroId is
    /// -1.
    /// </summary>
    public ResInfo AddModels(BuZhenContext.UserData troop)
    {
        int cfgId = troop.CfgId;
        cfg.CardCfg model = cfg.CardsCfg.Get(cfgId);
        cfg.HeroModelCfg modelsData = cfg.CfgGenericity<cfg.HeroModelCfg>.Get(model.ModelId);
        string res = modelsData.HeroModelResource;
        float scale = modelsData.UiBuZhenModelScale;
        int positionBuZhen = troop.Position;
        return CreateResInfo(false, res, scale, positionBuZhen, -1L, cfgId);
    }

    /// <summary>
    /// Attacker-side entry built the same way from a Troop, keeping its HeroId and PositionBuZhen.
    /// </summary>
    public ResInfo AddModels(Troop troop)
    {
        int cfgId = troop.CfgId;
        cfg.CardCfg model = cfg.CardsCfg.Get(cfgId);
        cfg.HeroModelCfg modelsData = cfg.CfgGenericity<cfg.HeroModelCfg>.Get(model.ModelId);
        string res = modelsData.HeroModelResource;
        float scale = modelsData.UiBuZhenModelScale;
        long HeroId = troop.HeroId;
        int positionBuZhen = troop.PositionBuZhen;
        return CreateResInfo(true, res, scale, positionBuZhen, HeroId, cfgId);
    }

    private ResInfo CreateResInfo(bool attacker, string modeRes, float scale, int positionBuZhen, long heroId, int cfgId)
    {
        // Only the first request for a resource queues a LoadTask, so units with the same model
        // share one bundle.
        if (!_setRes.ContainsKey(modeRes))
        {
            LoadTask task = new LoadTask
            {
                resource = modeRes,
                cache = true,
                percent = 10,
                onLoaded = OnLoaded,
            };

            Singleton<LoadMgr>.Instance.AddGroupLoad(task);
            // The null placeholder marks the resource as queued and adds it to the count OnLoaded
            // must reach.
            _setRes[modeRes] = null;
        }

        _modelNum++;
        var resInfo = new ResInfo
        {
            ModeRes = modeRes,
            AutoIdentity = _modelNum,
            IsAttacker = attacker,
            Scale = scale,
            BuzhenIndex = positionBuZhen,
            BuzhenIndexOld = positionBuZhen,
            HeroId = heroId,
            CfgId = cfgId,
        };
        _listModels.Add(_modelNum, resInfo);
        return resInfo;
    }

    public void StartGroupLoad()
    {
        // OnModelsLoaded removes this subscription itself when it runs.
        Singleton<LoadMgr>.Instance.OnGroupLoadFinished += OnModelsLoaded;
        Singleton<LoadMgr>.Instance.StartGroupLoad();
    }

    void OnDestroy()
    {
        Singleton<LoadMgr>.Instance.OnGroupLoadFinished -= OnModelsLoaded;
    }

    /// <summary>
    /// Fills the placeholder for a loaded bundle. A repeat load logs but still overwrites and
    /// counts; an unknown resource only logs. With three distinct resources, the third counted
    /// callback triggers OnModelsLoaded.
    /// </summary>
    public void OnLoaded(string resource, object obj, object context)
    {
        AssetBundle res;
        if (_setRes.TryGetValue(resource, out res))
        {
            if (res != null)
            {
                GameDebug.LogError("BuZhenModelCam find error. onloaded repeat");
            }
                
            _setRes[resource] = obj as AssetBundle;
            _loadSuccessNum++;
        }
        else
        {
            GameDebug.LogError("BuZhenModelCam find error. onloaded error resource");
        }

        if (_loadSuccessNum == _setRes.Count)
            OnModelsLoaded();
    }

    private void OnModelsLoaded()
    {
        // Unsubscribes first because this runs from either OnLoaded or the group-finish event.
        Singleton<LoadMgr>.Instance.OnGroupLoadFinished -= OnModelsLoaded;

        foreach (var record in _listModels)
        {
            ResInfo resInfo = record.Value;

            AssetBundle res;
            // A model whose bundle is missing or null is logged and keeps no GameObject.
            if (_setRes.TryGetValue(resInfo.ModeRes, out res) && res != null)
            {
                GameObject newModelGo = Object.Instantiate(res.mainAsset) as GameObject;
                newModelGo.SetActive(true);
                resInfo.Go = newModelGo;
                UpdatePosition(resInfo);
            }
            else
            {
                GameDebug.LogError("OnModelsLoaded find error, " + resInfo.ModeRes);
            }
        }
    }

    public int GetIndexFromMousePosition()
    {
        // Uses ArmyUtils' LeftBottomPos, not this camera's _leftBottomPos, to map the mouse to a
        // grid index.
        SVector2 tempValue = Singleton<ArmyUtils>.Instance.LeftBottomPos;
         int index = CameraBuZhen.GetIndexFromMousePosition(_intervelX, _intervelZ, tempValue);
        return index;
    }

    /// <summary>
    /// Lookup by AutoIdentity; returns null when absent.
    /// </summary>
    public ResInfo GetResInfo(int index)
    {
        ResInfo resInfo;
        if (_listModels.TryGetValue(index, out resInfo))
        {
            return resInfo;
        }
        return null;
    }

    public void SetPosition(ResInfo resInfo, int buzhenIndex)
    {
        // BuzhenIndexOld keeps its value until ValidationChange is called.
        resInfo.BuzhenIndex = buzhenIndex;
        UpdatePosition(resInfo);
    }

    public void UpdatePosition(ResInfo resInfo)
    {
        // Refreshing the corner from the fields lets UpdateLeftBottomPosX changes take effect
        // here.
        _leftBottomPos.x = _leftBottomPosX;
        _leftBottomPos.y = _leftBottomPosZ;
        var modelGo = resInfo.Go;
        modelGo.SetActive(true);
        // Position, scale and rotation below are local to ModelsTransform, and the rotation
        // depends only on IsAttacker.
        modelGo.transform.parent = ModelsTransform.transform;

        modelGo.transform.localPosition = resInfo.BuzhenIndex.GetWorldPositionFromIdx(resInfo.IsAttacker, _intervelX, _intervelZ, _leftBottomPos);
        modelGo.transform.localScale = Vector3.one * resInfo.Scale;
        modelGo.transform.localRotation = resInfo.IsAttacker.GetDirectionFromAttackInfo();
    }

    public void SwapPosition(int index1, int index2)
    {
        ResInfo resInfo1, resInfo2;
        // If either id is missing, logs and changes nothing.
        if (!_listModels.TryGetValue(index1, out resInfo1) || !_listModels.TryGetValue(index2, out resInfo2))
        {
            GameDebug.LogError("get model fail. " + index1 + ", " + index2);
            return;
        }
        SwapPosition(resInfo1, resInfo2);
    }

    /// <summary>
    /// Exchanges the two models' local positions and needs both GameObjects set.
    /// </summary>
    public void SwapPosition(ResInfo resInfo1, ResInfo resInfo2)
    {
        Vector3 temp = resInfo1.Go.transform.localPosition;
        resInfo1.Go.transform.localPosition = resInfo2.Go.transform.localPosition;
        resInfo2.Go.transform.localPosition = temp;
    }

    /// <summary>
    /// Returns the first model on the given side whose BuzhenIndexOld matches, or null.
    /// </summary>
    public ResInfo GetResInfoFromBuzhenIndexOld(int BuzhenIndex, bool isAttacker)
    {
        foreach (var resInfo in _listModels)
        {
            ResInfo value = resInfo.Value;
            if (value.IsAttacker == isAttacker && value.BuzhenIndexOld == BuzhenIndex)
            {
                return value;
            }
        }
        return null;
    }

    public Vector3 GetUIPositionFromBuZhenIndex(int buzhenIndex, bool isAttacker)
    {
        // Uses _leftBottomPos as Init or the latest UpdatePosition left it, then projects through
        // CameraBuZhen.
        Vector3 worldPosition = buzhenIndex.GetWorldPositionFromIdx(isAttacker, _intervelX, _intervelZ, _leftBottomPos);
        return worldPosition.GetUIPositionFromBuZhenIndex(CameraBuZhen);
    }

    /// <summary>
    /// Highlights the model by setting the material on its child named "model" to
    /// Self-Illumin/Diffuse at full white. SetNormal restores Mobile/Diffuse in the same way. A
    /// record without a GameObject is skipped.
    /// </summary>
    public void SetActive(ResInfo resInfo)
    {
        if (resInfo.Go)
        {
            var childGo = resInfo.Go.transform.FindChild("model").gameObject;
            Material mat = childGo.transform.renderer.material;
            mat.shader = Shader.Find("Self-Illumin/Diffuse");
            mat.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }

    public void SetNormal(ResInfo resInfo)
    {
        if (resInfo.Go)
        {
            var childGo = resInfo.Go.transform.FindChild("model").gameObject;
            Material mat = childGo.transform.renderer.material;
            mat.shader = Shader.Find("Mobile/Diffuse");
            mat.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }

}
