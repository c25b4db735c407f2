using UnityEngine;

public class SetVertexColor : MonoBehaviour {
	
	//存储网格数据的对象
	private Mesh mMesh;
	//旧颜色值，有Editor模式下用来动态刷新数据，Game模式下不用
	private Color mOldColor;
	//设置颜色值的方式
	public Color _Color = Color.red;
	
	/// <summary>
	/// MeshFilter.mesh gives this object its own mesh instance, so the shared asset is not
	/// recoloured.
	/// </summary>
	void Start () {
		//获取网格数据
		mMesh=this.gameObject.GetComponent<MeshFilter>().mesh;
		if(mMesh!=null)
		{
			//判断合理性
			//设置颜色值
			//新建颜色值列表对象
			Color[] colors = new Color[mMesh.vertices.Length];
			Debug.LogError(mMesh.colors.Length);
			for(int i = 0;i<mMesh.colors.Length;i++)
			{
				//为每个元素设置颜色值
				//只有初始化获取西安设置的颜色值总数同时把它缓存起来之后才能更新相关数据
				colors[i]=_Color;
			}
			//设置
			mMesh.colors = colors;
			
		}
	}
	
	/// <summary>
	/// mOldColor starts at its default value, so the first Update repaints unless _Color already
	/// equals that default.
	/// </summary>
	void Update ()
	{
		// Editor模式下使用
		//如果在设置过程中颜色发生变化颜色值重新设置
		if(mOldColor!=_Color)
		{
			//数据备份
			mOldColor = _Color;
			//设置颜色值
			//新建颜色值列表对象
			Color[] colors = new Color[mMesh.vertices.Length];
			Debug.LogError(mMesh.colors.Length);
			//为每个元素设置颜色值
			//只有初始化获取西安设置的颜色值总数同时把它缓存起来之后才能更新相关数据
			for(int i = 0;i<mMesh.colors.Length;i++)
			{
				//为每个元素设置颜色值
				//只有初始化获取西安设置的颜色值总数同时把它缓存起来之后才能更新相关数据
				colors[i]=_Color;
			}
			//设置
			mMesh.colors = colors;
		}
	}
}
