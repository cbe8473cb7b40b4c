// The inventory part of the play level: collecting, storages, slots, number keys, crafting, the
// recipes and their book, the inventory screen, dropping items and the equip helpers. Slots are
// driven by the events UICamera sends them, with its current touch set.
using System.Globalization;
using System.IO;
using System.Linq;
using Blocksters.Terrain.chunk;
using i18n;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test gets a new instance, so the constructor and Dispose run around each test. Static
/// state is kept, though: the two touches, PlayerPrefs, the culture, the persistence and the time
/// scale all carry over into the next test unless they are reset here.
/// </summary>
public class InventoryTests : Play
{
    /// <summary>
    /// There are two separate touch objects so that a thumb press made while the finger is still
    /// down arrives as a second touch. The splitting drag below relies on this. They are static, so
    /// the position and start time given to finger in the tap test stay set for later tests.
    /// </summary>
    static readonly UICamera.MouseOrTouch finger = new UICamera.MouseOrTouch(), thumb = new UICamera.MouseOrTouch();

    public InventoryTests()
    {
        // English is set before the level loads, so labels built at start-up, such as the recipe
        // descriptions checked later, come out in English.
        CultureManager.SetCulture(new CultureInfo("en"));
        Load("PlayingMobile");
        Frames(2);
    }

    public override void Dispose()
    {
        // A test may switch the language through the language switcher, so the culture is set back
        // before the next level loads.
        CultureManager.SetCulture(new CultureInfo("en"));
        // The storages test installs an exploring world here, and the setting is static. Clearing
        // it lets the next load start without that world.
        TerrainLoader.GlobalPersistence = null;
        // The exit test runs time ten times faster. Without this reset, later tests would run sped
        // up.
        Time.timeScale = 1;
        base.Dispose();
    }

    /// <summary>
    /// These accessors look the component up again on every call. After Load replaces the scene,
    /// they reach the new objects instead of destroyed ones.
    /// </summary>
    static InventoryCollector C { get { return Scenes.Current.inventory.GetComponent<InventoryCollector>(); } }
    static InvEquipment Eq { get { return Scenes.Current.player.GetComponent<InvEquipment>(); } }
    static Inventory Inv { get { return Scenes.Current.settings.GetComponent<Inventory>(); } }
    /// <summary>
    /// The quick slots are storage 0, and its child objects are the slots in index order.
    /// </summary>
    static GameObject Quick(int i) { return Slot(C.storage[0], i); }
    static GameObject Slot(UIItemStorage s, int i) { return s.transform.GetChild(i).gameObject; }
    /// <summary>
    /// The item is read through the slot's storage and index, not cached, so it shows the current
    /// content after moves, swaps and splits.
    /// </summary>
    static InvGameItem Item(GameObject slot) { var s = slot.GetComponent<UIStorageSlot>(); return s.storage.GetItem(s.slot); }
    /// <summary>
    /// This returns null when nothing is in the weapon slot. Tests use it both for the equipped
    /// item and for checking that the hand is empty.
    /// </summary>
    static InvGameItem Weapon { get { return Eq.GetItem(InvBaseItem.Slot.Weapon); } }

    /// <summary>
    /// UI handlers read UICamera.currentTouch, so it is set for the length of one message and then
    /// cleared. DontRequireReceiver lets a message go to objects that have no handler for it.
    /// </summary>
    static void Send(GameObject go, string message, object value = null, UICamera.MouseOrTouch touch = null)
    {
        UICamera.currentTouch = touch ?? finger;
        go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        UICamera.currentTouch = null;
    }

    /// <summary>
    /// A tap is a press, a release and then a click, the order UICamera itself sends for a tap.
    /// </summary>
    static void Tap(GameObject go)
    {
        Send(go, "OnPress", true);
        Send(go, "OnPress", false);
        Send(go, "OnClick");
    }

