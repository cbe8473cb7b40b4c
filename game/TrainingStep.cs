/*
 * Teaches movement: BeginStep starts a coroutine that waits for the player to turn the camera,
 * then move, then jump, posting an instruction for each stage before marking itself complete and
 * opening the quest dialog.
 */
using UnityEngine;
using System.Collections;

public class TrainingStep : Step {
	public TouchControl control;
	public CharacterMotor motor;
	public Transform[] distanse;
	public Transform playerCamera;
	
	private bool complete = false;
	
	public override
	void Start () {
		base.Start();
	
	}

	public override 
	bool IsCompleted ()
	{
		return complete;
	}
	
	IEnumerator CheckStatus()
	{
		Vector3 baseRot = playerCamera.transform.forward;
		while (true)
		{
			// A negative dot product means the camera faces more than 90 degrees from its start;
			// only then are walking and jumping unlocked.
			if (Vector3.Dot(playerCamera.transform.forward, baseRot) < 0.0f)
			{
				control.canWalk = true;
				motor.jumping.enabled = true;
				break;
			}
			yield return new WaitForSeconds(1);
		}
        Instruction("Move using left virtual stick");

        // Check for movements
        Vector3 basePos = playerCamera.transform.position;
        while (true)
        {
            // Compared squared, so 100 means the camera moved more than 10 units.
            if ((playerCamera.transform.position - basePos).sqrMagnitude > 100.0f)
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }

        Instruction("Touch button in right down corner for Jumping, or move to blocks to do Autojump");
        
		while (true)
		{
			if (motor.jumping.jumping)
				break;
			yield return new WaitForSeconds(0.3f);
		}

        Instruction(string.Empty);
		
		complete = true;
		
		GameObject.FindWithTag("Quests").SendMessage("OnQuestButton");
	}

	public override 
	void BeginStep ()
	{
        Instruction("Drag on screen to look around");
		
		
		// Check for movements
		complete = false;
		StartCoroutine(CheckStatus());
	}
}
