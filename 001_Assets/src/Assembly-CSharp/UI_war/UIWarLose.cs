using Assets.Scripts.UI;
using UnityEngine;


/// <summary>
/// Adds no behaviour of its own; everything comes from View.
/// </summary>
public class UIWarLose : View
{

}
