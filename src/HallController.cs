using UnityEngine;

public class HallController : Controller
{
    Transform _hall;

    private void Start()
    {
        base.Start();
        // A third of 1.5 world units is the grab radius for hall endpoints.
        snapRange = 1.5f / 3f;
        snapEnabled = true;
        dummyEnabled = true;
    }

    private void OnMouseDown()
    {
        base.OnMouseDown();
        // Every press creates a new hall at the room's centre. It is kept or destroyed on release.
        _hall = ((GameObject)Instantiate(Resources.Load("Hall"), transform.parent.position, transform.parent.rotation)).transform;
        // The new hall must not collide with its own room or with this controller, or the trigger
        // snapping would catch the hall itself.
        Physics.IgnoreCollision(_hall.GetComponent<Collider>(), controller.parent.GetComponent<Collider>());
        Physics.IgnoreCollision(_hall.GetComponent<Collider>(), controller.GetComponent<Collider>());
    }

    private void OnMouseDrag()
    {
        base.OnMouseDrag();
        // Resize hall
        Vector3 endPos = controller.position;
        // Holding y at the room's height keeps the hall level while the endpoint moves.
        endPos.y = transform.parent.position.y; // Keep it from twisting
        _hall.GetComponent<Hallway>().Adjust(transform.parent.position, endPos);
    }

    private void OnMouseUp()
    {
        base.OnMouseUp();
        // Destroy this hall if not snapped into a target else save the connections
        if (!snapped)
        {
            // A release with no snap throws the hall away.
            Destroy(_hall.gameObject);
        } else
        {
            // Both rooms record the hall so that moving or deleting either one updates or removes
            // it.
            room.AddHallway(_hall.GetComponent<Hallway>());
            _snapTarget.GetComponent<Controller>().room.AddHallway(_hall.GetComponent<Hallway>());

            _hall.GetComponent<Hallway>().from = room;
            _hall.GetComponent<Hallway>().to = _snapTarget.GetComponent<Controller>().room;
            // Let the target go, so the next press starts a hall that is not snapped yet.
            Unsnap();
        }
    }
}
