/*
 * Builds stored places through the object model, then moves, deletes, copies, applies a place
 * pattern and builds a gas object. After each stage it saves and reconnects, so every check reads
 * a tree loaded fresh from the database. NewPlace makes and saves a place, Place finds one by name
 * anywhere under the places root, and Move follows the host's drag-and-drop order of calls. Some
 * saves run on a worker task with a one-minute limit, so a save that never returns fails the test
 * instead of blocking the run.
 */
using System.Linq;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using Xunit;

namespace BDConfigTepl.Tests
{
    [Collection("database")]
    public class MoveCopyTests
    {
        private readonly DatabaseFixture db;

        public MoveCopyTests(DatabaseFixture db)
        {
            this.db = db;
        }

        /// <summary>
        /// A stored place named name under the top level: a gas resource with the parameter of
        /// type parameterType (none for 0), an RS232 connection with one configuration and a device.
        /// </summary>
        private Node NewPlace(BDNode bd, string name, int parameterType)
        {
            Node place = bd.Places.NewPlace();
            place.NamePlace = name;
            // A parameterType of 0 skips the resource entirely and leaves only the connection,
            // configuration and device of type 1.
            if (parameterType != 0)
            {
                ResourceGroup group = place.NewResource(bd.Dictionaries.TypesResource.TypeResource.Single(t => t.id == 2)).NewResourceGroup();
                group.NewResourceParametr(group.Type.ChildNod.Cast<TypeResourceParameter>().Single(p => p.id == parameterType));
            }
            ConnectConfigNode config = place.AddConnectionGroup().NewConnection().NewCongiguration();
            config.NewDevice(1);
            // Saving before returning gives the caller a place whose nodes already have stored
            // ids.
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            return place;
        }

        private static Node Place(BDNode bd, string name)
        {
            // Single requires a name to be unique across the whole places tree, so each test uses
            // its own name prefix. Nested places are found too, as "Move child" under A shows.
            return Utils.Navigator.FindNodeConfType(bd.Places, NodeConfig.TypeNodeConfig.Place).Cast<Node>().Single(n => n.NamePlace == name);
        }

        private static ConnectNode[] Connections(Node place)
        {
            return place.Connects.ChildNod.OfType<ConnectNode>().ToArray();
        }

        private static void Move(NodeConfig node, NodeConfig target)
        {
            // As the host's drag and drop: only where CanMoveTo allows it.
            var moveable = (NodeConfig.IMoveable)node;
            // Asserting CanMoveTo first makes a move that the window would refuse fail the test
            // instead of running.
            Assert.True(moveable.CanMoveTo(target));
            // The old parent is read before MoveNode, because AfterMove is given both the old and
            // the new parent.
            NodeConfig from = node.ParentNode;
            node.MoveNode(target);
            moveable.AfterMove(from, target);
        }

        [Fact]
        public void MovedPlaceParameterAndConfigurationStayUnderTheirNewParents()
        {
            BDNode bd = db.Connect();
            Node a = NewPlace(bd, "Move A", 288), b = NewPlace(bd, "Move B", 370);
            // A parameter made and saved in this session moves without a reconnect.
            Move(a.Resource[0].GroupParametrs[0].Parameters[0], b.Resource[0].GroupParametrs[0]);
            a.NewPlace().NamePlace = "Move child";
            // This second connection has no configuration; after the reload it becomes the target
            // of the configuration move.
            a.Connects.NewConnection();
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            a = Place(bd, "Move A");
            b = Place(bd, "Move B");
            Node child = Place(bd, "Move child");
            // Refused: a place into its own child, a parameter into a group holding its type.
            Assert.False(((NodeConfig.IMoveable)a).CanMoveTo(child));
            ResourceParameter parameter = b.Resource[0].GroupParametrs[0].Parameters[0];
            // The parameter is offered its own group, which already holds a parameter of its type.
            Assert.False(((NodeConfig.IMoveable)parameter).CanMoveTo(b.Resource[0].GroupParametrs[0]));
            // Neither the refused checks nor the lookups may mark the tree as changed.
            Assert.False(bd.bdconnect.HasChanges(bd));

            Move(child, b);
            // A connection's Count and indexer go over its configurations: the old connection has
            // one and the new one has none.
            ConnectConfigNode config = Connections(a).Single(c => c.Count == 1)[0];
            ConnectNode target = Connections(a).Single(c => c.Count == 0);
            Move(config, target);
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            a = Place(bd, "Move A");
            b = Place(bd, "Move B");
            Assert.Same(b, Place(bd, "Move child").ParentNode);
            // Once its only parameter has moved out, A comes back with no resource at all.
            Assert.Empty(a.Resource);
            Assert.Equal(new[] { 288, 370 }, b.Resource[0].GroupParametrs[0].Parameters.Select(p => p.Type.id).OrderBy(t => t));
            // The moved configuration arrives with its device, and the old connection is left with
            // no configuration.
            Assert.Single(Connections(a).Single(c => c.id == target.id)[0].ChildNod.OfType<DeviceNode>());
            Assert.Equal(0, Connections(a).Single(c => c.id != target.id).Count);
        }

