// Stand-in for Photon PUN and its cloud server: PhotonView (ownership, view id, RPC) and the
// GameObject.GetPhotonView() extension.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    PhotonPlayer ownerPlayer;
    bool sceneObject;

    public int viewID { get; set; }

    // The owner's actor number; 0 for scene objects and objects nobody owns.
    public int ownerId
    {
        get { return ownerPlayer != null ? ownerPlayer.ID : 0; }
    }

    public PhotonPlayer owner
    {
        get { return ownerPlayer; }
    }

    // Mine when the local player owns it, when it is a scene object and the local player is
    // master client, or when nobody owns it (an object of the local phone only).
    public bool isMine
    {
        get
        {
            if (sceneObject)
            {
                return PhotonNetwork.isMasterClient;
            }
            if (ownerPlayer == null)
            {
                return true;
            }
            return ownerPlayer == PhotonNetwork.player;
        }
    }

    internal bool isSceneView
    {
        get { return sceneObject; }
    }

    internal void SetOwner(PhotonPlayer player, bool isSceneObject)
    {
        ownerPlayer = player;
        sceneObject = isSceneObject;
    }

    void Awake()
    {
        // Views placed in a scene get an id of their own.
        if (viewID == 0)
        {
            viewID = PhotonServer.NextViewId();
        }
    }

    // All runs the [PunRPC] method on this object's scripts at once; the other phones are not
    // simulated, so the server only records what it would relay to them.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (parameters == null)
        {
            parameters = new object[0];
        }
        // As PUN: an RPC is only sent, and run, from inside a room.
        bool inRoom = PhotonNetwork.inRoom;
        if (!inRoom)
        {
            Debug.LogError("RPC " + methodName + " not sent: not in a room");
            return;
        }
        PhotonServer.RecordRpc(this, methodName, target, parameters);

        bool runHere;
        switch (target)
        {
            case PhotonTargets.All:
            case PhotonTargets.AllBuffered:
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                runHere = true;
                break;
            case PhotonTargets.MasterClient:
                runHere = PhotonNetwork.isMasterClient;
                break;
            default:
                runHere = false;
                break;
        }
        if (runHere)
        {
            ExecuteRpc(methodName, parameters, new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this));
        }
    }

    internal void ExecuteRpc(string methodName, object[] parameters, PhotonMessageInfo info)
    {
        bool found = false;
        foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
        {
            if (script == null)
            {
                continue;
            }
            MethodInfo method = FindRpcMethod(script.GetType(), methodName);
            if (method == null)
            {
                continue;
            }
            found = true;
            object[] args = parameters;
            ParameterInfo[] formal = method.GetParameters();
            if (formal.Length == parameters.Length + 1 && formal[formal.Length - 1].ParameterType == typeof(PhotonMessageInfo))
            {
                args = new object[parameters.Length + 1];
                Array.Copy(parameters, args, parameters.Length);
                args[parameters.Length] = info;
            }
            Engine.Send(script, methodName, args);
        }
        if (!found)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute");
        }
    }

    static MethodInfo FindRpcMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name == name && m.IsDefined(typeof(PunRPC), true))
                {
                    return m;
                }
            }
        }
        return null;
    }

    internal static bool HasMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name == name)
                {
                    return true;
                }
            }
        }
        return false;
    }
}

public static class PhotonGameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }

    public class PunBehaviour : Photon.MonoBehaviour
    {
    }
}
