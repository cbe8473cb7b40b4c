/*
 * Stand-in for the RAIN AI runtime's core pieces (RAIN.Core) that Agent.cs and AIBehavior.cs
 * build on: RAINComponent, PhysicalEntity and the Mind, which keeps the agent's interests and
 * action context, senses through its sensors and runs its root action. The sensor lookup is
 * declared under the name Agent.cs calls it by.
 */
using System.Collections.Generic;
using RAIN.Action;
using RAIN.Sensors;
using UnityEngine;

namespace RAIN.Core
{
    [System.Serializable]
    public class RAINComponent
    {
    }

    public class PhysicalEntity : RAINComponent
    {
    }

    public class Mind
    {
        public ActionContext actionContext = new ActionContext();
        public List<Sensor> sensors = new List<Sensor>();
        public RAIN.Action.Action root;
        private List<string> interests = new List<string>();
        private List<string> concentration = new List<string>();
        private bool started;

        public void Init(Agent agent)
        {
            if (root != null)
            {
                root.SetActionContext(actionContext);
            }
        }

        public Sensor RAIN90D98F76F0076D057497764788CD4724(string sensorName)
        {
            foreach (Sensor sensor in sensors)
            {
                if (sensor.sensorName == sensorName)
                {
                    return sensor;
                }
            }
            return null;
        }

        public void GainInterestIn(string symbol)
        {
            if (!interests.Contains(symbol))
            {
                interests.Add(symbol);
            }
        }

        public void LoseInterestIn(string symbol)
        {
            interests.Remove(symbol);
            concentration.Remove(symbol);
        }

        public void ConcentrateOn(string symbol)
        {
            concentration.Clear();
            concentration.Add(symbol);
        }

        /// <summary>Senses again and concentrates on every interest.</summary>
        public void Sense()
        {
            BeginSense();
            concentration.Clear();
            concentration.AddRange(interests);
        }

        public void BeginSense()
        {
            foreach (Sensor sensor in sensors)
            {
                sensor.Sense(interests);
            }
        }

        public void GetObjectWithAspect(string symbol, out GameObject aspectObject)
        {
            GameObject[] all;
            GetAllObjectsWithAspect(symbol, out all);
            aspectObject = all.Length > 0 ? all[0] : null;
        }

        public void GetAllObjectsWithAspect(string symbol, out GameObject[] aspectObjects)
        {
            var found = new List<GameObject>();
            if (concentration.Contains(symbol))
            {
                foreach (Sensor sensor in sensors)
                {
                    foreach (GameObject go in sensor.matches)
                    {
                        if (go != null && go.tag == symbol && !found.Contains(go))
                        {
                            found.Add(go);
                        }
                    }
                }
            }
            aspectObjects = found.ToArray();
        }

        public void Think(Agent agent, float deltaTime)
        {
            Sense();
        }

        /// <summary>Runs the root action: started once, executed each tick, stopped when it ends.</summary>
        public void Act(Agent agent, float deltaTime)
        {
            if (root == null)
            {
                return;
            }
            if (!started)
            {
                root.Start(agent, deltaTime);
                started = true;
            }
            if (root.Execute(agent, deltaTime) != ActionResult.RUNNING)
            {
                root.Stop(agent, deltaTime);
                started = false;
            }
        }
    }
}

namespace RAIN.Sensors
{
    /// <summary>Senses the active objects within its range around its object; an object's aspect is its tag.</summary>
    public class Sensor : MonoBehaviour
    {
        public string sensorName;
        public float range = 10f;
        public List<GameObject> matches = new List<GameObject>();

        public void Sense(List<string> aspects)
        {
            matches.Clear();
            foreach (string aspect in aspects)
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag(aspect))
                {
                    if (go != gameObject && Vector3.Distance(go.transform.position, transform.position) <= range)
                    {
                        matches.Add(go);
                    }
                }
            }
        }
    }
}

namespace RAIN.Personality
{
    public class PersonalityContext
    {
    }
}
