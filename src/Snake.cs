/*
 * Moves a chain of parts behind a head. The head follows a LeanTween bezier path or is moved
 * directly, and its local pose is sampled into a newest-first history. Each later part is placed
 * at the history point minDistance times its index back along the trail. FixedUpdate samples,
 * detects arrival and fires the path callback. StartReverse walks the head back through the
 * history at reverseFPS.
 */
using UnityEngine;
using DentedPixel.LTEditor;

using System.Collections.Generic;
#pragma warning disable 618

public class Snake : MonoBehaviour {
    private struct PathPoint {
        public Vector3 pos;
        public Quaternion rot;
    }

    public float minDistance = 0.25f;
    public float sampleResolution = 0.01f;
    public float fps = 30f;
    public float reverseFPS = 8f;
    public float headOffset = 200f;
    public float speed = 40f;
    public List<Transform> parts = new List<Transform>();
    public GameObject connector;
    public LeanTweenVisual head;

    public bool followHead;

    LinkedList<PathPoint> pathPoints = new LinkedList<PathPoint>();
    bool onPath;
    bool finishedPath;
    bool reverse;
    float nextSample;
    float nextReverseFrame;
    Vector3 lastPosition;
    Vector3 pathStart;
    Vector3 pathEnd;
    Finished pathCallback;
    Finished reverseCallback;
    bool stop;
    void Awake() {
        head = transform.Find("Head").GetComponent<LeanTweenVisual>();
        // With no parts assigned, every child becomes a part, with a new connector between each
        // pair; e.g. 3 children give head, connector, child, connector, child. childCount is read
        // once, so the new connectors are not listed twice.
        if (parts.Count == 0) {
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++) {
                parts.Add(transform.GetChild(i));
                if (connector != null && i < childCount - 1) {
                    GameObject conn = Instantiate(connector, Vector3.zero, Quaternion.identity, transform);
                    conn.SetActive(true);
                    parts.Add(conn.transform);
                }
            }
        }
    }

    void Start() {
        nextSample = Time.time;
    }

    /// <summary>
    /// Walks the history from newest to oldest, summing the gaps between consecutive points, and
    /// returns the first point where the total reaches distance. E.g. with points 0.1 apart and a
    /// distance of 0.25, the fourth point is returned (sum 0.3). If the history is too short, a
    /// default PathPoint with zero position is returned.
    /// </summary>
    PathPoint backDistance(float distance) {
        float dist = 0;
        Vector3[] previous = new Vector3[0];
        foreach (PathPoint point in pathPoints) {
            if (previous.Length == 0) {
                previous = new Vector3[] { point.pos };
                continue;
            }
            if (previous.Length == 1) {
                dist += Vector3.Distance(previous[0], point.pos);
                if (dist >= distance) {
                    return point;
                }
                previous = new Vector3[] { point.pos };
            }
        }
        return new PathPoint();
    }

    public void Stop() {
        stop = true;
        head.StopAllCoroutines();
        // The chain moves back by one sample at once, and FixedUpdate then idles until Reset
        // clears stop.
        StepReverse();
    }

    public void StartPath(LeanTweenPath path, Finished cb, bool reset = true) {
        if (reset) {
            Reset();
        }
        head.groupList[0].itemList[0].bezierPath = path;
        head.groupList[0].itemList[0].speed = speed;
        head.start(null);
        pathCallback = cb;
        onPath = true;
        finishedPath = false;
        // The last point is the arrival target checked in FixedUpdate; the first point ends a
        // reverse.
        pathStart = path.pts[0].position;
        pathEnd = path.pts[path.pts.Length - 1].position;
    }

    public void Reset() {
        stop = false;
        pathCallback = null;
        reverseCallback = null;
        onPath = false;
        finishedPath = false;
        pathPoints.Clear();
    }

    public void StartReverse(Finished cb) {
        reverse = true;
        reverseCallback = cb;
    }

    void TakeSample() {
        PathPoint point;
        point = new PathPoint();
        point.pos = parts[0].transform.localPosition;
        point.rot = parts[0].transform.localRotation;
        // The history is capped at 256 points, which limits how far back a part can sit.
        pathPoints.AddFirst(point);
        if (pathPoints.Count > 256) {
            pathPoints.RemoveLast();
        }
        lastPosition = point.pos;
        nextSample = Time.time + 1f / fps;
    }

    void RemoveDestroyed() {
        // Starting at 1 keeps the head; stepping i back rechecks the element that shifted into
        // place.
        for (int i = 1; i < parts.Count; i++) {
            if (parts[i] == null) {
                parts.RemoveAt(i);
                i--;
            }
        }
    }

    void FollowHead() {
        for (int i = 1; i < parts.Count; i++) {
            PathPoint point = backDistance(minDistance * i);
            parts[i].transform.localRotation = point.rot;
            parts[i].transform.localPosition = point.pos;
            float offset = headOffset;
            // Each part is nudged forward by headOffset per second, halved when neither on a path
            // nor reversing.
            if (!onPath && !reverse) {
                offset /= 2f;
            }
            parts[i].transform.Translate(parts[i].transform.forward * offset * Time.deltaTime, Space.World);
        }
    }

    void FinishedPath() {
        finishedPath = true;
        if (pathCallback != null) {
            pathCallback();
        }
    }

    void FinishedReverse() {
        if (reverseCallback != null) {
            reverseCallback();
        }
    }

    public void MoveHeadAndLookAt(Vector3 vel, Vector3 lookAt) {
        parts[0].transform.Translate(vel, Space.World);
        parts[0].transform.LookAt(lookAt.WithY(parts[0].transform.position.y), Vector3.up);
        // Samples at most fps times a second, and only after the head has moved.
        if (Time.time >= nextSample && parts[0].transform.localPosition != lastPosition) {
            TakeSample();
        }
        FollowHead();
    }

    void StepReverse() {
        if (pathPoints.Count == 0) {
            return;
        }
        PathPoint point;
        // Pops the newest sample, so reversing retraces the path and uses up the history.
        point = pathPoints.First.Value;
        pathPoints.RemoveFirst();
        parts[0].transform.localRotation = point.rot;
        parts[0].transform.localPosition = point.pos;
        FollowHead();
    }

    void FixedUpdate() {
        if (stop) return;
        RemoveDestroyed();
        if (onPath || followHead) {
            if (Time.time >= nextSample && parts[0].transform.localPosition != lastPosition) {
                TakeSample();
            }
            if (onPath && Vector3.Distance(parts[0].transform.position, pathEnd) < 0.1f) {
                onPath = false;
                FinishedPath();
            }
            FollowHead();
        }

        if (reverse && Time.time >= nextReverseFrame) {
            // Reverse ends within 0.1 units of the path start or when the history is empty.
            // Otherwise it steps at reverseFPS, e.g. 8 gives one step every 0.125 seconds.
            if (Vector3.Distance(parts[0].transform.position, pathStart) < 0.1f || pathPoints.Count == 0) {
                reverse = false;
                FinishedReverse();
            } else {
                StepReverse();
                nextReverseFrame = Time.time + 1f / reverseFPS;
            }
        }
    }
}
