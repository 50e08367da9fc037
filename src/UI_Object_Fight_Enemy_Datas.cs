/*
 * Shows the enemy deck's player name on its label.
 */
using TMPro;
using UnityEngine;
public class UI_Object_Fight_Enemy_Datas : MonoBehaviour {
	public TMP_Text label;

	public void ini(FightService.Fightdeck enemy) {
		label.text = enemy.name;
	}
}
