/*
 * Holds a step's story key, menu and button actions, and the step to jump to once met. Start finds
 * the inventory and the Quests object; Hint and Instruction send text to that object, so they need
 * Start to have run.
 */
using UnityEngine;

[AddComponentMenu("Quest/Step")]
public class Step : MonoBehaviour {
	public enum ActionType
	{
		Accept,
		Close,
		Next,
		Complete
	}
	
	[System.Serializable]
	public class Action 
	{
		public string text;
		public ActionType action;
		public Step next;
		public Quest[] dependencies = new Quest[0];

		/// <summary>
		/// An action is offered only when every quest it depends on has finished; with no
		/// dependencies it is always offered.
		/// </summary>
		public bool IsAvailable() {
			foreach (var quest in dependencies) {
				if (!quest.IsCompleted())
					return false;
			}
			return true;
		}
	}
	
	public string story;
	public Action[] menu = new Action[0];
	public Action[] buttons = new Action[0];
    public Step completeStep;
    
    public InventoryCollector inventory;
    protected GameObject questManager;

	protected 
	void Hint(string message) {
		questManager.SendMessage("OnStepUpdate", message);
	}
    
    protected
    void Instruction(string message) {
        questManager.SendMessage("OnStepInstruction", message);
    }
	
	public string GetStory() {
		return i18n.T.ResourceManager.GetString(story);
    }
    
    public virtual
	void Start () {
        GameObject inventory = GameObject.FindGameObjectWithTag("Inventory");
        this.inventory = inventory.GetComponent<InventoryCollector>();
        questManager = GameObject.FindGameObjectWithTag("Quests");
	}

	/// <summary>
	/// The base step counts as met at once, so a plain step with completeStep set is skipped when
	/// its dialog opens.
	/// </summary>
	public virtual 
	bool IsCompleted ()
	{
		return true;
	}

	public virtual
	void BeginStep ()
	{
	}
    
    public virtual
    string summary() {
        return GetStory();
    }
    
    /** Called when user press "complete" 
      * returns false if not completed
      */
    public virtual
    bool Complete() {
       return true;
    }
}
