/*
 * Covers the RAIN pieces the game uses: the arithmetic and condition parsers evaluated against an
 * ActionContext and a time step, the Agent that wraps an avatar, its Mind and its PathManager, the
 * FileManager path helpers and its disk-or-resources opener, and FollowPath's chaining of two
 * actions. Each test builds its own objects. The file test writes under Data and restores the
 * static Resources.folder in a finally block. Agent calls made before SetAgentKey are expected to
 * throw, so the key has to be set before Initialize.
 */
using System.IO;
using RAIN.Action;
using RAIN.Belief;
using RAIN.Core;
using RAIN.Path;
using RAIN.Personality;
using RAIN.Sensors;
using UnityEngine;
using Xunit;

public class RainTests : Play
{
    /// <summary>
    /// Operators of one precedence group left to right, so "8 / 2 * 4" is (8 / 2) * 4 = 16, not 8 /
    /// 8 = 1, and "1 - 2 - 3 - 4" is ((1 - 2) - 3) - 4 = -8. The last three rows check that * binds
    /// tighter than + and that parentheses override that.
    /// </summary>
    [Theory]
    [InlineData("8 / 4 / 2", 1f)]
    [InlineData("8 / 2 * 4", 16f)]
    [InlineData("1 - 2 - 3 - 4", -8f)]
    [InlineData("2 * 3 - 4 - 5", -3f)]
    [InlineData("1-2-3", -4f)]
    [InlineData("2*3+4", 10f)]
    [InlineData("2+3*4", 14f)]
    [InlineData("(1+2)*3", 9f)]
    public void ChainsOfOnePrecedenceEvaluateFromTheLeft(string text, float expected)
    {
        // The time step is 0 and the context is empty, so only literals feed the result. Exact
        // float equality holds because every expected value is a small whole number.
        Assert.Equal(expected, ExpressionParser.Parse(text).Evaluate(0f, new ActionContext()));
    }

    [Fact]
    public void ArithmeticReadsVariablesFromTheContextAndTheTimeStep()
    {
        var context = new ActionContext();
        context.SetContextItem("speed", 3f);
        Expression e = ExpressionParser.Parse("speed * t + 1");
        Assert.True(e.IsValid);
        // With speed 3 and t 2 the result is 3 * 2 + 1 = 7. So t reads the time step passed to
        // Evaluate, and other names are looked up as context items.
        Assert.Equal(7f, e.Evaluate(2f, context));
        // speed - 3 is 0 here, and the expected result of dividing by it is NaN, not infinity or
        // an exception.
        Assert.True(float.IsNaN(ExpressionParser.Parse("1 / (speed - 3)").Evaluate(0f, context)));
        // An unbalanced parenthesis still yields an Expression. It is marked invalid and keeps the
        // text exactly as typed.
        Expression bad = ExpressionParser.Parse("(1 + 2");
        Assert.False(bad.IsValid);
        Assert.Equal("(1 + 2", bad.ExpressionAsEntered);
    }

    /// <summary>
    /// x is 2 and t is 0.5 in every row. The ~~ row expects true for a value within a hair of 2,
    /// and the !~ row expects true for 3. "x &gt; 1 + t" compares 2 with 1.5, so arithmetic is
    /// allowed on the right-hand side.
    /// </summary>
    [Theory]
    [InlineData("x == 2", true)]
    [InlineData("x != 2", false)]
    [InlineData("x ~~ 2.0000001", true)]
    [InlineData("x !~ 3", true)]
    [InlineData("x < 2", false)]
    [InlineData("x <= 2", true)]
    [InlineData("x > 1 + t", true)]
    [InlineData("x >= 3", false)]
    public void ConditionsCompareBothSides(string text, bool expected)
    {
        var context = new ActionContext();
        context.SetContextItem("x", 2f);
        ConditionalExpression c = ConditionalExpressionParser.Parse(text);
        Assert.True(c.IsValid);
        Assert.Equal(expected, c.Evaluate(0.5f, context));
    }

    [Fact]
    public void BadConditionIsInvalidAndKeepsItsText()
    {
        // A single = is not accepted as a comparison. The invalid result keeps its text, and
        // Evaluate returns false instead of throwing.
        ConditionalExpression c = ConditionalExpressionParser.Parse("x = 2");
        Assert.False(c.IsValid);
        Assert.Equal("x = 2", c.ExpressionAsEntered);
        Assert.False(c.Evaluate(0f, new ActionContext()));
    }