    /// <summary>
    /// The source is pressed, moved by a one-unit delta so it counts as dragged, and released. The
    /// target then gets OnDrop with the source object as its value.
    /// </summary>
    static void Drag(GameObject from, GameObject to)
    {
        Send(from, "OnPress", true);
        Send(from, "OnDrag", Vector2.one);
        Send(from, "OnPress", false);
        Send(to, "OnDrop", from);
    }

    /// <summary>
    /// The key is held for one frame and released for another, so frame-based input code sees both
    /// the press and the release before the next call.
    /// </summary>
    void Key(KeyCode key)
    {
        Input.Hold(key, true);
        Frames(1);
        Input.Hold(key, false);
        Frames(1);
    }

    /// <summary>
    /// The message goes to the settings object. One frame follows so that changes made in Update or
    /// on activation have taken place.
    /// </summary>
    void Message(string message)
    {
        Scenes.Current.settings.SendMessage(message);
        Frames(1);
    }

    [Fact]
    public void CollectStacksFillsTheFirstFreeSlotAndTellsTheQuests()
    {
        Assert.True(C.Collect("Rock", 0, 3));
        Assert.True(C.Collect("Sand", 0, 1));
        Assert.True(C.Collect("Rock", 0, 2));
        Assert.True(C.Collect("Rock", 1, 4));
        // Rock of data 0 merges 3+2 into the 5 in slot 0. Rock of data 1 starts its own stack in
        // slot 2, so stacks are told apart by name and data.
        Assert.Equal(new[] { "Rock5", "Sand1", "Rock4" }, C.storage[0].items.Take(3).Select(i => i.name + i.count));
        Assert.Equal("5", Quick(0).GetComponent<UIItemSlot>().countLabel.text);
        Assert.Equal("Rock", Quick(0).GetComponent<UIItemSlot>().icon.spriteName);
        Assert.Contains("Log: Item collected, updating quests Rock", Log);
        Assert.Equal(5, C.Count("Rock", 0));
        // CanGroup is true for Rock of data 1 because a stack of it exists. It is false for Dirt
        // even with free slots, since no Dirt stack is held.
        Assert.True(C.CanGroup("Rock", 1, 9));
        Assert.False(C.CanGroup("Dirt", 0, 1));
        // With three slots used, 20 of the 23 slots are empty.
        Assert.Equal(23 - 3, C.EmptyCount());

        Assert.False(C.Collect("Unknown", 0, 1));
        Assert.Contains("Error: Tried to collect block Unknown but it was not in item database", Log);
        // Each new data value needs a slot of its own, so this loop fills every remaining slot.
        for (byte d = 2; C.EmptyCount() > 0; d++)
            Assert.True(C.Collect("Rock", d, 1));
        // With no slot free, a new kind is refused, while Sand still merges into its existing
        // stack.
        Assert.False(C.Collect("Dirt", 0, 1));
        Assert.True(C.Collect("Sand", 0, 1));

        // Remove takes from the stacks in order and empties them.
        C.Collect("Rock", 1, 2);
        // The Rock stack of data 1 goes from 4+2=6 down to 2.
        C.Remove("Rock", 1, 4);
        Assert.Equal(2, C.Count("Rock", 1));
        // Asking for 9 when only 2 are held takes the stack to zero and clears slot 2 to null. No
        // empty stack is left behind.
        C.Remove("Rock", 1, 9);
        Assert.Equal(0, C.Count("Rock", 1));
        Assert.Null(C.storage[0].items[2]);
    }