        [Fact]
        public void DeletedDeviceConnectionPlaceSensorTypeAndGroupAreGoneAfterSave()
        {
            BDNode bd = db.Connect();
            Node a = NewPlace(bd, "Delete A", 288), b = NewPlace(bd, "Delete B", 288);
            // A parameter made and saved in this session is deleted without a reconnect.
            b.Resource[0].GroupParametrs[0].RemovNоdeBase(b.Resource[0].GroupParametrs[0].Parameters[0]);
            // A grandchild under A lets the last check confirm that removing A also removes places
            // nested two levels down.
            Node grandchild = a.NewPlace().NewPlace();
            bd.Dictionaries.TypesSensor.NewTypeSensor().DisplayName = "Delete sensor";
            bd.GlobalSettings.GroupsNode.NewUserGroupNode().Name = "Delete group";
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            a = Place(bd, "Delete A");
            b = Place(bd, "Delete B");
            ConnectConfigNode config = Connections(b)[0][0];
            config.RemovNоdeBase(config.ChildNod.OfType<DeviceNode>().Single());
            // A's connection is removed, then A itself; one Save writes every removal queued in
            // this session.
            a.Connects.RemovNоdeBase(Connections(a)[0]);
            bd.Places.RemovNоdeBase(a);
            TypesSensor sensors = bd.Dictionaries.TypesSensor;
            sensors.RemovNоdeBase(sensors.TypeSensor.Single(t => t.DisplayName == "Delete sensor"));
            UserGroupsNode groups = bd.GlobalSettings.GroupsNode;
            groups.RemovNоdeBase(groups.Groups.Single(g => g.Name == "Delete group"));
            // A resource type has no delete in the database: Save passes over it and ends.
            bd.Dictionaries.TypesResource.RemovNоdeBase(bd.Dictionaries.TypesResource.TypeResource.Single(t => t.id == 3));
            // Save runs on a worker task with a 60-second wait, so a save that does not return
            // fails the test instead of blocking.
            var save = System.Threading.Tasks.Task.Run(() => bd.Save());
            Assert.True(save.Wait(60000));
            Assert.Equal(Storgs.StorageResponce.OK, save.Result);

            bd = db.Connect();
            Assert.DoesNotContain(Utils.Navigator.FindNodeConfType(bd.Places, NodeConfig.TypeNodeConfig.Place).Cast<Node>(), n => n.NamePlace.StartsWith("Delete") && n.NamePlace != "Delete B");
            Assert.Empty(Connections(Place(bd, "Delete B"))[0][0].ChildNod.OfType<DeviceNode>());
            Assert.Empty(Place(bd, "Delete B").Resource);
            Assert.DoesNotContain(bd.Dictionaries.TypesSensor.TypeSensor, t => t.DisplayName == "Delete sensor");
            Assert.DoesNotContain(bd.GlobalSettings.GroupsNode.Groups, g => g.Name == "Delete group");
            // An empty result for the grandchild's stored id is taken as proof that the deletion
            // reached the nested place.
            Assert.Empty(bd.bdconnect.GetAssessmentPlace(grandchild.id));
        }

