/*
 * Renders one slot's troop as a single text line and forwards clicks to
 * FightControllService.OnCardClick. Every setter and every effect redraws the whole line from the
 * troop's current hitpoints, damage and statuses, so a troop must be set before anything is drawn.
 */
using System.Collections;
using TMPro;
using UnityEngine;
/// <summary>
/// One board slot. The label shows the card, its state and the last effect it received.
/// </summary>
public class UI_Object_Fight_Player_Card : MonoBehaviour {
	public TMP_Text label;
	public FightCard_Troop fightcard;
	public bool isselect;
	public bool canattack;
	string lasteffect = "";

	public void setFightCard(FightCard_Troop card) {
		fightcard = card;
		// Links the troop back to this view, so code that holds only the troop can reach its slot.
		card.ui = this;
		isselect = false;
		canattack = false;
		lasteffect = "";
		draw();
	}
	public void select(bool status) {
		isselect = status;
		draw();
	}
	public void setCanAttack(bool status) {
		canattack = status;
		draw();
	}
	public void draw() {
		// [target] shows only on a living card, even when canattack is set. The effect text stays
		// until another effect or setFightCard replaces it.
		label.text = fightcard.card.name + " HP " + fightcard.hitpoints + " DMG " + fightcard.getDamageValue()
			+ (fightcard.hasStatus(STATUSTYPE.RAGE) ? " RAGE" : "") + (fightcard.hasStatus(STATUSTYPE.FREEZE) ? " FROZEN" : "")
			+ (fightcard.isdead ? " [dead]" : "") + (isselect ? " [selected]" : "") + (canattack && !fightcard.isdead ? " [target]" : "")
			+ lasteffect;
	}
	public IEnumerator showDamage(DAMAGETYPE type, int value) {
		lasteffect = " (" + type + " -" + value + ")";
		draw();
		yield return new WaitForSeconds(1f);
	}
	public IEnumerator showGoodEffect(GOODEFFECTTYPE type, int value) {
		lasteffect = " (" + type + " " + value + ")";
		draw();
		yield return new WaitForSeconds(1f);
	}
	public void onClick() {
		MonoSingleton<FightControllService>.Instance.OnCardClick(fightcard);
	}
}
