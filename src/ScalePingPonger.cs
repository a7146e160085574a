/*
 * Swings local scale between a and b, completing each round trip every 2/speed seconds.
 */
using UnityEngine;

public class ScalePingPonger : MonoBehaviour
{
    public Vector3 a;
    public Vector3 b;

    public float speed = 1f;

    private void Update()
    {
        float t = Mathf.PingPong(Time.time * speed, 1);
        transform.localScale = Vector3.Lerp(a, b, t);
    }
}