        [Fact]
        public void PastedPlaceIsInsertedAsNewRowsAndTheSourceStays()
        {
            // Without a resource: under the string stand-in a pasted resource group finds no type
            // (Copyist reads the group's name under a hidden attribute name).
            BDNode bd = db.Connect();
            Node source = NewPlace(bd, "Copy source", 0);
            source.NewPlace().NamePlace = "Copy source child";
            NewPlace(bd, "Copy target", 0);
            // The extra property of the place type is saved first, and its value for the source is
            // set and written in a second save.
            source.TypePlace.AdditionProperties.NewPropertyTypePlace().DisplayName = "Copy address";
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            source.AdditionalPropertys.Single(p => p.Name == "Copy address").Value = "Copy street 1";
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            source = Place(bd, "Copy source");
            Node target = Place(bd, "Copy target");
            var xml = new System.Xml.XmlDocument();
            xml.AppendChild(xml.CreateElement("clipboard"));
            // PrepareCopy is called before the source is written to XML and again before it is
            // read back. LoadFromXML builds a new node for the target, AddChild attaches it, and
            // AfterPaste closes the paste.
            Copyist.PrepareCopy();
            Copyist.AppendObject(xml.DocumentElement, source);
            Copyist.PrepareCopy();
            var pasted = (Node)Copyist.LoadFromXML(xml.DocumentElement.FirstChild, bd.Dictionaries, bd.bdconnect, target);
            target.AddChild(pasted);
            Copyist.AfterPaste();
            pasted.NamePlace = "Copy pasted";
            // The copy shares the source's place type object, and its Connects property refers to
            // the connections group found among its children.
            Assert.Same(source.TypePlace, pasted.TypePlace);
            Assert.Same(pasted.ChildNod.OfType<ConnectsNode>().Single(), pasted.Connects);
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            Node copy = Place(bd, "Copy pasted"), original = Place(bd, "Copy source");
            Assert.Same(Place(bd, "Copy target"), copy.ParentNode);
            Assert.Same(bd.Places, original.ParentNode);
            // New ids for the place, its child and its device show that the paste inserted new
            // rows, while the original stays at the top level with its own.
            Assert.NotEqual(source.id, copy.id);
            Node child = original.ChildNod.OfType<Node>().Single(), childCopy = copy.ChildNod.OfType<Node>().Single();
            Assert.Equal("Copy source child", childCopy.NamePlace);
            Assert.NotEqual(child.id, childCopy.id);
            Assert.Equal("Copy street 1", copy.AdditionalPropertys.Single(p => p.Name == "Copy address").ValueString);
            DeviceNode device = Connections(copy).Single()[0].ChildNod.OfType<DeviceNode>().Single();
            Assert.Equal(1, device.TypDev);
            Assert.NotEqual(Connections(original).Single()[0].ChildNod.OfType<DeviceNode>().Single().id, device.id);
        }

        [Fact]
        public void PlacePatternGivesTheTargetTheStructureAndChannelBindings()
        {
            BDNode bd = db.Connect();
            Node source = NewPlace(bd, "Pattern source", 288);
            DeviceNode sourceDevice = Connections(source)[0][0].ChildNod.OfType<DeviceNode>().Single();
            // The source parameter is bound to the second parameter of its device; the pattern has
            // to rebuild this binding on each target's own device.
            source.Resource[0].GroupParametrs[0].Parameters[0].PointNod.SelectDeviceParametr = sourceDevice.Parameters[1];
            source.AddUSPD();
            NewPlace(bd, "Pattern target", 0);
            NewPlace(bd, "Pattern target 2", 0);
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            // As the window applies a pattern: a fresh copy of the reference place for each target.
            Node reference = Place(bd, "Pattern source");
            foreach (Node target in new[] { Place(bd, "Pattern target"), Place(bd, "Pattern target 2") })
                Assert.True(new Patern.WorkerPaternPlace().IsertForPatern(target, new Patern.PaternPlaces(reference)));
            // A USPD of the reference place is not cloned as a bare node, which Save cannot insert.
            var save = System.Threading.Tasks.Task.Run(() => bd.Save());
            Assert.True(save.Wait(60000));
            Assert.Equal(Storgs.StorageResponce.OK, save.Result);

            bd = db.Connect();
            // The second target also ends with exactly one child place, so the pattern was applied
            // to both targets.
            Assert.Single(Place(bd, "Pattern target 2").ChildNod.OfType<Node>());
            Node copy = Place(bd, "Pattern target").ChildNod.OfType<Node>().Single();
            Assert.Equal("Pattern source", copy.NamePlace);
            ResourceParameter parameter = copy.Resource.Single().GroupParametrs.Single().Parameters.Single();
            Assert.Equal(288, parameter.Type.id);
            DeviceNode device = Connections(copy).Single()[0].ChildNod.OfType<DeviceNode>().Single();
            // The copied parameter is bound to the copy's device with the same device parameter
            // type, while the source's binding stays on the source device.
            Assert.Same(device, parameter.PointNod.Deviceparametr.Device);
            Assert.Equal(sourceDevice.Parameters[1].Type.id, parameter.PointNod.Deviceparametr.Type.id);
            Node original = bd.Places.ChildNod.OfType<Node>().Single(n => n.NamePlace == "Pattern source");
            Assert.Same(Connections(original)[0][0].ChildNod.OfType<DeviceNode>().Single(),
                original.Resource[0].GroupParametrs[0].Parameters[0].PointNod.Deviceparametr.Device);
        }

