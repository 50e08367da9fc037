/*
 * Shows one spell slot as empty, ready or spent. A click passes a usable spell and its slot to
 * FightControllService.useSpellPlayer; empty or spent slots ignore clicks.
 */
using TMPro;
using UnityEngine;
public class UI_Object_Fight_Player_Spell : MonoBehaviour {
	public TMP_Text label;
	FightCard_Spell spell;
	int pos;

	public void ini(FightCard_Spell spell, int pos) {
		this.spell = spell;
		this.pos = pos;
		draw();
	}
	public void draw() {
		label.text = spell == null ? "empty" : spell.card.name + (spell.canuse ? " ready" : " spent");
	}
	public void onClick() {
		if (spell != null && spell.canuse) {
			MonoSingleton<FightControllService>.Instance.useSpellPlayer(spell, pos);
		}
	}
}
