/*
 * Smoke-tests the stack: fetches the database engine from the server service registry, reads one
 * profile through it by name, then runs a query on the database directly.
 */
using lib.data;
using lib.service;
using Xunit;

namespace tests
{
    /// <summary>The pipeline: the .config's connection, the engine, the database and its seed.</summary>
    public class SmokeTest
    {
        [Fact]
        public void readsAProfileThroughTheEngine()
        {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            ParameterRow l_profile = examples.RunInterface.profile(l_engine, "ExportReleaseHoldFund", "DOWNLOAD");
            Assert.NotNull(l_profile);
            Assert.Equal("ExportReleaseHoldFund", l_profile.Name);
            // Checks the live connection on its own, apart from the profile lookup.
            Assert.NotNull(l_engine.getScalar("SELECT GETDATE()"));
        }
    }
}
