/*
 * Sends a record of an in-app purchase to PostUrl as a form POST, then logs whether the reply text
 * was exactly "done". The form carries the product id, order id, signature and market. It also
 * carries a hash: the MD5 of productId + orderId + Key, as lowercase hex. InAppLog is a coroutine,
 * so callers must run it with StartCoroutine.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class LogManager : MonoBehaviour
{
    public string PostUrl = string.Empty;

    public string Key = string.Empty;

    public IEnumerator InAppLog(string productId, string orderId, string signature, string market)
    {
        string _productId = productId;
        string _orderId = orderId;
        string _signature = signature;
        string _market = market;
        string hash = this.Md5Sum(_productId + _orderId + Key).ToLower();
        WWWForm form = new WWWForm();
        form.AddField("productId", _productId);
        form.AddField("orderId", _orderId);
        form.AddField("signature", _signature);
        form.AddField("market", _market);
        form.AddField("hash", hash);
        WWW www = new WWW(this.PostUrl, form);
        yield return www;
        while (!www.isDone)
        {
            yield return null;
        }

        if (www.text == "done")
        {
            Debug.Log("Log Complete");
        }
        else
        {
            Debug.Log("Log Fail");
        }

        yield return null;
    }

    public string Md5Sum(string input)
    {
        MD5 md = MD5.Create();
        // ASCII encoding turns every non-ASCII character into '?' before hashing. "X2" gives 32
        // uppercase hex digits, and InAppLog lowers them.
        byte[] bytes = Encoding.ASCII.GetBytes(input);
        byte[] hash = md.ComputeHash(bytes);
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            stringBuilder.Append(hash[i].ToString("X2"));
        }

        return stringBuilder.ToString();
    }
}
