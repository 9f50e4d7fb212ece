using UnityEngine;

/// <summary>
/// Base for mouse-dragged objects. It keeps the grab offset, optional per-axis snapping to a
/// target, and forwards group drags to the selection.
/// </summary>
public class Draggable : MonoBehaviour
{
    protected Vector3 _mOffset;
    protected float _mZCoord;

    [Header("Snap Setting")]
    public float snapRange;
    public bool snapped = false;
    public SnapType _snapType = SnapType.None;
    /// Denotes what object this object is snapped to
    public Transform _snapTarget = null;
    /// How far this object is from the snap target
    public float _distanceToSnap = 0f;

    /// Snaps a draggable only to specified axis for a snap type.

    /**
     * 0 = none
     * XYZ in order
     * e.g. 101 movement to the target will be scaled by vector3(1, 0, 1)
     */
    public enum SnapType : byte
    {
        /// <summary>
        /// Each decimal digit is an axis flag in XYZ order, and getSnapMask splits the value into a
        /// 0/1 vector. For example, XZ = 101 gives (1,0,1).
        /// </summary>
        None = 0,
        X = 100,
        Y = 10,
        Z = 1,
        XY = 110,
        XZ = 101,
        YZ = 11,
        XYZ = 111,
    }

    /**
     * sets this object's offset which is the point of collision on the object when a mouse drag occurs
     */
    protected void OnMouseDown()
    {
        SetOffset();
    }

    protected void SetOffset()
    {
        // The depth of the object keeps the mouse-to-world mapping on the plane the object was
        // grabbed at.
        _mZCoord = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;

        // Store offset = gameobject world pos - mouse world pos
        _mOffset = gameObject.transform.position - GetMouseAsWorldPoint();
    }

    /**
     * translates the mouse's position on screen to its representative position in the world.
     */
    protected Vector3 GetMouseAsWorldPoint()
    {
        // Pixel coordinates
        Vector3 mousePoint = Input.mousePosition;

        // z coordinate of game object
        mousePoint.z = _mZCoord;

        // Convert it to world points
        return Camera.main.ScreenToWorldPoint(mousePoint);
    }

    /**
     * handles mouse drags on the controller
     */
    protected void OnMouseDrag()
    {
        if (BuildManager.snapping && _snapTarget)
        {
            _distanceToSnap = getSnapDistance(GetMouseAsWorldPoint() + _mOffset, _snapType);
            // Distance is measured only along the snapped axes, so movement along the free axes
            // never breaks the snap.
            if (_distanceToSnap > snapRange)
            {
                Unsnap();
                DoOnUnsnap();
            }
        }
        Vector3 dest = GetMouseAsWorldPoint() + _mOffset;
        Vector3 offset = dest - transform.position;
        if (snapped)
        {
            // While snapped, only the axes not locked by the snap type may move. Snapping X lets
            // the object move in Y and Z only.
            offset = Vector3.Scale(offset, inverseMask(getSnapMask(_snapType)));
        }

        float increment = BuildManager.instance.dragIncrement;
        if (increment > 0)
        {
            // Floor steps toward negative infinity. With an increment of 0.5, an offset of 0.7
            // becomes 0.5 and -0.2 becomes -0.5, and y is never stepped.
            offset.x = Mathf.Floor(offset.x / increment) * increment;
            offset.z = Mathf.Floor(offset.z / increment) * increment;
        }

        /*if don't have selection or is not in selection*/
        if (BuildManager.selection == null || !BuildManager.selection.Contains(this)) DragObject(offset);
        else BuildManager.Move(offset);
    }

    protected void SetSnap(bool IsSnap, Transform target, SnapType type)
    {
        snapped = IsSnap;
        _snapTarget = target;
        _snapType = type;
    }

    protected void SnapTo(Transform target)
    {
        SnapTo(target, SnapType.XYZ);
    }

    /**
     * snaps this object to the given object but only to a provided axis scale.
     */
    protected void SnapTo(Transform target, SnapType type)
    {
        SetSnap(true, target, type);

        Vector3 mask = getSnapMask(type);

        Vector3 currentPosition = transform.position;
        /* try to snap to wished axis */
        transform.position = applyMask(currentPosition, target.position, mask, 0);
    }

    /**
    * gets the distance of the target from this draggable based off a snap type.
    */
    public float getSnapDistance(Vector3 target, SnapType type)
    {
        Vector3 mask = getSnapMask(type);

        // Mask the current position
        Vector3 position = Vector3.Scale(transform.position, mask);

        // Mask the target
        Vector3 other = Vector3.Scale(target, mask);

        return Vector3.Distance(position, other);
    }

    /// <summary>
    /// The 'to' argument is ignored. Components where the mask equals inverse come from this
    /// transform's position, and the others come from source.
    /// </summary>
    public Vector3 applyMask(Vector3 to, Vector3 source, Vector3 mask, byte inverse)
    {
        to.x = mask.x == inverse ? transform.position.x : source.x;
        to.y = mask.y == inverse ? transform.position.y : source.y;
        to.z = mask.z == inverse ? transform.position.z : source.z;
        return to;
    }

    public Vector3 inverseMask(Vector3 mask)
    {
        mask.x = mask.x == 0 ? 1 : 0;
        mask.y = mask.y == 0 ? 1 : 0;
        mask.z = mask.z == 0 ? 1 : 0;
        return mask;
    }

    /**
     * Gets the corresponding mask for the given snap type.
     */
    public Vector3 getSnapMask(SnapType type)
    {
        return new Vector3
        {
            x = (byte)type / 100,
            y = ((byte)type / 10) % 10,
            z = (byte)type % 10
        };
    }

    protected void Unsnap()
    {
        SetSnap(false, null, SnapType.None);
        _distanceToSnap = 0f;
    }

    public void DragObject(Vector3 offset)
    {
        // Hooks run after every move, whether the move is a relative offset or an absolute move to
        // the mouse.
        transform.position += offset;
        DoOnDrag();
    }

    public void DragObjectToMouse(Vector3 mOffset)
    {
        transform.position = GetMouseAsWorldPoint() + mOffset;
        DoOnDrag();
    }

    protected virtual void DoOnUnsnap()
    {
    }

    protected virtual void DoOnDrag()
    {
    }
}
