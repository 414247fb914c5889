/*
 * Enumerates three request methods: Get is 0, Post 1, Put 2.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public enum HttpMethod
{
    Get = 0,
    Post = 1,
    Put = 2
}
