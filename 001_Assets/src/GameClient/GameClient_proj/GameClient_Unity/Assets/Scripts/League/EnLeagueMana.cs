/*
 * League management tabs run 0 to 5; MAX is 6, their count.
 */
namespace Assets.Scripts.League
{
    public enum EnLeagueMana
    {
        Request,
        Notice,
        Officer,
        Email,
        Config,
        Upgrade,

        MAX,
    }

   
}
