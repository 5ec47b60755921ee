/*
 * Edits a resource parameter type through its property grid converter, saves, and reconnects to
 * check that the change reached the database. The helper walks the resource type tree three levels
 * down to reach its parameter types.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BDConfigTepl.Dictionary;
using ConvertorsEdit;
using Xunit;

namespace BDConfigTepl.Tests
{
    [Collection("database")]
    public class EditAndSaveTests
    {
        private readonly DatabaseFixture db;

        public EditAndSaveTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void PropertyChangedThroughTheGridConverterIsStoredBySave()
        {
            BDNode bd = db.Connect();
            TypeResourceParameter parameter = ResourceParameters(bd).First();
            PropertyDescriptorCollection grid = TypeDescriptor.GetConverter(parameter).GetProperties(parameter);
            // The reload below expects the value written through property 81 to come back as
            // Comment.
            NodeConverterBase.Findproperty(grid, 81).SetValue(parameter, "changed by the grid");
            Assert.True(bd.bdconnect.HasChanges(bd));
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            // A second Connect builds a new tree from the database, so matching by id shows the
            // value was stored, not just kept in memory.
            TypeResourceParameter reloaded = ResourceParameters(db.Connect()).Single(p => p.id == parameter.id);
            Assert.Equal("changed by the grid", reloaded.Comment);
        }

        private static IEnumerable<TypeResourceParameter> ResourceParameters(BDNode bd)
        {
            return bd.Dictionaries.TypesResource.ChildNod.SelectMany(r => r.ChildNod).SelectMany(g => g.ChildNod).OfType<TypeResourceParameter>();
        }
    }
}
