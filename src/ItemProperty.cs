/*
 * Base property type; change does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class ItemProperty
{
    string title;

    public virtual void change()
    {
    }
}
