using Assets.Scripts.UI;
using GameDataTable;
using GameLogic;
using UnityEngine;


public class UIWarWin : View
{

}
