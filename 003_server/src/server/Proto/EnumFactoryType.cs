/// <summary>
/// Factory kinds in the global namespace: None is 0 and ShuiTelvarel is 1.
/// </summary>
public enum EnumFactoryType
{
    None,

    ShuiTelvarel,
}
