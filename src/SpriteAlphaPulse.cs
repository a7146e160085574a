/*
 * Makes a SpriteRenderer's alpha rise and fall in discrete steps. A coroutine started in Start
 * applies fps steps each second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteAlphaPulse : MonoBehaviour
{
    private SpriteRenderer renderer;
    public int fps = 8;
    public float speed = 1f;

    private void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        StartCoroutine(CycleAnimation());
    }

    public void SetAlpha(float alpha)
    {
        Color col = renderer.color;
        col.a = alpha;
        renderer.color = col;
    }

    private IEnumerator CycleAnimation()
    {
        float t = 0;
        while (true)
        {
            SetAlpha(Mathf.PingPong(t, 1));
            // t advances by speed on each step, not each second; speed 0.25 at fps 8 reaches full
            // alpha after 4 steps, which is half a second.
            t += speed;
            yield return new WaitForSeconds(1 / (float)fps);
        }
    }
}
