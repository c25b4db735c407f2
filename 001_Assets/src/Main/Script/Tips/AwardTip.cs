using System;
using Assets.Scripts.UI;
using UnityEngine;
using UI;
using Assets.Scripts.Item;
using Assets.Scripts.Pet;
using Assets.Scripts.Pet.PetData;
using Assets.Scripts.Tips;
using cfg;
using GameServer.Proto.Protocol;

namespace Assets.Scripts.Tips
{
    public class AwardTipsContext
    {
        public Transform ClickedTrans;
        public Transform parentTransform;
        public AwardItem AwardItem;
    }
}

public class AwardTips
{
    public GameObject Root;
    public GameObject Bg;
    public GameObject SeperateLine;
    public GameObject ItemName;
    public GameObject ItemType;
    public GameObject ItemTypeValue;
    public GameObject AwardItem;
    public GameObject WuPingKuang;
    public GameObject PingZhiKuang;
    public GameObject BianJiao;
    public GameObject Icon;
    public GameObject txt_ShuLiang;
    public GameObject txt_Flag;
    public GameObject Star;
    public GameObject StarIcon1;
    public GameObject StarIcon2;
    public GameObject StarIcon3;
    public GameObject StarIcon4;
    public GameObject StarIcon5;
    public GameObject Attributes;
    public GameObject AttributeItem;
    public GameObject AttributeValue;
    public GameObject Attribute;
    public GameObject Descs;
    public GameObject Desc;

    public void Init(GameObject root)
    {
        Root = root;
        Bg = Root.transform.Find("Bg").gameObject;
        SeperateLine = Root.transform.Find("SeperateLine").gameObject;
        ItemName = Root.transform.Find("ItemName").gameObject;
        ItemType = Root.transform.Find("ItemType").gameObject;
        ItemTypeValue = Root.transform.Find("ItemType/ItemTypeValue").gameObject;
        AwardItem = Root.transform.Find("AwardItem").gameObject;
        WuPingKuang = Root.transform.Find("AwardItem/WuPingKuang").gameObject;
        PingZhiKuang = Root.transform.Find("AwardItem/PingZhiKuang").gameObject;
        BianJiao = Root.transform.Find("AwardItem/BianJiao").gameObject;
        Icon = Root.transform.Find("AwardItem/Icon").gameObject;
        txt_ShuLiang = Root.transform.Find("AwardItem/txt_ShuLiang").gameObject;
        txt_Flag = Root.transform.Find("AwardItem/txt_Flag").gameObject;
        Star = Root.transform.Find("AwardItem/Star").gameObject;
        StarIcon1 = Root.transform.Find("AwardItem/Star/StarIcon1").gameObject;
        StarIcon2 = Root.transform.Find("AwardItem/Star/StarIcon2").gameObject;
        StarIcon3 = Root.transform.Find("AwardItem/Star/StarIcon3").gameObject;
        StarIcon4 = Root.transform.Find("AwardItem/Star/StarIcon4").gameObject;
        StarIcon5 = Root.transform.Find("AwardItem/Star/StarIcon5").gameObject;
        Attributes = Root.transform.Find("Attributes").gameObject;
        AttributeItem = Root.transform.Find("Attributes/AttributeItem").gameObject;
        AttributeValue = Root.transform.Find("Attributes/AttributeItem/AttributeValue").gameObject;
        Attribute = Root.transform.Find("Attributes/AttributeItem/Attribute").gameObject;
        Descs = Root.transform.Find("Descs").gameObject;
        Desc = Root.transform.Find("Descs/Desc").gameObject;
    }
}
