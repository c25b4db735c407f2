/// <summary>
/// Plain data holder for a friend name with added, refused and agree-all flags.
/// </summary>
public class FriendAddInfo
{
    public bool IsAdded;
    public string FriendName;
    public bool IsRefused;
    public bool IsAgreeAll;
}
