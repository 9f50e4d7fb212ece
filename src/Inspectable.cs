using UnityEngine;

/// <summary>
/// Provides what the selection panel shows, the actions buttons are built from.
/// </summary>
interface Inspectable
{
    /// get properties of the item
    ItemProperty[] GetProperties();

    /// get actions of the item
    ItemAction[] GetActions();
}
