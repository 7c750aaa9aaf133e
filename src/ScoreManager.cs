using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;


public class ScoreManager : MonoSingleton<ScoreManager>
{

    public string secretKey;
    public string PostScoreUrl;
    public string GetScoreUrl;
    public string Score = string.Empty;

    public IEnumerator PostScore(string name, string score, System.Action onComplete)
    {

        string _name =  name;
        string _score =  score;

        // Supply it with a string representing the players name and the players score.
        string hash = Md5Sum (_name.Descryption () + _score.Descryption () + secretKey.Descryption()).ToLower ();

        WWWForm form = new WWWForm();
        form.AddField("name", _name);
        form.AddField("score", _score);
        form.AddField("hash", hash.Encryption());

        WWW www = new WWW(PostScoreUrl, form);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            MonoSingleton<AlertPopup>.inst.OnAlertPopup("don`t Save Record. \nCheck Network Please.", null);
        }
        else if (www.text == "true")
            {
                MonoSingleton<AlertPopup>.inst.OnAlertPopup("Best Score!", null);
            }
        else if (www.text == "false")
            {

            }
        if (onComplete != null)
            onComplete();
    }

    public IEnumerator GetScore()
    {
        WWWForm form = new WWWForm();
        form.AddField("name", PlayerPrefs.GetString("USERID", string.Empty).Encryption());
        WWW www = new WWW(GetScoreUrl, form);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            MonoSingleton<AlertPopup>.inst.OnAlertPopup("don`t Save Record. \nCheck Network Please.", null);
        }
        else
        {
            // Score keeps the raw response text and is left unchanged on error.
            Score = www.text;
        }
    }

    public string Md5Sum(string input)
    {

        // Create a new instance of the MD5 object.
        MD5 md5Hasher = MD5.Create();

        // Convert the input string to a byte array and compute the hash.

        Byte[] data = md5Hasher.ComputeHash(Encoding.ASCII.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < data.Length; i++)
        {
            // X2 writes two uppercase hex digits per byte, giving 32 characters. PostScore
            // lowercases the result.
            sBuilder.Append(data[i].ToString("X2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }
}
