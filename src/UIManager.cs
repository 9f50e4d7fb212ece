/*
 * Freezes game time and shows the pause menu when paused, and shows or hides the build UI.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public RectTransform pauseMenu;
	public RectTransform BuildUI;
	// Start is called before the first frame update
	void Start()
    {
		// A scene always starts with time running and the pause menu hidden.
		Time.timeScale = 1;
		hidePaused();
	}

	public void toggleBuildUI(bool on)
	{
		BuildUI.gameObject.SetActive(on);
	}

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape flips the time scale between 1 and 0, and any other scale is left alone;
			// pauseControl follows the same rule.
			if(Time.timeScale == 1)
			{
				pause();
			}
			else if(Time.timeScale == 0)
			{
				unpause();
			}
		}
    }

	public void pause()
	{
		Time.timeScale = 0;
		showPaused();
	}

	public void unpause()
	{
		Time.timeScale = 1;
		hidePaused();
	}

	public void pauseControl()
	{
		if(Time.timeScale == 1)
		{
			Time.timeScale = 0;
			showPaused();
		}
		else if(Time.timeScale == 0)
		{
			Time.timeScale = 1;
			hidePaused();
		}
	}

	public void showPaused()
	{
		pauseMenu.gameObject.SetActive(true);
	}

	public void hidePaused()
	{
		pauseMenu.gameObject.SetActive(false);
	}
}
