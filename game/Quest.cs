/*
 * Holds the current step, a descendant component, and advances through Next only when that step's
 * Complete succeeds. The current step is saved in PlayerPrefs as its path relative to the quest,
 * and a null step means the quest is finished. Kill and item events are forwarded to whichever
 * step is current.
 */
using UnityEngine;
using System.Text;

[AddComponentMenu("Quest/Quest")]
public class Quest : MonoBehaviour {
	public Step step;
	public string title;
	public int requiredLevel;
	public Quest[] requiredQuests = new Quest[0];
	public bool NPC = true;

	/// <summary>
	/// Stops at the quest's own transform, so the result can be passed to transform.Find on the
	/// quest; the step must be a descendant of the quest.
	/// </summary>
	private string GetStepPath(Step step)
    {
    	StringBuilder name = new StringBuilder();
        Transform t = step.transform;
        
    	for (bool first = true; t != this.transform; t = t.parent) {
            if (!first) {
        		name.Insert(0, "/");
    		}
            name.Insert(0, t.gameObject.name);

			first = false;
	    }
                
        return name.ToString();
    }
    
    public void Save() 
    {
        if (step == null)
            PlayerPrefs.SetString("Quest " + gameObject.name, string.Empty);
        else
    		PlayerPrefs.SetString("Quest " + gameObject.name, GetStepPath(step));
    }
    
    public string GetTitle() {
        return i18n.T.ResourceManager.GetString(title);
    }
    
    public void Load() 
    {
    	// With no saved key the inspector-assigned step is kept; a saved empty string clears it,
    	// marking the quest completed.
    	if (!PlayerPrefs.HasKey("Quest " + gameObject.name))
            return;
            
        var stepPath = PlayerPrefs.GetString("Quest " + gameObject.name);
        if (stepPath == null || stepPath == string.Empty) {
        	step = null;
            return;
        }
        var child = transform.Find(stepPath);
        // A path that no longer resolves leaves the current step unchanged.
        if (child != null) {
        	step = child.GetComponent<Step>();
        }
    }
    
    public bool IsCompleted() {
    	return step == null;
    }

	public bool Complete(Step next) {
		return Next(next);
	}
    
    public bool Next(Step next) {
    	// Check the prerequisites first
		if (step.Complete()) {
			step = next;
		
			if (step != null) {
				// Activate the next step
				step.BeginStep();
			}
			
            Save();
			return true;
    	}
		return false;
    }
    
    public bool IsAvailable() {
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<Experience>();
        
        foreach (var requiredQuest in requiredQuests) {
            if (!requiredQuest.IsCompleted())
                return false;
        }
        
        // Available only when every required quest is done, this one is not, and the player's
        // level is at least requiredLevel.
        return (!IsCompleted() && !(requiredLevel > player.curLvl));
    }

	public void OnKilled(string mob) {
		step.SendMessage("OnKilled", mob, SendMessageOptions.DontRequireReceiver);
	}
    
    public void OnItemCollected(InvGameItem item) {
		step.SendMessage("OnItemCollected", item, SendMessageOptions.DontRequireReceiver);
    }

    public void Start() {
    	Load();
    }
}
