/*
 * Plays whole fights through FightScene clicks and checks the labels, counts and states they leave
 * behind. Most tests start the battle straight from two JSON decks with fight. The server test
 * instead runs the local GameServer on a free port and presses Fight. The expected numbers follow
 * the catalogue: a Knight has 12 hitpoints and 4 damage, an Archer 6 and 3, a Dragon 10 hitpoints,
 * and a Fireball takes 3 from every troop.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;
using Xunit;

// The scene is found through the engine's object list, so the tests build their scenes one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Catalogue ids: 1 Knight (hits GROUND), 2 Archer (AIR_GROUND), 3 Dragon (AIR, flies), 4 Giant
// (BUILDINGS), 5 Bat (TROOPS, flies), 6 Cannon (a building), 40 Bomber (area damage); spells 50 Heal,
// 51 Rage, 52 Freeze, 53 Fireball.
public class FightTests {
	/// <summary>
	/// Each is a full deck of eight copies of one card, so each side's reach in a fight is fixed.
	/// </summary>
	const string Knights = "1 1 1 1 1 1 1 1", Archers = "2 2 2 2 2 2 2 2", Dragons = "3 3 3 3 3 3 3 3";

	/// <summary>
	/// Every deck, the player's or the enemy's, gets user id "1", name "Rival" and level 1. The
	/// server test relies on that id, because GameServer never answers a caller with a deck that
	/// has the caller's own id.
	/// </summary>
	static string deck(string cards, string spells = "") {
		return "{\"user\":{\"id\":\"1\",\"status\":true,\"name\":\"Rival\"},\"cards\":[" + entries(cards) + "],\"spells\":[" + entries(spells) + "]}";
	}
	/// <summary>
	/// Empty input gives an empty list, because RemoveEmptyEntries drops the lone empty piece; "53
	/// 50" gives two entries, Fireball then Heal, in that order.
	/// </summary>
	static string entries(string ids) {
		return string.Join(",", ids.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(id => "{\"id\":" + id + ",\"level\":1}"));
	}
	/// <summary>
	/// Signs in as "1" and starts the battle straight from the enemy deck, with no server and no
	/// Fight click; the enemy deck is built with no spells.
	/// </summary>
	static FightScene fight(string player, string enemy, string spells = "") {
		FightScene scene = new FightScene(deck(player, spells), "1");
		scene.fight.startFight(new FightService.Fightdeck(JSON.Parse(deck(enemy))));
		return scene;
	}
	/// <summary>
	/// Plays several typed lines, separated by spaces, in order.
	/// </summary>
	static void click(FightScene scene, string lines) {
		foreach (string line in lines.Split(' ')) { scene.click(line); }
	}
	static int[] hitpoints(UI_Object_Fight_Player_Card[] views) {
		return views.Select(view => view.fightcard.hitpoints).ToArray();
	}
	static int[] ids(UI_Object_Fight_Player_Card[] views) {
		return views.Select(view => view.fightcard.card.id).ToArray();
	}
	/// <summary>
	/// First throws InvalidOperationException if every slot holds a dead troop.
	/// </summary>
	static FightCard_Troop firstLiving(UI_Object_Fight_Player_Card[] views) {
		return views.First(view => !view.fightcard.isdead).fightcard;
	}
	/// <summary>
	/// Gives the slot as 1-based text. With no living troop, FindIndex gives -1, which becomes "0";
	/// FightScene.click turns that into index -1 and ignores it.
	/// </summary>
	static string firstLivingSlot(UI_Object_Fight_Player_Card[] views) {
		return (System.Array.FindIndex(views, view => !view.fightcard.isdead) + 1).ToString();
	}
	/// <summary>
	/// Binding port 0 lets the system pick a free port, which is then released for the test to use.
	/// </summary>
	static int freePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>
	/// Slots take the first four deck entries in order, which leaves 4 of 8 in each deck: the enemy
	/// opens 2 6 1 5 and keeps 3 40 4 2.
	/// </summary>
	[Fact]
	public void startFight_deals_four_cards_a_side_and_waits_for_the_player() {
		FightScene scene = fight("1 2 3 4 5 6 40 1", "2 6 1 5 3 40 4 2");
		Assert.Equal("4", scene.fight.playercard_count.text);
		Assert.Equal("4", scene.fight.enemycard_count.text);
		Assert.Equal(new[] { 1, 2, 3, 4 }, ids(scene.fight.playercardsview));
		Assert.Equal(new[] { 2, 6, 1, 5 }, ids(scene.fight.enemycardsview));
		Assert.Equal(FIGHTSTATES.SELECTCARD, scene.fight.currentfightstate);
		Assert.Equal("Select one of your cards", scene.fight.infolabel.text);
	}

	/// <summary>
	/// Four cases, each on a new scene: an opponent found, no other opponent, a deck short of eight
	/// cards, and no server listening.
	/// </summary>
	[Fact]
	public void loadBattleEnemy_asks_the_server_only_for_a_full_deck() {
		string opponents = Path.GetTempFileName();
		File.WriteAllText(opponents, "[" + deck(Archers) + "]");
		NetworkSettings.server = "http://localhost:" + freePort() + "/";
		GameServer.start(NetworkSettings.server, opponents);

		// User "2" differs from the stored opponent's "1", so the reply is that Archers deck.
		FightScene scene = new FightScene(deck(Knights), "2");
		scene.click("f");
		Assert.Equal("Rival", scene.fight.UI_Object_Fight_Enemy_Datas.label.text);
		Assert.Equal(new[] { 2, 2, 2, 2 }, ids(scene.fight.enemycardsview));
		Assert.Equal(PanelState.READY, MonoSingleton<PanelStateHandler>.Instance.states[PanelTypes.FIGHT]);

		// User "1" filters out the only opponent, the server replies with status false, and no
		// fight canvas is shown.
		scene = new FightScene(deck(Knights), "1");
		scene.click("f");
		Assert.Equal("No Enemy Found", MonoSingleton<InfoService>.Instance.label.text);
		Assert.Equal(PanelState.READY, MonoSingleton<PanelStateHandler>.Instance.states[PanelTypes.FIGHT]);
		Assert.Null(MonoSingleton<CanvasPanelService>.Instance.shownpanel);

		// Id 99 is not in the catalogue, so only 7 entries hold a card; the deck is refused and no
		// panel state is recorded at all.
		scene = new FightScene(deck("1 1 1 1 1 1 1 99"), "2");
		scene.click("f");
		Assert.Equal("Please complete your deck. At least 8 troop cards", MonoSingleton<InfoService>.Instance.label.text);
		Assert.Empty(MonoSingleton<PanelStateHandler>.Instance.states);

		// A fresh port with nothing listening makes the request fail. The earlier server keeps
		// running on its background thread.
		NetworkSettings.server = "http://localhost:" + freePort() + "/";
		scene = new FightScene(deck(Knights), "2");
		scene.click("f");
		Assert.Equal(PanelState.FAIL, MonoSingleton<PanelStateHandler>.Instance.states[PanelTypes.FIGHT]);
		Assert.Null(MonoSingleton<CanvasPanelService>.Instance.shownpanel);
	}

	[Fact]
	public void player_attack_passes_the_turn_and_the_computer_attacks_back() {
		// The enemy opens Knight, Dragon, Knight, Dragon, and a Knight hits GROUND, so only slots
		// 1 and 3 are marked.
		FightScene scene = fight(Knights, "1 3 1 3 3 3 3 3");
		scene.click("p1");
		Assert.True(scene.fight.playercardsview[0].isselect);
		Assert.Equal(new[] { true, false, true, false }, scene.fight.enemycardsview.Select(view => view.canattack));

		// The Dragon is refused: the selection stays, and the Dragon keeps its 10 hitpoints.
		scene.click("e2");
		Assert.Equal("This card cannot attack that target", MonoSingleton<InfoService>.Instance.label.text);
		Assert.Equal(FIGHTSTATES.CARDSELECTED, scene.fight.currentfightstate);
		Assert.Equal(10, scene.fight.enemycardsview[1].fightcard.hitpoints);

		// The enemy Knight goes from 12 to 8. The enemy answers with 4 on one player Knight in a
		// slot that is not fixed, which is why that check is sorted.
		scene.click("e1");
		Assert.Equal(new[] { 8, 10, 12, 10 }, hitpoints(scene.fight.enemycardsview));
		Assert.Equal(new[] { 8, 12, 12, 12 }, hitpoints(scene.fight.playercardsview).OrderBy(hp => hp));
		Assert.True(scene.fight.playerturn);
		Assert.Equal(1, scene.fight.round);
		Assert.Equal(FIGHTSTATES.SELECTCARD, scene.fight.currentfightstate);
	}

	[Fact]
	public void with_no_attack_a_side_discards_and_the_player_refills_the_slot_from_the_deck() {
		// The player opens with four Dragons, which hit only AIR, and Knights cannot hit flyers.
		// Neither side can attack, so the player must discard.
		FightScene scene = fight("3 3 3 3 3 5 3 3", Knights);
		Assert.Equal(FIGHTSTATES.SELECTONCARDTODESTROY, scene.fight.currentfightstate);

		// Discarding slot 1 costs the player a card, and the enemy, equally stuck, loses one too.
		// The selection then lists deck entries 5 to 8.
		scene.click("p1");
		Assert.True(scene.fight.playercardsview[0].fightcard.isdead);
		Assert.Equal("1", scene.fight.enemykill_count.text);
		Assert.Equal("1", scene.fight.playerkill_count.text);
		Assert.Single(scene.fight.enemycardsview, view => view.fightcard.isdead);
		Assert.Equal(PanelTypes.CARDSELECTIONSERVICE, MonoSingleton<PanelManager>.Instance.shownpanel);
		Assert.Equal("Select Card: 1=Dragon 2=Bat 3=Dragon 4=Dragon", MonoSingleton<CardSelectionService>.Instance.label.text);

		// c2 puts the Bat into the emptied slot 1, which leaves 3 cards in the deck.
		scene.click("c2");
		Assert.Equal(new[] { 5, 3, 3, 3 }, ids(scene.fight.playercardsview));
		Assert.Equal("3", scene.fight.playercard_count.text);
		Assert.Null(MonoSingleton<PanelManager>.Instance.shownpanel);
		Assert.Equal(FIGHTSTATES.SELECTCARD, scene.fight.currentfightstate);
	}

	[Fact]
	public void fireball_hits_both_sides_heal_stops_at_full_and_a_spent_spell_stays_spent() {
		// The player has Archers and spells Fireball then Heal, against Dragons.
		FightScene scene = fight(Archers, Dragons, "53 50");
		scene.click("s1");
		Assert.Equal(FIGHTSTATES.SPELLFORENEMY, scene.fight.currentfightstate);
		Assert.Equal("Careful: spells also damage your own troops", MonoSingleton<InfoService>.Instance.label.text);
		// The Fireball takes 3 from every troop on both sides: Archers go from 6 to 3 and Dragons
		// from 10 to 7.
		scene.click("e1");
		Assert.Equal(new[] { 3, 3, 3, 3 }, hitpoints(scene.fight.playercardsview));
		// Only three enemy cards stay alive at 7, because one enemy card is gone by the end of the
		// enemy's turn.
		Assert.Equal(3, scene.fight.enemycardsview.Count(view => view.fightcard.hitpoints == 7 && !view.fightcard.isdead));
		Assert.Equal("Fireball spent", scene.fight.spellcardsview[0].label.text);

		// A spent spell ignores the click, so the state does not move on.
		scene.click("s1");
		Assert.Equal(FIGHTSTATES.SELECTCARD, scene.fight.currentfightstate);
		// Heal on slot 1 stops at the Archer's full 6 hitpoints.
		click(scene, "s2 p1");
		Assert.Equal(new[] { 6, 3, 3, 3 }, hitpoints(scene.fight.playercardsview));
	}

	[Fact]
	public void rage_doubles_damage_until_its_rounds_pass_and_rounds_grow_once_per_full_round() {
		FightScene scene = fight(Archers, Dragons, "51");
		// Casting Rage takes the player's move; after the enemy answers, the round is 1.
		click(scene, "s1 p1");
		Assert.Equal(1, scene.fight.round);
		Assert.Contains("RAGE", scene.fight.playercardsview[0].label.text);

		FightCard_Troop target = firstLiving(scene.fight.enemycardsview);
		// At round 1 the Archer's 3 damage is doubled to 6, so the target goes from 10 to 4.
		click(scene, "p1 e" + firstLivingSlot(scene.fight.enemycardsview));
		Assert.Equal(10 - 6, target.hitpoints);
		Assert.Equal(2, scene.fight.round);

		target = firstLiving(scene.fight.enemycardsview);
		int before = target.hitpoints;
		// At round 2 the damage is back to 3. Rage held at round 1 and fails at round 2, so its
		// end round is exactly 2.
		click(scene, "p1 e" + firstLivingSlot(scene.fight.enemycardsview));
		Assert.Equal(before - 3, target.hitpoints);
		Assert.DoesNotContain("RAGE", scene.fight.playercardsview[0].label.text);
	}

	[Fact]
	public void a_frozen_card_does_not_attack_until_its_rounds_pass() {
		// Freeze lands on the only enemy Knight. Dragons cannot hit the ground Archers, so no
		// player troop loses hitpoints, and one enemy card is gone.
		FightScene scene = fight(Archers, "1 3 3 3 3 3 3 3", "52");
		FightCard_Troop knight = scene.fight.enemycardsview[0].fightcard;
		click(scene, "s1 e1");
		Assert.Equal(new[] { 6, 6, 6, 6 }, hitpoints(scene.fight.playercardsview));
		Assert.Equal("1", scene.fight.playerkill_count.text);

		// In the next round the Knight is still frozen.
		click(scene, "p1 e" + firstLivingSlot(scene.fight.enemycardsview));
		Assert.Equal(new[] { 6, 6, 6, 6 }, hitpoints(scene.fight.playercardsview));

		// A round later the Knight, if it is alive, hits one Archer for 4, so the total drops from
		// 24 to 20.
		click(scene, "p1 e" + firstLivingSlot(scene.fight.enemycardsview));
		Assert.Equal(knight.isdead ? 24 : 24 - 4, hitpoints(scene.fight.playercardsview).Sum());
	}

	[Fact]
	public void area_attack_hits_the_target_fully_and_the_rest_by_half_and_the_computer_refills_in_slot_order() {
		// The Bomber hits its target for 7, taking an Archer from 6 to -1, and every other enemy
		// for 3, half of 7 rounded down.
		FightScene scene = fight("40 1 1 1 1 1 1 1", "2 2 2 2 1 4 6 5", "53");
		FightCard_Troop bomber = scene.fight.playercardsview[0].fightcard, archer = scene.fight.enemycardsview[0].fightcard;
		click(scene, "p1 e1");
		Assert.Equal(6 - 7, archer.hitpoints);
		Assert.Equal(new[] { 3, 3, 3 }, hitpoints(scene.fight.enemycardsview).Skip(1));
		// The Bomber dies during the enemy's turn, and the emptied enemy slot 1 takes the next
		// deck card, a Knight.
		Assert.True(bomber.isdead);
		Assert.Equal("1", scene.fight.enemykill_count.text);
		Assert.Equal(new[] { 1, 2, 2, 2 }, ids(scene.fight.enemycardsview));

		// c1 refills the player's slot. The Fireball then kills the three Archers left at 3, and
		// slots 2 to 4 take Giant, Cannon and Bat in deck order. That empties the deck and brings
		// the player's kills to 4.
		click(scene, "c1 s1 e1");
		Assert.Equal(new[] { 1, 4, 6, 5 }, ids(scene.fight.enemycardsview));
		Assert.Equal("0", scene.fight.enemycard_count.text);
		Assert.Equal("4", scene.fight.playerkill_count.text);
	}

	[Fact]
	public void the_eighth_kill_shows_the_win_panel_and_no_further_turn_starts() {
		// Neither side can attack, so every turn is a discard; c1 does nothing while no selection
		// is open.
		FightScene scene = fight(Dragons, Knights);
		for (int kill = 0; kill < 8; kill++) {
			scene.click("c1");
			scene.click("p" + firstLivingSlot(scene.fight.playercardsview));
		}
		Assert.Equal("You lost", scene.fight.UI_Object_Fight_WinPanel.label.text);
		Assert.Equal(FIGHTSTATES.FIGHTEND, scene.fight.currentfightstate);
		Assert.Equal("8", scene.fight.enemykill_count.text);
		// The player's eighth loss ends the fight before the enemy's eighth discard, and no new
		// turn begins.
		Assert.Equal("7", scene.fight.playerkill_count.text);
		Assert.True(scene.fight.playerturn);

		// Dragons cannot answer the Archers, so the player wins; the 20-turn cap only bounds the
		// loop.
		scene = fight(Archers, Dragons);
		for (int turn = 0; turn < 20 && scene.fight.currentfightstate != FIGHTSTATES.FIGHTEND; turn++) {
			click(scene, "p1 e" + firstLivingSlot(scene.fight.enemycardsview));
		}
		Assert.Equal("You won", scene.fight.UI_Object_Fight_WinPanel.label.text);
		Assert.Equal(FIGHTSTATES.FIGHTEND, scene.fight.currentfightstate);
		Assert.Equal("8", scene.fight.playerkill_count.text);

		// One kill short of a win, a Fireball that takes the last 3 hitpoints to 0 also wins.
		scene = fight(Archers, Dragons, "53");
		scene.fight.playerkillcount = 7;
		scene.fight.enemycardsview[0].fightcard.hitpoints = 3;
		click(scene, "s1 e1");
		Assert.Equal("You won", scene.fight.UI_Object_Fight_WinPanel.label.text);
		Assert.Equal(FIGHTSTATES.FIGHTEND, scene.fight.currentfightstate);
		Assert.True(scene.fight.playerturn);
	}

	[Theory]
	[InlineData("1", new[] { true, false, true, false })]
	[InlineData("2", new[] { true, true, true, true })]
	[InlineData("3", new[] { false, true, false, true })]
	[InlineData("4", new[] { false, false, true, false })]
	[InlineData("5", new[] { true, true, false, true })]
	public void each_target_kind_marks_the_enemy_cards_it_can_hit(string attacker, bool[] hittable) {
		// The enemy opens Knight, Dragon, Cannon, Bat: a ground troop, a flyer, a building and a
		// flyer. For example, a Giant (4) can hit only the Cannon, and a Bat (5) can hit all but
		// the Cannon.
		FightScene scene = fight(string.Join(" ", Enumerable.Repeat(attacker, 8)), "1 3 6 5 1 1 1 1");
		scene.click("p1");
		Assert.Equal(hittable, scene.fight.enemycardsview.Select(view => view.canattack));
	}
}
