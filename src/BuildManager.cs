/*
 * Runs box selection and the item action panel for the room builder, and holds build settings that
 * other scripts read. Update turns a left-button press on empty space (no physics hit and no UI
 * under the pointer) into a drag rectangle, and on release it selects every registered room whose
 * screen position lies inside it. The static selection set is shared with Draggable, which moves
 * all selected items together through Move, and with Room, which empties it through
 * ResetSelection.
 */
using cakeslice;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuildManager : MonoBehaviour
{
	// Start is called before the first frame update
	private void Start()
	{
		selection = new HashSet<Draggable>();

		// Only one manager may exist, because Draggable and the controllers reach dragIncrement,
		// rotateIncrement and OnRoomSelected through the static instance.
		if (instance) throw new System.Exception("A BuildManager instance already exist.");

		instance = this;
	}

	// Update is called once per frame
	private void Update()
	{
		RaycastHit hit;
		if (Input.GetMouseButtonDown(0)
			&& !Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)
			&& !IsPointerOverUIObject())
		{
			// When clicking mouse button down on empty space, start the selection
			startPos = Input.mousePosition;
			_selecting = true;
			// Starting a new box drops the previous selection and turns off the editors of its
			// rooms.
			ResetSelection();
		}

		if (_selecting && Input.GetMouseButton(0))
		{
			// updating the size of the selection
			UpdateSelectionBox(Input.mousePosition);
		}

		if (_selecting && Input.GetMouseButtonUp(0))
		{
			ReleaseSelectionBox();
		}
	}

	public static void ResetSelection()
	{
		if (selection.Count != 0)
		{
			Debug.Log("Resetting");
			// Reset others
			foreach (Draggable draggable in selection)
			{
				// Only rooms have an editor to turn off; other draggables are simply dropped with
				// the set.
				if (!(draggable is Room)) continue;
				(draggable as Room).DisableEditor();
			}

			selection = new HashSet<Draggable>();
		}
	}

	public void OnRoomSelected(Draggable selected)
	{
		var inspectable = selected.GetComponent<Inspectable>();

		// Objects without an Inspectable component are ignored, so the camera and the panel stay
		// as they were.
		if (inspectable == null) return;

		// Move the select view camera
		selectViewCamera.SetParent(selected.transform);
		selectViewCamera.localPosition = Vector3.zero;
		selectViewCamera.GetComponent<Rotation>().enabled = true;

		// Delete all childrens of the action panel
		foreach (var child in actionPanel.transform)
		{
			Destroy(((Transform)child).gameObject);
		}

		foreach (var action in inspectable.GetActions())
		{
			var button = Instantiate(ItemActionButton, actionPanel).GetComponent<Button>();
			button.GetComponentInChildren<Text>().text = action.name;
			button.onClick.AddListener(action.Run);
		}
	}

	/**
	 * turns dragging snapping on or off
	 */
	public static void toggleSnapping(bool on)
	{
		snapping = on;
		if (!snapping)
		{
			// Turning snapping off releases every registered room at once.
			foreach (Room room in selectables)
			{
				room.snapped = false;
			}
		}
	}

	public void setDragIncrement(float input)
	{
		dragIncrement = input;
	}

	public void setDragIncrement(string input)
	{
		float newValue;
		try
		{
			newValue = float.Parse(input);
		} catch (System.Exception e)
		{
			// Text that does not parse as a float is logged, and the increment keeps its old
			// value.
			Debug.Log(e.StackTrace);
			return;
		}

		setDragIncrement(newValue);
	}

	public void setRotateIncrement(float input)
	{
		rotateIncrement = input;
	}

	public void setRotateIncrement(string input)
	{
		float newValue;
		try
		{
			newValue = float.Parse(input);
		} catch (System.Exception e) 
		{
			Debug.Log(e.StackTrace);
			return;
		}

		setRotateIncrement(newValue);
	}

	public static void Move(Vector3 offset)
	{
		// Every selected item gets the same offset, so a group keeps its layout while it is
		// dragged.
		foreach (Draggable draggable in selection)
		{
			draggable.DragObject(offset);
		}
	}

	private void UpdateSelectionBox(Vector2 curMousePos)
	{
		if (!selectionBox.gameObject.activeInHierarchy)
			selectionBox.gameObject.SetActive(true);

		float width = curMousePos.x - startPos.x;
		float height = curMousePos.y - startPos.y;

		// The box is centred between the press point and the cursor; a press at (100,100) and a
		// cursor at (40,160) give width -60 and height 60, so size (60,60) and position (70,130).
		selectionBox.sizeDelta = new Vector2(Mathf.Abs(width), Mathf.Abs(height));
		selectionBox.anchoredPosition = startPos + new Vector2(width / 2, height / 2);
	}

	private void ReleaseSelectionBox()
	{
		selectionBox.gameObject.SetActive(false);

		// Each room is tested by the screen point of its origin, which must lie strictly inside
		// the box; rooms outside it lose their editor.
		Vector2 min = selectionBox.anchoredPosition - (selectionBox.sizeDelta / 2);
		Vector2 max = selectionBox.anchoredPosition + (selectionBox.sizeDelta / 2);

		foreach (var room in selectables)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(room.transform.position);
			if (screenPos.x > min.x && screenPos.x < max.x && screenPos.y > min.y && screenPos.y < max.y)
			{
				selection.Add(room);
				room.EnableEditor();
			}
			else
			{
				room.DisableEditor();
			}
		}

		_selecting = false;
	}

	public static bool IsPointerOverUIObject()
	{
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

		// Any UI element under the pointer counts, so clicks on panels never start a box.
		return results.Count > 0;
	}

	public static bool active = false;
	/// <summary>
	/// Rooms add and remove themselves here when enabled and disabled, and box selection only looks
	/// at these.
	/// </summary>
	public static HashSet<Room> selectables = new HashSet<Room>();
	public static bool snapping = true;
	/// <summary>
	/// Zero or less means free dragging; a positive value floors drag offsets to multiples of it.
	/// </summary>
	public float dragIncrement;
	public float rotateIncrement = 10;
	public static BuildManager instance;
	public GameObject ItemActionButton;
	bool _selecting;

	public static HashSet<Draggable> selection;
	public RectTransform selectionBox;
	Vector2 startPos;
	public Transform selectViewCamera;
	public RectTransform actionPanel;
}
