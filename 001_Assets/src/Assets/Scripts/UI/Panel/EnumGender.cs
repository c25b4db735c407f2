/// <summary>
/// 武将性别，与 HeroCfg.Gender 比较 (1男 0女)
/// </summary>
public static class EnumGender
{
    public const int Female = 0;
    public const int Male = 1;
}
