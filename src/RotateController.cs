using UnityEngine;

public class RotateController : Controller
{
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        snapEnabled = true;
        dummyEnabled = true;
    }

    // OnDrag event handles, and sets the room's rotation. Also updates the controller's rotation
    private void OnMouseDrag()
    {
        base.OnMouseDrag();
        // The room turns toward the handle on the horizontal plane.
        Vector3 lookAt = transform.position - room.transform.position;
        lookAt.y = 0;
        if (lookAt != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(lookAt);
            float increment = BuildManager.instance.rotateIncrement;
            if (increment > 0)
            {
                // The yaw snaps down to multiples of the increment. With a step of 10, 47 degrees
                // becomes 40.
                rotation = Quaternion.Euler(0, Mathf.Floor(rotation.eulerAngles.y / increment) * increment, 0);
            }
            
            room.transform.rotation = rotation;
        }
        // Halls are refitted after the rotation moves their endpoints.
        room.AdjustHallways();
    }
}
