// The quests in the play level: the NPC and its dialog (clicked through the panel camera),
// accepting and keeping quests, kill, loot, reward and training steps, completing quests, the
// numbered tutorial, the typewriter and the blinking quest button.
using System.Linq;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>
/// The properties resolve through Scenes.Current on every use, so they follow a reload. Quest
/// references taken earlier must be looked up again after LoadLevel.
/// </summary>
public class QuestTests : Play
{
    Scenes.Level L => Scenes.Current;
    QuestManager Manager => L.questManager;
    Inventory Panels => L.settings.GetComponent<Inventory>();
    InventoryCollector Collector => L.inventory.GetComponent<InventoryCollector>();
    Quest Q(string name) => L.quests.transform.Find(name).GetComponent<Quest>();

    public QuestTests()
    {
        TerrainLoader.GlobalPersistence = null;
    }

    /// <summary>
    /// The arguments are key, value pairs written to PlayerPrefs before the load, so the level
    /// starts from that saved quest state. With no arguments, whatever the previous load saved is
    /// kept.
    /// </summary>
    void LoadLevel(params string[] saved)
    {
        for (int i = 0; i < saved.Length; i += 2)
            PlayerPrefs.SetString(saved[i], saved[i + 1]);
        Load("PlayingMobile");
        Frames(2);
    }

    // Clicks the NPC from the given distance in front of it.
    void ClickNpc(float distance = 3)
    {
        // Places the player the given distance along -z from the NPC. Click sends OnClick
        // directly, so no camera ray is involved.
        L.player.transform.position = L.npc.transform.position + new Vector3(0, 0, -distance);
        Click(L.npc);
    }

    // Clicks the NPC with the mouse from the given distance in front of it.
    void MouseClickNpc(float distance)
    {
        L.player.transform.position = L.npc.transform.position + new Vector3(0, 0, -distance);
        // This press goes through the main camera as a real mouse click would, so distance and
        // held items can refuse it.
        PressAt(L.camera, L.npc.transform);
    }

    string Story => Manager.QuestContent.text;
    string Button(int i) => (i == 1 ? Manager.ActionButton1 : Manager.ActionButton2).GetComponentInChildren<UILabel>().text;

    [Fact]
    public void NpcShowsItsSignAndOpensItsQuestWhenClickedFromCloseBy()
    {
        // An empty "Active Quests" means no quest is running, so the NPC offers one.
        LoadLevel("Active Quests", "");
        GameObject sign = L.npc.transform.Find("Quest Sign").gameObject;
        Assert.True(sign.activeSelf);

        // From 6 blocks away, and from 3 while holding a sword, the click must not open the panel.
        // Only an empty-handed click from close by opens it.
        MouseClickNpc(6);
        Assert.False(Panels.questNPCGameObject.activeSelf);
        L.player.GetComponent<InvEquipment>().Equip(new InvGameItem(InvDatabase.FindItemID(InvDatabase.FindByName("Sword"))));
        MouseClickNpc(3);
        Assert.False(Panels.questNPCGameObject.activeSelf);
        L.player.GetComponent<InvEquipment>().Replace(InvBaseItem.Slot.Weapon, null);
        MouseClickNpc(3);
        Assert.True(Panels.questNPCGameObject.activeSelf);
        Assert.Equal("Zombie hunt", Manager.QuestTitle.text);
        // The typewriter has revealed only the first letter. Thirty frames later StartsWith checks
        // that the full sentence begins with what is shown so far.
        Assert.Equal("Z", Story);
        Frames(30);
        Assert.StartsWith(Story, "Zombies come out at night and frighten\neveryone.");
        Assert.Equal(new[] { "Accept", "Close" }, new[] { Button(1), Button(2) });
        Assert.Equal("Where do they come from?", Manager.questMenu.GetComponentInChildren<UILabel>().text);

        // Above the player's level the quest is not offered.
        Q("Quest Hunt").requiredLevel = 1;
        Frames(50);
        Assert.False(sign.activeSelf);
        NoErrors();
    }

