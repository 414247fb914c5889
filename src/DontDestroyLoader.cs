/*
 * Instantiates each listed prefab once per run and keeps it across scene loads; the static flag
 * makes any later loader, such as one in a reloaded scene, do nothing.
 */
using UnityEngine;

public class DontDestroyLoader : MonoBehaviour
{
    private static bool isLoaded = false;
    public GameObject[] prefabs;

    void Awake() {
        if(isLoaded) { 
            return;
        }
        isLoaded = true;
        if(prefabs == null) {
            return;
        }
        foreach(var prefab in prefabs) {
            DontDestroyOnLoad(Instantiate(prefab));
        }
    }
}
