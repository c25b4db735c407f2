using UnityEngine;

public class TestSlider : MonoBehaviour
{    
    private UISlider mSlider;
	// Use this for initialization
	void Start ()
    {
        mSlider = transform.GetComponent<UISlider>();
        mSlider.onChange.Add(new EventDelegate(OnDragChange));
        mSlider.numberOfSteps = 5;
	}

    // Update is called once per frame
    void Update()
    {
   }

    private void OnDragChange()
    {
        // With 5 steps, value 0.75 gives (int)(0.75 * 4) = 3, so pos runs from 0 to 4.
        int pos = (int)(mSlider.value * (mSlider.numberOfSteps - 1));
        Debug.Log("pos = " + pos);
    }
}
