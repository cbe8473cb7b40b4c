using System;
using System.Xml.Serialization;
using UnityEngine;

using RAIN.Core;
using RAIN.Action;

namespace RAIN.Path
{
	/// <summary>
	/// This is a waypoint-following action that both chooses a waypoint from a destination target, and then uses a move action
	/// to attempt to reach it.
	/// </summary>
	public class FollowPath : Action.Action
	{
		/// <summary>
		/// The name of this action.
		/// </summary>
		public const string ACTION_NAME = "FollowPath";

		/// <summary>
		/// An action used to choose the navigation access point for our destination.
		/// </summary>
		public Action.Action chooseAction = null;

		/// <summary>
		/// An action used to move us to our destination.
		/// </summary>
		public Action.Action moveAction = null;


		/// <summary>
		/// Creates a new FollowPath instance.
		/// </summary>
		public FollowPath() : base() { }

		/// <summary>
		/// Sets the action context for this action and any child actions.
		/// </summary>
		/// 
		/// <param name="context">An ActionContext.</param>
		public override void SetActionContext(ActionContext context)
		{
			actionContext = context;
			if (chooseAction != null)
			{
				chooseAction.SetActionContext(context);
			}
			if (moveAction != null)
			{
				moveAction.SetActionContext(context);
			}
		}

		/// <summary>
		/// Start this action, in this case starting our choice and move actions.
		/// </summary>
		public override ActionResult Start(Agent agent, float deltaTime)
		{
			if (chooseAction == null || moveAction == null)
			{
				return ActionResult.FAILURE;
			}
			chooseAction.Start(agent, deltaTime);
			moveAction.Start(agent, deltaTime);
			return ActionResult.SUCCESS;
		}

		/// <summary>
		/// The main action behaviour, where we determine our destination and try to reach it.
		/// </summary>
		public override ActionResult Execute(Agent agent, float deltaTime)
		{
			if (actionContext == null)
			{
				return ActionResult.FAILURE;
			}
			if (chooseAction == null || moveAction == null)
			{
				return ActionResult.FAILURE;
			}
			ActionResult result = ActionResult.FAILURE;
			result = chooseAction.Execute(agent, deltaTime);
			if (result == ActionResult.SUCCESS)
			{
				result = moveAction.Execute(agent, deltaTime);
			}
			return result;
		}

		/// <summary>
		/// Stop this action.
		/// </summary>
		public override ActionResult Stop(Agent agent, float deltaTime)
		{
			return ActionResult.SUCCESS;
		}
	}
}
