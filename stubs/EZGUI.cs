// Stand-in for EZ GUI's SpriteText and UIStateToggleBtn (Above and Beyond Software), which can't be had here.
// Only the members that the game's scripts and its start call.
using UnityEngine;

public class SpriteText : MonoBehaviour {
	public string Text = "";
	public Color color = new Color(1,1,1,1);
}

public class UIStateToggleBtn : MonoBehaviour {
	public string StateName = "";
	public void SetToggleState (string stateName) { StateName = stateName; }
}
