using UnityEngine;

/// <summary>
/// Extensions for the string cipher (StringEncoder) and tk2d text meshes.
/// </summary>
public static class TextMeshExtension
{
    /// <summary>
    /// Encrypts with the StringEncoder key (loaded from Data/stringKey on first use).
    /// </summary>
    public static string Encryption(this string plain)
    {
        return StringEncoder.SetStringEncryption(plain);
    }

    public static string Descryption(this string cipher)
    {
        return StringEncoder.GetStringDescryption(cipher);
    }

    public static void SetText(this tk2dTextMesh textMesh, string text)
    {
        textMesh.text = text;
    }
}
