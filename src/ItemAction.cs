using UnityEngine;

/**
 * An action that can be taken on an object
 */
public class ItemAction
{
    public string name;
    /// <summary>
    /// Run throws if the action is not set before the button is clicked.
    /// </summary>
    public delegate void Action();

    public Action action;

    public ItemAction(string name)
    {
        this.name = name;
    }

    public void Run()
    {
        action.Invoke();
    }
}