    [Fact]
    public void AgentForwardsToItsMindAndPathManager()
    {
        var avatar = new GameObject("Avatar");
        var sensor = avatar.AddComponent<Sensor>();
        sensor.sensorName = "eyes";
        new GameObject("Target") { tag = "Player" }.transform.position = new Vector3(3, 0, 0);
        var mind = new Mind();
        mind.sensors.Add(sensor);
        var agent = new Agent(avatar, mind, new PersonalityContext());

        // Before a key is set, Initialize, Think and Act each throw NotAnAgentException, while
        // MoveTo returns true.
        Assert.Throws<Agent.NotAnAgentException>(() => agent.Initialize());
        Assert.Throws<Agent.NotAnAgentException>(() => agent.Think(0.1f));
        Assert.Throws<Agent.NotAnAgentException>(() => agent.Act(0.1f));
        Assert.True(agent.MoveTo(Vector3.one, 1f));

        // The PathManager is added only after those failed calls. agent.PathManager must be that
        // same component once Initialize runs.
        var path = avatar.AddComponent<PathManager>();
        // A one-byte key is enough for the later calls to go through.
        agent.SetAgentKey(new byte[] { 7 });
        agent.Initialize();
        Assert.Same(path, agent.PathManager);
        Assert.Same(sensor, agent.GetSensor("eyes"));
        // The agent hands out the mind's own ActionContext object, not a copy.
        Assert.Same(mind.actionContext, agent.actionContext);

        // Interest in the Player aspect plus one Think lets the eyes sensor find Target, which
        // carries the Player tag and stands at x 3.
        agent.GainInterestIn("Player");
        agent.Think(0.1f);
        GameObject seen;
        agent.GetObjectWithAspect("Player", out seen);
        Assert.Equal("Target", seen.name);

        // With the path manager present, MoveTo toward x 10 leaves the avatar at x 2 (to three
        // places). A MoveTo aimed at that same x 2 then returns false.
        Assert.True(agent.MoveTo(new Vector3(10, 0, 0), 1f));
        Assert.Equal(2f, avatar.transform.position.x, 3);
        Assert.False(agent.MoveTo(new Vector3(2, 0, 0), 1f));
    }

    [Fact]
    public void FileManagerJoinsShortensAndOpensFromDiskOrResources()
    {
        // GetPath turns backslashes into slashes, drops the file name's leading space and puts
        // exactly one slash between the parts. So "AI/" + "x.xml" does not double the slash.
        Assert.Equal("AI/Nav/x.xml", FileManager.GetPath("AI\\Nav", " x.xml"));
        Assert.Equal("AI/x.xml", FileManager.GetPath("AI/", "x.xml"));
        Assert.Equal("Combat/DoAttack", FileManager.RemovePathAndExtension("Assets/AI/Actions/", "assets/ai/actions/Combat/DoAttack.cs"));

        string file = Path.Combine(Data, "tree.xml");
        File.WriteAllText(file, "disk");
        using (var reader = new StreamReader(FileManager.OpenFileOrResource(file)))
            Assert.Equal("disk", reader.ReadToEnd());

        // Resources.folder is static and shared, so it is saved here and restored in finally even
        // when an assertion fails.
        string saved = Resources.folder;
        Resources.folder = Path.Combine(Data, "Resources");
        try
        {
            Directory.CreateDirectory(Path.Combine(Resources.folder, "BehaviorTrees"));
            File.WriteAllText(Path.Combine(Resources.folder, "BehaviorTrees", "mob.xml"), "resource");
            // A path through Assets/AI/Resources/ is served from Resources.folder, keeping the
            // part after Resources/, here BehaviorTrees/mob.xml.
            using (var reader = new StreamReader(FileManager.OpenFileOrResource("Assets/AI/Resources/BehaviorTrees/mob.xml")))
                Assert.Equal("resource", reader.ReadToEnd());
            // A missing resource gives null rather than an exception.
            Assert.Null(FileManager.OpenFileOrResource("Assets/AI/Resources/BehaviorTrees/none.xml"));
        }
        finally
        {
            Resources.folder = saved;
        }
    }

    /// <summary>
    /// Counts its calls. Start always succeeds, and Execute returns whatever result is set, so the
    /// test can drive each child outcome of FollowPath.
    /// </summary>
    class Step : RAIN.Action.Action
    {
        public ActionResult result;
        public int started, executed;

        public override ActionResult Start(Agent agent, float deltaTime)
        {
            started++;
            return ActionResult.SUCCESS;
        }

        public override ActionResult Execute(Agent agent, float deltaTime)
        {
            executed++;
            return result;
        }
    }

    [Fact]
    public void FollowPathMovesOnlyAfterTheChoiceSucceeds()
    {
        var choose = new Step { result = ActionResult.FAILURE };
        var move = new Step { result = ActionResult.RUNNING };
        var follow = new FollowPath { chooseAction = choose, moveAction = move };
        // Before any Start, Execute already reports FAILURE while the choice fails.
        Assert.Equal(ActionResult.FAILURE, follow.Execute(null, 0.1f));
        follow.SetActionContext(new ActionContext());
        // SetActionContext passes the same context object down to the move action.
        Assert.Same(follow.actionContext, move.actionContext);
        // Start starts each child once and succeeds.
        Assert.Equal(ActionResult.SUCCESS, follow.Start(null, 0.1f));
        Assert.Equal(1, choose.started);
        Assert.Equal(1, move.started);

        // While the choice fails, Execute fails without running the move action. Once the choice
        // succeeds, the move's RUNNING is returned.
        Assert.Equal(ActionResult.FAILURE, follow.Execute(null, 0.1f));
        Assert.Equal(0, move.executed);
        choose.result = ActionResult.SUCCESS;
        Assert.Equal(ActionResult.RUNNING, follow.Execute(null, 0.1f));
        Assert.Equal(1, move.executed);
        // With no move action set, Start fails.
        Assert.Equal(ActionResult.FAILURE, new FollowPath { chooseAction = choose }.Start(null, 0.1f));
    }
}
