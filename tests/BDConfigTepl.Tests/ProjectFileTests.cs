/*
 * Tests saving and loading a BDConfigator project file. The first test builds two bases and saves
 * them. One base comes from constructor values and the other is set through rows of its property
 * grid. It then loads the file into a new configurator and checks each field; the password comes
 * back empty. The second test gives LoadProject a missing file, a plain text file and a
 * binary-serialized object of another type, and checks that each load fails and leaves the one
 * existing base in place.
 */
using System.ComponentModel;
using System.IO;
using ConvertorsEdit;
using System.Linq;
using Xunit;

namespace BDConfigTepl.Tests
{
    public class ProjectFileTests
    {
        [Fact]
        public void SaveAndLoadGivesBackTheDatabasesWithBlankedPasswords()
        {
            string file = Path.GetTempFileName();
            var configurator = new BDConfigator();
            configurator.RootNodes.AddBase(new BDInfo("127.0.0.1", 5432, "first", "postgres", "secret", "First", "one"));
            // The second base is a default entry edited in the property grid, as the user does it.
            BDNode second = configurator.RootNodes.AddBase(new BDInfo());
            PropertyDescriptorCollection grid = TypeDescriptor.GetConverter(second).GetProperties(second);
            // The rows are found by number through Findproperty and written through their
            // descriptors, so the values take the same path as edits in the grid; they are the
            // values the assertions below expect for the second base.
            NodeConverterBase.Findproperty(grid, 6).SetValue(second, "127.0.0.2");
            NodeConverterBase.Findproperty(grid, 8).SetValue(second, 5433);
            NodeConverterBase.Findproperty(grid, 9).SetValue(second, "admin");
            NodeConverterBase.Findproperty(grid, 10).SetValue(second, "secret");
            second.DisplayName = "second";
            Assert.True(configurator.SaveProject(file, true));

            var loaded = new BDConfigator();
            Assert.True(loaded.LoadProject(file));
            // Ordering by port (5432, then 5433) fixes the order the assertions compare against,
            // whatever order the loaded nodes come in.
            BDConnectInfo[] bases = loaded.RootNodes.ChildNod.Cast<BDNode>().Select(b => b.BdIndo.ConnectBase).OrderBy(c => c.Port).ToArray();
            Assert.Equal(2, bases.Length);
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, bases.Select(c => c.host));
            Assert.Equal(new[] { "first", "second" }, bases.Select(c => c.bdName));
            Assert.Equal(new[] { "postgres", "admin" }, bases.Select(c => c.loginfadmin));
            Assert.All(bases, c => Assert.Equal(string.Empty, c.passwordаdm));
        }

        [Fact]
        public void LoadingAMissingFileATextFileOrAFileOfAnotherTypeKeepsTheDatabases()
        {
            var configurator = new BDConfigator();
            configurator.RootNodes.AddBase(new BDInfo());
            Assert.False(configurator.LoadProject(Path.Combine(Path.GetTempPath(), "no-such-project.prj")));
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "not a project");
            Assert.False(configurator.LoadProject(text));
            File.Delete(text);
            // A file of another serializable type is refused before that type is built.
            text = Path.GetTempFileName();
            using (FileStream stream = File.Create(text))
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new OtherType());
            Assert.False(configurator.LoadProject(text));
            // Read is set only by OtherType's OnDeserialized callback, so false here shows the
            // object was never deserialized.
            Assert.False(OtherType.Read);
            File.Delete(text);
            Assert.Single(configurator.RootNodes.ChildNod);
        }

        [System.Serializable]
        public class OtherType
        {
            public static bool Read;

            [System.Runtime.Serialization.OnDeserialized]
            private void Deserialized(System.Runtime.Serialization.StreamingContext context)
            {
                Read = true;
            }
        }
    }
}
