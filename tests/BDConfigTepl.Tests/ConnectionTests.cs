/*
 * Integration tests that build connections, controllers, devices and resource bindings under a new
 * place, save them through the BDNode tree, then call db.Connect() again and read the stored
 * values back. Each test makes its own place with NewPlace and finds its data again by that
 * place's id. Group and Device walk the reloaded tree down to the connection group and to its
 * single device. One test starts a Python stub controller on a port from FreePort, waits for it
 * with Listening, and checks the JSON the stub writes after the second controller type sends its
 * structure.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using BDConfigTepl.PropertysDevices;
using ConvertorsEdit;
using Newtonsoft.Json.Linq;
using SerialTepl;
using Xunit;

namespace BDConfigTepl.Tests
{
    /// <summary>
    /// Membership in the xunit "database" collection gives the class the shared DatabaseFixture,
    /// and its tests do not run in parallel with other classes in that collection.
    /// </summary>
    [Collection("database")]
    public class ConnectionTests
    {
        /// <summary>
        /// Injected by xunit; every reload in these tests goes through a new db.Connect() call
        /// rather than reusing the tree that was saved.
        /// </summary>
        private readonly DatabaseFixture db;

        public ConnectionTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void ConnectionsOfTwoTypesWithConfigurationsAreStored()
        {
            BDNode bd = NewPlace(out Node place);
            place.NamePlace = "J5 place";
            ConnectsNode group = place.AddConnectionGroup();
            ConnectNode rs = group.NewConnection();
            rs.Name = "rs";
            ConnectNode tcp = group.NewConnection();
            tcp.Name = "tcp";
            // The descriptors come from the node's TypeConverter, so values set through them take
            // the same path as an edit in a property grid, side effects included.
            PropertyDescriptorCollection grid = TypeDescriptor.GetConverter(tcp).GetProperties(tcp);
            // GSM is chosen first so that MobileUsage can be switched on before the change to TCP.
            NodeConverterBase.Findproperty(grid, PropertyNames.NameProperty.ConnectionType).SetValue(tcp, bd.Dictionaries.TypesConnect.ConnectGSM);
            tcp.MobileUsage = true;
            // A type without mobile support clears mobile use.
            NodeConverterBase.Findproperty(grid, PropertyNames.NameProperty.ConnectionType).SetValue(tcp, bd.Dictionaries.TypesConnect.ConnectTCP);
            Assert.False(tcp.MobileUsage);
            ConnectConfigNode rsConfig = rs.NewCongiguration();
            Assert.NotEqual(0, rsConfig.PortName); // a free port, counted from 1
            rsConfig.PortName = 7;
            rsConfig.Speed = 19200;
            rsConfig.Parity = EParity.Two;
            ConnectConfigNode tcpConfig = tcp.NewCongiguration();
            tcpConfig.IPAddres = "192.0.2.5";
            tcpConfig.Port = 5001;
            tcp.ChangPropertyHandler = delegate { }; // the host's tree subscribes to this
            tcpConfig.ServerMode = false;
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            // Reading from a new connection, by place id, shows what reached the database rather
            // than what stayed in memory.
            ConnectsNode loaded = Group(db.Connect(), place.id);
            // Indexing a ConnectNode with [0] returns its first configuration, whose ParentConnect
            // leads back to the connection.
            ConnectConfigNode rsBack = loaded.ChildNod.OfType<ConnectNode>().Single(c => c.Name == "rs")[0];
            // The test never set a type on "rs", so RS232 is the type a new connection is saved
            // and loaded with.
            Assert.Equal(ConnectType.enTypeConnect.RS232, rsBack.ParentConnect.TypeConnect);
            // Comparing object arrays checks all three values in one assertion and reports them
            // together on failure.
            Assert.Equal(new object[] { 7, 19200, EParity.Two }, new object[] { rsBack.PortName, rsBack.Speed, rsBack.Parity });
            ConnectConfigNode tcpBack = loaded.ChildNod.OfType<ConnectNode>().Single(c => c.Name == "tcp")[0];
            Assert.Equal(ConnectType.enTypeConnect.TCP, tcpBack.ParentConnect.TypeConnect);
            Assert.Equal(new object[] { "192.0.2.5", 5001, false }, new object[] { tcpBack.IPAddres, tcpBack.Port, tcpBack.ServerMode });
        }

        [Fact]
        public void ControllersOfBothTypesAreStoredAndTheSecondTakesItsStructure()
        {
            BDNode bd = NewPlace(out Node place);
            USPDNode uspd = place.AddUSPD();
            uspd.Name = "u1";
            uspd.Port = 30123;
            uspd.IdentUspd = "J6IDENT";
            uspd.SlaveOn = false;
            // The chain creates a connection, a configuration and a device of type 1, then gives
            // the device the address "21".
            uspd.NewConnection().NewCongiguration().NewDevice(1).Numbe = "21";
            USPDNode2 uspd2 = place.AddUSPD2();
            uspd2.Name = "u2";
            uspd2.API_IPAddress = "127.0.0.1";
            // The port is chosen now and is the one the stub controller is told to listen on
            // later.
            uspd2.Port = FreePort();
            uspd2.Login = "admin";
            uspd2.Paswprd = "secret";
            uspd2.NewConnection().NewCongiguration().NewDevice(2).Numbe = "22";
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            Node loaded = db.Connect().Places.ChildNod.OfType<Node>().Single(p => p.id == place.id);
            USPDNode u1 = loaded.ChildNod.OfType<USPDNode>().Single();
            // Port is boxed as ushort, so the expected 30123 is cast to match; a boxed int would
            // not equal it.
            Assert.Equal(new object[] { "u1", (ushort)30123, "J6IDENT", false }, new object[] { u1.Name, u1.Port, u1.IdentUspd, u1.SlaveOn });
            Assert.Equal("21", u1.ChildNod.OfType<ConnectNode>().Single()[0].Devices.Single().Numbe);
            // The type-1 configuration XML: connection, configuration, device.
            Assert.Equal("21", u1.GetStruct().SelectSingleNode("/Configuration/TepElement/TepElement/TepElement/@NetAddres").Value);
            // A device whose type is gone from the dictionary loads, and is written with type -1.
            using (var connection = new Npgsql.NpgsqlConnection(db.ConnectionString))
            {
                connection.Open();
                // The SQL goes straight to the device table, bypassing the node tree, to give the
                // device a type id that the dictionary lacks.
                var command = new Npgsql.NpgsqlCommand("update device set typedevice_device = @type where deviceid = @id", connection);
                command.Parameters.AddWithValue("type", 999);
                command.Parameters.AddWithValue("id", u1.ChildNod.OfType<ConnectNode>().Single()[0].Devices.Single().id);
                command.ExecuteNonQuery();
                // The tree is loaded again so that the changed row is read.
                USPDNode orphan = db.Connect().Places.ChildNod.OfType<Node>().Single(p => p.id == place.id).ChildNod.OfType<USPDNode>().Single();
                Assert.Equal("-1", orphan.GetStruct().SelectSingleNode("/Configuration/TepElement/TepElement/TepElement/@TypeDevice").Value);
                // The same command is run again with type 1, putting a valid type back in the
                // shared database.
                command.Parameters["type"].Value = 1;
                command.ExecuteNonQuery();
            }
            // u2 comes from the tree loaded before the SQL change.
            USPDNode2 u2 = loaded.ChildNod.OfType<USPDNode2>().Single();
            // uspd2.Port is the value FreePort returned, so it is compared as it was assigned.
            Assert.Equal(new object[] { "u2", "127.0.0.1", uspd2.Port, "admin", "secret" }, new object[] { u2.Name, u2.API_IPAddress, u2.Port, u2.Login, u2.Paswprd });
            Assert.Equal("22", u2.Connects.Single()[0].Devices.Single().Numbe);

            // The structure goes to the stand-in controller, which knows admin/secret.
            string store = Path.GetTempFileName();
            // GetTempFileName creates the file, and deleting it means that its later existence
            // proves the stub wrote it.
            File.Delete(store);
            string stub = System.AppDomain.CurrentDomain.BaseDirectory;
            // Climbs up from the test binaries' directory, one parent at a time, until a directory
            // holds stubs/uspd_stub.py.
            while (!File.Exists(Path.Combine(stub, "stubs", "uspd_stub.py")))
                stub = Path.GetDirectoryName(stub);
            stub = Path.Combine(stub, "stubs", "uspd_stub.py");
            // Runs python3 without the shell and passes the port, the output file and the only
            // login and password the stub accepts.
            using (Process controller = Process.Start(new ProcessStartInfo("python3", $"{stub} --port {u2.Port} --store {store} --login admin --password secret") { UseShellExecute = false }))
            {
                try
                {
                    // Polls at most 100 times, 100 ms apart (about 10 seconds), until the stub
                    // accepts a TCP connection.
                    for (int i = 0; i < 100 && !Listening(u2.Port); i++)
                        Thread.Sleep(100);
                    u2.Paswprd = "wrong";
                    // With the wrong password the controller answers 401 and, as the next line
                    // checks, writes nothing.
                    Assert.Equal(HttpStatusCode.Unauthorized, u2.set_struct(null, null));
                    Assert.False(File.Exists(store));
                    u2.Paswprd = "secret";
                    // The same call with the right password returns 200 and makes the stub write
                    // the store file.
                    Assert.Equal(HttpStatusCode.OK, u2.set_struct(null, null));
                    JObject stored = JObject.Parse(File.ReadAllText(store));
                    // The JSON path leads to the first device of the first configuration of the
                    // first connection; its Address is the "22" set on the node.
                    Assert.Equal("22", (string)stored["Connections"][0]["Configs"][0]["Devices"][0]["Address"]);
                    // DeviceType 2 matches the NewDevice(2) call that created this device.
                    Assert.Equal(2, (int)stored["Connections"][0]["Configs"][0]["Devices"][0]["DeviceType"]);
                }
                finally
                {
                    // The finally block kills the stub and removes its file even when an assertion
                    // above fails.
                    controller.Kill();
                    File.Delete(store);
                }
            }
        }

        [Fact]
        public void DeviceWithTypeAddressAndExtraPropertiesIsStored()
        {
            BDNode bd = NewPlace(out Node place);
            ConnectConfigNode config = place.AddConnectionGroup().NewConnection().NewCongiguration();
            DeviceNode device = config.NewDevice(1);
            PropertyDescriptorCollection grid = TypeDescriptor.GetConverter(device).GetProperties(device);
            // The device type is set through its grid descriptor, so the type's parameters come
            // with it, as the check further down shows.
            NodeConverterBase.Findproperty(grid, PropertyNames.NameProperty.TypeDevice).SetValue(device, bd.Dictionaries.TypesDevice.GetDeviceByID(2));
            NodeConverterBase.Findproperty(grid, PropertyNames.NameProperty.DeviceNumber).SetValue(device, "33");
            // Extra properties are looked up in the grid by display name; after reload they are
            // read back under the SerialNumbe and DateLastCheck keys.
            grid["Серийный номер"].SetValue(device, "SN-1");
            grid["Последняя поверка"].SetValue(device, new System.DateTime(2025, 3, 4, 10, 20, 0));
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            device = Device(db.Connect(), place.id);
            Assert.Equal(new object[] { 2, "33", "SN-1", new System.DateTime(2025, 3, 4, 10, 20, 0) }, new object[] { device.TypDev, device.Numbe,
                device.PropertyDevice[PropertyDevBase.enAdditionPropDev.SerialNumbe].Value, device.PropertyDevice[PropertyDevBase.enAdditionPropDev.DateLastCheck].Value });
            // The parameters taken from type 2 have types 4 and 5; sorting makes the check
            // independent of load order.
            Assert.Equal(new[] { 4, 5 }, device.Parameters.Select(p => p.Type.id).OrderBy(i => i));
            // A stored property changes, another one is given to the stored device.
            grid = TypeDescriptor.GetConverter(device).GetProperties(device);
            grid["Серийный номер"].SetValue(device, "SN-2");
            grid["Производитель"].SetValue(device, "Maker");
            // FindBDNode walks up from the device to the root node, which performs the save.
            Assert.Equal(Storgs.StorageResponce.OK, Utils.Navigator.FindBDNode(device).Save());

            device = Device(db.Connect(), place.id);
            Assert.Equal(new object[] { "SN-2", "Maker" }, new object[] { device.PropertyDevice[PropertyDevBase.enAdditionPropDev.SerialNumbe].Value,
                device.PropertyDevice[PropertyDevBase.enAdditionPropDev.NameDevelop].Value });
        }

        [Fact]
        public void ResourceParameterBoundToADeviceChannelThroughTheCascadingListsIsStored()
        {
            BDNode bd = NewPlace(out Node place);
            // Resource type 2 gets a group, and then a parameter of type 288.
            ResourceGroup group = place.NewResource(bd.Dictionaries.TypesResource.TypeResource.Single(t => t.id == 2)).NewResourceGroup();
            ResourceParameter parameter = group.NewResourceParametr(group.Type.ChildNod.Cast<TypeResourceParameter>().Single(p => p.id == 288));
            ConnectNode connect = place.AddConnectionGroup().NewConnection();
            connect.NewCongiguration().NewDevice(1).Numbe = "44";

            // PointNod holds the parameter's binding to a connection, a device and one of its
            // channels.
            PointNode point = parameter.PointNod;
            PropertyDescriptorCollection grid = TypeDescriptor.GetConverter(point).GetProperties(point);
            PropertyDescriptor connects = NodeConverterBase.Findproperty(grid, PropertyNames.NameProperty.ConnectPoint);
            // The new connection has to appear among the values the connection list offers.
            Assert.Contains(connect, connects.Converter.GetStandardValues().Cast<object>());
            // Choosing the connection also sets the current device, the one with address "44".
            connects.SetValue(point, connect); // the configuration and the device follow
            Assert.Equal("44", point.CurrentDevice.Numbe);
            // The grid is fetched again after the connection is set, so the channel descriptor is
            // taken with the device already chosen.
            grid = TypeDescriptor.GetConverter(point).GetProperties(point);
            PropertyDescriptor channels = NodeConverterBase.Findproperty(grid, PropertyNames.NameProperty.ParametrDevicePoint);
            // The seed's channel types are not marked readable, so the list offers none of them.
            channels.SetValue(point, point.CurrentDevice.Parameters.Single(c => c.Type.id == 3));
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            // FindNodeConfType collects every ParametrRes node under the places, and the id then
            // selects this test's parameter.
            ResourceParameter loaded = Utils.Navigator.FindNodeConfType(db.Connect().Places, NodeConfig.TypeNodeConfig.ParametrRes)
                .Cast<ResourceParameter>().Single(p => p.id == parameter.id);
            Assert.Equal(3, loaded.PointNod.SelectDeviceParametr.Type.id);
            Assert.Equal("44", loaded.PointNod.CurrentDevice.Numbe);
        }

        [Fact]
        public void ControllerTemplateOnAConnectionUnderAUspdIsStored()
        {
            BDNode bd = NewPlace(out Node place);
            ConnectNode connect = place.AddUSPD().NewConnection();
            // Creates the controller template on this connection, under a type-1 USPD.
            connect.CreatePlCConfig_Util();
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            Node loaded = db.Connect().Places.ChildNod.OfType<Node>().Single(p => p.id == place.id);
            DeviceNode device = loaded.ChildNod.OfType<USPDNode>().Single().ChildNod.OfType<ConnectNode>().Single()[0].Devices.Single();
            Assert.Equal(223, device.TypDev);
            // The template adds exactly one child place, of place type 14.
            Node plc = loaded.ChildNodes.Single();
            Assert.Equal(14, plc.TypePlace.id);
            ResourceParameter[] parameters = plc.Resource.Single(r => r.Type.id == 13).GroupParametrs.SelectMany(g => g.Parameters).ToArray();
            // Each row pairs a device channel type (column 0) with a resource parameter type
            // (column 1), as the loop below reads it.
            int[,] relation = connect.releation_PLC;
            // One resource parameter is expected for each row.
            Assert.Equal(relation.GetLength(0), parameters.Length);
            for (int i = 0; i < relation.GetLength(0); i++)
            {
                // For row i, the parameter of type relation[i, 1] has to be bound to the
                // template's device and to channel type relation[i, 0].
                PointNode point = parameters.Single(p => p.Type.id == relation[i, 1]).PointNod;
                Assert.Equal(new[] { device.id, relation[i, 0] }, new[] { point.CurrentDevice.id, point.SelectDeviceParametr.Type.id });
            }

            // The controller's list pane: the USPD-archive tasks of its bound parameters; one set there is saved.
            TaskParametr[] listed = loaded.ChildNod.OfType<USPDNode>().Single().GetListView().Single().Nodes.Cast<TaskParametr>().ToArray();
            Assert.Equal(parameters.Length, listed.Length);
            // Each parameter's task object has to appear in the pane's list.
            Assert.All(parameters, p => Assert.Contains(p.UspdFlashParametrTasks, listed));
            // "Hourly" is set through the task's grid descriptor and then saved from the loaded
            // tree's root.
            TypeDescriptor.GetConverter(listed[0]).GetProperties(listed[0])["Hourly"].SetValue(listed[0], true);
            Assert.Equal(Storgs.StorageResponce.OK, Utils.Navigator.FindBDNode(loaded).Save());
            // The parameter owning the edited task is found so it can be looked up by id after the
            // reload.
            ResourceParameter owner = parameters.Single(p => p.UspdFlashParametrTasks == listed[0]);
            Assert.True(Utils.Navigator.FindNodeConfType(db.Connect().Places, NodeConfig.TypeNodeConfig.ParametrRes).Cast<ResourceParameter>()
                .Single(p => p.id == owner.id).UspdFlashParametrTasks.Tasks[TaskTypes.Hourly].Activ);
        }

        /// <summary>
        /// Returns the only device of the first configuration of the first connection in the
        /// place's connection group.
        /// </summary>
        private static DeviceNode Device(BDNode bd, int placeId)
        {
            return Group(bd, placeId)[0][0].Devices.Single();
        }

        /// <summary>
        /// Binding to port 0 makes the operating system pick a free loopback port, and Stop
        /// releases it for the stub.
        /// </summary>
        private static ushort FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A TCP connection that succeeds means something listens, and it is closed at once; a
        /// refused connect raises SocketException, which is reported as false.
        /// </summary>
        private static bool Listening(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// A new place, of the first place type of the seed.
        /// </summary>
        private BDNode NewPlace(out Node place)
        {
            // Returns the root used for Save, along with the new place through the out parameter.
            BDNode bd = db.Connect();
            place = bd.Places.NewPlace();
            return bd;
        }

        /// <summary>
        /// Single throws unless the place has exactly one connection group.
        /// </summary>
        private static ConnectsNode Group(BDNode bd, int placeId)
        {
            return bd.Places.ChildNod.OfType<Node>().Single(p => p.id == placeId).ChildNod.OfType<ConnectsNode>().Single();
        }
    }
}
