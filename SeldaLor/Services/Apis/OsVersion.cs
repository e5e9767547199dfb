namespace SeldaLor.Services.Apis
{
    /// <summary>
    /// The platforms whose app data folders AdTask probes.
    /// </summary>
    internal enum OsVersion
    {
        Wp8,
        Wp8_Sd,
        Wp81,
        Wp81_Sd,
        Win10,
    }
}
