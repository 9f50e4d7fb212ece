using UnityEngine;

/// <summary>
/// Spins its object 30 degrees per second about y, which scales with time, so it stops while
/// paused.
/// </summary>
public class Rotation : MonoBehaviour
{
    public Vector3 rotation = new Vector3();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 30 * Time.deltaTime, 0);
    }
}
