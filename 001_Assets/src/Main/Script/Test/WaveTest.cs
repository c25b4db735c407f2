/*
 * Animates two float properties of the material each frame: _Wave rises by DeltaVer per second and
 * jumps back from above 120 to 60, while _Wave3 swings between 0.9 and 1.1.
 */
using UnityEngine;

public class WaveTest : MonoBehaviour {

    Material mMaterial = null;
    private float curHor = 1f, curVer = 90;
    public float DeltaHor = 0.1f;
    public float DeltaVer = 0.5f;
	
	// Use this for initialization
	void Start () {
        curVer = 90f;
        curHor = 1f;
        mMaterial = gameObject.renderer.material;
        mMaterial.SetFloat("_Wave", curVer);
        mMaterial.SetFloat("_Wave3", curHor);
    }
	
	// Update is called once per frame
	void Update () {
        curVer += DeltaVer*Time.deltaTime;
        curHor += DeltaHor * Time.deltaTime;

        if (curVer > 120)
        {
            curVer = 60;
        }
        // At each bound the value is clamped and DeltaHor's sign is flipped: 1.103 becomes 1.1,
        // and a step of 0.1 becomes -0.1.
        if (curHor > 1.1f)
        {
            DeltaHor *= -1;
            curHor = 1.1f;
        }
        if (curHor < 0.9f)
        {
            DeltaHor *= -1;
            curHor = 0.9f;
        }
        mMaterial.SetFloat("_Wave", curVer);
        mMaterial.SetFloat("_Wave3", curHor);
    }
}
