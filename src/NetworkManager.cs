using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

/// <summary>
/// Sends packets as JSON to the game servers and hands each answer back to its process. The base
/// address comes from the GAME_SERVER_URL setting; the server id ("zio", "galsafen") is the path.
/// </summary>
public class NetworkManager : MonoSingleton<NetworkManager>
{
    /// <summary>
    /// One request: the server id, the packet, the callbacks, and the parsed answer once it came.
    /// </summary>
    public class NetworkProcess
    {
        public string _server;
        public Hashtable _packet;
        public Hashtable _responseJson;
        public string _error;
        Action<NetworkProcess> _onComplete;
        Action<NetworkProcess> _onFail;

        public NetworkProcess(string server, Hashtable packet, Action<NetworkProcess> onComplete, Action<NetworkProcess> onFail = null)
        {
            _server = server;
            _packet = packet;
            _onComplete = onComplete;
            _onFail = onFail;
        }

        public void Complete(Hashtable response)
        {
            _responseJson = response;
            if (_onComplete != null)
                _onComplete(this);
        }

        public void Fail(string error)
        {
            _error = error;
            Debug.Log("Network " + _server + " error: " + error);
            if (_onFail != null)
                _onFail(this);
        }
    }

    /// <summary>
    /// Kept across scene loads so that a request sent just before a scene change still finishes.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (_instance == this)
            DontDestroyOnLoad(gameObject);
    }

    public static Hashtable CreatePacket(string key)
    {
        Hashtable packet = new Hashtable();
        packet.Add("cmd", key);
        packet.Add("uid", Social.localUser.id);
        return packet;
    }

    public void StartProcess(NetworkProcess process)
    {
        StartCoroutine(Process(process));
    }

    IEnumerator Process(NetworkProcess process)
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(server))
        {
            process.Fail("GAME_SERVER_URL is not set");
            yield break;
        }

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] body = Encoding.UTF8.GetBytes(Json.Serialize(process._packet));

        WWW www = new WWW(server.TrimEnd('/') + "/" + process._server, body, headers);
        yield return www;

        if (www.error != null)
        {
            process.Fail(www.error);
            yield break;
        }

        Dictionary<string, object> json = Json.Deserialize(www.text) as Dictionary<string, object>;
        if (json == null)
        {
            process.Fail("not a JSON object: " + www.text);
            yield break;
        }
        process.Complete(new Hashtable(json));
    }
}
