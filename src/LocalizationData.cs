/// <summary>
/// 多语言数据
/// Level11 imports it with `using static`; the texts themselves live in the LangPack
/// assets, so nothing is declared here.
/// </summary>
public static class LocalizationData
{
}
