/// <summary>
/// Marks an effect as either a normal effect or an AR effect.
/// </summary>
public enum EffctType
{
    Normal,
    AR
}
