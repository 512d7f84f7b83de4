/*
 * Holds the avatar's renown level, which Program reads through GlobalGameData.
 */
namespace BeastBreaker.Data
{
    public class AvatarData
    {
        public int renownLevel;
    }
}
