/*
 * Moves a camera's transform by a fixed step on each frame that WASD or arrow keys are held. It
 * reads the position once, adjusts it for every pressed key, and writes it back once.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform cameraTransform; // The camera to move

    [SerializeField] float speed = 0.1f;

    void Start()
    {
    }

    void Update()
    {
        Vector3 cameraPosition = cameraTransform.position;

        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            Debug.Log("Up");
            // W or Up subtracts speed from y and S or Down adds it, so holding both leaves y
            // unchanged; D, Right, A and Left work the same way on x.
            cameraPosition.y -= speed;
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            Debug.Log("Down");
            cameraPosition.y += speed;
        }

        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            Debug.Log("Right");
            cameraPosition.x -= speed;
        }
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            Debug.Log("Left");
            cameraPosition.x += speed;
        }

        // Vector3 is a struct, so the edits above take effect only when assigned back here.
        cameraTransform.position = cameraPosition;
    }
}
