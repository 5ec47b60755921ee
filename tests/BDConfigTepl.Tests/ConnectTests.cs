/*
 * Checks that connecting to the freshly built test database returns a node whose dictionaries,
 * places, global settings and starter are all set.
 */
using System.Linq;
using BDConfigTepl.Dictionary;
using Xunit;

namespace BDConfigTepl.Tests
{
    [Collection("database")]
    public class ConnectTests
    {
        private readonly DatabaseFixture db;

        public ConnectTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void ConnectLoadsDictionariesPlacesSettingsAndStarter()
        {
            BDNode bd = db.Connect();
            Assert.NotNull(bd.Dictionaries);
            // Non-empty type lists show that the dictionaries were read from the schema's data,
            // not just created empty.
            Assert.NotEmpty(bd.Dictionaries.TypesDevice.ChildNod);
            Assert.NotEmpty(bd.Dictionaries.TypesResource.ChildNod);
            Assert.NotNull(bd.Places);
            Assert.NotNull(bd.GlobalSettings);
            Assert.NotNull(bd.Starter);
        }
    }
}
