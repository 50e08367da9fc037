// The engine's part of the fight scene, which Unity would load from the scene file: the GameObjects,
// views, labels and services that FightControllService names, the clicks, and the screen.
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using TMPro;
using UnityEngine;

public class FightScene {
	public readonly FightControllService fight;
	readonly List<TMP_Text> labels = new List<TMP_Text>();

	/// <summary>The player's deck is a reply-shaped JSON text; the user id stands for the sign-in.</summary>
	public FightScene(string deck, string userid) {
		new GameObject("GameData").AddComponent<GameDataService>();
		new GameObject("Online").AddComponent<OnlineService>().userid = userid;
		new GameObject("Fight decks").AddComponent<FightService>().playerfightdeck = new FightService.Fightdeck(JSON.Parse(deck));
		new GameObject("Panels").AddComponent<PanelManager>();
		new GameObject("Canvas").AddComponent<CanvasPanelService>();
		new GameObject("Panel states").AddComponent<PanelStateHandler>();
		new GameObject("Tutorial").AddComponent<TutorialService>();
		new GameObject("Sound").AddComponent<SoundManager>();
		new GameObject("Info").AddComponent<InfoService>().label = label("Info");
		new GameObject("Card selection").AddComponent<CardSelectionService>().label = label("Card selection");
		new GameObject("Active spell").AddComponent<UI_Object_Fight_Player_Active_Spell>().label = label("Active spell");
		fight = new GameObject("Fight").AddComponent<FightControllService>();
		fight.UI_Object_Fight_Enemy_Datas = new GameObject("Enemy").AddComponent<UI_Object_Fight_Enemy_Datas>();
		fight.UI_Object_Fight_Enemy_Datas.label = label("Enemy");
		fight.enemycard_count = label("Enemy deck");
		fight.enemykill_count = label("Enemy kills");
		fight.enemycardsview = cards("Enemy card");
		fight.playercardsview = cards("Player card");
		fight.playercard_count = label("Player deck");
		fight.playerkill_count = label("Player kills");
		fight.spellcardsview = new UI_Object_Fight_Player_Spell[4];
		for (int c = 0; c < 4; c++) {
			fight.spellcardsview[c] = new GameObject("Spell " + (c + 1)).AddComponent<UI_Object_Fight_Player_Spell>();
			fight.spellcardsview[c].label = label("Spell " + (c + 1));
		}
		fight.infolabel = label("Fight info");
		fight.UI_Object_Fight_WinPanel = new GameObject("Win panel").AddComponent<UI_Object_Fight_WinPanel>();
		fight.UI_Object_Fight_WinPanel.label = label("Win panel");
	}
	TMP_Text label(string name) {
		TMP_Text text = new GameObject(name).AddComponent<TMP_Text>();
		labels.Add(text);
		return text;
	}
	UI_Object_Fight_Player_Card[] cards(string name) {
		UI_Object_Fight_Player_Card[] views = new UI_Object_Fight_Player_Card[4];
		for (int c = 0; c < 4; c++) {
			views[c] = new GameObject(name + " " + (c + 1)).AddComponent<UI_Object_Fight_Player_Card>();
			views[c].label = label(name + " " + (c + 1));
		}
		return views;
	}

	/// <summary>
	/// A typed line as the click it stands for: p1-p4 a player card, e1-e4 an enemy card, s1-s4 a
	/// spell, c1.. a card in the selection panel, a the available-cards button, f the Fight button.
	/// The fight panel's buttons answer only while it is shown, the selection's only while it is open.
	/// </summary>
	public void click(string line) {
		line = line.Trim().ToLowerInvariant();
		int number = line.Length > 1 && int.TryParse(line.Substring(1), out int n) ? n - 1 : -1;
		bool fightshown = MonoSingleton<CanvasPanelService>.Instance.shownpanel == CanvasPanelService.panels.FIGHT;
		if (line == "f") {
			fight.loadBattleEnemy();
		} else if (!fightshown) {
			return;
		} else if (line == "a") {
			fight.showAvailableCards(true);
		} else if (line.StartsWith("c") && MonoSingleton<PanelManager>.Instance.shownpanel == PanelTypes.CARDSELECTIONSERVICE) {
			if (number >= 0 && number < MonoSingleton<CardSelectionService>.Instance.cards.Count) {
				MonoSingleton<CardSelectionService>.Instance.select(number);
			}
		} else if (number >= 0 && number < 4) {
			if (line[0] == 'p') { fight.playercardsview[number].onClick(); }
			if (line[0] == 'e') { fight.enemycardsview[number].onClick(); }
			if (line[0] == 's') { fight.spellcardsview[number].onClick(); }
		}
	}

	public string screen() {
		string text = string.Join("\n", labels.Select(l => l.name.PadRight(15) + "| " + l.text));
		return text + "\nPanel shown: " + (MonoSingleton<PanelManager>.Instance.shownpanel?.ToString() ?? "none")
			+ ", canvas: " + (MonoSingleton<CanvasPanelService>.Instance.shownpanel?.ToString() ?? "none")
			+ ", states: " + string.Join(" ", MonoSingleton<PanelStateHandler>.Instance.states.Select(s => s.Key + "=" + s.Value)) + "\n";
	}
}
