/*
 * Builds the battlefield grid geometry from Consts and caches every BattlePresetCfg formation. The
 * formations go into a static table keyed by config id. The constructor runs Init, so first use of
 * the singleton loads both. Calling Init again, as FormationCfg does, recomputes the grid and
 * rebuilds the table from scratch.
 */
using System.Collections.Generic;
using cfg;

/// <summary>
/// 战场二维坐标（x为列方向，y为行方向）
/// </summary>
public struct SVector2
{
    public float x;
    public float y;

    public SVector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}

/// <summary>
/// 战场网格：行列数、间距、左下角位置，以及各小队阵型（BattlePresetCfg）
/// </summary>
public class ArmyUtils : Singleton<ArmyUtils>
{
    public class ARMY_DATA
    {
        public int MaxNum;
        public float fColliderRadius;
        public float MoveColliderRadius;
        public SVector2[] btBattleArray;
    }

    /// <summary>
    /// Static, so every ArmyUtils instance shares and reloads the same table.
    /// </summary>
    static readonly Dictionary<int, ARMY_DATA> mArmyDatas = new Dictionary<int, ARMY_DATA>();

    public int MaxRow { get; private set; }
    public int MaxCol { get; private set; }
    public int MaxBackupRow { get; private set; }
    /// <summary>
    /// Worked example: MaxRow 3, MaxBackupRow 4, MaxCol 5 gives 4 * 5 = 20 cells.
    /// </summary>
    public int MaxSize { get { return System.Math.Max(MaxRow, MaxBackupRow) * MaxCol; } }   // 援军可放到阵型之后的行（援军格子画到 MaxBackupRow 行）
    public float ArmysInterval { get; private set; }
    // 左下角武将的位置：列居中，行从出发距离起
    public SVector2 LeftBottomPos { get; private set; }

    public ArmyUtils()
    {
        Init();
    }

    public void Init()
    {
        MaxRow = Consts.MaxRow;
        MaxCol = Consts.MaxCol;
        MaxBackupRow = Consts.MaxBackupRow;
        ArmysInterval = Consts.ArmysInterval;
        // Centres the columns on x = 0. With MaxCol 5 and interval 2, x starts at -4, so columns
        // sit at -4, -2, 0, 2, 4.
        LeftBottomPos = new SVector2 { x = -(MaxCol - 1) * ArmysInterval / 2f, y = Consts.ArmysStartDistance };
        // Cleared first so presets removed from config don't survive a reload.
        mArmyDatas.Clear();
        foreach (BattlePresetCfg cfg in CfgGenericity<BattlePresetCfg>.AllList)
        {
            // A duplicate CfgId overwrites the earlier entry.
            mArmyDatas[cfg.CfgId] = new ARMY_DATA
            {
                MaxNum = cfg.MaxNum,
                fColliderRadius = cfg.ColliderRadius,
                MoveColliderRadius = cfg.MoveColliderRadius,
                btBattleArray = cfg.BattleArray.ToArray()
            };
        }
    }

    public static ARMY_DATA GetArmyData(int presetId)
    {
        ARMY_DATA data;
        // Unknown preset ids leave data at its default, so callers get null.
        mArmyDatas.TryGetValue(presetId, out data);
        return data;
    }
}
