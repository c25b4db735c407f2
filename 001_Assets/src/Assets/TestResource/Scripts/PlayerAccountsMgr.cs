/*
 * Keeps a list of accounts, each written as "serverId_roleId", in PlayerPrefs as one
 * '+'-terminated string under UseAccounts. AddCurAccount reads that list through GetCounts and
 * appends the current account if it is not already there. The first-open hero flags use keys built
 * from the current account string plus a position id, so RoleMgr must already hold the role id
 * when any of these methods runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
    
public class PlayerAccountsMgr 
{
    /// <summary>
    /// 获取玩家账号数据
    /// </summary>
    public static List<string>  GetCounts()
    {
        List<string> cur_Accounts = new List<string>();

        // GetString returns an empty string when the key is missing, which is the only case that
        // returns null; otherwise, because every entry ends with '+', "1_5+1_7+" splits into
        // "1_5", "1_7" and an empty last entry.
        string CurSaveAccounts = PlayerPrefs.GetString("UseAccounts");
        if (CurSaveAccounts.Equals(string.Empty) )
        {
            Debug.LogError("该用户尚未保存任何账号信息");
            return null;
        }
        else
        {
            cur_Accounts = CurSaveAccounts.Split('+').ToList();
        }

        return cur_Accounts;
    }


    public static string GetPlayerCurAccount()
    {
        //"server_id_roleid"
        string curAccountStr = PlayerPrefs.GetInt("server_id").ToString() + "_" + Assets.Scripts.Role.RoleMgr.Instance.RoleId.ToString();

        return curAccountStr;
    }
    /// <summary>
    /// 每次登录游戏，检查该账户是否存在，不存在则新增
    /// </summary>
    public static void AddCurAccount()
    {
        string curAccountStr = PlayerPrefs.GetInt("server_id").ToString() + "_" + Assets.Scripts.Role.RoleMgr.Instance.RoleId.ToString();
        Debug.LogError("curAccountStr:" + curAccountStr);
        List<string> cur_Accounts = GetCounts();

        if (cur_Accounts!=null && cur_Accounts.Count > 0)
        {
            int i = 0; 
            // The loop leaves i equal to Count only when no entry matched, which the next test
            // checks.
            for (; i < cur_Accounts.Count; i++)
            {
                if (curAccountStr.Equals(cur_Accounts[i]))
                {
                    Debug.LogError("原先有这账号,不必新增");
                    break;
                }
            }

            if (i >= cur_Accounts.Count)
            {
                string tempstr = PlayerPrefs.GetString("UseAccounts");

                // Appends to the raw stored string rather than to the split list, which keeps the
                // trailing-'+' format.
                tempstr += curAccountStr + '+';

                PlayerPrefs.SetString("UseAccounts", tempstr);
                PlayerPrefs.Save();

                Debug.LogError("原先没这账号,新增后,UseAccounts为:" + tempstr);
            }
        }
        else
        {
            Debug.LogError("原先玩家没保存任何一个账号信息");

            PlayerPrefs.SetString("UseAccounts", curAccountStr + '+');
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 返回英雄位是否是第一次上阵
    /// </summary>
    /// <param name="whichPosId"></param>
    /// <returns></returns>
    public static bool IsFristOpenHero(int whichPosId)
    {
        // The position id is appended directly, so "3_1001" with position 2 gives the key
        // "3_10012".
        string key= GetPlayerCurAccount() + whichPosId.ToString();

        // A position counts as first-opened until SetFirstOpenHero stores any value under this
        // key.
        return !PlayerPrefs.HasKey(key);
    }

    public static void SetFirstOpenHero(int whichPosId)
    {
        string key = GetPlayerCurAccount() + whichPosId.ToString();

        // The stored value is just the position id, since only the key's existence is ever read.
        PlayerPrefs.SetInt(key, whichPosId);
        PlayerPrefs.Save();
    }

}
