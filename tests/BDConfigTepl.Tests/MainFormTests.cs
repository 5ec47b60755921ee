/*
 * Opens the program's main window on the test database and checks tree focus and which commands
 * the node menu offers for each kind of node. The window type is loaded by name and built with a
 * configurator and a temporary file path. Helpers find its TreeView, select a node's tree item,
 * and open and close the second main menu so that it fills its items for that node. Each test
 * connects its own configurator through the fixture and closes the window when it ends.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using Xunit;

namespace BDConfigTepl.Tests
{
    /// <summary>
    /// The program's main window on the test database, shown on the X display the tests run on (xvfb-run).
    /// </summary>
    [Collection("database")]
    public class MainFormTests
    {
        private readonly DatabaseFixture db;

        public MainFormTests(DatabaseFixture db)
        {
            this.db = db;
        }

        private static Form Open(BDConfigator config)
        {
            // Calling DoEvents after Show lets the queued window messages run, so the form is set
            // up before the tests select nodes.
            var form = (Form)Activator.CreateInstance(typeof(BDConfigator).Assembly.GetType("MainConfig.MainForm"), config, System.IO.Path.GetTempFileName());
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static TreeView Tree(Control c)
        {
            // Searches the control tree depth-first: it returns the control itself if it is a
            // TreeView, otherwise the first TreeView found among its children, otherwise null.
            return c as TreeView ?? c.Controls.Cast<Control>().Select(Tree).FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// The commands of the "Узел" menu for node n, as the window fills it when the menu opens on the selected node.
        /// </summary>
        private static ToolStripItem[] Commands(Form form, NodeConfig n)
        {
            // The tree item is selected first because the menu is filled for the selected node
            // when it opens, and showing then hiding the drop-down runs that fill. Items[1] takes
            // the node menu to be the second top-level item.
            Tree(form).SelectedNode = (TreeNode)n.GuiNode;
            var menu = (ToolStripMenuItem)form.MainMenuStrip.Items[1];
            menu.ShowDropDown();
            menu.HideDropDown();
            return menu.DropDownItems.Cast<ToolStripItem>().ToArray();
        }

        private static string[] Names(Form form, NodeConfig n)
        {
            return Commands(form, n).Select(i => i.Text).ToArray();
        }

        private static void Click(Form form, NodeConfig n, string command)
        {
            Commands(form, n).Single(i => i.Text == command).PerformClick();
        }

        [Fact]
        public void TreeKeepsTheFocusWhenTheListsOfTheSelectedNodeAreRebuilt()
        {
            var config = new BDConfigator();
            BDNode bd = db.Connect(config);
            Node a = bd.Places.NewPlace(), b = bd.Places.NewPlace();
            Form form = Open(config);
            TreeView tree = Tree(form);
            tree.Focus();
            // Selecting a, then b, then a again rebuilds the lists of the selected node three
            // times, and the tree must keep the focus after each one.
            foreach (Node n in new[] { a, b, a })
            {
                tree.SelectedNode = (TreeNode)n.GuiNode;
                Application.DoEvents();
                Assert.True(tree.Focused);
            }
            form.Close();
        }

        [Fact]
        public void PasteIsOfferedOnlyUnderANodeTheCopyFitsAndSaves()
        {
            var config = new BDConfigator();
            BDNode bd = db.Connect(config);
            Node source = bd.Places.NewPlace(), target = bd.Places.NewPlace(), device = bd.Places.NewPlace();
            // The source gets a resource of type 2 holding a group with one parameter of type 288.
            // The target gets an empty group of the same resource and group type, which is where
            // that parameter fits.
            ResourceGroup group = source.NewResource(bd.Dictionaries.TypesResource.TypeResource.Single(t => t.id == 2)).NewResourceGroup();
            ResourceParameter parameter = group.NewResourceParametr(group.Type.ChildNod.Cast<TypeResourceParameter>().Single(p => p.id == 288));
            ResourceGroup empty = target.NewResource(group.ParentResource.Type).NewResourceGroup(group.Type);
            source.NamePlace = "Window paste source";
            target.NamePlace = "Window paste target";
            device.NamePlace = "Window paste device";
            device.AddConnectionGroup().NewConnection().NewCongiguration().NewDevice(1);
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            Form form = Open(config);

            Click(form, parameter, "Копировать");
            // The copied parameter may not go under global settings, under a place, or into its
            // own group, which already holds a parameter of its type. It is then pasted into the
            // empty group.
            Assert.DoesNotContain("Вставить", Names(form, bd.GlobalSettings));
            Assert.DoesNotContain("Вставить", Names(form, target));
            Assert.DoesNotContain("Вставить", Names(form, group));
            Click(form, empty, "Вставить");
            // Not a moveable node: it goes under a node of the type it was copied from.
            Click(form, bd.GlobalSettings.GroupsNode.NewUserGroupNode(), "Копировать");
            Assert.DoesNotContain("Вставить", Names(form, bd.Places));
            Assert.Contains("Вставить", Names(form, bd.GlobalSettings.GroupsNode));
            Click(form, device, "Копировать");
            // The copied place is pasted at the top level together with its device, so the reload
            // finds two places of that name that have a device.
            Click(form, bd.Places, "Вставить");
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            form.Close();

            bd = db.Connect();
            Node[] places = bd.Places.ChildNod.OfType<Node>().ToArray();
            // Copying leaves the source's single parameter where it was, and the target's group
            // gets one parameter of type 288.
            Assert.Single(places.Single(p => p.NamePlace == "Window paste source").Resource[0].GroupParametrs[0].Parameters);
            Assert.Equal(288, places.Single(p => p.NamePlace == "Window paste target").Resource[0].GroupParametrs[0].Parameters.Single().Type.id);
            Assert.Equal(2, places.Count(p => p.NamePlace == "Window paste device" && p.Connects.ChildNod.OfType<ConnectNode>().Single()[0].ChildNod.OfType<DeviceNode>().Any()));
        }

        [Fact]
        public void DeleteIsOfferedOnlyWhereSaveWritesTheRemoval()
        {
            var config = new BDConfigator();
            BDNode bd = db.Connect(config);
            Node place = bd.Places.NewPlace();
            ResourceGroup group = place.NewResource(bd.Dictionaries.TypesResource.TypeResource.Single(t => t.id == 2)).NewResourceGroup();
            ConnectsNode connects = place.AddConnectionGroup();
            ConnectNode connect = connects.NewConnection();
            ConnectConfigNode configuration = connect.NewCongiguration();
            DictionariesNode dictionaries = bd.Dictionaries;
            TypeDevice typeDevice = dictionaries.TypesDevice.TypeDevices.First();
            TypeResource typeResource = dictionaries.TypesResource.TypeResource.First();
            var user = new UserNode(bd.bdconnect);
            bd.GlobalSettings.USERSNode.AddChild(user);
            Form form = Open(config);

            NodeConfig[] removable =
            {
                place, group.ParentResource, group, group.NewResourceParametr(), connect, configuration, configuration.NewDevice(1), place.AddUSPD(),
                user, bd.GlobalSettings.GroupsNode.NewUserGroupNode(),
                dictionaries.TypesPlace.NewTypePlace(), dictionaries.TypesSensor.NewTypeSensor(), dictionaries.PatternsContingency.NewPatternContingency(),
                dictionaries.DevicePatternsContingency.NewDevicePatternContingency()
            };
            // The connections group, a device type with a child and a grandchild, and a resource
            // type with its child and grandchild must not offer delete. Each node in the list
            // above must offer it.
            NodeConfig[] kept =
            {
                connects, typeDevice, typeDevice.ChildNod[0], typeDevice.ChildNod.First(g => g.ChildCount > 0).ChildNod[0],
                typeResource, typeResource.ChildNod[0], typeResource.ChildNod[0].ChildNod[0]
            };
            Assert.All(removable, n => Assert.Contains("Удалить", Names(form, n)));
            Assert.All(kept, n => Assert.DoesNotContain("Удалить", Names(form, n)));
            form.Close();
        }
    }
}
