/*
 * A troop in a fight. Its hitpoints start from its card and drop with damage, and it dies at zero
 * or below. Each status is stored as an end round compared with FightControllService's round, so
 * rage doubles damage and freeze stops attacks only until that round is reached.
 */
using System;
using System.Collections.Generic;
public class FightCard_Troop : FightCard {
	public CARD_TARGET transport;
	public DAMAGETYPE damagetype;
	public int hitpoints;
	public bool isdead;
	/// <summary>
	/// Each status lasts while FightControllService.round is below the round stored here.
	/// </summary>
	Dictionary<STATUSTYPE, int> statusuntil = new Dictionary<STATUSTYPE, int>();

	public FightCard_Troop(bool playercard, Object_Card card, int level) : base(playercard, card, level) {
		transport = card.transport;
		damagetype = card.damagetype;
		hitpoints = card.hitpoints;
	}
	public bool hasStatus(STATUSTYPE status) {
		return statusuntil.TryGetValue(status, out int until) && MonoSingleton<FightControllService>.Instance.round < until;
	}
	public bool canAttack() {
		return !isdead && !hasStatus(STATUSTYPE.FREEZE);
	}
	public int getDamageValue() {
		return hasStatus(STATUSTYPE.RAGE) ? card.damage * 2 : card.damage;
	}
	public void getDamage(DAMAGETYPE type, int value) {
		hitpoints -= value;
		if (hitpoints <= 0) { isdead = true; }
	}
	public void destroycard() {
		isdead = true;
	}
	public void heal(int value) {
		// Healing stops at the card's starting hitpoints: 3 + 5 on a 6-hitpoint card gives 6.
		hitpoints = Math.Min(hitpoints + value, card.hitpoints);
	}
	public void addStatusEffect(STATUSTYPE status, int rounds) {
		// Set at round 0 for 2 rounds, a status holds through round 1 and ends at round 2.
		statusuntil[status] = MonoSingleton<FightControllService>.Instance.round + rounds;
	}
}
