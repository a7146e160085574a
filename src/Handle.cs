using UnityEngine;

public class Handle : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Removed on the first frame, so it never persists at runtime.
        Destroy(gameObject);
    }
}
