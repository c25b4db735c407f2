using UnityEngine;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Country.View;
using Assets.Scripts.Public.Manager;
using Assets.Scripts.Country.Model;

public class Guide_B06_GetRes : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