    [Fact]
    public void AcceptedQuestIsActiveListedAndKeptAcrossAReload()
    {
        LoadLevel("Active Quests", "");
        ClickNpc();
        Click(Manager.ActionButton1);
        Quest hunt = Q("Quest Hunt");
        Assert.Equal(new[] { hunt }, Manager.activeQuests);
        Assert.Equal("Kill", hunt.step.name);
        // Accepting saves the active list under "Active Quests" and the quest's current step under
        // "Quest " plus its name.
        Assert.Equal("Quest Hunt", PlayerPrefs.GetString("Active Quests"));
        Assert.Equal("Kill", PlayerPrefs.GetString("Quest Quest Hunt"));

        // Reloading with no arguments keeps the saved keys, and the quest must come back at the
        // same step.
        LoadLevel();
        hunt = Q("Quest Hunt");
        Assert.Equal(new[] { hunt }, Manager.activeQuests);
        Assert.Equal("Kill", hunt.step.name);
        Click(GameObject.Find("Quest Button"));
        Assert.True(Panels.questGameObject.activeSelf);
        QuestEntry entry = Manager.questList.GetComponentsInChildren<QuestEntry>().Single();
        Assert.Equal("Zombie hunt", entry.title.text);
        // The entry shows the kill count in red while it is below its target.
        Assert.Equal("Kill Zombie: [FF0000]0/3[-]\n", entry.description.text);
        Assert.Equal(new Vector3(2, 2, 0), Manager.questList.background.transform.localScale);
    }

    // Kills a creature as a weapon does; its behaviour tree destroys it.
    void Kill(int creature)
    {
        // The creature is spawned 2 blocks beside the player and given a frame before the damage.
        var mob = (GameObject)Object.Instantiate(L.creatures[creature], L.player.transform.position + new Vector3(2, 0, 0), Quaternion.identity);
        Frames(1);
        mob.GetComponent<Health>().AddjustCurrentHealth(-1000);
        // Waits until Unity's null check reports the object as destroyed.
        Until(() => mob == null);
    }

    [Fact]
    public void KillStepCountsItsMobWithHintsAndKeepsTheCount()
    {
        // Starts with the hunt quest already at its Kill step.
        LoadLevel("Active Quests", "Quest Hunt", "Quest Quest Hunt", "Kill");
        var kill = (KillStep)Q("Quest Hunt").step;
        Kill(0);
        Kill(1);
        // Of the two kills only one counts, and the later kills show it is creature 0.
        Assert.Equal(1, kill.kills[0].completed);
        Assert.Equal("Zombie: [FF0000]1/3", Manager.hints.text);

        // After the reload the count must still be 1. Two more kills reach 3/3, which turns green,
        // completes the step and enables the attention blink.
        LoadLevel();
        kill = (KillStep)Q("Quest Hunt").step;
        Assert.Equal(1, kill.kills[0].completed);
        Kill(0);
        Kill(0);
        Assert.Equal("Zombie: [00FF00]3/3", Manager.hints.text);
        Assert.True(kill.IsCompleted());
        Assert.True(Manager.attention.enabled);
        NoErrors();
    }

    [Fact]
    public void LootStepTakesItsItemsAndRewardStepNeedsRoom()
    {
        // Starts with the delivery quest at Collect and the hunt quest saved with an empty step.
        LoadLevel("Active Quests", "Quest Delivery", "Quest Quest Hunt", "", "Quest Quest Delivery", "Collect");
        Quest delivery = Q("Quest Delivery");
        Collector.Collect("Bark", 0, 3);
        // Three bark give a 3/5 hint and leave the step incomplete.
        Assert.Equal("Bark: 3/5", Manager.hints.text);
        Assert.False(delivery.step.IsCompleted());
        Collector.Collect("Bark", 0, 2);
        // With 5 bark, clicking the NPC moves the quest to Reward and takes all 5 bark.
        ClickNpc();
        Assert.Equal("Reward", delivery.step.name);
        Assert.Equal(0, Collector.Count("Bark", 0));

        // Every slot full: no reward, and the red hint.
        for (byte data = 1; Collector.EmptyCount() > 0; data++)
            Collector.Collect("Dirt", data, 1);
        // With no room the reward must be refused, with a red hint and no arrows.
        Click(Manager.ActionButton1);
        Assert.Equal("[FF0000]Not enough space in inventory[-]", Manager.hints.text);
        Assert.Equal("Reward", delivery.step.name);
        Assert.Equal(0, Collector.Count("Arrow", 0));

        // Freeing one slot lets the reward through: 10 arrows and player level 1.
        Collector.Remove("Dirt", 1, 1);
        ClickNpc();
        Click(Manager.ActionButton1);
        Assert.True(delivery.IsCompleted());
        Assert.Equal(10, Collector.Count("Arrow", 0));
        Assert.Equal(1, L.player.GetComponent<Experience>().curLvl);
    }

