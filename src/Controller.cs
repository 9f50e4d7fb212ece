/*
 * Base handle for the small controllers on a room, dragged with the mouse to build halls or rotate
 * the room. Start binds it to its parent Room. While the button is held, the capsule trigger grows
 * to snapRange and snapHeight, so touching another hall controller snaps the handle onto it;
 * releasing restores the size. With dummyEnabled, a dummy copy is shown during the drag, and the
 * handle jumps to it on release.
 */
using UnityEngine;

/**
 * room controller
 */
public class Controller : Draggable
{
    protected float normalRadius = 0.5f;
    protected float normalHeight = 1;
    public Color normalColor = new Color(0.23921568627f, 0f, 0.4901960784f, 0.83f);
    public Color highlightColor = new Color(0.4784313725f, 0f, 0.9803921569f, 0.63f);
    public Color snappedColor = new Color(0.0f, 0.7843137255f, 0.0f, 1.0f);

    public Transform controller;
    protected Transform _dummyController;
    protected CapsuleCollider _snapCollider;
    public Room room;
    public float snapHeight;
    protected bool snapEnabled;
    public bool dummyEnabled;
    protected bool _dragging;

    protected void Start()
    {
        _snapCollider = transform.GetComponent<CapsuleCollider>();
        controller = transform;
        room = controller.parent.GetComponent<Room>();

        // Without this the handle would collide with its own room.
        Physics.IgnoreCollision(room.GetComponent<Collider>(), controller.GetComponent<Collider>());
        // The prefab's collider size is kept so OnMouseUp can restore it after a drag.
        normalRadius = _snapCollider.radius;
        normalHeight = _snapCollider.height;
        controller.GetComponent<MeshRenderer>().material.color = normalColor;
    }

    protected void OnMouseEnter()
    {
        controller.GetComponent<MeshRenderer>().material.color = highlightColor;
    }

    protected void OnMouseExit()
    {
        controller.GetComponent<MeshRenderer>().material.color = normalColor;
    }

    public void OnDestroy()
    {
        if (_dummyController)
        {
            Destroy(_dummyController.gameObject);
        }
    }

    protected void OnMouseDown()
    {
        base.OnMouseDown();

        if (dummyEnabled)
        {
            if (_dummyController == null)
            {
                // The dummy is made once from resources and reused on later presses.
                _dummyController = ((GameObject)Instantiate(Resources.Load("Dummy Controller"), transform.position, transform.rotation)).transform;
                _dummyController.SetParent(room.transform);
            }
            _dummyController.gameObject.SetActive(true);
        }
        _snapCollider.radius = snapRange;
        _snapCollider.height = snapHeight;
        _dragging = true;
    }

    /**
     * handles mouse drags on the controller
     */
    protected void OnMouseDrag()
    {
        if (BuildManager.snapping && _snapTarget)
        {
            _distanceToSnap = Vector3.Distance(_snapTarget.position, GetMouseAsWorldPoint() + _mOffset);
            // Moving the drag point more than half of snapRange from the target releases the snap;
            // with HallController's snapRange of 0.5, that is 0.25 units.
            if (_distanceToSnap > snapRange / 2)
            {
                Unsnap();
            }
        }
        if (!snapped)
        {
            // While snapped, the handle stays on its target; otherwise it follows the mouse
            // without any drag increment.
            DragObjectToMouse(_mOffset);
        }
    }

    protected void OnMouseUp()
    {
        if (dummyEnabled)
        {
            _dummyController.gameObject.SetActive(false);
            controller.position = _dummyController.position;
        }
        _snapCollider.radius = normalRadius;
        _snapCollider.height = normalHeight;
        _dragging = false;
    }

    protected void OnTriggerEnter(Collider collider)
    {
        //When we toggle the primary controller check for hallways and connect to the hallway
        if (snapEnabled && collider.GetComponent<HallController>() != null && _dragging)
        {
            SnapTo(collider.transform);
            controller.GetComponent<MeshRenderer>().material.color = snappedColor;
        }
    }
}
