/*
 * Shrinks the shadow to 0.85 scale when frame 5 is reported and restores full size at frame 11;
 * other frames change nothing.
 */
using UnityEngine;

public class BallaShadow : MonoBehaviour
{
    public Transform shadow;

    private void OnFrame(int index)
    {
        if (shadow == null)
        {
            return;
        }

        if (index == 5)
        {
            shadow.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        }
        if (index == 11)
        {
            shadow.localScale = new Vector3(1, 1, 1);
        }
    }
}
