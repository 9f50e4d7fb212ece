using cakeslice;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Outline is required because the editor state is shown by turning its renderer on and off.
/// </summary>
[RequireComponent(typeof(Outline))]
public class Room : Draggable, Inspectable
{

    protected Outline outline;
    HallController mainController;
    public List<Hallway> halls;
    /// <summary>
    /// The raycast masks in DoOnDrag skip only layer 3, so neighbour rays still hit rooms here.
    /// </summary>
    const int ROOM_LAYER = 8;

    /// <summary>
    /// One event shared by every room, so a selection reaches every other room.
    /// </summary>
    private static UnityEvent<Draggable> SelectEvent;

    // Start is called before the first frame update
    void Start()
    {
        // set the room to the proper layer
        gameObject.layer = ROOM_LAYER;

        halls = new List<Hallway>();
        outline = transform.GetComponent<Outline>();
        outline.eraseRenderer = true;
        snapRange = 0.5f;
        InitiateController();
        DisableEditor();

        if (SelectEvent == null) SelectEvent = new UnityEvent<Draggable>();
        // The listener is removed again in OnDestroy.
        SelectEvent.AddListener(OnRoomSelected);
    }

    private void OnMouseDown()
    {
        base.OnMouseDown();

        BuildManager.instance.OnRoomSelected(this);
        // BuildManager updates the panel first, then every room reacts, and this room shows its
        // editor last so its own listener cannot leave it hidden.
        SelectEvent.Invoke(this);
        // Turn on the outline render if mouse down
        EnableEditor();
    }

    // Turns off the outline render if another room is selected
    // New roombeing selected
    private void OnRoomSelected(Draggable selected)
    {
        // Clicking inside a multi-selection keeps the group. Otherwise the selection is cleared
        // and each other room hides its editor.
        if (!BuildManager.selection.Contains(selected) || !BuildManager.selection.Contains(this))
        {
            if (selected == this) BuildManager.ResetSelection();
            DisableEditor();
        }
    }

    public void AdjustHallways()
    {
        foreach (Hallway hall in halls)
        {
            hall.Adjust(hall.from.transform.position, hall.to.transform.position);
        }
    }

    protected override void DoOnDrag()
    {
        // Neighbour snapping happens only for single drags and only while not already snapped.
        if (BuildManager.snapping && !snapped && BuildManager.selection.Count < 2)
            {
            RaycastHit[] hits = new RaycastHit[4];
            // The mask clears bit 3, so only layer 3 is skipped; rooms on layer 8 are still hit.
            Physics.Raycast(transform.position, Vector3.forward, out hits[0], 7f, unchecked((int)0b11111111111111111111111111110111));
            Physics.Raycast(transform.position, Vector3.right, out hits[1], 7f, unchecked((int)0b11111111111111111111111111110111));
            Physics.Raycast(transform.position, Vector3.forward * -1, out hits[2], 7f, unchecked((int)0b11111111111111111111111111110111));
            Physics.Raycast(transform.position, Vector3.right * -1, out hits[3], 7f, unchecked((int)0b11111111111111111111111111110111));
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider && hits[i].collider.GetComponent<Room>() && hits[i].collider.transform != transform)
                {
                    Transform other = hits[i].collider.transform;
                    // Snap to the side you're shaking against the most
                    SnapType axis = i % 2 == 0 ? SnapType.X : SnapType.Z;
                    if (getSnapDistance(other.position, axis) < snapRange)
                    {
                        SnapTo(other, axis);
                    }
                }
            }
        }

        // Update halls
        AdjustHallways();
    }

    public void AddHallway(Hallway hall)
    {
        halls.Add(hall);
    }

    public void EnableEditor()
    {
        outline.eraseRenderer = false;
        ShowController(true, true);
    }

    public void DisableEditor()
    {
        outline.eraseRenderer = true;
        ShowController(false, true);
    }

    public void ShowController(bool show, bool active)
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<Controller>() != null)
            {
                child.gameObject.GetComponent<Renderer>().enabled = show;
                child.gameObject.SetActive(active);
            }
        }
    }

    /**
     * initiate and instantiate the controllers of the room
     */
    void InitiateController()
    {
        // Room height and depth come from the mesh bounds, so controllers float 0.3 above the top.
        Mesh m = GetComponent<MeshFilter>().mesh;
        float yBound = m.bounds.size.y;
        float zBound = m.bounds.size.z;

        Transform controller = ((GameObject)Instantiate(Resources.Load("Hall Controller"))).transform;
        controller.SetParent(transform);
        
        controller.localPosition = new Vector3(0, yBound + 0.3f, 0);
        mainController = controller.GetComponent<HallController>();

        Transform rotateController = ((GameObject)Instantiate(Resources.Load("Rotate Controller"))).transform;
        rotateController.SetParent(transform);
        // The rotate handle sits beyond the front face at depth plus 0.15 along the room's
        // forward.
        rotateController.localPosition = new Vector3(0, yBound + 0.3f, 0) + Vector3.forward * (zBound + 0.15f);
    }

    private void OnEnable()
    {
        // HashSet.Add already ignores duplicates, so the check only skips a second lookup.
        if (!BuildManager.selectables.Contains(this)) BuildManager.selectables.Add(this);
    }

    private void OnDisable()
    {
        if (BuildManager.selectables.Contains(this)) BuildManager.selectables.Remove(this);
    }

    // Get the properties the object has
    public ItemProperty[] GetProperties()
    {
        return null;
    }

    // Get the actions
    public ItemAction[] GetActions()
    {
        ItemAction destroy = new ItemAction("Destroy");
        destroy.action = Delete;
        return new ItemAction[] { destroy };
    }

    // Delete the current object
    public void Delete()
    {
        Destroy(transform.gameObject);
    }

    // fire event handles
    public void OnDestroy()
    {
        SelectEvent.RemoveListener(OnRoomSelected);
        // Explode removes the hall from this list, so the loop ends once every hall is gone.
        while (halls.Count > 0)
        {
            halls[0].Explode();
        }
        // the controllers can potentially be null, so we'll check it first
        foreach (Transform child in transform)
        {
            if (child.GetComponent<Controller>())
            {
                Destroy(child.gameObject);
            }
        }
        // Detaching leaves the controller children behind before the deferred Destroy runs.
        transform.DetachChildren();
    }
}
