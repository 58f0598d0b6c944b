using script.loginRegister;
using UnityEngine;
using Xunit;

namespace Zenrovik.Tests
{
    /// <summary>The start: login against the server opens the editor scene.</summary>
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
    }
}