    [Fact]
    public void ConsumeTakesOneOfTheHeldItemsAndUsedUpItemsLeaveTheHand()
    {
        C.Collect("Sword", 0, 2);
        C.Collect("Boat", 0, 1);
        C.Collect("Shield", 0, 1);
        // Tapping slot 0 equips its two swords. Each Consume takes one, and the second leaves
        // neither a weapon nor the stack in slot 0.
        Tap(Quick(0));
        C.Consume();
        Assert.Equal(1, Weapon.count);
        C.Consume();
        Assert.Null(Weapon);
        Assert.Null(C.storage[0].items[0]);
        Tap(Quick(1));
        C.Consume();
        Assert.Equal(1, Weapon.count);

        // A shield that comes back equipped with the level is used up too.
        Tap(Quick(2));
        // The reload brings the shield back in the left hand. ConsumeLeftHand is called twice on
        // its single count, and the reference kept from before ends at count 0 while both hand and
        // slot are empty.
        Load("PlayingMobile");
        Frames(2);
        InvGameItem shield = Eq.GetItem(InvBaseItem.Slot.LeftHand);
        Assert.Equal("Shield", shield.name);
        C.ConsumeLeftHand();
        C.ConsumeLeftHand();
        Assert.Equal(0, shield.count);
        Assert.Null(Eq.GetItem(InvBaseItem.Slot.LeftHand));
        Assert.Null(C.storage[0].items[2]);
    }

    [Fact]
    public void StoragesComeBackWithTheirEquippedItemsAndKeepExploringApart()
    {
        // The quick storage has 4 slot children, and all of them start empty on a fresh level.
        Assert.Equal(4, C.storage[0].transform.childCount);
        Assert.All(C.storage[0].items, Assert.Null);
        // The five kinds fill the 4 quick slots, and Leaves goes to the first slot of storage 1.
        foreach (string name in new[] { "Sword", "Rock", "Dirt", "Sand", "Leaves" })
            C.Collect(name, 3, 7);
        Tap(Quick(0));
        Message("ShowInventory");
        Assert.Equal("Leaves", C.storage[1].items[0].name);
        Load("PlayingMobile");
        Frames(2);
        // Index i maps to storage i/4 and slot i%4, so index 4 reads storage 1, slot 0.
        Assert.Equal(new[] { "Sword7", "Rock7", "Leaves7" }, new[] { 0, 1, 4 }.Select(i => C.storage[i / 4].items[i % 4]).Select(i => i.name + i.count));
        Assert.Equal(3, C.storage[0].items[1].data);
        // After the reload, the weapon is the very item object held in quick slot 0, and the hand
        // carries the sword's attack component again.
        Assert.Same(C.storage[0].items[0], Weapon);
        Assert.NotNull(Scenes.Current.hand.GetComponentInChildren<SwordAttack>());

        // In exploring mode the storages and the hand start empty even though the story inventory
        // was saved.
        var world = new MemoryWorldPersistence("Seed");
        world.Save("mode", "Exploring");
        TerrainLoader.GlobalPersistence = world;
        Load("PlayingMobile");
        Frames(2);
        Assert.All(C.storage[0].items, Assert.Null);
        Assert.Null(Weapon);
        C.Collect("Dirt", 0, 1);
        // Reloading without waiting any frames is enough to write the keys. Exploring items are
        // saved under the "_explore_" keys, and the story key still holds the Sword.
        Load("PlayingMobile");
        Assert.Equal("Dirt", PlayerPrefs.GetString("Quick Slots_explore_name_0"));
        Assert.Equal("Sword", PlayerPrefs.GetString("Quick Slots_name_0"));
    }

