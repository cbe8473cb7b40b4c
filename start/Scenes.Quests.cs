// The quests part of the play level: the quest manager, the numbered tutorial and its events on
// Quests, the quest objects under it (the training quest, and an NPC's two quests: a hunt and a
// delivery for a reward, the second after the first), the NPC that offers them near the start,
// the quest button and hints of the HUD, and the quest list and NPC quest panels' contents.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public partial class Level
    {
        public QuestManager questManager;
        public QuestsController questsController;
        public GameObject questList;
        public GameObject npcQuest;
        public GameObject npc;
    }

    static partial void BuildQuests(Level level)
    {
        GameObject quests = level.quests;
        // The tutorial starts first, so that at the first start the quest manager's dialog shows
        // over the tutorial's quest list.
        var tutorial = level.questsController = quests.AddComponent<QuestsController>();
        var manager = level.questManager = quests.AddComponent<QuestManager>();
        var events = quests.AddComponent<QuestEventsController>();
        var font = Levels.Asset(Make("Quest Font")).AddComponent<UIFont>();

        // The training quest, the first active quest, offered at the first start: look around,
        // walk and jump.
        Quest training = NewQuest(quests, "Quest Training", "Quest_Training_Title", false);
        Step intro = QuestStep<Step>(training, "Intro");
        var train = QuestStep<TrainingStep>(training, "Training");
        Step trained = QuestStep<Step>(training, "Done");
        Story(intro, "Quest_Training_Story", Do("Quest_Accept", Step.ActionType.Accept, train));
        Story(train, "Quest_Training_Story", Do("Quest_Close", Step.ActionType.Close, train));
        train.completeStep = trained;
        Story(trained, "Quest_Training_Done", Do("Quest_Complete", Step.ActionType.Complete, null));
        training.step = intro;

        // The NPC's hunt: kill three of the hostile creatures (the mob list's first).
        Quest hunt = NewQuest(quests, "Quest Hunt", "Quest_Hunt_Title", true);
        Step huntOffer = QuestStep<Step>(hunt, "Offer");
        Step huntLore = QuestStep<Step>(hunt, "Lore");
        var kill = QuestStep<KillStep>(hunt, "Kill");
        Step huntDone = QuestStep<Step>(hunt, "Done");
        Story(huntOffer, "Quest_Hunt_Offer", Do("Quest_Accept", Step.ActionType.Accept, kill), Do("Quest_Close", Step.ActionType.Close, huntOffer));
        huntOffer.menu = new[] { Do("Quest_Hunt_Ask", Step.ActionType.Next, huntLore) };
        Story(huntLore, "Quest_Hunt_Lore", Do("Quest_Accept", Step.ActionType.Accept, kill), Do("Quest_Close", Step.ActionType.Close, huntOffer));
        Story(kill, "Quest_Hunt_Kill", Do("Quest_Close", Step.ActionType.Close, kill));
        kill.kills = new[] { new KillStep.RequiredKill { name = "Zombie", total = 3 } };
        kill.completeStep = huntDone;
        Story(huntDone, "Quest_Hunt_Done", Do("Quest_Complete", Step.ActionType.Complete, null));
        hunt.step = huntOffer;

        // The NPC's delivery, open once the hunt is done: bring bark, get arrows and experience.
        Quest delivery = NewQuest(quests, "Quest Delivery", "Quest_Delivery_Title", true);
        delivery.requiredQuests = new[] { hunt };
        Step deliveryOffer = QuestStep<Step>(delivery, "Offer");
        var collect = QuestStep<LootStep>(delivery, "Collect");
        var reward = QuestStep<RewardStep>(delivery, "Reward");
        Story(deliveryOffer, "Quest_Delivery_Offer", Do("Quest_Accept", Step.ActionType.Accept, collect), Do("Quest_Close", Step.ActionType.Close, deliveryOffer));
        Story(collect, "Quest_Delivery_Collect", Do("Quest_Close", Step.ActionType.Close, collect));
        collect.requiredLoot = new[] { new LootStep.RequiredLoot { loot = "Bark", total = 5 } };
        collect.completeStep = reward;
        Story(reward, "Quest_Delivery_Reward", Do("Quest_Complete", Step.ActionType.Complete, null));
        reward.rewardExp = 100;
        reward.rewardLoot = new[] { new RewardStep.RequiredLoot { loot = "Arrow", total = 10 } };
        delivery.step = deliveryOffer;
        manager.activeQuests = new List<Quest> { training };

        // The HUD: the quest button (blinking while a step waits to be reported), the quests' hints,
        // the tutorial's hints and completion line, and the tutorial's quest marks: the first a
        // button that starts it, the last shown once it is done.
        Transform hud = Make("Quest HUD", level.ui.transform).transform;
        hud.localPosition = new Vector3(0, 0, 10);
        GameObject button = QuestButton("Quest Button", hud, quests, "OnQuestButton", font);
        button.transform.localPosition = new Vector3(7, 4, 0);
        var sprite = button.GetComponent<UISprite>();
        sprite.spriteName = "quest";
        var attention = manager.attention = button.AddComponent<Attention>();
        attention.enabled = false;
        attention.button = sprite;
        attention.normalColor = tutorial.normalColor = Color.white;
        attention.attentionColor = tutorial.attentionColor = Color.yellow;
        manager.questButton = tutorial.questButton = sprite;
        manager.questButtonObj = tutorial.questButtonObj = button;
        manager.hints = QuestLabel("Hints", hud, font, 0, 3);
        tutorial.hints = events.hints = QuestLabel("Tutorial Hints", hud, font, 0, 2.5f);
        tutorial.completeText = QuestLabel("Quest Completed", hud, font, 0, 1.5f).gameObject;
        var marks = new List<GameObject> { QuestButton("Tutorial Start", hud, quests, "QuestComplete", font) };
        foreach (string task in new[] { "Dig", "Place", "Wood", "Kill", "Done" })
            marks.Add(Make("Tutorial " + task, hud));
        foreach (GameObject mark in marks)
        {
            mark.transform.localPosition = new Vector3(7, 3, 0);
            Add<UISprite>(mark).spriteName = "tutorial";
            mark.SetActive(false);
        }
        tutorial.quests = marks.ToArray();
        events.quest = tutorial;
        manager.completeQuestEffect = tutorial.completeQuestEffect = Levels.Asset(Make("Quest Complete Effect"));
        manager.player = tutorial.player = level.player.transform;

        // The quest list (the Quest Panel's contents): an entry for each active quest.
        GameObject list = level.questList = Make("Quest List", level.ui.transform);
        var storage = manager.questList = Make("Entries", list.transform).AddComponent<UIQuestsStorage>();
        storage.transform.localPosition = new Vector3(-6, 4, 0);
        storage.GetComponent<UITable>().cellSize = new Vector2(10, 2);
        storage.padding = 0;
        storage.spacing = 2;
        storage.questManager = manager;
        storage.background = Make("Background", list.transform).AddComponent<UISprite>();
        storage.background.transform.localPosition = new Vector3(-6, 4, 0.1f);
        GameObject entry = Levels.Asset(Make("Quest Entry"));
        var questEntry = entry.AddComponent<QuestEntry>();
        questEntry.title = QuestLabel("Title", entry.transform, font);
        questEntry.description = QuestLabel("Description", entry.transform, font, 0, -0.5f);
        storage.template = questEntry;
        QuestButton("Close", list.transform, level.settings, "GameMode", font).transform.localPosition = new Vector3(6, 4, 0);

        // The NPC quest (the NPC Quest Panel's contents): the title, the story typed out in its
        // scrolled view, the menu of questions and the two action buttons.
        GameObject npcQuest = level.npcQuest = Make("NPC Quest", level.ui.transform);
        manager.QuestTitle = QuestLabel("Title", npcQuest.transform, font, 0, 4);
        GameObject scroll = Make("Story Scroll", npcQuest.transform, "NPCScrollPanel");
        scroll.transform.localPosition = new Vector3(-6, 3, 0);
        var drag = scroll.AddComponent<UIDraggablePanel>();
        // The story wraps at 40 characters: the line width over the label's scale.
        manager.QuestContent = QuestLabel("Story", scroll.transform, font);
        manager.QuestContent.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        manager.QuestContent.lineWidth = 12;
        manager.QuestContent.gameObject.AddComponent<Typewriter>().drag = drag;
        var menu = manager.questMenu = Make("Menu", npcQuest.transform).AddComponent<QuestMenu>();
        menu.transform.localPosition = new Vector3(-6, -1, 0);
        menu.padding = 0;
        menu.spacing = 1;
        menu.background = Make("Background", npcQuest.transform).AddComponent<UISprite>();
        GameObject item = Levels.Asset(Make("Quest Menu Item"));
        item.AddComponent<BoxCollider>().size = new Vector3(8, 0.9f, 1);
        item.AddComponent<QuestMenuItem>();
        QuestLabel("Label", item.transform, font);
        menu.template = item;
        manager.ActionButton1 = QuestButton("Action 1", npcQuest.transform, quests, "OnQuestAction1", font);
        manager.ActionButton1.transform.localPosition = new Vector3(4, -4, 0);
        manager.ActionButton2 = QuestButton("Action 2", npcQuest.transform, quests, "OnQuestAction2", font);
        manager.ActionButton2.transform.localPosition = new Vector3(6, -4, 0);
        manager.ActionButton1.AddComponent<QuestResetScroll>().dragPanel = drag;
        manager.ActionButton2.AddComponent<QuestResetScroll>().dragPanel = drag;

        // The NPC, a few steps from the player's start, with the sign it shows over its head
        // while one of its quests is open; clicked, it also moves the tutorial on to its next
        // quest. It is on its own layer, which the main camera's UICamera (see WireQuests) sees.
        string seed = TerrainLoader.GlobalPersistence != null ? TerrainLoader.GlobalPersistence.seed : "Menu";
        GameObject npc = level.npc = Make("NPC");
        npc.transform.position = new Vector3(3.5f, new Blocksters.Terrain.generator.ChunkGenerator(seed).GetTerrainHeight(3, 3) + 1f, 3.5f);
        npc.layer = NPCLayer;
        npc.AddComponent<BoxCollider>().size = new Vector3(0.8f, 2f, 0.8f);
        var next = npc.AddComponent<UIButtonMessage>();
        next.target = quests;
        next.functionName = "NextQuest";
        var npcButton = npc.AddComponent<NPCButton>();
        npcButton.questNames = new[] { hunt.name, delivery.name };
        GameObject sign = Make("Quest Sign", npc.transform);
        sign.transform.localPosition = new Vector3(0, 1.5f, 0);
        var signSprite = sign.AddComponent<UISprite>();
        signSprite.spriteName = "quest";
        npcButton.button = signSprite;
    }

    const int NPCLayer = 9;

    static partial void WireQuests(Level level)
    {
        // Clicks on the NPC in the world come through a UICamera on the main camera, which sees
        // only the NPC's layer (other presses on the game area still fall through) and comes
        // after the GUI camera.
        level.camera.depth = -1;
        level.camera.gameObject.AddComponent<UICamera>().eventReceiverMask = 1 << NPCLayer;
        var manager = level.questManager;
        var tutorial = level.questsController;
        manager.inventory = level.settings;
        manager.control = tutorial.control = level.player.GetComponent<TouchControl>();
        foreach (TrainingStep step in level.quests.GetComponentsInChildren<TrainingStep>(true))
        {
            step.control = manager.control;
            step.motor = level.player.GetComponent<CharacterMotor>();
            step.playerCamera = level.camera.transform;
        }
        // The inventory part's panels take the contents; without them they stay on the UI root.
        foreach (Transform t in level.ui.GetComponentsInChildren<Transform>(true))
        {
            if (t.name == "Quest Panel")
                level.questList.transform.SetParent(t, false);
            else if (t.name == "NPC Quest Panel")
                level.npcQuest.transform.SetParent(t, false);
        }
    }

    static Quest NewQuest(GameObject quests, string name, string title, bool npc)
    {
        var quest = Make(name, quests.transform, "quest").AddComponent<Quest>();
        quest.title = title;
        quest.NPC = npc;
        return quest;
    }

    static T QuestStep<T>(Quest quest, string name) where T : Step
    {
        return Make(name, quest.transform).AddComponent<T>();
    }

    static void Story(Step step, string story, params Step.Action[] buttons)
    {
        step.story = story;
        step.buttons = buttons;
    }

    static Step.Action Do(string text, Step.ActionType action, Step next)
    {
        return new Step.Action { text = text, action = action, next = next };
    }

    static UILabel QuestLabel(string name, Transform parent, UIFont font, float x = 0, float y = 0)
    {
        var label = Make(name, parent).AddComponent<UILabel>();
        label.transform.localPosition = new Vector3(x, y, 0);
        label.font = font;
        return label;
    }

    // A button with its label, sending functionName to target when clicked.
    static GameObject QuestButton(string name, Transform parent, GameObject target, string functionName, UIFont font)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<BoxCollider>().size = new Vector3(1.8f, 0.9f, 1);
        button.AddComponent<UISprite>().spriteName = "button";
        var message = button.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = functionName;
        QuestLabel("Label", button.transform, font).text = name;
        return button;
    }
}
