/*
 * Destroys this object's parent when the BackgroundObj child is clicked, unsubscribing first so
 * the handler cannot run again.
 */
using UnityEngine;

namespace Assets.Scripts.Public
{
    public class ClickBackground :MonoBehaviour 
    {
        public GameObject BackGameObject;

        private void Awake()
        {
            // A child named BackgroundObj is required; otherwise .gameObject on the null Find
            // result throws.
            BackGameObject = this.transform.Find("BackgroundObj").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(BackGameObject).onClick += OnClickBackground;
        }

        void OnClickBackground(GameObject go)
        {
            UIEventListener.Get(BackGameObject).onClick -= OnClickBackground;
            Destroy(this.gameObject.transform.parent.gameObject);
        }
    }
}
