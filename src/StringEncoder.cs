/*
 * Reversibly scrambles ASCII strings with an XOR chain. Each output byte mixes the plain byte, the
 * previous output byte and a key byte. The key is loaded lazily from a Base64 resource of
 * comma-separated hex values on the first call to either method. The same first call also sets
 * EncyptUtil.PasswordKey from a second resource.
 */
using UnityEngine;
using System.Text;
using Lion;

public class StringEncoder : MonoBehaviour
{
    private static ASCIIEncoding enc = new ASCIIEncoding();
    private static byte[] key = null;
    
    public static void SetKey( string[] _key )
    {
        key = new byte[_key.Length];
        for (int i = 0; i < _key.Length; ++i)
        {
            // Each token is parsed as hex, and a value above FF makes byte.Parse throw.
            key[i] = byte.Parse(System.Convert.ToInt32(_key[i], 16).ToString());
        }
    }

	public static string SetStringEncryption( string text )
	{
        if (key == null)
        {
            TextAsset txtAsset = Resources.Load("Data/stringKey") as TextAsset;
            string[] sKey = Base64Decode(txtAsset.text).Split(',');
            SetKey(sKey);
            TextAsset txtAsset1 = Resources.Load("Data/key") as TextAsset;
            EncyptUtil.PasswordKey = txtAsset1.text.Descryption();
            Resources.UnloadAsset(txtAsset);
            Resources.UnloadAsset(txtAsset1);
        }

        // Returns early because the code below indexes data[0].
        if (text == string.Empty)
            return string.Empty;

        byte[] data = enc.GetBytes(text);
        data[0] ^= key[0];

        for (int i = 1; i < data.Length; i++)
        {
            // Uses the already-encoded previous byte: c[i] = p[i] ^ c[i-1] ^ key[i % 19]. The key
            // therefore needs at least 19 bytes.
            data[i] ^= (byte)(data[i - 1] ^ key[i % 19]);
        }

        return enc.GetString(data);
	}

    public static string GetStringDescryption( string text )
    {
        if (key == null)
        {
            TextAsset txtAsset = Resources.Load("Data/stringKey") as TextAsset;
            string[] sKey = Base64Decode(txtAsset.text).Split(',');
            SetKey(sKey);
            TextAsset txtAsset1 = Resources.Load("Data/key") as TextAsset;
            EncyptUtil.PasswordKey = txtAsset1.text.Descryption();
            Resources.UnloadAsset(txtAsset);
            Resources.UnloadAsset(txtAsset1);
        }

        if (text == string.Empty)
            return string.Empty;

        byte[] data = enc.GetBytes(text);

        // Runs backwards so data[i-1] is still the encoded byte when it is used, giving p[i] =
        // c[i] ^ c[i-1] ^ key[i % 19]. A forward pass would use already-decoded bytes.
        for (int i = data.Length - 1; i > 0; i--)
        {
            data[i] ^= (byte)(data[i - 1] ^ key[i % 19]);
        }
        data[0] ^= key[0];

        return enc.GetString(data);
    }

    public static string Base64Decode(string src)
    {
        ASCIIEncoding enc = new ASCIIEncoding();
        byte[] data = System.Convert.FromBase64String(src);
        return enc.GetString(data);
    }
}
