/*
 * Wraps one game object with its Mind, its personality and a PathManager found on that object, and
 * forwards queries and commands to them. Every forwarding member checks its target for null first:
 * mind calls do nothing or yield null, and movement and look calls yield true when no PathManager
 * exists. The owner must call SetAgentKey with a non-empty key before Initialize, Think or Act,
 * each of which throws NotAnAgentException otherwise. Only Initialize looks the PathManager up, so
 * movement, look and target members have no effect before it runs. GetSeededFactor mixes a text
 * seed with the key bytes into a repeatable per-agent factor near 1.
 */
#region Using Directives

using System;
using RAIN.Sensors;
using RAIN.Action;
using RAIN.Path;
using RAIN.Personality;
using RAIN.Core;
using UnityEngine;
#endregion

namespace RAIN.Core
{
	/// <summary>
	/// The Agent class represents the data relevant to a given instance of an agent
	/// and also provides references to the essential components of the agent - its
	/// sensors and its mind.
	/// </summary>
	public class Agent : PhysicalEntity
	{
		private string name = null;
		private Mind mind = null;
		private GameObject avatar = null;
		/// <summary>
		/// Required by Initialize, Think and Act, and folded into GetSeededFactor, so two agents
		/// with different keys get different factors for the same seed text.
		/// </summary>
		private byte[] agentKey = null;
		/// <summary>
		/// Stays null until Initialize finds a PathManager on the avatar or its children; while
		/// null, MoveTo, Move, LookAt and Look return true and the target properties read null.
		/// </summary>
		private PathManager pathManager = null;
		/// <summary>
		/// The constructor always replaces this default instance with the personality it is given.
		/// </summary>
		private PersonalityContext personality = new PersonalityContext();

		/// <summary>A NotAnAgentException will be thrown if you try to initialize or update an agent
		/// that has not been given its key data.</summary>
		public class NotAnAgentException : Exception {}

		/// <summary>
		/// Internal, so agents are built only inside this assembly; the agent cannot think or act
		/// until SetAgentKey and then Initialize have run.
		/// </summary>
		internal Agent(
			GameObject avatar,
			Mind mind,
			PersonalityContext personality)
		{
			this.mind = mind;
			this.avatar = avatar;
			this.personality = personality;
		}

		/// <summary>
		/// The name of the agent - this is ordinarily set from within the actions
		/// on an agent's behavior tree.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>Get read-only acccess to the agent's personality</summary>
		public PersonalityContext Personality
		{
			get { return personality; }
		}

		/// <summary>
		/// Gets the GameObject the agent is attached to.
		/// </summary>
		public GameObject Avatar
		{
			get { return avatar; }
		}

		/// <summary>
		/// Gets a reference to the agent's Mind component, which integrates the agent's knowledge,
		/// memory, sense and experience and controls the decision making process.
		/// </summary>
		public Mind Mind
		{
			get { return mind; }
		}
		
		/// <summary>
		/// Retrieves an agent's sensor by its unique identifying name. This will bring the sensor
		/// into the scope of the method which calls it, giving you access to its systems.
		/// </summary>
		/// <param name="sensorName">The unique identifying name of the sensor (not its Aspect Name)</param>
		/// <returns>The sensor with that name, or null if the agent has no mind</returns>
		public Sensor GetSensor(string sensorName)
		{
			if (mind != null)
			{
				// The mind resolves the name; this wrapper only adds the no-mind case.
				return mind.RAIN90D98F76F0076D057497764788CD4724(sensorName);
			}
			return null;
		}

		/// <summary>
		/// Adds a knowledge representation type to an agent's mind external from its mind's behavior tree, so it
		/// will stay active even if the tree changes, provided it stays in the Mind.  (A knowledge
		/// representation type is indicated by a GainInterestIn behavior.)
		/// </summary>
		/// <param name="symbol">The symbol representing the knowledge representation type</param>
		public void GainInterestIn(string symbol)
		{
			if (mind != null)
			{
				mind.GainInterestIn(symbol);
			}
		}

		/// <summary>
		/// Removes a knowledge representation type from the agent's mind external from its mind's behavior tree.
		/// (A knowledge representation type is indicated by a GainInterestIn behavior.) If the knowledge
		/// representation type was also gained in the mind's behavior tree, it will be ignored going forward.
		/// </summary>
		/// <param name="symbol">The symbol representing the knowledge representation type</param>
		public void LoseInterestIn(string symbol)
		{
			if (mind != null)
			{
				mind.LoseInterestIn(symbol);
			}
		}

		/// <summary>
		/// Allows an agent to instantly focus its mind's concentration onto a type of knowledge representation
		/// for the current decision, clearing out its concentration of all other represented knowledge.
		/// (A knowledge representation type is indicated by a GainInterestIn behavior.)
		/// </summary>
		/// <param name="symbol">The symbol representing the knowledge representation type</param>
		public void ConcentrateOn(string symbol)
		{
			if (mind != null)
			{
				mind.ConcentrateOn(symbol);
			}
		}

