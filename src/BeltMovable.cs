using UnityEngine;

/// <summary>
/// Marks an object a Belt carries. The belt calls MoveBelt each step the object stays on it with
/// that step's displacement, and once with Vector3.zero when it lets go.
/// </summary>
public class BeltMovable : MonoBehaviour
{
    private CharacterController controller;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
    }

    public void MoveBelt(Vector3 move)
    {
        // Carrying is a plain displacement, so a release has nothing to undo.
        if (move == Vector3.zero)
            return;

        // A character is moved through its controller so walls still stop it; anything else,
        // such as a Pushable block resting kinematic between pushes, is moved by its transform.
        if (controller != null)
            controller.Move(move);
        else
            transform.position += move;
    }
}