    [Fact]
    public void FirstDialogsAcceptTakesAMouseClick()
    {
        // With no saved keys the level opens with the training dialog.
        LoadLevel();
        Camera panels = L.ui.transform.Find("Panel Camera").GetComponent<Camera>();
        // The accept button is pressed through the panel camera, not through OnClick.
        PressAt(panels, Manager.ActionButton1.transform);
        Assert.Equal("Training", Q("Quest Training").step.name);
    }

    [Fact]
    public void TrainingPassesThroughTurnWalkAndJump()
    {
        LoadLevel();
        Frames(50);
        Quest training = Q("Quest Training");
        Assert.Equal("Welcome! Drag on the screen to look around, then walk with the left stick and jump.", training.step.GetStory());
        // The first click accepts the quest; the second, after the camera direction is saved,
        // moves it on.
        Click(Manager.ActionButton1);
        Vector3 forward = L.camera.transform.forward;
        Assert.Equal(new[] { training }, Manager.activeQuests);
        Assert.Equal("Quest Training", PlayerPrefs.GetString("Active Quests"));
        Click(Manager.ActionButton1);
        var control = L.player.GetComponent<TouchControl>();
        var motor = L.player.GetComponent<CharacterMotor>();
        // Walking and jumping are switched off, so the step itself must turn them back on.
        control.canWalk = false;
        motor.jumping.enabled = false;
        Input.SetAxis("Mouse X", 5);
        Until(() => control.canWalk);
        Input.SetAxis("Mouse X", 0);
        Assert.True(motor.jumping.enabled);
        // Turning until walking is allowed must leave the camera facing more than 90 degrees away
        // from where it started.
        Assert.True(Vector3.Dot(L.camera.transform.forward, forward) < 0);
        Assert.Equal("Move using left virtual stick", Manager.hints.text);
        // Ten blocks away (walking there takes a few seconds).
        L.player.transform.position += new Vector3(0, 1, 11);
        Until(() => Manager.hints.text.StartsWith("Touch button"));
        // Jump is held until the step reaches Done, then released so it does not carry into later
        // frames.
        Input.Hold("Jump", true);
        Until(() => training.step.name == "Done");
        Input.Hold("Jump", false);
        // At Done the hint is cleared and the NPC panel opens; one more click completes the quest
        // and empties the active list.
        Assert.Equal("", Manager.hints.text);
        Assert.True(Panels.questNPCGameObject.activeSelf);
        Click(Manager.ActionButton1);
        Assert.True(training.IsCompleted());
        Assert.Empty(Manager.activeQuests);
    }

    [Fact]
    public void ActionsMoveCloseAndCompleteTheQuestWhichOpensTheNext()
    {
        LoadLevel("Active Quests", "");
        Quest hunt = Q("Quest Hunt"), delivery = Q("Quest Delivery");
        // The delivery quest is not available until the hunt quest is complete.
        Assert.False(delivery.IsAvailable());
        ClickNpc();
        // The first entry of the quest menu moves the quest to Lore. Close then shuts the panel
        // and puts it back to Offer.
        Click(Manager.questMenu.transform.GetChild(0).gameObject);
        Assert.Equal("Lore", hunt.step.name);
        Assert.Equal(new[] { "Accept", "Close" }, new[] { Button(1), Button(2) });
        Click(Manager.ActionButton2);
        Assert.False(Panels.questNPCGameObject.activeSelf);
        Assert.Equal("Offer", hunt.step.name);

        ClickNpc();
        Click(Manager.ActionButton1);
        for (int i = 0; i < 3; i++)
            L.quests.BroadcastMessage("GetKilled", "Zombie");
        ClickNpc();
        Assert.Equal("Done", hunt.step.name);
        Assert.Equal("Complete", Button(1));
        // At Done only the Complete button is shown.
        Assert.False(Manager.ActionButton2.activeSelf);
        Click(Manager.ActionButton1);
        Assert.False(Panels.questNPCGameObject.activeSelf);
        Assert.Empty(Manager.activeQuests);
        // Completing the quest clears both saved keys and makes the delivery quest the NPC's next
        // offer.
        Assert.Equal("", PlayerPrefs.GetString("Quest Quest Hunt"));
        Assert.Equal("", PlayerPrefs.GetString("Active Quests"));
        Assert.True(delivery.IsAvailable());
        ClickNpc();
        Assert.Equal("Wood for the winter", Manager.QuestTitle.text);
    }

