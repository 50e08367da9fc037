/*
 * Runs a turn-based card battle against a server-loaded opponent, steering both sides through the
 * state held in currentfightstate. startFight builds both decks and deals four cards a side. Each
 * turn then goes through startZug and canAttackOneCard, which picks SELECTCARD or
 * SELECTONCARDTODESTROY, followed by clicks from the player via OnCardClick or from the KIZug
 * coroutine via OnCardClickKI. Attack, kick and spell coroutines apply effects and count kills,
 * then pass control to triggerTurn, which flips playerturn, counts rounds and refills dead slots
 * before the next startZug. Eight kills on either side set FIGHTEND, which stops that hand-over.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;
public class FightControllService : MonoSingleton<FightControllService> {
    /// <summary>
    /// The side that moved first, compared in triggerTurn to count full rounds.
    /// </summary>
    public bool isplayerstarted = false;
    /// <summary>
    /// True while the player acts; OnCardClick and useSpellPlayer ignore input otherwise, and
    /// setinfo shows the enemy-turn prompt.
    /// </summary>
    public bool playerturn = true;
    /// <summary>
    /// Full rounds completed, raised in triggerTurn each time the turn returns to the side that
    /// started.
    /// </summary>
    public int round = 0;
    /// <summary>
    /// Current step of the turn; the click and spell handlers check it before acting, so setting it
    /// through setNewFightState also decides which clicks do anything.
    /// </summary>
    public FIGHTSTATES currentfightstate;
    /// <summary>
    /// Enemy cards destroyed so far; addKillcount ends the fight and shows the win panel set to
    /// true when it reaches 8.
    /// </summary>
    public ObscuredInt playerkillcount;
    /// <summary>
    /// Player cards destroyed so far; reaching 8 ends the fight and shows the win panel set to
    /// false.
    /// </summary>
    public ObscuredInt enemykillcount;
    /// <summary>
    /// Board slots for the player's troops; startFight fills slots 0 to 3, and the loops here read
    /// each slot's fightcard, dead ones included.
    /// </summary>
    public UI_Object_Fight_Player_Card[] playercardsview;
    /// <summary>
    /// Spell slots, indexed the same as playerfightdeck.spells.
    /// </summary>
    public UI_Object_Fight_Player_Spell[] spellcardsview;
    public TMP_Text playercard_count;
    public TMP_Text playerkill_count;
    public TMP_Text infolabel;
    /// <summary>
    /// Player troops not yet dealt to the board; cards leave from its front into slots, and its
    /// size is shown in playercard_count.
    /// </summary>
    List<FightCard_Troop> playerdeck;
    
    public UI_Object_Fight_Player_Card[] enemycardsview;
    public TMP_Text enemycard_count;
    public TMP_Text enemykill_count;
    /// <summary>
    /// Enemy counterpart of playerdeck, filled from the loaded enemy deck.
    /// </summary>
    List<FightCard_Troop> enemydeck;
    
    public UI_Object_Fight_WinPanel UI_Object_Fight_WinPanel;
    public UI_Object_Fight_Enemy_Datas UI_Object_Fight_Enemy_Datas;

    /// <summary>
    /// Sets up a new fight against enemy and gives the first turn to the player through PlayerZug;
    /// the deal below expects at least four cards in each deck.
    /// </summary>
    public void startFight(FightService.Fightdeck enemy){
        
        infolabel.text = string.Empty;
        MonoSingleton<CanvasPanelService>.Instance.showPanel(CanvasPanelService.panels.FIGHT);
        if (CUtils.DropItem(50)) { playerturn = false; }
        playerturn = true;
        isplayerstarted = playerturn;
        playerkillcount = 0;enemykillcount = 0;
        playerdeck = new List<FightCard_Troop>();
        enemydeck = new List<FightCard_Troop>();
        drawKillCount();
        UI_Object_Fight_Enemy_Datas.ini(enemy);
        // Builds both decks in step: the loop runs over the player's card count and reads
        // enemy.cards at the same index, so the enemy deck must be at least that long.
        for(int c =0; c < MonoSingleton<FightService>.Instance.playerfightdeck.cards.Length;c++){
            playerdeck.Add(new FightCard_Troop(true,MonoSingleton<FightService>.Instance.playerfightdeck.cards[c].card,MonoSingleton<FightService>.Instance.playerfightdeck.cards[c].level));
            enemydeck.Add(new FightCard_Troop(false,enemy.cards[c].card,enemy.cards[c].level));
        }
        
        // Always takes index 0 and then removes it, so slot c gets the c-th card of each deck;
        // removeCardFromDeck also refreshes the deck-count labels.
        for (int c = 0; c < 4; c++)
        {
            playercardsview[c].setFightCard(playerdeck[0]);
            removeCardFromDeck(playerdeck[0]);

            enemycardsview[c].setFightCard(enemydeck[0]);
            removeCardFromDeck(enemydeck[0]);
        }

        // Each spell slot gets a FightCard_Spell, or null for an empty entry, together with its
        // index; spellcardsview needs at least as many slots as the deck has spells.
        for (int c = 0; c < MonoSingleton<FightService>.Instance.playerfightdeck.spells.Length;c++ )
        {
            
            if (MonoSingleton<FightService>.Instance.playerfightdeck.spells[c].card != null)
            {
                spellcardsview[c].ini(new FightCard_Spell(true, MonoSingleton<FightService>.Instance.playerfightdeck.spells[c].card,
           MonoSingleton<FightService>.Instance.playerfightdeck.spells[c].level),c);
            }
            else
            {
                spellcardsview[c].ini(null, c);
            }
        }
        // The opening turn is evaluated for the player at once, with no delay and no dead-card
        // check.
        PlayerZug();
    }
    /// <summary>
    /// Requests an opponent only when the player's fight deck reports exactly 8 cards; the panel
    /// shows a loading state until loadEnemyBattleDeck answers.
    /// </summary>
    public void loadBattleEnemy(){
        if(MonoSingleton<FightService>.Instance.playerfightdeck.getCurrentCardCounts() == 8){
            MonoSingleton<PanelStateHandler>.Instance.setPanelState(PanelTypes.FIGHT, PanelState.LOAD);
            // The request carries the user id and the app version code.
            WWWForm request = new WWWForm(); 
            request.AddField("USERID",MonoSingleton<OnlineService>.Instance.getUserId());  
            request.AddField("VERSION", CGame.Utils.VersionService.VERSIONCODE.ToString());     
            CGame.Utils.ServerCall call = new CGame.Utils.ServerCall(request,NetworkSettings.LoadEnemyBattleDeck,new CGame.Utils.ServerCall.ServerCallCallback(loadEnemyBattleDeck),false);
            call.Invoke(false);
        }else{
            MonoSingleton<InfoService>.Instance.showInfo("PLEASEFILLFIGHTDECK","Please complete your deck. At least 8 troop cards");
        }
        
    }
    /// <summary>
    /// Server callback: a failed call marks the panel FAIL, a reply whose user.status is false
    /// reports that no opponent was found, and any other reply is turned into a Fightdeck and the
    /// fight starts, with the panel set READY first.
    /// </summary>
    void loadEnemyBattleDeck(bool callstatus,SimpleJSON.JSONNode data,object objectReference){
        if(callstatus){
            Debug.Log(data["user"]["status"]);
            if(data["user"]["status"].AsBool == false){
                MonoSingleton<InfoService>.Instance.showInfo("NOENEMY","No Enemy Found");
                MonoSingleton<PanelStateHandler>.Instance.setPanelState(PanelTypes.FIGHT, PanelState.READY);

            }else{
                MonoSingleton<PanelStateHandler>.Instance.setPanelState(PanelTypes.FIGHT, PanelState.READY);
                startFight(new FightService.Fightdeck(data));
            }
        }else{
            MonoSingleton<PanelStateHandler>.Instance.setPanelState(PanelTypes.FIGHT, PanelState.FAIL);
        }
        

    }
    /// <summary>
    /// State changes go through here so that the prompt label follows the state.
    /// </summary>
    public void setNewFightState(FIGHTSTATES state){
        currentfightstate = state;
        setinfo(state);
    }
    /// <summary>
    /// During the enemy turn one fixed prompt is shown whatever the state; player-turn states
    /// without a prompt, such as ONDAMAGE, clear the label.
    /// </summary>
    public void setinfo(FIGHTSTATES state){
        if(playerturn){
            if(state == FIGHTSTATES.SELECTCARD){
                info(ScriptLocalization.Get("Fight/SelectOneCard"));
            }else if(state == FIGHTSTATES.SELECTONCARDTODESTROY){
                info(ScriptLocalization.Get("Fight/SelectOneCardToDestroy"));
            }else if(state == FIGHTSTATES.SPELLFORENEMY || state == FIGHTSTATES.CARDSELECTED){
                info(ScriptLocalization.Get("Fight/SelectEnemyCard"));
            }else if(state == FIGHTSTATES.SPELLFORPLAYER){
                info(ScriptLocalization.Get("Fight/SelectOneCard"));
            }else if(state == FIGHTSTATES.CHOOSENEWCARD){
                info(ScriptLocalization.Get("Fight/ChooseNewCard"));
            }else{
                info(string.Empty);
            }
        }else{
            info(ScriptLocalization.Get("Fight/EnemyTurn"));
        }
    }
    /// <summary>
    /// The card's owner flag picks the deck; List.Remove takes out the first equal entry and does
    /// nothing if there is none.
    /// </summary>
    void removeCardFromDeck(FightCard_Troop card)
    {
        if(card.playercard){
            playerdeck.Remove(card);
            playercard_count.text = playerdeck.Count.ToString();
        }else{
            enemydeck.Remove(card);
            enemycard_count.text = enemydeck.Count.ToString();
        }
        
    }
    /// <summary>
    /// The flag is the dead card's owner, so a lost player card counts as an enemy kill. Example:
    /// the eighth enemy card dying raises playerkillcount to 8 and shows the win panel set to true.
    /// The test is for exactly 8.
    /// </summary>
    void addKillcount(bool player){
        if(player){enemykillcount += 1;}else{playerkillcount += 1;}
        if(playerkillcount  == 8){
            setNewFightState(FIGHTSTATES.FIGHTEND);
            UI_Object_Fight_WinPanel.ini(true);
        }else if(enemykillcount == 8){
            setNewFightState(FIGHTSTATES.FIGHTEND);
            UI_Object_Fight_WinPanel.ini(false);
        }
        drawKillCount();
    }
    void drawKillCount(){
        playerkill_count.text = playerkillcount.ToString();
        enemykill_count.text = enemykillcount.ToString();
    
    }
    /// <summary>
    /// Called by the damage, kick and spell code whenever a troop ends up dead.
    /// </summary>
    public void cardDead(FightCard_Troop card){
        addKillcount(card.playercard);
    }
    /// <summary>
    /// Opens the card selection panel with the cards still in playerdeck, and
    /// availableCardsCallBack receives the pick. manuel changes the panel title and is passed on to
    /// the selection service. Nothing opens when the deck is empty.
    /// </summary>
    public void showAvailableCards(bool manuel)
    {
        if(playerdeck.Count > 0){
            List<Object_Card> availablecards = new List<Object_Card>();
            for( int c =0; c < playerdeck.Count;c++)
            {
                availablecards.Add(playerdeck[c].card);
            }
            PanelManager.Instance.show(PanelTypes.CARDSELECTIONSERVICE, PanelLevel.NORMAL);
            
            if(manuel){
                MonoSingleton<CardSelectionService>.Instance.ini(availablecards, new CardSelectionService.Selectioncallback(availableCardsCallBack), 0, "NONE", manuel,"Available Cards");
            }else{
                MonoSingleton<CardSelectionService>.Instance.ini(availablecards, new CardSelectionService.Selectioncallback(availableCardsCallBack), 0, "NONE", manuel,"Select Card");
            }
        }
        
    }
    /// <summary>
    /// Puts the picked card into the first dead player slot, matching the deck entry by card id, so
    /// with duplicate ids the first one in the deck is used. If dead slots remain and the deck
    /// still has cards, the panel opens again; otherwise it closes and the turn starts. Example:
    /// two dead slots and three deck cards take two picks before startZug runs.
    /// </summary>
    public void availableCardsCallBack(Object_Card card, int pos)
    {

       
        int deadcard = -1;
        FightCard_Troop selectedcard = null;
        for (int c = 0; c < playercardsview.Length; c++)
        {
            // deadcard < 0 keeps the first dead slot rather than the last.
            if (playercardsview[c].fightcard.isdead && deadcard < 0)
            {
                deadcard = c;
            }
        }
        if (deadcard >= 0)
        {

            for (int c = 0; c < playerdeck.Count; c++)
            {
                if (playerdeck[c].card.id == card.id)
                {
                    selectedcard = playerdeck[c];
                    removeCardFromDeck(selectedcard);
                    break;
                }

            }
            playercardsview[deadcard].setFightCard(selectedcard);

        }
        // Counting again after the swap decides whether another pick is needed.
        int deadCardCount = 0;
        for (int c = 0; c < playercardsview.Length; c++)
        {
            if (playercardsview[c].fightcard.isdead)
            {
                deadCardCount++;
            }
        }
        if (deadCardCount > 0 && playerdeck.Count > 0)
        {
            showAvailableCards(false);
        }
        else
        {
            PanelManager.Instance.hide();
            startZug();
        }
    }
    /// <summary>
    /// Refills the acting side's dead slots before its turn. Returns true when a refill has
    /// started, because both refill paths call startZug themselves. Returns false when nothing is
    /// dead or the deck is empty, which leaves startZug to the caller.
    /// </summary>
    bool checkForDeadCards(){
        UI_Object_Fight_Player_Card[] cards = null;
        if (playerturn){
            if(playerdeck.Count == 0){return false;}
            cards = playercardsview;
        }
        else
        {
            if (enemydeck.Count == 0) { return false; }
            cards = enemycardsview;
        }
        int deadcardcounts = 0;

        for (int c =0; c < cards.Length;c++){
            if(cards[c].fightcard.isdead){deadcardcounts++;}
        }
        if(deadcardcounts > 0){
            if(playerturn){
                showAvailableCards(false);
                return true;
            }else{
                enemyChooseRandomCard();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Fills dead enemy slots in slot order from the front of enemydeck, at most as many as the
    /// deck holds. Example: three dead slots and two deck cards fill the first two dead slots and
    /// leave the third. It starts the turn whether or not anything was filled.
    /// </summary>
    void enemyChooseRandomCard()
    {
        if (enemydeck.Count > 0)
        {
            int deadcardcounts = 0;

            for (int c = 0; c < enemycardsview.Length; c++)
            {
                if (enemycardsview[c].fightcard.isdead) { deadcardcounts++; }
            }

            int newCardCount = 0;
            if (enemydeck.Count >= deadcardcounts) {
                newCardCount = deadcardcounts;
            }else{
                newCardCount = enemydeck.Count;
            }
                for (int c = 0; c < enemycardsview.Length; c++)
                {
                    if (enemycardsview[c].fightcard.isdead)
                    {
                        enemycardsview[c].setFightCard(enemydeck[0]);
                        removeCardFromDeck(enemydeck[0]);
                        newCardCount--;
                        if(newCardCount == 0){break;}
                        
                    }
                }
            
        }
        startZug();
    }
    /// <summary>
    /// Player input, taken only during the player's turn and for live cards; what a click does
    /// depends on currentfightstate and on which side owns the card.
    /// </summary>
    public void OnCardClick(FightCard_Troop card){
        if(playerturn && !card.isdead){
            // Clicking an own card selects it as attacker, even when another card is already
            // selected, and marks each live enemy card it can hit; clicking the card already
            // selected does nothing.
            if((currentfightstate == FIGHTSTATES.SELECTCARD || currentfightstate == FIGHTSTATES.CARDSELECTED) && card.playercard){
                    if(!card.ui.isselect){
                    
                    UI_Object_Fight_Player_Card[] playercards;
                    UI_Object_Fight_Player_Card[] enemycards;
                        if(playerturn){
                            playercards = playercardsview;
                            enemycards = enemycardsview;
                        }else{
                            playercards = enemycardsview;
                            enemycards = playercardsview;
                        }
                        for(int c =0; c < playercards.Length;c++){
                            playercards[c].select(false);
                        }
                        card.ui.select(true);

                        
                        for(int c =0; c < enemycards.Length;c++){
                            if(!enemycards[c].fightcard.isdead){
                                enemycards[c].setCanAttack(canhit(card,enemycards[c].fightcard));
                            }
                            
                        }
                    
                        setNewFightState(FIGHTSTATES.CARDSELECTED);
                    }
            }else if(currentfightstate == FIGHTSTATES.CARDSELECTED && !card.playercard)
            {
                // With an attacker chosen, an enemy card becomes the target; attackCard itself
                // checks canhit.
                StartCoroutine(attackCard(card));
            }else if(currentfightstate == FIGHTSTATES.SELECTONCARDTODESTROY && card.playercard)
            {
                // No attack was possible, so the player gives up one of their own cards.
                StartCoroutine(kickcard(card));
            }else if(currentfightstate == FIGHTSTATES.SPELLFORPLAYER && card.playercard){
                // Healing and rage spells wait for an own card; the offensive spell below waits
                // for an enemy card.
                StartCoroutine(getGoodSpellForPlayer(card));
            }else if(currentfightstate == FIGHTSTATES.SPELLFORENEMY && !card.playercard){
                StartCoroutine(getBadSpellEnemy(card));
            }
        }
    }
    /// <summary>
    /// Enemy-side counterpart of OnCardClick, driven by KIZug: it selects a live enemy card as
    /// attacker, then targets a live player card. In SELECTONCARDTODESTROY it kicks whatever card
    /// it is given, without checking the owner.
    /// </summary>
    public void OnCardClickKI(FightCard_Troop card){
        if(currentfightstate == FIGHTSTATES.SELECTCARD && !card.isdead && !card.playercard){
            if(!card.ui.isselect){
                        
                    UI_Object_Fight_Player_Card[] playercards;
                    UI_Object_Fight_Player_Card[] enemycards;
                        if(playerturn){
                            playercards = playercardsview;
                            enemycards = enemycardsview;
                        }else{
                            playercards = enemycardsview;
                            enemycards = playercardsview;
                        }
                        for(int c =0; c < playercards.Length;c++){
                        playercards[c].select(false);
                    }
                    card.ui.select(true);

                        
                    for(int c =0; c < enemycards.Length;c++){
                       if(!enemycards[c].fightcard.isdead){
                            enemycards[c].setCanAttack(canhit(card,enemycards[c].fightcard));
                        }
                            
                    }
                    
                    setNewFightState(FIGHTSTATES.CARDSELECTED);
            }
        }else if(currentfightstate == FIGHTSTATES.CARDSELECTED && !card.isdead && card.playercard){
                StartCoroutine(attackCard(card));
        }else if(currentfightstate == FIGHTSTATES.SELECTONCARDTODESTROY){
                StartCoroutine(kickcard(card));
        }
    }
    /// <summary>
    /// Destroys a card outright instead of attacking. The kill is counted before the animation, so
    /// a fight-ending kill has already set FIGHTEND and afterDamageCard then does not pass the
    /// turn.
    /// </summary>
    IEnumerator kickcard(FightCard_Troop card)
    {
        setNewFightState(FIGHTSTATES.ONDAMAGE);
        card.destroycard();
        if(card.isdead){
            MonoSingleton<FightControllService>.Instance.cardDead(card);
        }
        yield return StartCoroutine(card.ui.showDamage(DAMAGETYPE.KICK,0));
        card.ui.draw();
        MonoSingleton<FightControllService>.Instance.afterDamageCard();
    }
    /// <summary>
    /// Resolves an attack by the selected card of the acting side on the clicked card. ONDAMAGE is
    /// kept during the attack so that afterDamageCard passes the turn once. Without a selected card
    /// the state goes back to SELECTCARD; an invalid target returns to CARDSELECTED with a message
    /// and no turn change.
    /// </summary>
    IEnumerator attackCard(FightCard_Troop card)
    {
        setNewFightState(FIGHTSTATES.ONDAMAGE);
        FightCard_Troop selectedcard = null;
        UI_Object_Fight_Player_Card[] cards;
        if (playerturn)
        {
            cards = playercardsview;
        }
        else
        {
            cards = enemycardsview;
        }
        for (int c = 0; c < cards.Length; c++)
        {
            if (cards[c].isselect)
            {
                selectedcard = cards[c].fightcard;
                break;
            }
        }
        if (selectedcard != null)
        {

            if (!canhit(selectedcard, card))
            {
                MonoSingleton<InfoService>.Instance.showInfo("CANNOTATTACK", ScriptLocalization.Get("Fight/CannotAttack"));

                setNewFightState(FIGHTSTATES.CARDSELECTED);
                yield break;
            }

            // Single target: the damage animation is awaited first, and the damage is applied only
            // after it ends.
            if (selectedcard.damagetype != DAMAGETYPE.AREADAMAGE)
            {
                MonoSingleton<SoundManager>.Instance.playpunch();
                yield return StartCoroutine(card.ui.showDamage(selectedcard.damagetype, selectedcard.getDamageValue()));
                card.getDamage(selectedcard.damagetype, selectedcard.getDamageValue());

                if (card.isdead)
                {
                    MonoSingleton<FightControllService>.Instance.cardDead(card);
                }
                card.ui.draw();

                MonoSingleton<FightControllService>.Instance.afterDamageCard();

            }else{

                // Area damage hits every live card on the opposing side that the attacker can hit.
                if(playerturn){
                    cards = enemycardsview;
                }else{
                    cards = playercardsview;
                }
                for (int c =0; c < cards.Length;c++){
                    if(!cards[c].fightcard.isdead && canhit(selectedcard,cards[c].fightcard)){
                        MonoSingleton<SoundManager>.Instance.playpunch();
                        // Animations start side by side without being awaited; the fixed 1.1
                        // second pause below gives them time before any damage is applied.
                        StartCoroutine(cards[c].showDamage(selectedcard.damagetype, selectedcard.getDamageValue()));
                    }
                }
                yield return new WaitForSeconds(1.1f);
                for (int c = 0; c < cards.Length; c++)
                {
                    if (!cards[c].fightcard.isdead && canhit(selectedcard, cards[c].fightcard))
                    {
                        
                        // The clicked card takes the full value and every other hit card half of
                        // it. Example: a value of 10 gives 10 to the clicked card and 5 to each
                        // other one.
                        if(cards[c].fightcard == card){
                            cards[c].fightcard.getDamage(selectedcard.damagetype, selectedcard.getDamageValue());
                        }else{
                            cards[c].fightcard.getDamage(selectedcard.damagetype, selectedcard.getDamageValue()/2);
                        }
                        if (cards[c].fightcard.isdead)
                        {
                            MonoSingleton<FightControllService>.Instance.cardDead(cards[c].fightcard);
                        }
                        cards[c].draw();
                    }
                }
                // Attackers with these two card ids are destroyed after their area attack and
                // counted as a kill for the other side.
                if(selectedcard.card.id == 40 || selectedcard.card.id == 60){
                    selectedcard.destroycard();
                    selectedcard.ui.draw();
                    MonoSingleton<FightControllService>.Instance.cardDead(selectedcard);
                }
                MonoSingleton<FightControllService>.Instance.afterDamageCard();


            }
            
        }
        else
        {
            setNewFightState(FIGHTSTATES.SELECTCARD);
        }
    }
    void info(string info){
        infolabel.text = info;
    }
    /// <summary>
    /// Ends the current turn: clears selections on both boards and flips playerturn. When the turn
    /// returns to the starting side, a round is counted and all cards are redrawn. Example: the
    /// player starts, so the flip to the enemy counts nothing and the flip back makes round 1. The
    /// enemy turn waits between 0.5 and 2 seconds; then dead slots are refilled or the turn starts.
    /// </summary>
    IEnumerator triggerTurn(){
        for(int c =0; c < playercardsview.Length;c++){
            playercardsview[c].select(false);
        }
        for(int c =0; c < enemycardsview.Length;c++){
            enemycardsview[c].select(false);
        }
        playerturn = !playerturn;
        if(isplayerstarted == playerturn){
            round++;redrawAllCards();
        }
        
        if(!playerturn){yield return new WaitForSeconds(Random.RandomRange(0.5f,2));}
        if(!checkForDeadCards()){
            startZug();
        }
        
    }
    /// <summary>
    /// Reads enemycardsview with the player slot index, so both boards need the same number of
    /// slots.
    /// </summary>
    void redrawAllCards(){
        for (int c =0; c < playercardsview.Length;c++){
                playercardsview[c].draw();
                enemycardsview[c].draw();
        }

    }
    /// <summary>
    /// Marks the turn as under evaluation, then hands it to the KIZug coroutine for the enemy or to
    /// PlayerZug for the player.
    /// </summary>
    void startZug(){
        setNewFightState(FIGHTSTATES.CHECKATTACKAVAILABLE);
        if(!playerturn){
            StartCoroutine(KIZug());
        }else{
            PlayerZug();
        }
    }
    /// <summary>
    /// Counts attacker and target pairs for the side whose turn it is: each live card that
    /// canAttack, paired with each live opposing card it can hit. Only zero or nonzero matters:
    /// with no pair the side must destroy one of its own cards, otherwise it selects an attacker.
    /// Example: one attacker able to hit two enemies gives 2 pairs and SELECTCARD.
    /// </summary>
    void canAttackOneCard()
    {
        UI_Object_Fight_Player_Card[] cards;
        UI_Object_Fight_Player_Card[] enemycards;
        int attackpairs = 0;
        if (playerturn)
        {
            cards = playercardsview;
            enemycards = enemycardsview;
        }
        else
        {
            cards = enemycardsview;
            enemycards = playercardsview;
        }

        for (int c = 0; c < cards.Length; c++)
        {
            if (!cards[c].fightcard.isdead && cards[c].fightcard.canAttack())
            {
                for (int i = 0; i < enemycards.Length; i++)
                {
                    if (!enemycards[i].fightcard.isdead)
                    {
                        if (canhit(cards[c].fightcard, enemycards[i].fightcard))
                        {
                            attackpairs++;
                        }
                    }
                }
            }
        }
        
        if(attackpairs == 0)
        {

            setNewFightState(FIGHTSTATES.SELECTONCARDTODESTROY);
        }
        else
        {
            setNewFightState(FIGHTSTATES.SELECTCARD);
        }
    }
    /// <summary>
    /// True if the card can hit at least one live player card; KIZug uses it to keep only enemy
    /// cards that have a target.
    /// </summary>
    bool canAttackOnePlayerCard(FightCard_Troop card)
    {
        for (int i = 0; i < playercardsview.Length; i++)
        {
            if (!playercardsview[i].fightcard.isdead)
            {
                if (canhit(card, playercardsview[i].fightcard))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// The player's turn only sets the state; everything else happens on clicks.
    /// </summary>
    void PlayerZug(){
        canAttackOneCard();
    }
    /// <summary>
    /// Plays the enemy turn through simulated clicks. After a random pause it picks a random
    /// attacker that has a target, pauses again, then picks a random player card that this attacker
    /// can hit. In SELECTONCARDTODESTROY it kicks a random live enemy card, or does nothing if none
    /// is alive.
    /// </summary>
    IEnumerator KIZug(){
        canAttackOneCard();
        yield return new WaitForSeconds(Random.RandomRange(0.5f,2));
        if (currentfightstate == FIGHTSTATES.SELECTCARD)
        {
            List<UI_Object_Fight_Player_Card> availableenemycards = new List<UI_Object_Fight_Player_Card>();
            for (int c = 0; c < enemycardsview.Length; c++)
            {

                if (!enemycardsview[c].fightcard.isdead && enemycardsview[c].fightcard.canAttack() && canAttackOnePlayerCard(enemycardsview[c].fightcard))
                {
                    availableenemycards.Add(enemycardsview[c]);
                }
            }
            // SELECTCARD means canAttackOneCard found a pair, and the filter above keeps exactly
            // the cards that can form one, so the list is not empty; Random.Range with ints
            // excludes the upper bound, so the index stays inside the list.
            int enemycardselect = Random.Range(0, availableenemycards.Count);
            OnCardClickKI(availableenemycards[enemycardselect].fightcard);
            yield return new WaitForSeconds(Random.RandomRange(0.5f, 2));
            List<UI_Object_Fight_Player_Card> availableplayercards = new List<UI_Object_Fight_Player_Card>();
            for (int c = 0; c < playercardsview.Length; c++)
            {
                // Targets come from the attacker chosen above, the same card that OnCardClickKI
                // has just selected.
                if (!playercardsview[c].fightcard.isdead && canhit(availableenemycards[enemycardselect].fightcard, playercardsview[c].fightcard))
                {
                    availableplayercards.Add(playercardsview[c]);
                }
            }
            int playerattackcard = Random.Range(0, availableplayercards.Count);
            OnCardClickKI(availableplayercards[playerattackcard].fightcard);
        }
        else if (currentfightstate == FIGHTSTATES.SELECTONCARDTODESTROY)
        {
            List<UI_Object_Fight_Player_Card> availableenemycards = new List<UI_Object_Fight_Player_Card>();
            for (int c = 0; c < enemycardsview.Length; c++)
            {

                if (!enemycardsview[c].fightcard.isdead)
                {
                    availableenemycards.Add(enemycardsview[c]);
                }
            }
            if (availableenemycards.Count > 0)
            {
                int enemycardselect = Random.Range(0, availableenemycards.Count);
                OnCardClickKI(availableenemycards[enemycardselect].fightcard);
            }
            
            yield return new WaitForSeconds(1.0f);
        }
        yield return null;

    }
    /// <summary>
    /// Passes the turn only from ONDAMAGE and moves to ONENDDAMAGE first, so a second call does
    /// nothing, and a FIGHTEND set by a kill keeps the turn from passing.
    /// </summary>
    public void afterDamageCard(){
        if(currentfightstate == FIGHTSTATES.ONDAMAGE)
        {
            setNewFightState(FIGHTSTATES.ONENDDAMAGE);
            StartCoroutine(triggerTurn());
        }
    }
    /// <summary>
    /// An attacker that cannot attack hits nothing. Otherwise its target decides: AIR_GROUND hits
    /// air or ground transport, GROUND and AIR hit only their own kind, BUILDINGS and TROOPS check
    /// the defender's card type, and any other target value hits nothing.
    /// </summary>
    bool canhit(FightCard_Troop attacker,FightCard_Troop defender){
        bool canhit = false;
        if(attacker.canAttack()){
            if(attacker.target == CARD_TARGET.AIR_GROUND){
                if(defender.transport == CARD_TARGET.AIR || defender.transport == CARD_TARGET.GROUND){canhit = true;}
            }else if(attacker.target == CARD_TARGET.GROUND){
               if(defender.transport == CARD_TARGET.GROUND ){canhit = true;}
            }else if(attacker.target == CARD_TARGET.BUILDINGS){
                if(defender.card.type == CARD_TYPE.BUILDING){canhit = true;}
            }else if(attacker.target == CARD_TARGET.TROOPS){
                if(defender.card.type == CARD_TYPE.TROOP){canhit = true;}
            }else if(attacker.target == CARD_TARGET.AIR){
                if(defender.transport == CARD_TARGET.AIR ){canhit = true;}
            }
        }
        return canhit;
    }
    
    /// <summary>
    /// Arms a spell during the player's selection or spell states; picking another spell in those
    /// states replaces the armed one. HEAL and RANGE mark only player cards and wait for an own
    /// card; damaging effects mark both boards after a tutorial warning and wait for an enemy card.
    /// Other effect types are shown as active without a state change.
    /// </summary>
    public void useSpellPlayer(FightCard_Spell card,int pos)
    {
        if(playerturn)
        {
            if(currentfightstate == FIGHTSTATES.CARDSELECTED || currentfightstate ==  FIGHTSTATES.SELECTCARD || currentfightstate == FIGHTSTATES.SPELLFORPLAYER || currentfightstate == FIGHTSTATES.SPELLFORENEMY)
            {
                // Deselects any chosen attacker; the state set below decides how the next click is
                // read.
                for (int c = 0; c < playercardsview.Length; c++) { playercardsview[c].fightcard.ui.select(false); }
                Debug.Log("USER SPELL:"+card.effecttype.ToString());
                MonoSingleton<UI_Object_Fight_Player_Active_Spell>.Instance.ini(card,true);
                if (card.effecttype == GOODEFFECTTYPE.HEAL
                || card.effecttype == GOODEFFECTTYPE.RANGE)
                {
                    
                    CanHitAllPlayerCards(true);
                    CanHitAllEnemyCards(false);
                    setNewFightState(FIGHTSTATES.SPELLFORPLAYER);
                    
                }
                else if (card.effecttype == GOODEFFECTTYPE.DAMAGE
                      || card.effecttype == GOODEFFECTTYPE.AREADAMAGE
                      || card.effecttype == GOODEFFECTTYPE.FREEZE
                      || card.effecttype == GOODEFFECTTYPE.POISON
                      ){
                    MonoSingleton<TutorialService>.Instance.showTutorial(TutorialService.TUTORIALS.WARNINGSPELLSALSODAMAGEYOURTROOPS);
                    CanHitAllPlayerCards(true);
                    CanHitAllEnemyCards(true);
                    setNewFightState(FIGHTSTATES.SPELLFORENEMY);
                }
            }
        }
    }
    /// <summary>
    /// Marks every slot, dead ones included.
    /// </summary>
    public void CanHitAllPlayerCards(bool status)
    {
        for (int c = 0; c < playercardsview.Length; c++)
        {
            playercardsview[c].setCanAttack(status);
        }
    }
    public void CanHitAllEnemyCards(bool status)
    {
        for (int c = 0; c < enemycardsview.Length; c++)
        {
            enemycardsview[c].setCanAttack(status);
        }
    }
    public void hideallCanHits(){
        CanHitAllPlayerCards(false);
        CanHitAllEnemyCards(false);
    }

    /// <summary>
    /// Applies the armed healing or rage spell to the clicked own card. The spell is spent before
    /// its effect, and SPELLONUSE matches no click or spell handler, so further input is ignored;
    /// the turn then passes without an attack.
    /// </summary>
    IEnumerator getGoodSpellForPlayer(FightCard_Troop card)
    {
        setNewFightState(FIGHTSTATES.SPELLONUSE);
        FightCard_Spell spell = MonoSingleton<UI_Object_Fight_Player_Active_Spell>.Instance.getSpell();
        
        spell.canuse = false;
        
        redrawSpells();
        
        MonoSingleton<SoundManager>.Instance.useSpell(spell.effecttype);
        if (spell.effecttype == GOODEFFECTTYPE.HEAL)
        {
            // The effect animation runs alongside, and the 1.1 second wait gives it time before
            // the turn changes.
            StartCoroutine(card.ui.showGoodEffect(GOODEFFECTTYPE.HEAL, spell.getValue()));
            card.heal(spell.getValue());
            card.ui.draw();
            yield return new WaitForSeconds(1.1f);
        }else if(spell.effecttype == GOODEFFECTTYPE.RANGE){
            StartCoroutine(card.ui.showGoodEffect(GOODEFFECTTYPE.RANGE, spell.duration));
            card.addStatusEffect(STATUSTYPE.RAGE,spell.duration);
            card.ui.draw();
            yield return new WaitForSeconds(1.1f);
        }
        StartCoroutine(triggerTurn());
        yield return null;

    }
    /// <summary>
    /// Applies the armed offensive spell chosen on an enemy card: FREEZE gives that card a freeze
    /// status for the spell's duration, and AREADAMAGE hits every live card on both boards with the
    /// full value, the clicked card included.
    /// </summary>
    IEnumerator getBadSpellEnemy(FightCard_Troop card)
    {
        setNewFightState(FIGHTSTATES.SPELLONUSE);
        FightCard_Spell spell = MonoSingleton<UI_Object_Fight_Player_Active_Spell>.Instance.getSpell();
        if(spell.effecttype == GOODEFFECTTYPE.FREEZE)
        {
            MonoSingleton<SoundManager>.Instance.useSpell(spell.effecttype);
            StartCoroutine(card.ui.showGoodEffect(GOODEFFECTTYPE.FREEZE, spell.duration));
            card.addStatusEffect(STATUSTYPE.FREEZE, spell.duration);
            card.ui.draw();
            yield return new WaitForSeconds(1.1f);
        }

        if (spell.effecttype == GOODEFFECTTYPE.AREADAMAGE)
        {
            MonoSingleton<SoundManager>.Instance.playcardsound(spell.card);
            // Walks enemy and player slots by the same index, so both boards need equal lengths;
            // damage is applied right after each animation starts, not after it ends, and each
            // kill is counted at once.
            for (int c =0;c < enemycardsview.Length;c++){
                if(!enemycardsview[c].fightcard.isdead)
                {
                    StartCoroutine(enemycardsview[c].fightcard.ui.showDamage(DAMAGETYPE.AREADAMAGE, spell.getValue()));
                    enemycardsview[c].fightcard.getDamage(DAMAGETYPE.AREADAMAGE, spell.getValue());
                    enemycardsview[c].fightcard.ui.draw();
                    if (enemycardsview[c].fightcard.isdead)
                    {
                        cardDead(enemycardsview[c].fightcard);
                    }
                }
                if(!playercardsview[c].fightcard.isdead)
                {
                    StartCoroutine(playercardsview[c].fightcard.ui.showDamage(DAMAGETYPE.AREADAMAGE, spell.getValue()));
                    playercardsview[c].fightcard.getDamage(DAMAGETYPE.AREADAMAGE, spell.getValue());
                    playercardsview[c].fightcard.ui.draw();
                    if (playercardsview[c].fightcard.isdead)
                    {
                        cardDead(playercardsview[c].fightcard);
                    }
                }
            }
            yield return new WaitForSeconds(1.1f);
        }
        // The spell is spent only after its effect, then the turn passes unless a kill ended the fight.
        spell.canuse = false;
        redrawSpells();
        if(currentfightstate != FIGHTSTATES.FIGHTEND){StartCoroutine(triggerTurn());}
        yield return null;
    }
    /// <summary>
    /// Redraws every spell slot; called after a spell's canuse flag is cleared.
    /// </summary>
    void redrawSpells()
    {
        for (int c = 0; c < spellcardsview.Length; c++)
        {
            spellcardsview[c].draw();
        }
    }


}
