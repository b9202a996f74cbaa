/*
 * Shows one scroll type in the scroll window with a count label. Each click toggles between
 * showing only this icon and showing them all, and it passes the id to ScrollManager.Phase1.
 */
using UnityEngine;

[System.Serializable]
public class ScrollIcon : MonoBehaviour
{
	public TextMesh text;
	private eScroll id;
	private float time;
	bool clicked = false;

	public void SetScroll(eScroll i)
	{
		clicked = false;
		id = i;
		text.gameObject.SetActive(true);

		Scrolls scrolls = Player.GetScrolls();
		if(scrolls != null)
		{
			// The material changes only when the player or the mission has scrolls, and otherwise
			// the previous material stays.
			renderer.material = ScrollsParam.Get(id).icon;
		}
		else
		{
			scrolls = Mission.GetScrolls();
			if(scrolls != null)
			{
			renderer.material = ScrollsParam.Get(id).icon;
			}
		}
	}

	public void SetScrollNum(int count)
	{
		text.text = "" + count;
	}

	public void Click()
	{
		if(!clicked)
			UI_ScrollsWindow.HideIconsExcpet(id);
		else
			UI_ScrollsWindow.ShowIcons();

		clicked = !clicked;

		ScrollManager.Phase1((int)id);
	}
}