		/// <summary>
		/// Tells the agent to explicitly search all memory and cached items through all gained
		/// knowledge representation types to fill its mind's concentration with knowledge to work with.
		/// </summary>
		public void Sense()
		{
			if (mind != null)
			{
				mind.Sense();
			}
		}
		
		/// <summary>
		/// Tells the agent to explicitly search for objects by aspect again, usually in cases where
		/// the agent needs to become aware of changes to local external data that the agent
		/// can't otherwise detect.
		/// </summary>
		public void BeginSense()
		{
			if (mind != null)
			{
				mind.BeginSense();
			}
		}

		/// <summary>
		/// Asks the agent to retrieve an object with the specified aspect recognized by the agent's visual
		/// system.  If no such object is found, the method returns null.
		/// </summary>
		/// <remarks>
		/// Note: this method doesn't sense for the object, so if it's the first time to look, using
		/// the method call Sense first to ensure a sensing occurs.
		/// </remarks>
		/// <param name="symbol">The symbol representing the aspect</param>
		/// <param name="aspectObject">The object that has that aspect, if any</param>
		public void GetObjectWithAspect(string symbol, out GameObject aspectObject)
		{
			if (mind != null)
			{
				mind.GetObjectWithAspect(symbol, out aspectObject);
			}
			else
			{
				// An out parameter must be assigned on every path, so callers get null when there
				// is no mind.
				aspectObject = null;
			}
		}

		/// <summary>
		/// Asks the agent to retrieve all objects with the specified aspect recognized by the agent's visual
		/// system.
		/// </summary>
		/// <remarks>
		/// Note: this method doesn't sense for the object, so if it's the first time to look, using
		/// the method call Sense first to ensure a sensing occurs.
		/// </remarks>
		/// <param name="symbol">The symbol representing the aspect</param>
		/// <param name="aspectObjects">Any objects that have that aspect, if any</param>
		public void GetAllObjectsWithAspect(string symbol, out GameObject[] aspectObjects)
		{
			if (mind != null)
			{
				mind.GetAllObjectsWithAspect(symbol, out aspectObjects);
			}
			else
			{
				// Callers get null rather than an empty array when there is no mind.
				aspectObjects = null;
			}
		}

		/// <summary>
		/// Tells the path manager to move the agent toward a given position
		/// </summary>
		/// <param name="position">The position to move toward</param>
		/// <param name="deltaTime">The portion of a second to move in this tick</param>
		/// <returns>True if processing should continue, or false if it should stop</returns>
		public bool MoveTo(Vector3 position, float deltaTime)
		{
			if (pathManager != null)
			{
				return pathManager.MoveTo(this, deltaTime, position);
			}
			// Nothing moves without a path manager, yet true is returned, which by the contract
			// above tells the caller to keep processing.
			return true;
		}

		/// <summary>
		/// Tells the path manager to move the agent toward its move target
		/// </summary>
		/// <param name="deltaTime">The portion of a second to move in this tick</param>
		/// <returns>True if processing should continue, or false if it should stop</returns>
		public bool Move(float deltaTime)
		{
			if (pathManager != null)
			{
				return pathManager.Move(this, deltaTime);
			}
			return true;
		}

		/// <summary>
		/// Tells the path manager to adjust the look direction of the agent
		/// </summary>
		/// <param name="position">The position to look toward</param>
		/// <param name="deltaTime">The portion of a second to move in this tick</param>
		/// <returns>True if processing should continue, or false if it should stop</returns>
		public bool LookAt(Vector3 position, float deltaTime)
		{
			if (pathManager != null)
			{
				return pathManager.LookAt(this, deltaTime, position);
			}
			return true;
		}

		/// <summary>
		/// Tells the path manager to adjust the look direction of the agent
		/// </summary>
		/// <param name="deltaTime">The portion of a second to move in this tick</param>
		/// <returns>True if processing should continue, or false if it should stop</returns>
		public bool Look(float deltaTime)
		{
			if (pathManager != null)
			{
				return pathManager.Look(this, deltaTime);
			}
			return true;
		}

