/*
 * At start, sets the status and navigation bar look through ApplicationChrome and mutes audio. The
 * two Show methods map the strings "0" to "3" onto bar states.
 */
using UnityEngine;

/// <summary>
/// Sstatus bar test.
/// </summary>
public class StatusBarTest : MonoBehaviour
{
	public AudioListener AudioListener;

	void Start()
	{
		//修改状态栏.
		ApplicationChrome.dimmed = false;
		// The chained assignment gives both bars the same color value, 0.
		ApplicationChrome.statusBarColor = ApplicationChrome.navigationBarColor = 0;
		// Uses the translucent-over-content state. The volume line below resolves to the static
		// AudioListener.volume rather than the field of the same name, so all audio is muted.
		ShowStatusBarMode("2");
		//静音.
		AudioListener.volume = 0;
	}

	/// <summary>
	/// Shows the status bar mode.
	/// </summary>
	public void ShowStatusBarMode(string flag)
	{
		// Strings other than "0" to "3" match no case and leave the current state unchanged.
		switch (flag)
		{
			case "0":
				ApplicationChrome.statusBarState = ApplicationChrome.States.Visible;
				break;
			case "1":
				ApplicationChrome.statusBarState = ApplicationChrome.States.VisibleOverContent;
				break;
			case "2":
				ApplicationChrome.statusBarState = ApplicationChrome.States.TranslucentOverContent;
				break;
			case "3":
				ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
				break;
		}
	}

	/// <summary>
	/// Shows the navigation bar mode.
	/// </summary>
	public void ShowNavigationBarMode(string flag)
	{
		switch (flag)
		{
			case "0":
				ApplicationChrome.navigationBarState = ApplicationChrome.States.Visible;
				break;
			case "1":
				ApplicationChrome.navigationBarState = ApplicationChrome.States.VisibleOverContent;
				break;
			case "2":
				ApplicationChrome.navigationBarState = ApplicationChrome.States.TranslucentOverContent;
				break;
			case "3":
				ApplicationChrome.navigationBarState = ApplicationChrome.States.Hidden;
				break;
		}
	}
}
