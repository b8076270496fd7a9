/// <summary>
/// City NPC info; callers use only the role numbers that an NPC id's last digit names.
/// </summary>
public class CSVNpcInfo
{
    public static class RoleType
    {
        public const int HanXian = 1;
        public const int ZhangRang = 2;
        public const int HeTui = 3;
        public const int WangWeiFeng = 4;
        public const int WangYuYan = 5;
        public const int Equipment = 6;
        public const int ZhuGeLiang = 7;
    }
}
