using System.Collections;
using System.Collections.Generic;
using Game;
using UnityEngine;
using Logic;

namespace Assets.Scripts.BattlePrompt
{
	public class PromptTextSpecialMgr : Singleton<PromptTextSpecialMgr>
	{
	    private const int buffSize = 30;

		private ArrayList _listUnuse;
		private ArrayList _listUse;

		private GameObject _promptIns;

		private readonly Vector3 _unusablePos = new Vector3(10000, 0, 10000);

		public PromptTextSpecialMgr()
		{
		}

		public void Init(GameObject promptLabelTemplate)
		{
			_promptIns = promptLabelTemplate;
            _promptIns.transform.localPosition = _unusablePos;
			_listUnuse = new ArrayList(buffSize);
			_listUse = new ArrayList(buffSize);
		}

		public void UnInit()
		{
			{
				int nCount = _listUnuse.Count;
				for (int i = 0; i < nCount; ++i)
				{
				    GameObject go = (GameObject) _listUnuse[i];
				    PromptTextSpecial pText = go.transform.GetChild(0).GetComponent<PromptTextSpecial>();
                    pText.Unsubscribe();
					Object.Destroy(go);
				}
				_listUnuse.Clear();
			}
			{
                int nCount = _listUse.Count;
                for (int i = 0; i < nCount; ++i)
                {
                    GameObject go = (GameObject)_listUse[i];
                    PromptTextSpecial pText = go.transform.GetChild(0).GetComponent<PromptTextSpecial>();
                    pText.Unsubscribe();
                    Object.Destroy(go);
                }
                _listUse.Clear();
			}

			_promptIns = null;
		}

		public void ClearPromptGroup(long armyId)
		{
		}

		public void AjustPromptGroup(long armyId)
		{
		}

		public static int SortVertical(Transform a, Transform b)
		{
			Vector3 aPos = a.position;
			return aPos.y.CompareTo(b.position.y);
		}

		public void Push(PromptTextSpecial PromptTextSpecial)
		{
		    GameObject go = PromptTextSpecial.GetParent();
            go.transform.localPosition = _unusablePos;
			_listUnuse.Add(go);
			_listUse.Remove(go);
		}

        public PromptTextSpecial Pop()
		{
            GameObject ins;
			int nCount = _listUnuse.Count;
			if (nCount > 0)
			{
				ins = (GameObject)_listUnuse[nCount - 1];
				_listUnuse.RemoveAt(nCount - 1);
			}
			else
			{
				ins = Object.Instantiate(_promptIns) as GameObject;
				ins.transform.parent = _promptIns.transform.parent;
			}

			Transform tran = ins.transform;
		    tran.localPosition = Vector3.zero;
			tran.localRotation = Quaternion.identity;
			tran.localScale = Vector3.one;

			_listUse.Add(ins);

			return ins.transform.GetChild(0).GetComponent<PromptTextSpecial>();
		}
	}
}