        [Fact]
        public void GasObjectIsBuiltEditedAndRemoved()
        {
            BDNode bd = db.Connect();
            NewPlace(bd, "RG parent", 0);
            // In this test the constructor is given true for a new object made under a parent and
            // then inserted, and false for an existing place that is then updated.
            var rg = new RG.RGConstructor(Place(bd, "RG parent"), true);
            rg.CreatingNode.NamePlace = "RG object";
            // The device channels are picked in the grid of the two point tasks.
            Pick(rg.PrPointMain, "D1");
            Pick(rg.PrPointTestLine, "A1");
            Assert.True(rg.DoInsert());
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            Node gas = Place(bd, "RG object");
            Assert.Same(Place(bd, "RG parent"), gas.ParentNode);
            ResourceParameter[] parameters = gas.Resource.Single().GroupParametrs.Single().Parameters.OrderBy(p => p.Type.id).ToArray();
            // After the insert the object holds one resource whose two parameters, of types 288
            // and 370, are bound to channels D1 and A1, both on a device of type 12 under a GSM
            // connection.
            Assert.Equal(new[] { 288, 370 }, parameters.Select(p => p.Type.id));
            Assert.Equal(new[] { "D1", "A1" }, parameters.Select(p => p.PointNod.Deviceparametr.Type.ReaderId));
            DeviceNode device = parameters[0].PointNod.Deviceparametr.Device;
            Assert.Equal(12, device.TypDev);
            Assert.Equal(ConnectType.enTypeConnect.GSM, device.ParentConfigNode.ParentConnect.TypeConnect);

            var edit = new RG.RGConstructor(gas, false);
            edit.CreatingNode.NamePlace = "RG edited";
            Assert.True(edit.DoUpdate());
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            gas = Place(bd, "RG edited");
            parameters = gas.Resource.Single().GroupParametrs.Single().Parameters;
            // A rename through DoUpdate keeps both parameters on the same device.
            Assert.All(parameters, p => Assert.Equal(device.id, p.PointNod.Deviceparametr.Device.id));
            Assert.True(RG.RGConstructor.RemoveGasObject(gas));
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            Node parent = Place(bd, "RG parent");
            Assert.Empty(parent.ChildNod.OfType<Node>());
            // Removing the object also takes the GSM connection out of the parent.
            Assert.DoesNotContain(Connections(parent), c => c.TypeConnect == ConnectType.enTypeConnect.GSM);
            // An object with no channel of the type up the tree gets a new one in its parent.
            Assert.True(new RG.RGConstructor(parent.NewPlace(), false).DoUpdate());
            // This is checked without a save, on the tree in memory.
            Assert.Contains(Connections(parent), c => c.TypeConnect == ConnectType.enTypeConnect.GSM);
        }

        private static void Pick(RG.RGPointTask task, string readerId)
        {
            // Finds the device channel property in the task's converter grid and sets it to the
            // single standard value whose reader id matches. Single fails if the device offers no
            // such channel or more than one.
            var grid = System.ComponentModel.TypeDescriptor.GetConverter(task).GetProperties(task);
            var row = ConvertorsEdit.NodeConverterBase.Findproperty(grid, BDConfigTepl.PropertyNames.NameProperty.ParametrDevicePoint);
            row.SetValue(task, row.Converter.GetStandardValues(null).OfType<DeviceParametr>().Single(p => p.Type.ReaderId == readerId));
        }
    }
}
