/*
 * Animates trailing dots after the starting content of a Text, stepping every tiemr seconds until
 * the component is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MatchTitleAnimation : MonoBehaviour
{
    public float tiemr = 0.4f;
    Text titleInfo;
    int index = 0;
    string title;
    string[] arr; 
    string[] titleText;

    void Start()
    {
        titleInfo = GetComponent<Text>();
        title = titleInfo.text;
        arr = new[] { ".", "..", "...",""};
        // Started by name so that OnDisable can stop it by the same name.
        StartCoroutine("Timer");
    }
    private IEnumerator Timer()
    {
        while (true)
        {
            yield return new WaitForSeconds(tiemr);
            // index is incremented before use, so the suffixes run "..", "...", "" and then ".",
            // and repeat.
            titleInfo.text = title + arr[++index % arr.Length];
        }
    }
    private void OnDisable()
    {
        StopCoroutine("Timer");
    }
}
