#region Using Directives

using System;
using RAIN.Action;
using RAIN.Core;

#endregion

namespace RAIN.Core 
{
	/// <summary>
	/// An AIBehavior is a complete segment of decision-making logic and/or animation that can be
	/// run or not run, often composed of smaller primitives and providing an atomic operation.  The
	/// most common, action-oriented behaviors are actions, which can be configured to run as part
	/// of a behavior trees or can be called from the script language as function calls.
	/// 
	/// To create a custom AIBehavior type, implement a new version of this class.
	/// </summary>
	[Serializable]
	public abstract class AIBehavior : RAINComponent
	{
		#region Initialization

		/// <summary>
		/// This is where you want to configure any data for your Action while the mind itself is first
		/// being initialized.  This can be helpful even if you want to use your Action outside of a mind,
		/// say as a general utility function.
		/// </summary>
		/// <param name="actor"></param>
		/// <remarks>
		/// Note that your behavior will also implement a constructor if you are building it to be programmable
		/// by non-coders via script or the editor.
		/// </remarks>
		public virtual void InitBehavior(Agent actor)
		{}

		#endregion

		#region Methods you'll want to override

		/// <summary>
		/// This method will be called if your Action implements one (or if this will be used as the root
		/// node in your Action tree, below).
		/// </summary>
		/// <param name="actor">The Agent that will perform the Act method</param>
		/// <param name="deltaTime">The amount of time that has passed for the agent
		/// since the last time Act was called</param>
		/// <returns>A boolean indicating whether or not the Action succeeded (true) or failed (false).
		/// If the Action takes some time to execute, it can return false upon success until it finishes
		/// after the next Behavior Tree traversal.</returns>
		public abstract bool Act(Agent actor, float deltaTime);

		#endregion
	}
}
