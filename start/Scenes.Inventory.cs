// The inventory part of the play level: Inventory on InventoryScript with its panels under the UI
// root (the inventory with bag, craft grid, craft table, chest and player slots; the stats, quest
// and NPC quest panels that the player and quests parts fill; the die panel; the recipe book),
// the HUD (quick slots, bag slots, the right-hand slot, the function buttons, the crosshair; the
// use button is the tools part's), InventoryCollector and RecipeManager with the built-in recipes
// (Resources/Recipes) on Inventory, InvEquipment with its attachment points on the player,
// EventFallthrough.
using UnityEngine;

public static partial class Scenes
{
    // The built-in recipes, XML files under Resources/Recipes.
    static readonly string[] recipeNames = { "Dirt", "Sand", "Bed", "Arrow", "GunPowder", "Bullet" };

    static partial void BuildInventory(Level level)
    {
        GameObject s = level.settings;
        var inventory = s.AddComponent<Inventory>();
        inventory.guiCamera = level.guiCamera;
        inventory.guiCameraScript = level.guiCamera.GetComponent<UICamera>();
        inventory.settingsCamera = level.settingsCamera;
        inventory.settingsCameraScript = level.settingsCamera.GetComponent<UICamera>();

        var equipment = level.player.AddComponent<InvEquipment>();
        level.player.AddComponent<EquipItems>().itemIDs = new int[0];
        Make("Weapon Point", level.hand.transform).AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Weapon;
        Make("Left Hand Point", level.hand.transform).AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.LeftHand;
        level.fallThrough.AddComponent<EventFallthrough>().player = level.player.transform;

        var recipes = level.inventory.AddComponent<RecipeManager>();
        recipes.recipes = new TextAsset[recipeNames.Length];
        for (int i = 0; i < recipeNames.Length; i++)
            recipes.recipes[i] = (TextAsset)Resources.Load("Recipes/" + recipeNames[i], typeof(TextAsset));
        var collector = level.inventory.AddComponent<InventoryCollector>();
        collector.equipment = equipment;

        GameObject slot = Levels.Asset(Slot<UIStorageSlot>("Slot", null, 0f, 0f, equipment));
        GameObject craftSlot = Levels.Asset(Slot<UICraftingSlot>("Craft Slot", null, 0f, 0f, equipment));

        GameObject ui = level.ui;
        inventory.crosshair = Make("Crosshair", ui.transform);
        inventory.crosshair.transform.localPosition = new Vector3(0f, 0f, 10f);
        inventory.crosshair.AddComponent<UISprite>().spriteName = "crosshair";
        // The inventory window: Inventory hides it at the end of the first frame. Its equipment
        // slots are made before the storages, so they start first and watch the items that the
        // storages equip as they load.
        GameObject window = inventory.inventoryGameObject = collector.inventory = Panel(level, "Inventory", false);
        inventory.playerSlots = Make("Player Slots", window.transform);
        collector.playerPanelSlots = new[]
        {
            Slot<UIPlayerPanelSlot>("Weapon Slot", inventory.playerSlots, 0.5f, 2.5f, equipment),
            Slot<UIPlayerPanelSlot>("Left Hand Slot", inventory.playerSlots, 1.5f, 2.5f, equipment)
        };
        collector.playerPanelSlots[0].GetComponent<UIPlayerPanelSlot>().slot = InvBaseItem.Slot.Weapon;
        collector.playerPanelSlots[1].GetComponent<UIPlayerPanelSlot>().slot = InvBaseItem.Slot.LeftHand;
        collector.storage = new UIItemStorage[]
        {
            Storage<UIQuickSlotStorage>("Quick Slots", ui, -2f, -4.5f, 10f, 1, 4, slot, equipment),
            null,
            Storage<UIBagSlotStorage>("Bag Slots", ui, 2.5f, -4.5f, 10f, 1, 3, slot, equipment)
        };
        var rightHand = Slot<RightHandPanelSlot>("Right Hand", ui, -3.5f, -5f, equipment);
        rightHand.transform.localPosition += new Vector3(0f, 0f, 10f);
        rightHand.GetComponent<RightHandPanelSlot>().slot = InvBaseItem.Slot.Weapon;
        rightHand.GetComponent<RightHandPanelSlot>().label = Label("Label", rightHand.transform, 0f, 0.6f, "");
        collector.equipSlot = rightHand.GetComponent<RightHandPanelSlot>();
        inventory.equipSlotTween = Button("Equip Slot", ui, -4.5f, -5f, s, "ShowInventory", 10f);
        string[] functions = { "ShowInventory", "ShowPlayerSlots", "ShowStatsPanel", "ShowQuestPanel", "ShowRecipeBook", "MainSettings" };
        inventory.functionButtons = new GameObject[functions.Length];
        for (int i = 0; i < functions.Length; i++)
            inventory.functionButtons[i] = Button(functions[i].Replace("Show", ""), ui, -7f, 4f - i, s, functions[i], 10f);

        collector.storage[1] = Storage<UIItemStorage>("Bag", window, -6f, 3f, 0f, 4, 4, slot, equipment);
        inventory.invCraft = Make("Craft", window.transform);
        inventory.invCraftTable = Make("Craft Table", window.transform);
        collector.craftTables = new[] { inventory.invCraft, inventory.invCraftTable };
        Craft(inventory.invCraft, 2, craftSlot, equipment, recipes, collector);
        Craft(inventory.invCraftTable, 3, craftSlot, equipment, recipes, collector);
        collector.chestSlot = Storage<UIItemStorage>("Chest", window, 0f, 3f, 0f, 4, 4, slot, equipment);
        inventory.invChest = collector.chestSlot.gameObject;
        // A button that equips a random item of the database.
        GameObject random = Make("Random Item", inventory.playerSlots.transform);
        random.transform.localPosition = new Vector3(1f, 1.5f, 0f);
        random.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 1f);
        random.AddComponent<EquipRandomItem>().equipment = equipment;
        GameObject filter = Make("Inventory Filter", window.transform);
        filter.AddComponent<InvFilter>().invFilter = filter.AddComponent<GUITexture>();
        Button("Close", window, 6f, 4f, s, "GameMode");

