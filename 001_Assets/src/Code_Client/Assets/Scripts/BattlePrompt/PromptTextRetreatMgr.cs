using System.Collections.Generic;
using Game;
using UnityEngine;
using Logic;
using Object = UnityEngine.Object;

namespace Assets.Scripts.BattlePrompt
{
    public class PromptTextRetreatMgr : Singleton<PromptTextRetreatMgr>
    {
        private GameObject _promptIns;
        private readonly List<GameObject> _listPrompText = new List<GameObject>();

        private readonly Vector3 _unusablePos = new Vector3(10000, 0, 10000);

        public PromptTextRetreatMgr()
        {
        }

        public void Init(GameObject promptLabelTemplate)
        {
            _promptIns = promptLabelTemplate;
            _promptIns.transform.localPosition = _unusablePos;
        }

        public void UnInit()
        {
            foreach (GameObject go in _listPrompText)
            {
                PromptTextRetreat pText = go.GetComponent<PromptTextRetreat>();
                pText.Unsubscribe();
                Object.Destroy(go);
            }
            _listPrompText.Clear();

            _promptIns = null;
        }

        public void Push(PromptTextRetreat promptText)
        {
            GameObject go = promptText.gameObject;
            go.SetActive(false);
            _listPrompText.Add(go);
        }

        public PromptTextRetreat Pop()
        {
            GameObject ins;
            if (_listPrompText.Count > 0)
            {
                ins = _listPrompText[0];
                _listPrompText.RemoveAt(0);
            }
            else
            {
                ins = Object.Instantiate(_promptIns) as GameObject;
                Transform tran = ins.transform;
                ins.transform.parent = _promptIns.transform.parent;
                tran.localPosition = Vector3.zero;
                tran.localRotation = Quaternion.identity;
                tran.localScale = Vector3.one;
            }

            ins.SetActive(true);

            return ins.GetComponent<PromptTextRetreat>();
        }
    }
}
