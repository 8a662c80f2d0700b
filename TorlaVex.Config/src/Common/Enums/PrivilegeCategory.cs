namespace TorlaVex.Common.Enums
{
    /// <summary>
    /// What a purchase buys.
    /// </summary>
    public enum PrivilegeCategory
    {
        Vip,
    }
}
