/*
 * Holds static delegate fields that broadcast mail deletion, refresh and reward events; two of
 * them carry a mail id.
 */
namespace Assets.Scripts.Mail
{
    public class MailEvent
    {
        public delegate void OnDeleteMail(int mailId);
        public static OnDeleteMail onDeleteMail;

        public delegate void OnRefreshMail();
        public static OnRefreshMail onRefreshMail;

        public delegate void OnSGetMailReward(int mailId);
        public static OnSGetMailReward onSGetMailReward;
    }
}
