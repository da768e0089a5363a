/*
 * A plain pair of public fields, the user's abid and e-mail, with no checks.
 */
namespace AlbeLix.Other
{
    public class AbUserInfo
    {
        public string abid;
        public string email;
    }
}
