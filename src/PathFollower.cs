/*
 * At Start, makes the assigned CirclePath move this object around its circle.
 */
using UnityEngine;

public class PathFollower : MonoBehaviour
{
    public CirclePath path;
    
    void Start()
    {
        path.target = transform;
    }
}