    [Fact]
    public void DraggingMovesMergesAndSwapsAndASecondTouchSplits()
    {
        C.Collect("Rock", 0, 5);
        C.Collect("Sand", 0, 1);
        // A drag onto an empty slot moves the whole stack of 5.
        Drag(Quick(0), Quick(3));
        Assert.Null(Item(Quick(0)));
        Assert.Equal(5, Item(Quick(3)).count);

        // While the finger still holds slot 3, the thumb taps empty slot 0. This splits the 5 into
        // 2 moved to slot 0 and 3 left in slot 3.
        Send(Quick(3), "OnPress", true);
        Send(Quick(0), "OnPress", true, thumb);
        Send(Quick(0), "OnPress", false, thumb);
        Send(Quick(0), "OnClick", null, thumb);
        Send(Quick(3), "OnPress", false);
        Assert.Equal(new[] { 2, 3 }, new[] { Item(Quick(0)).count, Item(Quick(3)).count });

        // Dropping onto a stack of the same kind merges it back to 5.
        Drag(Quick(0), Quick(3));
        Assert.Null(Item(Quick(0)));
        Assert.Equal(5, Item(Quick(3)).count);
        // Dropping onto a different kind swaps the two stacks.
        Drag(Quick(1), Quick(3));
        Assert.Equal("Rock", Item(Quick(1)).name);
        Assert.Equal("Sand", Item(Quick(3)).name);

        // A stack let go over no slot is still carried: a tap swaps it in and carries the other on.
        Send(Quick(1), "OnPress", true);
        Send(Quick(1), "OnDrag", Vector2.one);
        Send(Quick(1), "OnPress", false);
        // The carried Rock goes into slot 3 and the Sand there is picked up. The next tap sets the
        // Sand down in empty slot 2.
        Tap(Quick(3));
        Assert.Equal("Rock", Item(Quick(3)).name);
        Tap(Quick(2));
        Assert.Equal("Sand", Item(Quick(2)).name);
    }

    [Fact]
    public void TapEquipsTheItemsToolIntoTheHandWhereItPlacesBlocksAndASecondTapPutsItAway()
    {
        C.Collect("Rock", 0, 5);
        Tap(Quick(0));
        Assert.Equal("Rock", Weapon.name);
        // The equip slot's label shows the item name, and a Placer is created under the hand's
        // weapon point.
        Assert.Equal("Rock", C.equipSlot.label.text);
        Transform point = Scenes.Current.hand.transform.Find("Weapon Point");
        Assert.NotNull(point.GetComponentInChildren<Placer>());

        // A tap on a rock ahead of the camera places one of the held rocks in front of it.
        IWorld world = Scenes.Current.terrain.getWorld();
        // The block write only lands once a chunk is loaded.
        Until(() => world.ChunkCount > 0);
        Transform camera = Scenes.Current.camera.transform;
        // With no rotation the camera looks along +z, so the cell 3 units ahead lies on +z from
        // the camera.
        camera.rotation = Quaternion.identity;
        Vector3 at = camera.position + Vector3.forward * 3;
        world[Mathf.FloorToInt(at.x), Mathf.FloorToInt(at.y), Mathf.FloorToInt(at.z)] = new Block(BlockTypes.Rock);
        // The finger is placed at the screen centre, which is where the tap on the game area aims.
        finger.pos = new Vector2(Screen.width / 2, Screen.height / 2);
        finger.startTime = Time.time;
        Send(Scenes.Current.fallThrough, "OnPress", true);
        Send(Scenes.Current.fallThrough, "OnPress", false);
        Send(Scenes.Current.fallThrough, "OnClick");
        // One rock is placed, so the stack falls from 5 to 4. The new block sits one cell nearer
        // the camera on z, against the face that was tapped.
        Assert.Equal(4, C.Count("Rock", 0));
        Assert.Equal("Rock", world[Mathf.FloorToInt(at.x), Mathf.FloorToInt(at.y), Mathf.FloorToInt(at.z) - 1].type.name);

        Tap(Quick(0));
        // Destroy in Unity takes effect at the end of the frame, so a frame passes before the
        // weapon point is checked for children.
        Frames(1);
        Assert.Null(Weapon);
        Assert.Equal(0, point.childCount);
        Assert.Equal(4, Item(Quick(0)).count);
    }

    [Fact]
    public void NumberKeysClickTheQuickSlotsAndTheBagsFirstSlots()
    {
        // Twenty different data values take 20 slots: the 4 quick slots and 16 in storage 1. The
        // Sword therefore opens storage 2.
        for (byte d = 0; d < 20; d++)
            C.Collect("Rock", d, 1);
        C.Collect("Sword", 0, 1);
        Assert.Equal("Sword", C.storage[2].items[0].name);
        // Alpha4 clicks quick slot 3, the Rock of data 3.
        Key(KeyCode.Alpha4);
        Assert.Equal(3, Weapon.data);
        // Alpha5 reaches the Sword in the first slot of storage 2. Keypad5 clicks that same slot
        // again, which puts the Sword away.
        Key(KeyCode.Alpha5);
        Assert.Equal("Sword", Weapon.name);
        Key(KeyCode.Keypad5);
        Assert.Null(Weapon);
    }