    [Fact]
    public void TutorialCountsItsTasksCompletesEachAndKeepsItsProgress()
    {
        LoadLevel();
        QuestsController tutorial = L.questsController;
        UILabel hint = tutorial.hints;
        Assert.True(Panels.questNPCGameObject.activeSelf);
        // Clicking the first tutorial entry saves task 1 and disables the quest button's collider.
        Click(tutorial.quests[0]);
        Assert.Equal(1, PlayerPrefs.GetInt("Current Quest"));
        Assert.False(tutorial.questButtonObj.collider.enabled);
        ClickNpc();
        Assert.Equal("Dig and collect any block around", hint.text);

        // A dug block picked up.
        var drop = (GameObject)Object.Instantiate(Resources.Load("Loot/Block"), L.player.transform.position, Quaternion.identity);
        drop.BroadcastMessage("SelectBlock", new Block(BlockTypes.Dirt));
        Until(() => tutorial.curQuest == 2);
        ClickNpc();
        Assert.Equal("Placed blocks: 0 / 50", hint.text);
        var experience = L.player.GetComponent<Experience>();
        int exp = experience.curExp;
        // Fifty placements must finish task 2, award 10 experience, show its completion text and
        // effect, and hide its entry.
        for (int i = 0; i < 50; i++)
            L.quests.SendMessage("Placed", new Block(BlockTypes.Dirt));
        Assert.Equal(exp + 10, experience.curExp);
        Assert.Equal("Quest 2 Completed...", tutorial.completeText.GetComponent<UILabel>().text);
        Assert.NotNull(GameObject.Find("Quest Complete Effect(Clone)"));
        Assert.False(tutorial.quests[2].activeSelf);

        ClickNpc();
        // Dirt is not counted, so of the four blocks only the three barks count toward the 20
        // wood.
        foreach (string wood in new[] { "Dirt", "Bark", "Birch Bark", "Palm Bark" })
            L.quests.SendMessage("Collected", new Block(BlockTypes.GetByName(wood)));
        Assert.Equal("Collected Wood: 3 / 20", hint.text);

        // After the reload the tutorial must still be at task 3 with the count of 3.
        LoadLevel();
        tutorial = L.questsController;
        Assert.Equal(3, tutorial.curQuest);
        Assert.Equal("Collected Wood: 3 / 20", tutorial.hints.text);
        // Seventeen more bark reach 20 and finish task 3. Three zombie kills then finish task 4,
        // saving task 5.
        for (int i = 0; i < 17; i++)
            L.quests.SendMessage("Collected", new Block(BlockTypes.Bark));
        ClickNpc();
        for (int i = 0; i < 3; i++)
            L.quests.BroadcastMessage("GetKilled", "Zombie");
        Assert.Equal(5, PlayerPrefs.GetInt("Current Quest"));
        ClickNpc();
        Assert.True(tutorial.quests[5].activeSelf);
        NoErrors();
    }

    [Fact]
    public void TypewriterRevealsOneCharacterAtATimeAndAttentionBlinks()
    {
        LoadLevel("Active Quests", "");
        ClickNpc();
        UILabel story = Manager.QuestContent;
        // The label is given an 11-character text and switched off and on, so the reveal runs on
        // this text.
        story.text = "Hi. Go!\nNo?";
        story.gameObject.SetActive(false);
        Frames(10);
        story.gameObject.SetActive(true);
        var shown = new System.Collections.Generic.List<int>();
        // Each frame in which the text has grown records that frame and checks that the text is
        // the matching prefix. The loop ends once all 11 characters are recorded.
        for (int frame = 0; shown.Count < 11; frame++, Frames(1))
            if (shown.Count < story.text.Length)
            {
                Assert.Equal("Hi. Go!\nNo?".Substring(0, shown.Count + 1), story.text);
                shown.Add(frame);
            }
        // The gaps between reveals are 3 frames, except 6 after '.', '!' and the line break.
        Assert.Equal(new[] { 3, 3, 6, 3, 3, 3, 6, 6, 3, 3 }, shown.Skip(1).Select((f, i) => f - shown[i]));

        Attention attention = Manager.attention;
        // A completed step must start the blink: white after 25 frames, yellow after 50 more.
        L.quests.SendMessage("OnStepCompleted", Manager.quest.step);
        Frames(25);
        Assert.Equal(Color.white, attention.button.color);
        Frames(50);
        Assert.Equal(Color.yellow, attention.button.color);
        // Clicking the quest button must stop the blink and keep the button white afterwards.
        Click(GameObject.Find("Quest Button"));
        Assert.Equal(Color.white, attention.button.color);
        Frames(50);
        Assert.Equal(Color.white, attention.button.color);
    }
}
