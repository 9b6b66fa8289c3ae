using UnityEngine;

/// <summary>
/// Shared constants.
/// </summary>
public static class Config
{
    /// <summary>
    /// The rotation that mirrors a character, sprite or shot to face right (half a turn about y).
    /// </summary>
    public static readonly Quaternion flipCharacter = Quaternion.Euler(0f, 180f, 0f);
    /// <summary>
    /// Transparent white, the start of a fade-in.
    /// </summary>
    public static readonly Color colorFade = new Color(1f, 1f, 1f, 0f);
    public static readonly Color colorNormal = Color.white;
}
