/*
 * Once Init is given a material, scrolls that material's texture offset every frame, and resets
 * the offset to zero when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextureFlowEffect : MonoBehaviour
{
    private Material _material;
    private Coroutine cor;

    public void Init(Material material, int x, int y, float duration)
    {
        _material = material;
        if (_material != null)
        {
            cor = StartCoroutine(FlowEnter(x, y, duration));
        }
    }

    IEnumerator FlowEnter(int x, int y, float duration)
    {
        while (true)
        {
            // x and y set the direction and duration scales the speed: x = 1, y = 0, duration =
            // 0.5 moves the texture 0.5 of its width per second.
            _material.mainTextureOffset = new Vector2((_material.mainTextureOffset.x + Time.deltaTime * x * duration),
                (_material.mainTextureOffset.y + Time.deltaTime * y * duration));
            yield return 0;
        }
    }

    private void OnDestroy()
    {
        if (cor != null)
            StopCoroutine(cor);
    
        // Resetting stops the material from keeping the scrolled offset after this object is gone.
        if(_material != null)
            _material.mainTextureOffset = Vector2.zero;
    }
}