    [Fact]
    public void CraftingShowsTheMatchingProductAndTakesTheIngredientsWhenItFits()
    {
        C.Collect("Rock", 0, 3);
        C.Collect("Bark", 0, 1);
        Message("ShowInventory");
        UIItemStorage grid = C.craftTables[0].GetComponentInChildren<UIItemStorage>();
        CraftingOutputSlot output = C.craftTables[0].GetComponentInChildren<CraftingOutputSlot>();
        Tap(Slot(grid, 1));
        // Two taps on slot 0 move 2 rocks into grid cell 1 and leave 1 in the slot.
        Tap(Quick(0));
        Tap(Quick(0));
        Assert.Equal(new[] { 2, 1 }, new[] { grid.items[1].count, C.storage[0].items[0].count });
        // Two rocks in cell 1 show Sand with count 2. Adding the Bark in cell 3 turns the product
        // into Arrow.
        Assert.Equal("Sand", output.icon.spriteName);
        Assert.Equal("2", output.countLabel.text);
        Tap(Slot(grid, 3));
        Tap(Quick(1));
        Assert.Equal("Arrow", output.icon.spriteName);

        // Making the Arrows adds 4 of them and takes one rock and the Bark. The single rock left
        // still matches Sand.
        Tap(output.gameObject);
        Assert.Equal(4, C.Count("Arrow", 0));
        Assert.Equal(1, grid.items[1].count);
        Assert.Null(grid.items[3]);
        Assert.Equal("Sand", output.icon.spriteName);

        // A grid matching nothing shows nothing; a product that fits nowhere is not made.
        Tap(Slot(grid, 0));
        Tap(Quick(0));
        Assert.False(output.icon.enabled);
        // Dragging cell 0 onto cell 1 merges the rocks into 2, which matches Sand again.
        Drag(Slot(grid, 0), Slot(grid, 1));
        Assert.True(output.icon.enabled);
        // Distinct data values give every rock its own slot until no slot is free.
        for (byte d = 1; C.EmptyCount() > 0; d++)
            C.Collect("Rock", d, 1);
        // With no room for the product, the tap makes nothing and the grid keeps both rocks.
        Tap(output.gameObject);
        Assert.Equal(0, C.Count("Sand", 0));
        Assert.Equal(2, grid.items[1].count);
    }

    [Fact]
    public void RecipeManagerSortsTheRecipesAndSkipsMalformedUserRecipes()
    {
        RecipeManager manager = Scenes.Current.inventory.GetComponent<RecipeManager>();
        // The built-in set has 6 recipes in two categories.
        Assert.Equal(new[] { "Blocks", "Weapons" }, manager.Categories().OrderBy(c => c));
        Assert.Equal(6, manager.recipeList.Count);
        string folder = Path.Combine(Data, "recipes");
        Directory.CreateDirectory(folder);
        // A recipe file gets the "Custom" category. Broken XML is logged and skipped, and the .txt
        // file is not read as a recipe, so the count rises only from 6 to 7.
        File.WriteAllText(Path.Combine(folder, "Bark.xml"), "<recipe name=\"Bark\"><row><item name=\"Leaves\" count=\"2\" /></row><result name=\"Bark\" /></recipe>");
        File.WriteAllText(Path.Combine(folder, "Broken.xml"), "<recipe name=\"Broken\"><row>");
        File.WriteAllText(Path.Combine(folder, "Notes.txt"), "not a recipe");
        manager.AddUserRecipes(folder);
        Assert.Equal("Bark", manager.categorized["Custom"].Single().name);
        Assert.Contains(Log, l => l.StartsWith("Error: Unable to load user recipe from file") && l.EndsWith("Broken.xml"));
        Assert.Equal(7, manager.recipeList.Count);
        var leaves = new InvGameItem(InvDatabase.FindItemID(InvDatabase.FindByName("Leaves"))) { count = 2 };
        // The grid has an empty cell before the leaves and still matches the one-cell Bark recipe,
        // so the search does not depend on where the item sits.
        Assert.Equal("Bark", manager.search(new Recipe(new InvGameItem[,] { { null, leaves } })).result.name);
        // One leaf is fewer than the 2 the recipe asks for, so the search returns null.
        leaves.count = 1;
        Assert.Null(manager.search(new Recipe(new InvGameItem[,] { { leaves } })));
    }

