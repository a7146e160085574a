using UnityEngine;

/// <summary>
/// Empty component; its presence alone is all it contributes.
/// </summary>
public class NoBulletHit : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
