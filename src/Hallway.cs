using System.Collections.Generic;
using UnityEngine;

public class Hallway : MonoBehaviour
{
    public Room to;
    public Room from;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Both endpoint rooms must already be set, or this throws. The hall leaves both lists before
    /// it is destroyed.
    /// </summary>
    public void Explode()
    {
        to.halls.Remove(this);
        from.halls.Remove(this);
        Destroy(transform.gameObject);
    }

    public void Adjust(Vector3 fromPos, Vector3 toPos)
    {
        transform.position = fromPos;
        // The length becomes the z scale, so the hall mesh is assumed to be one unit long on z and
        // to start at its origin.
        float hallLength = Vector3.Distance(toPos, fromPos); // Get the distance between
        Vector3 lookAt = toPos - fromPos;
        lookAt.y = 0f;
        // LookRotation of a zero vector would be undefined, so a purely vertical or zero span
        // keeps the current heading.
        if (lookAt != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(lookAt);
            transform.rotation = rotation;
        }
        transform.localScale = new Vector3 (transform.localScale.x, transform.localScale.y, hallLength);
    }
}
