/*
 * Fills an award cell through the base AwardItemCell and then shows its child named ShouTong only
 * when firstPass is true.
 */
using GameServer.Proto.Protocol;

namespace Assets.Scripts.Public
{
    //关卡掉落格子：首通奖励带"首通"标记
    public class DropAwardItemCell : AwardItemCell
    {
        public void FillAward(AwardItem awardItem, bool firstPass)
        {
            FillAward(awardItem);
            var flag = transform.Find("ShouTong");
            // Cells without that child simply skip the flag.
            if (flag != null)
                flag.gameObject.SetActive(firstPass);
        }
    }
}
