// Stand-in for LeanTween's editor path component (LeanTweenPath): its control points as Transforms.
using UnityEngine;

public class LeanTweenPath : MonoBehaviour
{
    // Multiples of 4 are cubic Bezier curves in LeanTween's order (start, end control, start control,
    // end); any other count is a polyline through the points.
    public Transform[] pts = new Transform[0];
}
