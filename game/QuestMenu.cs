/*
 * Builds a vertical menu with one instantiated template per available step action, labelled with
 * its localized text and bound to a QuestMenuItem.
 */
using UnityEngine;

public class QuestMenu : MonoBehaviour {
    public GameObject template;
    public UIWidget background;

	public int maxItemCount = 8;
	public float spacing = 1.2f;
	public int padding = 10;
	
	public void ClearList()
	{
        Transform t = transform;
        // Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
        // runs.
        for (int i = 0; i < t.childCount; ++i) {
            Destroy(t.GetChild(i).gameObject);
        }   
	}

    public void ShowMenu(Step.Action[] actions)
    {
    	ClearList();
        
        Transform t = transform;

        int index = 0;
		foreach (var action in actions)
		{
			if (!action.IsAvailable())
                continue;
                
            var go = Instantiate(template) as GameObject;
            var goT = go.transform;
            goT.parent = t;
            // With padding 10 and spacing 1.2 the first entry sits at (10.6, -10.6) and the second
            // at y -11.8.
            goT.localPosition = new Vector3(padding + 0.5f * spacing, -padding - (index+ 0.5f) * spacing, 0);
            goT.localRotation = Quaternion.identity;
            goT.localScale = Vector3.one;
            
            // Localize the string, assuming the Text is not modified later
            var label = go.GetComponentInChildren<UILabel>();
			string localized = i18n.T.ResourceManager.GetString(action.text);
			if (localized == null) {
				localized = action.text;
				Debug.LogWarning("No translation for key " + action.text);
			}
			
            label.text = localized;
            
            var menuItem = go.GetComponent<QuestMenuItem>();
            menuItem.action = action;

            index++;
        }
    }
    
    public void Start()
    {
    }
}