    [Fact]
    public void RecipeBookListsOneRowPerCategoryAndShowsItsRecipesInTheLanguage()
    {
        Message("ShowRecipeBook");
        Transform list = Inv.recipeBookGo.GetComponentInChildren<RecipeBookList>().transform;
        // There is one row per category, and the rows sit at different heights.
        Assert.Equal(new[] { "Blocks", "Weapons" }, Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponentInChildren<UILabel>().text));
        Assert.NotEqual(list.GetChild(0).localPosition.y, list.GetChild(1).localPosition.y);
        // Tapping the Weapons row hides the category list and shows its recipe cards in order.
        Tap(list.GetChild(1).gameObject);
        Frames(1);
        Assert.False(list.gameObject.activeSelf);
        DisplayRecipe[] shown = Inv.categorizedRecipes.GetComponentsInChildren<DisplayRecipe>();
        Assert.Equal(new[] { "Arrows", "Gunpowder", "Bullets" }, shown.Select(d => d.titleLabel.text));
        DisplayRecipe arrows = shown[0];
        Assert.Equal(new[] { "Arrow", "4", "Four arrows for the bow." }, new[] { arrows.resultIcon.spriteName, arrows.resultCount.text, arrows.descriptionLabel.text });
        // Only the enabled cell icons are counted. For Arrows these are the Rock and the Bark.
        Assert.Equal(new[] { "Rock", "Bark" }, arrows.craftTableIcons.Where(s => s.enabled).Select(s => s.spriteName));
        // Switching the language updates the description on a card that is already shown.
        GameObject.Find("LangSwitcher").SendMessage("Language", "German");
        Assert.Equal("Vier Pfeile für den Bogen.", arrows.descriptionLabel.text);
        // Shown on the same card, a recipe fills the cells that the one before left empty.
        arrows.SendMessage("ShowRecipe", Scenes.Current.inventory.GetComponent<RecipeManager>().recipeList.Single(r => r.name == "Bed"));
        // The Bed recipe fills 6 cells, and all 6 show.
        Assert.Equal(6, arrows.craftTableIcons.Count(s => s.enabled));
    }

    [Fact]
    public void InventoryScreenSwitchesPanelsByMessagesAndKeys()
    {
        Message("ShowQuestPanel");
        // The quest panel turns the GUI camera off. Escape returns to play with the cursor locked
        // and both quest panels hidden.
        Assert.False(Inv.guiCamera.enabled);
        Key(KeyCode.Escape);
        Assert.True(Inv.guiCamera.enabled && Screen.lockCursor);
        Assert.False(Inv.questGameObject.activeSelf || Inv.questNPCGameObject.activeSelf);
        // A second Escape in play opens the exit page. Return closes it again.
        Key(KeyCode.Escape);
        Assert.True(Inv.exitPage.activeSelf && Inv.settingsCamera.enabled);
        Key(KeyCode.Return);
        Assert.False(Inv.exitPage.activeSelf || Inv.settingsCamera.enabled);

        // Q toggles the inventory. It opens with the craft panel and an unlocked cursor.
        Key(KeyCode.Q);
        Assert.True(Inv.invCraft.activeSelf && Inv.inventoryGameObject.activeSelf);
        Assert.False(Inv.invChest.activeSelf || Inv.playerSlots.activeSelf || Screen.lockCursor);
        Key(KeyCode.Q);
        Assert.False(Inv.inventoryGameObject.activeSelf);
        Key(KeyCode.F2);
        Assert.True(Inv.playerSlots.activeSelf && !Inv.invCraft.activeSelf);
        Message("ShowChest");
        Assert.True(Inv.invChest.activeSelf && !Inv.playerSlots.activeSelf);
        Message("ShowCraft");
        Assert.True(Inv.invCraftTable.activeSelf && !Inv.invChest.activeSelf);
        // F3 shows the stats and hides both the inventory and the GUI camera. Each function key
        // after it replaces the panel before.
        Key(KeyCode.F3);
        Assert.True(Inv.statsGameObject.activeSelf && !Inv.inventoryGameObject.activeSelf && !Inv.guiCamera.enabled);
        Key(KeyCode.F4);
        Assert.True(Inv.questGameObject.activeSelf && !Inv.statsGameObject.activeSelf);
        Key(KeyCode.F5);
        Assert.True(Inv.recipeBookGo.activeSelf && !Inv.categorizedRecipes.activeSelf);
        Key(KeyCode.F);
        Assert.True(Inv.settingsCamera.enabled && Inv.controlPage.activeSelf && !Inv.recipeBookGo.activeSelf);
        Key(KeyCode.F1);
        Assert.True(Inv.inventoryGameObject.activeSelf);

        Message("GameMode");
        // Holding RightShift for a single frame sets the motor's jump input.
        Input.Hold(KeyCode.RightShift, true);
        Frames(1);
        Input.Hold(KeyCode.RightShift, false);
        Assert.True(Inv.motor.inputJump);
        C.Collect("Potion", 0, 2);
        Tap(Quick(0));
        // With health at 10, Tab uses one of the two held potions.
        Scenes.Current.player.GetComponent<PlayerHealth>().curHealth = 10;
        Key(KeyCode.Tab);
        Assert.Equal(1, Weapon.count);
        // Return opens the exit page and uses nothing.
        Key(KeyCode.Return);
        Assert.True(Inv.exitPage.activeSelf);
        Assert.Equal(1, Weapon.count);
    }

    [Fact]
    public void TouchControlsLinksAndTheDeathPanel()
    {
        TouchControl control = Inv.control;
        Message("TiltControl");
        // Tilt control turns off every touch-look component, and drag control turns them back on.
        Assert.True(control.tiltRotation && !control.joyRotation && Inv.touchLook.All(l => !l.enabled));
        Message("JoyControl");
        Assert.True(control.joyRotation && !control.tiltRotation);
        // Multi-touch is enabled only while DragControl is handled and is switched off again
        // straight after.
        Input.multiTouchEnabled = true;
        Message("DragControl");
        Input.multiTouchEnabled = false;
        Assert.True(!control.joyRotation && !control.tiltRotation && Inv.touchLook.All(l => l.enabled));
        Input.mousePosition = new Vector3(Screen.width / 4, Screen.height / 2, 0);
        Message("CalibrateTilt");
        Assert.Equal(new Vector3(0.5f, 0.75f, 0), control.tilt.calibrate);

        foreach (string link in new[] { "RateApp", "ByFull", "RateAppAmazon", "ByFullAmazon", "RateAppApple", "ByFullApple" })
            Message(link);
        // "Log: Application.OpenURL " is 25 characters, so Substring(25) leaves just the opened
        // URL.
        string[] urls = Log.Where(l => l.StartsWith("Log: Application.OpenURL ")).Select(l => l.Substring(25)).ToArray();
        Assert.Equal(6, urls.Distinct().Count());
        // The links open two Google Play market URLs, two http URLs and two App Store URLs, each
        // one different.
        Assert.Equal(new[] { "market", "market", "http", "http", "itms-apps", "itms-apps" }, urls.Select(u => u.Split(':')[0]));

        Message("DiePanel");
        Assert.True(Inv.dieGameObject.activeSelf && GameObject.FindWithTag("Fade") != null);
        Key(KeyCode.Escape);
        // Escape does not close the death panel.
        Assert.True(Inv.dieGameObject.activeSelf);
    }

    [Theory]
    [InlineData("ExitToMenu", "Menu")]
    [InlineData("ExitToDesctop", "Exit")]
    public void ExitSavesThePlayerAndFadesToTheLevel(string message, string level)
    {
        Scenes.Current.player.GetComponent<Experience>().curLvl = 7;
        // Time runs ten times faster, which shortens the time-scaled fade that Until waits
        // through.
        Time.timeScale = 10;
        Message(message);
        // The player's level 7 is saved as "Current Level" before the level changes.
        Assert.Equal(7, PlayerPrefs.GetInt("Current Level"));
        Until(() => Application.loadedLevelName == level);
    }

    [Fact]
    public void DroppingAnItemOnTheGameAreaPutsItAheadAsLoot()
    {
        C.Collect("Rock", 0, 5);
        C.Collect("Sword", 0, 1);
        // Dropping a stack on the game area empties its slot and creates loot.
        Drag(Quick(0), Scenes.Current.fallThrough);
        Drag(Quick(1), Scenes.Current.fallThrough);
        Assert.Null(Item(Quick(0)));
        Assert.Null(Item(Quick(1)));
        Transform player = Scenes.Current.player.transform;
        BlockLoot block = (BlockLoot)Object.FindObjectOfType(typeof(BlockLoot));
        Assert.Equal("5", block.countLable.text);
        // The block loot's parent is placed 2 units ahead of the player.
        Assert.Equal(player.position + player.forward * 2, block.transform.parent.position);
        Loot sword = (Loot)Object.FindObjectOfType(typeof(Loot));
        Assert.Equal(new[] { "Sword", "1" }, new[] { sword.lootName, sword.count.ToString() });
        // No exception may be logged for either drop.
        Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void EquipHelpersEquipTheirItemsAndTheFilterSizesItsOverlay()
    {
        int sword = InvDatabase.FindItemID(InvDatabase.FindByName("Sword"));
        int shield = InvDatabase.FindItemID(InvDatabase.FindByName("Shield"));
        Load("PlayingMobile");
        // The list includes 999, an ID that is not in the database.
        Scenes.Current.player.GetComponent<EquipItems>().itemIDs = new[] { sword, shield, 999 };
        Frames(1);
        // After one frame both known items are equipped, the helper component has removed itself,
        // and 999 is only warned about.
        Assert.Equal(new[] { "Sword", "Shield" }, new[] { Weapon.name, Eq.GetItem(InvBaseItem.Slot.LeftHand).name });
        Assert.Equal(1, Weapon.itemLevel);
        Assert.Null(Scenes.Current.player.GetComponent<EquipItems>());
        Assert.Contains("Warning: Can't resolve the item ID of 999", Log);

        Message("ShowPlayerSlots");
        // Reseeding to 3 before drawing here and again before the tap makes the button draw the
        // same item that is predicted here.
        Random.seed = 3;
        var items = InvDatabase.list[0].items;
        InvBaseItem drawn = items[Random.Range(0, items.Count)];
        Random.seed = 3;
        Tap(Inv.playerSlots.transform.Find("Random Item").gameObject);
        Assert.Equal(InvBaseItem.Slot.Weapon, drawn.slot);
        Assert.Equal(drawn.name, Weapon.name);
        GUITexture filter = Inv.inventoryGameObject.GetComponentInChildren<InvFilter>().invFilter;
        // 1024/6 is integer division, giving 170, and 768/2.4 gives 320. The overlay's alpha is 0.
        Assert.Equal(new Rect(0, 0, 1024 / 6, 768 / 2.4f), filter.pixelInset);
        Assert.Equal(0f, filter.color.a);
    }
}
