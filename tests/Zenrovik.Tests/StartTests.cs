/*
 * Checks that the fixture's start leaves the program logged in on the main editor screen, and that
 * feedback sent from that screen reaches the server. The feedback test then reads the server's
 * stored feedback.json from program.ServerData and compares each entry's title and content in the
 * order they were sent.
 */
using System.IO;
using script.loginRegister;
using UnityEngine;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>The start: login against the server opens the editor scene; the main screen's feedback.</summary>
    [Collection("Program")]
    public class StartTests
    {
        private readonly ProgramFixture program;

        public StartTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void LoginOpensTheEditor()
        {
            Assert.False(string.IsNullOrEmpty(LoginSucces.tokens));
            Assert.Equal(EnumList.EngineType.Main, EnumList.m_EngineState);
            Assert.NotNull(GameObject.Find("UIRoot").transform.Find("Canvas/UIMain"));
        }

        /// <summary>Job: feedback of each kind, from the main screen's button, reaches the server; an empty one is not sent.</summary>
        [Fact]
        public void FeedbackOfEachKindReachesTheServer()
        {
            const string Window = "UIRoot/Canvas/UIFeedback/bg/";
            // The file where the server stores each feedback it receives.
            string stored = Path.Combine(program.ServerData, "feedback.json");
            // The main screen binds its buttons when it starts.
            program.Run("frames 10");
            foreach (string kind in new[] { "wenti", "gaishan", "other" })
            {
                program.Run("click UIRoot/Canvas/UIMain/bg/feedback");
                program.Run("wait " + Window + "submit");
                // An empty input must not close the window: the window stays and nothing is sent.
                program.Run("type " + Window + "input ");
                program.Run("click " + Window + "submit");
                program.Run("frames 5");
                Assert.True(GameObject.Find(Window + "submit") != null, "an empty feedback closed the window");
                // The picked kind becomes the stored title, which is checked below in send order.
                program.Run("toggle " + Window + "kind/" + kind + " on");
                program.Run("type " + Window + "input 墙体画不直 " + kind);
                program.Run("click " + Window + "submit");
                Assert.True(program.RunUntil(() => GameObject.Find(Window + "submit") == null), "the feedback window did not close");
            }
            var sent = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(stored)).AsArray();
            Assert.Equal(new[] { "反馈问题 墙体画不直 wenti", "改善建议 墙体画不直 gaishan", "其他 墙体画不直 other" },
                System.Linq.Enumerable.Select(sent, f => (string)f["title"] + " " + (string)f["content"]));
        }
    }
}