        inventory.statsGameObject = Panel(level, "Stats Panel", true);
        // The quest panels start hidden: the quests open them at their Start when needed.
        inventory.questGameObject = Panel(level, "Quest Panel", false);
        inventory.questNPCGameObject = Panel(level, "NPC Quest Panel", false);
        inventory.questGameObject.SetActive(false);
        inventory.questNPCGameObject.SetActive(false);
        GameObject die = inventory.dieGameObject = Panel(level, "Die Panel", false);
        Label("Label", die.transform, 0f, 0f, "Game Over");
        // The respawn button is a GUITexture at the bottom middle of the screen (a GUITexture's
        // position is in screen fractions).
        GameObject respawn = Make("Respawn", die.transform);
        respawn.transform.position = new Vector3(0.5f, 0.25f, 0f);
        var respawnTexture = respawn.AddComponent<GUITexture>();
        respawnTexture.texture = Blank("respawn");
        respawnTexture.pixelInset = new Rect(-96f, -32f, 192f, 64f);
        var respawnButton = respawn.AddComponent<GUITextureButton>();
        respawnButton.recipient = level.player;
        respawnButton.message = "RespawnPlayer";
        die.SetActive(false);

        // The recipe book: the categories, and the recipes of the category chosen.
        GameObject book = inventory.recipeBookGo = Panel(level, "Recipe Book", false);
        GameObject shown = inventory.categorizedRecipes = Make("Recipes", book.transform);
        shown.AddComponent<UITable>().columns = 3;
        var recipeBook = shown.AddComponent<RecipeBook>();
        recipeBook.manager = recipes;
        recipeBook.template = Levels.Asset(RecipeCard());
        GameObject categories = Make("Categories", book.transform);
        var list = categories.AddComponent<RecipeBookList>();
        list.recipeManager = recipes;
        list.recipeBook = recipeBook;
        list.tableObj = shown;
        list.spacing = 1;
        list.padding = 0;
        GameObject category = Button("Category", categories, 0f, 0f, categories, "OnCategory");
        category.transform.parent = null;
        list.template = Levels.Asset(category);
        Button("All Categories", book, 5f, 4f, s, "ShowRecipeBook");
        Button("Close", book, 6f, 4f, s, "GameMode");
        book.SetActive(false);
    }

    static partial void WireInventory(Level level)
    {
        var inventory = level.settings.GetComponent<Inventory>();
        Transform ui = level.ui.transform;
        inventory.control = level.player.GetComponent<TouchControl>();
        inventory.motor = level.player.GetComponent<CharacterMotor>();
        inventory.touchLook = level.player.GetComponentsInChildren<TouchLook>(true);
        inventory.controlPage = ui.Find("Control Page").gameObject;
        inventory.graphicksPage = ui.Find("Graphics Page").gameObject;
        inventory.soundPage = ui.Find("Sound Page").gameObject;
        inventory.themePage = ui.Find("Theme Page").gameObject;
        inventory.miscPage = ui.Find("Misc Page").gameObject;
        inventory.exitPage = ui.Find("Exit Page").gameObject;
        inventory.mainSettingsButton = ui.Find("Settings Tabs").gameObject;
        inventory.tiltDot = ui.Find("Control Page/Touch Controls/Tilt Dot").gameObject;
        // Tab and Return press the use button that the potion shows while it is held.
        inventory.UseButton = ui.Find("Tools HUD/Drink Button").gameObject;
        // Items dropped on the game area without their own loot fall as the tools part's block drop.
        level.fallThrough.GetComponent<EventFallthrough>().lootObj = (GameObject)Resources.Load("Loot/Block");

        // Slots name spawner items after the mob their data picks.
        var mobs = level.mobs.GetComponent<MOBManagement>();
        foreach (UIItemSlot slot in level.ui.GetComponentsInChildren<UIItemSlot>(true))
            slot.mobList = mobs;
        foreach (UIItemStorage storage in level.ui.GetComponentsInChildren<UIItemStorage>(true))
            storage.template.GetComponent<UIItemSlot>().mobList = mobs;
    }

    const int UILayer = 5;
    const int PanelLayer = 10;

    // Puts the UI on the UI layer, and the panels that KillGUI shows, with what the parts put in
    // them and the templates of their rows, on the panel camera's layer.
    static void PanelLayers(Level level)
    {
        foreach (Transform t in level.ui.GetComponentsInChildren<Transform>(true))
            t.gameObject.layer = UILayer;
        var inventory = level.settings.GetComponent<Inventory>();
        GameObject[] panels =
        {
            inventory.questNPCGameObject, inventory.questGameObject, inventory.statsGameObject, inventory.dieGameObject,
            inventory.recipeBookGo, inventory.categorizedRecipes.GetComponent<RecipeBook>().template,
            inventory.recipeBookGo.GetComponentsInChildren<RecipeBookList>(true)[0].template,
            level.questManager.questList.template.gameObject, level.questManager.questMenu.template
        };
        foreach (GameObject panel in panels)
            foreach (Transform t in panel.GetComponentsInChildren<Transform>(true))
                t.gameObject.layer = PanelLayer;
    }

    // A panel under the UI root at the given depth; one that holds other scripts starts active and
    // hides itself at the end of the first frame.
    static GameObject Panel(Level level, string name, bool initAndDisable, float depth = 10f)
    {
        GameObject panel = Make(name, level.ui.transform);
        panel.transform.localPosition = new Vector3(0f, 0f, depth);
        if (initAndDisable)
        {
            var init = panel.AddComponent<InitAndDisable>();
            init.inventoryObj = panel;
            init.startPosition = panel.transform.localPosition;
        }
        return panel;
    }

    // An item slot: the slot script with its background widget, icon, count label, sounds and
    // collider; tagged so that EventFallthrough takes items dropped from it.
    static GameObject Slot<T>(string name, GameObject parent, float x, float y, InvEquipment equipment) where T : UIItemSlot
    {
        GameObject go = Make(name, parent != null ? parent.transform : null, "InventorySlot");
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 1f);
        T slot = go.AddComponent<T>();
        slot.background = go.GetComponent<UIWidget>();
        slot.icon = Make("Icon", go.transform).AddComponent<UISprite>();
        slot.countLabel = Label("Count", go.transform, 0.3f, -0.3f, "");
        slot.grabSound = new AudioClip { name = "grab" };
        slot.placeSound = new AudioClip { name = "place" };
        slot.errorSound = new AudioClip { name = "error" };
        slot.equipment = equipment;
        return go;
    }

    static T Storage<T>(string name, GameObject parent, float x, float y, float z, int rows, int columns, GameObject template, InvEquipment equipment) where T : UIItemStorage
    {
        GameObject go = Make(name, parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        T storage = go.AddComponent<T>();
        storage.template = template;
        storage.equipment = equipment;
        storage.maxRows = rows;
        storage.maxColumns = columns;
        storage.maxItemCount = rows * columns;
        storage.spacing = 1;
        storage.padding = 0;
        return storage;
    }

    // A crafting grid of size by size slots with its output slot to the right.
    static void Craft(GameObject panel, int size, GameObject craftSlot, InvEquipment equipment, RecipeManager recipes, InventoryCollector collector)
    {
        var grid = Storage<UIItemStorage>(panel.name + " Grid", panel, 0f, 3f, 0f, size, size, craftSlot, equipment);
        var output = Slot<CraftingOutputSlot>("Output", panel, size + 1f, 3f - size / 2f, equipment).GetComponent<CraftingOutputSlot>();
        output.craftSlots = grid;
        output.recipeManager = recipes;
        output.inventoryCollector = collector;
    }

    // The recipe shown in the book: the result with its count, the 3x3 ingredients with their
    // counts, the title and the description.
    static GameObject RecipeCard()
    {
        GameObject card = Make("Recipe");
        var display = card.AddComponent<DisplayRecipe>();
        display.titleLabel = Label("Title", card.transform, 0f, 0.5f, "");
        display.resultIcon = Make("Result", card.transform).AddComponent<UISprite>();
        display.resultIcon.transform.localPosition = new Vector3(2f, -1f, 0f);
        display.resultCount = Label("Result Count", display.resultIcon.transform, 0.3f, -0.3f, "");
        display.descriptionLabel = Label("Description", card.transform, 0f, -3f, "");
        display.craftTableIcons = new UISprite[9];
        display.craftTableCounts = new UILabel[9];
        for (int i = 0; i < 9; i++)
        {
            display.craftTableIcons[i] = Make("Cell " + i, card.transform).AddComponent<UISprite>();
            display.craftTableIcons[i].transform.localPosition = new Vector3(i % 3 * 0.5f, -i / 3 * 0.5f, 0f);
            display.craftTableCounts[i] = Label("Count", display.craftTableIcons[i].transform, 0.2f, -0.2f, "");
        }
        return card;
    }
}
