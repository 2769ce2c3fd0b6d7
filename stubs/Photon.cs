// Stand-in for PUN (classic Photon networking): one client and no server. The local player is ID 1;
// other players are made by the host, and what their clients do arrives as RPCs typed at the host.
// Each frame the views run the serialize exchange; leaving the room removes what was instantiated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Generic.Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object v) ? v : null; }
            set { base[key] = value; }
        }
    }
}

public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class PhotonPlayer
{
    public int ID;
    public string name;
    public bool isMasterClient;
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    public PhotonPlayer(int id, string name)
    {
        ID = id;
        this.name = name;
    }

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
    {
        foreach (KeyValuePair<object, object> p in properties) customProperties[p.Key] = p.Value;
    }

    public override string ToString() { return name; }
}

public class Room
{
    public string name;
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    public Room(string name) { this.name = name; }
}

public class PhotonMessageInfo
{
    public PhotonPlayer sender;
}

public class PhotonStream
{
    List<object> data = new List<object>();
    int readIndex;
    public bool isWriting;

    public PhotonStream(bool write) { isWriting = write; }

    public void SendNext(object obj) { data.Add(obj); }
    public object ReceiveNext() { return data[readIndex++]; }

    public PhotonStream Reader()
    {
        PhotonStream r = new PhotonStream(false);
        r.data.AddRange(data);
        return r;
    }
}

public class PhotonView : MonoBehaviour
{
    public int viewID;
    public PhotonPlayer owner;
    static int nextViewID = 1;
    static Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

    public static void ResetViews()
    {
        views.Clear();
        nextViewID = 1;
    }

    void Awake()
    {
        if (viewID == 0 || (views.TryGetValue(viewID, out PhotonView other) && other != this && other)) viewID = nextViewID++;
        views[viewID] = this;
    }

    public bool isMine
    {
        get { return owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player; }
    }

    public static PhotonView Find(int viewID)
    {
        return views.TryGetValue(viewID, out PhotonView v) && v ? v : null;
    }

    public void TransferOwnership(int playerID)
    {
        owner = PhotonNetwork.FindPlayer(playerID);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (parameters == null) parameters = new object[0];
        PhotonNetwork.sent.Add(name + "." + methodName);
        foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
        {
            MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetCustomAttribute<PunRPC>() != null);
            if (m == null) continue;
            object[] args = m.GetParameters().Length == parameters.Length ? parameters : parameters.Concat(new object[] { new PhotonMessageInfo { sender = PhotonNetwork.player } }).ToArray();
            Host.Call(b, m, args);
            return;
        }
        Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute.");
    }

    internal static void Exchange()
    {
        foreach (PhotonView v in views.Values.ToArray())
        {
            if (!v || !v.gameObject.activeInHierarchy) continue;
            PhotonStream stream = new PhotonStream(true);
            v.Serialize(stream);
            if (!v.isMine) v.Serialize(stream.Reader());
        }
    }

    public void Serialize(PhotonStream stream)
    {
        foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            Host.Call(b, "OnPhotonSerializeView", stream, new PhotonMessageInfo { sender = owner });
    }
}

public static class PhotonNetwork
{
    public static PhotonPlayer player = new PhotonPlayer(1, "Player1");
    public static List<PhotonPlayer> players = new List<PhotonPlayer>();
    public static Room room;
    public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    public static List<string> sent = new List<string>();
    static List<GameObject> instantiated = new List<GameObject>();

    public static void Reset()
    {
        player = new PhotonPlayer(1, "Player1") { isMasterClient = true };
        players = new List<PhotonPlayer> { player };
        room = null;
        prefabs.Clear();
        sent.Clear();
        instantiated.Clear();
        PhotonView.ResetViews();
        Host.beforeFixedUpdate = PhotonView.Exchange;
    }

    public static bool isMasterClient { get { return player.isMasterClient; } }

    public static PhotonPlayer FindPlayer(int id)
    {
        return players.FirstOrDefault(p => p.ID == id);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return InstantiateFor(player, prefabName, position, rotation);
    }

    public static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        if (!prefabs.TryGetValue(prefabName, out GameObject prefab))
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName);
            return null;
        }
        PhotonView pv = prefab.GetComponent<PhotonView>();
        if (pv != null) pv.owner = owner;
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        if (pv != null) pv.owner = null;
        instantiated.Add(go);
        return go;
    }

    public static void Destroy(GameObject go)
    {
        UnityEngine.Object.Destroy(go);
    }

    public static void LeaveRoom()
    {
        Debug.Log("[photon] left room " + (room == null ? "" : room.name));
        room = null;
        foreach (GameObject go in instantiated) UnityEngine.Object.Destroy(go);
        instantiated.Clear();
        foreach (GameObject go in GameObject.all.Where(g => g.activeInHierarchy).ToArray()) go.SendMessage("OnLeftRoom");
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}
