/*
 * Shows the fight's outcome text for the given result.
 */
using TMPro;
using UnityEngine;
public class UI_Object_Fight_WinPanel : MonoBehaviour {
	public TMP_Text label;

	public void ini(bool playerwon) {
		label.text = playerwon ? "You won" : "You lost";
	}
}
