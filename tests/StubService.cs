using Microsoft.AspNetCore.Builder;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace RaldaDor.bsDDEditor.Tests
{
    /// <summary>
    /// Starts the bsDD stand-in from stubs/ on a free port of 127.0.0.1 and points the connector at it.
    /// </summary>
    public class StubService : IAsyncLifetime
    {
        private WebApplication _app;

        public async Task InitializeAsync()
        {
            _app = BsddStub.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            await _app.StartAsync();
            Environment.SetEnvironmentVariable("BSDD_API_URL", _app.Urls.First());
        }

        public Task DisposeAsync()
        {
            return _app.DisposeAsync().AsTask();
        }
    }

    /// <summary>
    /// One collection: the tests share the service, and some change the working directory.
    /// </summary>
    [CollectionDefinition("Editor")]
    public class EditorCollection : ICollectionFixture<StubService>
    {
    }
}
