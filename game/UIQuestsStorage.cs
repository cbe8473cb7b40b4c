/*
 * Rebuilds a table of quest entries. ReloadQuests destroys the current children, instantiates
 * template once for each active quest under this transform, has each entry show its quest, scales
 * the background over a row of spacing per entry within padding, and asks the UITable to lay them
 * out. Start caches the table before the first reload, because
 * ReloadQuests only repositions when the table is set.
 */
using UnityEngine;

/// <summary>
/// Fills a table with an entry for each active quest.
/// </summary>

[RequireComponent(typeof(UITable))]
[AddComponentMenu("NGUI/Examples/UI Item Storage")]
public class UIQuestsStorage : MonoBehaviour
{
    public QuestEntry template;
    public QuestManager questManager;
    public UIWidget background;
    public int padding = 10;
    public float spacing = 1.2f;

	UITable table;

	// Destroy all children
	void DestroyChildren ()
	{
		int itemCount = transform.childCount;

		for (int i = 0; i < itemCount; ++i)
		{
			// Destroy takes effect at the end of the frame, so childCount and the indices stay
			// valid during the loop.
			Destroy(transform.GetChild(i).gameObject);
		}
	}

    // Populate the list
    public void ReloadQuests()
    {
        DestroyChildren();

        if (template != null)
        {
            Transform myParent = transform;
            
            Bounds bounds = new Bounds();
            int index = 0;
            foreach (Quest quest in questManager.activeQuests)
            {
                QuestEntry slot = Instantiate(template) as QuestEntry;
                Transform myTrans = slot.transform;
                myTrans.parent = myParent;

                // Parenting keeps the world scale, so the local scale is reset to 1.
                myTrans.localScale = new Vector3(1,1,1);
                slot.ShowQuest(quest);
                bounds.Encapsulate(new Vector3(padding * 2 + spacing, -padding * 2 - (++index) * spacing, 0f));
            }

            // Update menu background's size to encompass everything
            if (background != null)
            {
                background.transform.localScale = bounds.size;
            }
            if (table != null)
            {
                table.Reposition();
            }
        }
    }

	void Start ()
	{
        table = GetComponent<UITable>();
		ReloadQuests();
	}
}
