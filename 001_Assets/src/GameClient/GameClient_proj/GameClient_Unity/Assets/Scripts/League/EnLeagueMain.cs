/*
 * League main tabs run 0 to 2; MAX is 3, their count.
 */
namespace Assets.Scripts.League
{
    public enum EnLeagueMain
    {
        LeagueList = 0,
        LeagueCreate,
        LeagueFind,

        MAX,
    }

 
}
