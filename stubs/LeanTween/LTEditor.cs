// Replacement for LeanTween's editor types (DentedPixel.LTEditor): LeanTweenVisual moves along its items' paths.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DentedPixel.LTEditor
{
    [Serializable]
    public class LeanTweenItem
    {
        public LeanTweenPath bezierPath;
        public float speed; // units per second along the path
    }

    [Serializable]
    public class LeanTweenGroup
    {
        public List<LeanTweenItem> itemList = new List<LeanTweenItem>();
    }

    public class LeanTweenVisual : MonoBehaviour
    {
        public List<LeanTweenGroup> groupList = new List<LeanTweenGroup>();

        // Moves the object (this one when null) along each item's path at its speed, facing along the
        // path, in a coroutine of this component (StopAllCoroutines halts it), on game time.
        public void start(GameObject startingObj)
        {
            StopAllCoroutines();
            Transform tr = startingObj != null ? startingObj.transform : transform;
            foreach (LeanTweenGroup g in groupList)
                foreach (LeanTweenItem item in g.itemList)
                    if (item.bezierPath != null && item.bezierPath.pts.Length > 0 && item.speed > 0f)
                        StartCoroutine(Follow(tr, Points(item.bezierPath.pts), item.speed));
        }

        static List<Vector3> Points(Transform[] pts)
        {
            var list = new List<Vector3>();
            if (pts.Length % 4 != 0)
            {
                foreach (Transform t in pts) list.Add(t.position);
                return list;
            }
            for (int i = 0; i < pts.Length; i += 4)
            {
                Vector3 a = pts[i].position, b = pts[i + 2].position, c = pts[i + 1].position, d = pts[i + 3].position;
                for (int k = i == 0 ? 0 : 1; k <= 20; k++)
                {
                    float t = k / 20f, u = 1f - t;
                    list.Add(a * (u * u * u) + b * (3f * u * u * t) + c * (3f * u * t * t) + d * (t * t * t));
                }
            }
            return list;
        }

        static IEnumerator Follow(Transform tr, List<Vector3> path, float speed)
        {
            tr.position = path[0];
            int next = 1;
            while (next < path.Count)
            {
                yield return null;
                if (tr == null) yield break;
                float step = speed * Time.deltaTime;
                while (step > 0f && next < path.Count)
                {
                    Vector3 to = path[next], here = tr.position;
                    float dist = Vector3.Distance(here, to);
                    if (dist > 1e-5f) tr.LookAt(to);
                    if (dist <= step) { tr.position = to; step -= dist; next++; }
                    else { tr.position = here + (to - here) * (step / dist); step = 0f; }
                }
            }
        }
    }
}
