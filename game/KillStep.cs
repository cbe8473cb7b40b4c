/*
 * Counts kills by mob name toward per-name targets and keeps the counts in PlayerPrefs, keyed by
 * this object's scene path plus a space and the kill name. Counts load in Start and are saved when
 * the component is disabled or destroyed. OnKilled raises a count, posts a progress hint and tells
 * the quest manager once every target is met.
 */
using UnityEngine;
using System.Text;

[AddComponentMenu("Quest/Kill Step")]
public class KillStep : Step {
	[System.Serializable]public class RequiredKill {
		public string name;
		public int total;
		public int completed;
	}
    public RequiredKill[] kills = new RequiredKill[0];
    
    /// <summary>
    /// Walks up the parents and inserts each name at the front, so root Quests, child Q1, child
    /// Kill gives Quests/Q1/Kill.
    /// </summary>
    private string GetFullPath()
    {
    	StringBuilder name = new StringBuilder();
        Transform t = transform;
        
    	for (bool first = true; t != null; t = t.parent) {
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
    	string path = GetFullPath();
        foreach(var kill in kills)
            PlayerPrefs.SetInt(path + " " + kill.name, kill.completed);
    }
    
    public void Load() 
    {
    	string path = GetFullPath();
		// The stored value defaults to the current count, so a kill with no saved key keeps its
		// inspector value.
		foreach(var kill in kills)
            kill.completed = PlayerPrefs.GetInt(path + " " + kill.name, kill.completed);
    }
    
    public override void Start () {
		base.Start();
		Load();
	}
    
    void OnDisable() 
    {
    	Save();
    }
    
    void OnDestroy() 
    {
    	Save();
    }
	
	public override bool IsCompleted() {
		// Any one target below its total makes the step incomplete; an empty kills array counts as
		// completed.
		foreach (var kill in kills) {
			if (kill.completed < kill.total)
				return false;
		}
		return true;
	}
	
	void NotifyUpdate(RequiredKill kill) {
        StringBuilder str = new StringBuilder();
        if (kill.total == kill.completed)
            str.AppendFormat("{0}: [00FF00]{1}/{2}", kill.name, kill.completed, kill.total);
        else
            str.AppendFormat("{0}: [FF0000]{1}/{2}", kill.name, kill.completed, kill.total);
            
        Hint(str.ToString());
	}
	
	public void OnKilled(string mob) {
		foreach (var kill in kills) {
			if (kill.name == mob) {
				kill.completed++;
				// Kills past the total are clamped, so once a target is full, further kills of
				// that name send neither a hint nor another completion message.
				if (kill.completed > kill.total) {
					kill.completed = kill.total;
				} else {
					NotifyUpdate(kill);
					if (IsCompleted())
						questManager.SendMessage("OnStepCompleted", this);
				}
			}	
		}
	}
    
    public override string summary() {
        StringBuilder builder = new StringBuilder();
		foreach (var kill in kills) {
            if (kill.total <= kill.completed)
                builder.AppendFormat("Kill {0}: [00FF00]{1}/{2}[-]\n", kill.name, kill.completed, kill.total);
            else
                builder.AppendFormat("Kill {0}: [FF0000]{1}/{2}[-]\n", kill.name, kill.completed, kill.total);
        }
        
        return builder.ToString();
    }
}
