/*
 * Bakes each skinned hero model into plain mesh data that can be replayed frame by frame without
 * skinning. AddModelRes creates an empty SkinnedMeshContainer keyed by the resource name and
 * passes the loaded AssetBundle to OnLoaded. OnLoaded instantiates the bundle's main asset and
 * records its texture and two bone positions. It takes UVs, normals and triangles once from the
 * combined baked mesh, then samples every animation clip at fixed steps and stores the combined
 * vertices for each step. The hidden role is kept in both _mDicModel and _mSetOriginModels; Clear
 * destroys the set's objects and drops all containers, while ClearHeroModel destroys the
 * dictionary's objects.
 */
using System.Collections.Generic;
using Assets.Scripts.Public;
using UnityEngine;

public class SkinnedMeshOptimizer:Singleton<SkinnedMeshOptimizer>
{
    private const string NormalAttackBone = "NormalAttackBone";

    private const string BeNormalAttackBone = "Bip001 Spine1";

    /// <summary>
    /// Time step in seconds between baked frames; a 1-second clip is sampled at 0, 0.04, 0.08 and
    /// so on up to 1.0, about 26 vertex arrays, though float accumulation can drop the final one.
    /// </summary>
    public float SampleDuration
    {
        get { return 0.04f; }
    }

    readonly Dictionary<string, SkinnedMeshContainer> _mDicSkinnedMesh = new Dictionary<string, SkinnedMeshContainer>();

    readonly HashSet<GameObject> _mSetOriginModels = new HashSet<GameObject>();

    readonly Dictionary<string,GameObject> _mDicModel = new Dictionary<string, GameObject>(); 

    public void Clear()
    {
        _mDicSkinnedMesh.Clear();
        foreach (GameObject o in _mSetOriginModels)
        {
            GameObject.Destroy(o);
        }
        _mSetOriginModels.Clear();
    }

    public void ClearHeroModel()
    {
        foreach (GameObject o in _mDicModel.Values)
        {
            GameObject.Destroy(o);
        }
        _mDicModel.Clear();
    }

    public SkinnedMeshContainer GetOptimizedSkinnedMesh(string resource)
    {
        if (_mDicSkinnedMesh.ContainsKey(resource))
            return _mDicSkinnedMesh[resource];
        return null;
    }

    /// <summary>
    /// The container for resource must already exist, because the indexer below throws
    /// KeyNotFoundException otherwise, so this runs through AddModelRes; an obj that is not an
    /// AssetBundle is ignored.
    /// </summary>
    public void OnLoaded(string resource, object obj, object context)
    {
        AssetBundle res = obj as AssetBundle;
        if (res != null)
        {
            GameObject role = GameObject.Instantiate(res.mainAsset as GameObject) as GameObject;
            _mDicModel[resource] = role;
            // The role sits at the origin with no rotation, so the bone positions and localToWorld
            // matrices captured below are measured from the model's own root.
            role.transform.position = Vector3.zero;
            role.transform.rotation = Quaternion.identity;
            SkinnedMeshContainer container = _mDicSkinnedMesh[resource];
            Transform modeles = role.transform.Find("model");
            container.mainTexture = modeles.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture;

            InitBonePos(role, container);

            SkinnedMeshRenderer[] meshes= role.GetComponentsInChildren<SkinnedMeshRenderer>();
            Mesh mesh=new Mesh();

            CombineInstance[] combines = new CombineInstance[meshes.Length];
            for (int i = 0; i < combines.Length; i++)
            {
                combines[i].mesh=new Mesh();
                meshes[i].BakeMesh(combines[i].mesh);
                combines[i].transform = meshes[i].transform.localToWorldMatrix;
            }

            // The renderers are combined in the same order at every step, which keeps the vertex
            // layout fixed, so the UVs, normals and triangles taken once here match every vertex
            // array sampled later.
            mesh.CombineMeshes(combines);
            mesh.RecalculateNormals();
            container.Uv = mesh.uv;
            container.Normals = mesh.normals;
            container.Triangles = mesh.triangles;

            Animation anim = role.animation;
            anim.Stop();
            List<AnimationState> states = new List<AnimationState>();
            // The states are copied into a list first, so the sampling loop that plays and stops
            // clips does not run inside the Animation's own enumeration.
            foreach (AnimationState item in anim)
            {
                states.Add(item);
            }
            foreach (AnimationState state in states)
            {
                container.Animations[state.name] = new Assets.Scripts.BattleView.AnimationContainer();
                Assets.Scripts.BattleView.AnimationContainer ac = container.Animations[state.name];
                ac.AnimationName = state.name;
                ac.WrapMode = state.wrapMode;
                ac.Duration = state.length;
                anim.Play(state.name);
                for (float time = 0; time <= state.length; time += SampleDuration)
                {
                    // Setting the state's time and calling Sample poses the skeleton at that
                    // instant; each renderer is then rebaked into its reused mesh and combined
                    // again.
                    state.time = time;
                    anim.Sample();
                    mesh.Clear();
                    for (int i = 0; i < combines.Length; i++)
                    {
                        combines[i].mesh.Clear();
                        meshes[i].BakeMesh(combines[i].mesh);
                        combines[i].transform = meshes[i].transform.localToWorldMatrix;
                    }
                    
                    mesh.CombineMeshes(combines);
                    
                    ac.ListVertices.Add(mesh.vertices);

                }
                anim.Stop();
            }
            role.SetActive(false);
            _mSetOriginModels.Add(role);
        }
    }

    /// <summary>
    /// Searches the whole hierarchy for the two named bones and stores their world positions; a
    /// missing bone is logged as an error and replaced by a fixed fallback vector.
    /// </summary>
    static void InitBonePos( GameObject role, SkinnedMeshContainer container)
    {
        Transform trans = role.transform.RecursiveFindGameObject(NormalAttackBone);
        if (trans)
        {
            container.NormalAttackBone = trans.position;
        }
        else
        {
            GameDebug.LogError(Utils.GetColorLog("normalAttackBone can't find . use default position.  " + container.Resource, Color.white));
            container.NormalAttackBone = new Vector3(110.3f, 1.2f, 1.2f);
        }

        Transform trans_be_attack = role.transform.RecursiveFindGameObject(BeNormalAttackBone);
        if (trans_be_attack)
        {
            container.BeNormalAttackBone = trans_be_attack.position;
        }
        else
        {
            GameDebug.LogError(Utils.GetColorLog("beNormalAttackBone can't find . use default position.  " + container.Resource, Color.white));
            container.BeNormalAttackBone = new Vector3(110f, 1.3f, 0.5f);
        }
        
    }

    public void AddModelRes(string resource, object obj, object context)
    {
        SkinnedMeshContainer skinnedMeshContainer = new SkinnedMeshContainer();
        skinnedMeshContainer.Resource = resource;

        _mDicSkinnedMesh[resource] = skinnedMeshContainer;
         
        OnLoaded(resource, obj, context);
    }
}