		/// <summary>
		/// This gives the agent's behavior tree access to the action context of the agent's mind
		/// </summary>
		public ActionContext actionContext
		{
			get 
			{ 
				if (this.mind != null)
				{
					return this.mind.actionContext;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// This gives the agent's behavior tree access to the move target of the agent,
		/// so it can directly control it
		/// </summary>
		public MoveLookTarget MoveTarget
		{
			get 
			{ 
				if (pathManager != null)
				{
					return pathManager.moveTarget;
				}
				else
				{
					return null;
				}
			}
			set 
			{ 
				// While no path manager exists the assignment is dropped, so a target set before
				// Initialize is lost.
				if (pathManager != null)
				{
					pathManager.moveTarget = value;
				}
			}
		}

		/// <summary>
		/// This gives the agent's behavior tree access to the look target of the agent,
		/// so it can directly control it
		/// </summary>
		public MoveLookTarget LookTarget
		{
			get 
			{ 
				if (pathManager != null)
				{
					return pathManager.lookTarget;
				}
				else
				{
					return null;
				}
			}
			set 
			{ 
				if (pathManager != null)
				{
					pathManager.lookTarget = value;
				}
			}
		}

		/// <summary>
		/// This exposes the path manager found on the avatar
		/// </summary>
		public PathManager PathManager
		{
			get 
			{ 
				return pathManager; 
			}
		}

		#region Internal Methods

		internal void SetAgentKey(byte[] key)
		{
			this.agentKey = key;
		}

		internal void Initialize()
		{
			// A null or zero-length key marks an agent never given its key data; Think and Act
			// repeat this same guard every tick.
			if (this.agentKey == null ||
				this.agentKey.Length == 0)
			{
				throw new NotAnAgentException();
			}

			if (this.mind != null)
			{
				// The mind is initialized before the path manager lookup, so during Mind.Init this
				// agent's PathManager is still null.
				this.mind.Init(this);
			}

			if (this.avatar != null)
			{
				// The lookup happens only here; a later SetAvatar does not redo it, so the earlier
				// path manager stays in use until Initialize runs again.
				this.pathManager = this.avatar.GetComponentInChildren<PathManager>();
			}
		}
		
		internal void SetAvatar(GameObject newAvatar)
		{
			this.avatar = newAvatar;
		}

		internal void Think(float deltaTime)
		{
			if (this.agentKey == null ||
				this.agentKey.Length == 0)
			{
				throw new NotAnAgentException();
			}

			if (this.mind != null)
			{
				this.mind.Think(this, deltaTime);
			}
		}

		internal void Act(float deltaTime)
		{
			if (this.agentKey == null ||
				this.agentKey.Length == 0)
			{
				throw new NotAnAgentException();
			}

			if (this.mind != null)
			{
				this.mind.Act(this, deltaTime);
			}

		}

		internal bool IsSelf(PhysicalEntity entity)
		{
			// Casting both sides to object forces a reference comparison, so any == overload on
			// PhysicalEntity cannot change the result.
			if ((System.Object)entity == (System.Object)this)
			{
				return true;
			}
			return false;
		}

		internal bool IsSelf(GameObject other)
		{
			// When both the avatar and other are null this returns true.
			if (this.avatar == other)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns 0 for null or blank text, otherwise a value from 0.9 to 1.1; the same text and
		/// key always give the same value. Needs SetAgentKey to have run, since the key loop reads
		/// agentKey.Length.
		/// </summary>
		internal float GetSeededFactor(string seedText)
		{
			if (seedText == null || seedText.Trim().Length == 0)
			{
				return 0;
			}

			char[] chars = seedText.Trim().ToCharArray();

			float result = 1;

			for (int i = 0; i < chars.Length; i++)
			{
				float value = 1;
				// A NUL character still counts, as 1, while zero key bytes in the loop below are
				// skipped entirely.
				if (chars[i] != '\0')
				{
					value = chars[i];
				}

				// Each step chains in the previous result; for the seed "A" the first step is
				// calcSeed(1, 65): (66 × 1103515245 + 12345) / 65536 truncates to 1111328, and
				// 1111328 mod 100000 gives 11328.
				result = calcSeed(result, value);
			}

			for (int j = 0; j < this.agentKey.Length; j++)
			{
				if (this.agentKey[j] != '\0')
				{
					// Key bytes are mixed in after the text, so the order of seed characters and
					// key bytes both affect the result.
					result = calcSeed(result, this.agentKey[j]);
				}
			}

			// Brings the value into [0, 1] by dividing by ten; 11328 becomes 0.11328 after five
			// divisions.
			result = normalize(result);

			// Maps [0, 1] onto [0.9, 1.1]; 0.11328 gives 0.9 + 0.022656, about 0.9227.
			result = 0.9f + (result / 5);
			return result;
		}

		private float calcSeed(float a, float b)
		{
			// Computed in float, so the large product is rounded before the division below.
			float seedTemp = (a + b) * 1103515245f + 12345;
			// Dividing by 65536 and truncating to uint drops the fraction, and mod 100000 keeps
			// the result within 0 to 99999, so it is never negative.
			return (uint)(seedTemp / 65536) % 100000f;
		}

		private float normalize(float a)
		{
			// Only a value already within [-1, 1] leaves the loop; since calcSeed never returns a
			// negative value, the result here lies in [0, 1].
			while (a > 1.0f || a < -1.0f)
			{
				a /= 10.0f;
			}
			return a;
		}

		#endregion
	}
}
