/*
 * Integration tests against a shared database fixture: each test builds and saves its own places
 * through the object model, reconnects and checks what comes back. They cover the XML export of
 * the structure, the place, sensor and device searches, and the web server settings file. They
 * also cover a parameter's archive, journal, contingency and error records, files attached to
 * place properties, and map tiles with the coordinates property. SavedPlace makes a place type
 * with a file property and a coordinates property, plus a place of that type.
 * SavedPlaceWithDeviceAndSensor adds a device and a parameter with a first sensor. Places are told
 * apart by name, so each test uses its own.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using BDConfigTepl.Geo;
using ConvertorsEdit;
using OpenStreetMap;
using Xunit;

namespace BDConfigTepl.Tests
{
    /// <summary>
    /// The collection groups these tests with others sharing DatabaseFixture, so they use one
    /// database, and xUnit runs tests of one collection one after another.
    /// </summary>
    [Collection("database")]
    public class ToolsTests
    {
        private readonly DatabaseFixture db;

        public ToolsTests(DatabaseFixture db)
        {
            this.db = db;
        }

        /// <summary>
        /// A saved place of a new place type with a file and a map-coordinates extra property.
        /// </summary>
        private Node SavedPlace(string name)
        {
            // The type is saved first and looked up again by name through a new connection before
            // the place refers to it; Single throws if the database already holds a type of the
            // same name.
            BDNode bd = db.Connect();
            TypePlaceNode type = bd.Dictionaries.TypesPlace.NewTypePlace();
            type.DisplayName = name;
            TypePlaceAdditionProperty file = type.AdditionProperties.NewPropertyTypePlace();
            file.DisplayName = "Паспорт";
            file.TypeValue = TypeValueBD.FileBinary;
            TypePlaceAdditionProperty geo = type.AdditionProperties.NewPropertyTypePlace();
            geo.DisplayName = "Координаты";
            geo.TypeValue = TypeValueBD.GeoCoords;
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            bd = db.Connect();
            type = bd.Dictionaries.TypesPlace.TypePlaces.Single(t => t.DisplayName == name);
            Node place = bd.Places.NewPlace();
            place.TypePlace = type;
            place.NamePlace = name;
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            // The place is read back through a fresh connection, so callers see what storage holds
            // rather than the objects built here.
            return db.Connect().Places.ChildNodes.Single(p => p.NamePlace == name);
        }

        /// <summary>
        /// A saved place with a device (net address and serial number) on a connection, and a
        /// resource parameter with a first sensor (serial number).
        /// </summary>
        private Node SavedPlaceWithDeviceAndSensor(string name)
        {
            Node place = SavedPlace(name);
            // The database node is taken from the place, so the device, parameter and sensor type
            // are saved on the connection the place came from.
            BDNode bd = place.Dictionaries.ParentBDNode;
            bd.Dictionaries.TypesSensor.NewTypeSensor().DisplayName = name;
            DeviceNode device = place.AddConnectionGroup().NewConnection().NewCongiguration().NewDevice(1);
            device.Numbe = name + "-17";
            device.PropertyDevice[PropertysDevices.PropertyDevBase.enAdditionPropDev.SerialNumbe].Value = name + "-D";
            ResourceParameter parameter = place.NewResource().NewResourceGroup().NewResourceParametr();
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            // After the reload the parameter is found again and its first sensor type set; the
            // sensor's serial number is written only then, through FirstSen.
            bd = db.Connect();
            place = bd.Places.ChildNodes.Single(p => p.NamePlace == name);
            parameter = Utils.Navigator.GetResParamFromPlace(place, true).Single();
            parameter.TypeFirstSen = bd.Dictionaries.TypesSensor.ChildNod.Cast<TypeSensor>().Single(t => t.DisplayName == name);
            parameter.FirstSen.PropertySensor[PropertysDevices.PropertyDevBase.enAdditionPropDev.SerialNumbe].Value = name + "-S";
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            return db.Connect().Places.ChildNodes.Single(p => p.NamePlace == name);
        }

        [Fact]
        public void StructureXmlHoldsThePlacesConnectionsAndDevices()
        {
            Node place = SavedPlaceWithDeviceAndSensor("Экспорт");
            DeviceNode device = place.Connects[0][0].Devices.Single();
            System.Xml.XmlDocument xml = ConnectBDConfig.GetFullStructXML(place.Dictionaries.ParentBDNode);
            // Each call gives a '//' path matching a TepElement by node type number and id;
            // chaining them matches a descendant of a descendant, so the next assertion checks
            // that place, connection, configuration and device nest in that order.
            string Element(NodeConfig node) => "//TepElement[@typ='" + (int)node.NodeType + "' and @id='" + node.id + "']";
            Assert.NotNull(xml.SelectSingleNode(Element(place) + "/Property[@name='Name' and @Value='Экспорт']"));
            Assert.NotNull(xml.SelectSingleNode(Element(place) + Element(place.Connects[0]) + Element(device.ParentConfigNode) + Element(device)));
            Assert.Contains("Экспорт-17", xml.SelectSingleNode(Element(device)).Attributes["displayname"].Value);
            // The document element has one child per place in the database, including places saved
            // by other tests.
            Assert.Equal(db.Connect().Places.ChildNodes.Length, xml.DocumentElement.ChildNodes.Count);
        }

        [Fact]
        public void SearchesFindTheSavedPlaceSensorAndDeviceAndNothingForAnotherValue()
        {
            Node place = SavedPlaceWithDeviceAndSensor("Поиск");
            DeviceNode device = place.Connects[0][0].Devices.Single();
            ConnectBDConfig connect = place.Dictionaries.ParentBDNode.bdconnect;
            const int serialNumber = (int)PropertysDevices.PropertyDevBase.enAdditionPropDev.SerialNumbe;

            // The search term is lower case while the name is 'Поиск', so the match is expected
            // not to depend on case.
            Assert.Equal(place.id, connect.SearchPlace("name_place", "поиск").Rows.Cast<DataRow>().Single()["techmlid_place"]);
            DataRow sensor = connect.SearchForFirstSensor(serialNumber, "Поиск-S").Rows.Cast<DataRow>().Single();
            Assert.Equal(Utils.Navigator.GetResParamFromPlace(place, true).Single().id, sensor["prp_id"]);
            // The test expects -1 in place of a property number to search by sensor id, here the
            // id returned by the search above.
            Assert.Single(connect.SearchForFirstSensor(-1, sensor["sensorid"].ToString()).Rows);
            Assert.Equal(device.id, connect.SearchForDevice(serialNumber, "Поиск-D").Rows.Cast<DataRow>().Single()["deviceid"]);
            // Likewise -1 searches devices by id, and -2 by their number, which the next line
            // finds as 'Поиск-17'.
            Assert.Equal(device.id, connect.SearchForDevice(-1, device.id.ToString()).Rows.Cast<DataRow>().Single()["deviceid"]);
            Assert.Single(connect.SearchForDevice(-2, "Поиск-17").Rows);

            Assert.Empty(connect.SearchPlace("name_place", "Нет такого").Rows);
            Assert.Empty(connect.SearchForFirstSensor(serialNumber, "Нет такого").Rows);
            // The text 'NULL' is expected to match nothing, like any other value not stored.
            Assert.Empty(connect.SearchForFirstSensor(serialNumber, "NULL").Rows);
            Assert.Empty(connect.SearchForDevice(serialNumber, "Нет такого").Rows);
            Assert.Empty(connect.SearchForDevice(-2, "Нет такого").Rows);
        }

        [Fact]
        public void WebServerDatabaseChosenInTheGridIsWrittenToTheSettingsFileAndReadBack()
        {
            string file = Path.GetTempFileName();
            // The file starts with the ten keys all empty, so the values checked below can only
            // have been written by the web server node.
            File.WriteAllText(file, "<settings><param>" + string.Concat(new[] { "sv_server_build", "sv_adm_user_name", "sv_adm_user_pass",
                "sv_color_theme", "sv_keep_alive", "sv_db_host", "sv_db_port", "sv_db_name", "sv_db_user", "sv_db_pass" }
                .Select(k => "<p key=\"" + k + "\" value=\"\"/>")) + "</param></settings>");
            var configurator = new BDConfigator();
            configurator.RootNodes.AddBase(new BDInfo("127.0.0.1", 5432, "first", "postgres", "one", "Первая", ""));
            configurator.RootNodes.AddBase(new BDInfo("127.0.0.1", 5433, "second", "web", "two", "Вторая", ""));
            var web = new WebServerNode(configurator.RootNodes) { FileName = file };
            PropertyDescriptor row = NodeConverterBase.Findproperty(TypeDescriptor.GetConverter(web).GetProperties(web), 208);
            // Converting 'second' through the row's own converter gives the value the grid sets
            // when that base is chosen; setting it writes the settings file.
            row.SetValue(web, row.Converter.ConvertFrom("second"));

            var settings = new BELRINIA.WebServer.Core.Settings { FileName = file };
            // Settings reads the file apart from the node and finds the host, port 5433, name,
            // user and password of the second base.
            Assert.Equal(new[] { "127.0.0.1", "5433", "second", "web", "two" }, new[] { "sv_db_host", "sv_db_port", "sv_db_name", "sv_db_user", "sv_db_pass" }.Select(settings.Get));
            web = new WebServerNode(configurator.RootNodes) { FileName = file };
            row = NodeConverterBase.Findproperty(TypeDescriptor.GetConverter(web).GetProperties(web), 208);
            // A new node reading the same file shows the choice again as 'second'.
            Assert.Equal("second", row.Converter.ConvertTo(row.GetValue(web), typeof(string)));
        }

        [Fact]
        public void ArchiveValuesOfAParameterAreWrittenReadCorrectedAndDeleted()
        {
            ResourceParameter parameter = Utils.Navigator.GetResParamFromPlace(SavedPlaceWithDeviceAndSensor("Архив"), true).Single();
            ConnectBDConfig connect = parameter.ParentResourceGroup.ParentResource.ParentNod.Dictionaries.ParentBDNode.bdconnect;
            var start = new DateTime(2024, 3, 1);
            // values reads the type 1 archive values of the parameter over one day from start, in
            // the order the query returns them.
            Func<double[]> values = () => parameter.GetArhivMany(1, start, start.AddDays(1)).Tabb.Rows.Cast<DataRow>().Select(r => (double)r["val"]).ToArray();

            Assert.True(connect.InsertArhiv(start, 1.5, 1, parameter.id));
            Assert.True(connect.InsertArhivs(new[] { "2024-03-01 01:00", "2024-03-01 02:00" }, new[] { "2.5", "3.5" }, 1, parameter.id));
            Assert.True(connect.UpdateArhivs(new[] { "2024-03-01 02:00" }, new[] { "4.5" }, 1, parameter.id));
            Assert.True(connect.InsertArhiv(start, 9, 2, parameter.id));
            // Worked example: 1.5 at 00:00 and 2.5 at 01:00, plus 3.5 at 02:00 that the update
            // turned into 4.5; the 9 written with type 2 does not appear among type 1 values.
            Assert.Equal(new[] { 1.5, 2.5, 4.5 }, values());
            parameter.CorrectArhiv(start.AddHours(1), 10);
            // The correction added 10 to the values from 01:00 on, so 2.5 became 12.5 and 4.5
            // became 14.5, while 1.5 before it stayed.
            Assert.Equal(new[] { 1.5, 12.5, 14.5 }, values());
            // The last type 1 date is the 02:00 record.
            Assert.Equal(new[] { start.AddHours(2) }, connect.GetLastDates(new[] { parameter.id }, 1));
            Assert.True(connect.DeleteArhivs(new[] { parameter.id }, new[] { 1 }, start, start.AddHours(1)));
            // Deleting from 00:00 to 01:00 removed both 1.5 and 12.5, so both ends of the range
            // are included; only 14.5 at 02:00 is left.
            Assert.Equal(new[] { 14.5 }, values());

            Assert.True(connect.InsertJournal(3, "Журнал", parameter.id, start, start.AddMinutes(5), "событие", 1));
            Assert.Equal("событие", connect.GetJournalMany(new[] { parameter.id }, start, start.AddDays(1)).Rows.Cast<DataRow>().Single()["string_desc"]);
            // The last journal date of type 3 is the first of the two dates passed to
            // InsertJournal.
            Assert.Equal(start, connect.GetLastDataJrn(parameter.id, 3));
            Assert.True(connect.InsertArhivContingency(parameter.id, 0, start, start, 1, "описание", "комментарий", true));
            Assert.True(connect.InsertContingencyComment(parameter.id, start, "оператор", "комментарий", "описание"));
            Assert.Equal("оператор", connect.GetContingencyComments(new[] { parameter.id.ToString() }).Rows.Cast<DataRow>().Single()["Operator"]);
            Assert.True(connect.InsertArhivError(parameter.id, start, 3));
            Assert.True(connect.InsertArhivError(parameter.id, start.AddHours(1), 7));
            // With two error records for the parameter, the code of the later one, 7, is returned.
            Assert.Equal(7, connect.GetArhivErrors()[parameter.id]);
            Assert.True(connect.RemoveOldLogsErrorRead(start.AddDays(1)));
            // Removing logs older than a day after start leaves no error entry for the parameter.
            Assert.False(connect.GetArhivErrors().ContainsKey(parameter.id));
        }

        [Fact]
        public void FileAttachedToAPlacePropertyIsSavedAndDownloaded()
        {
            Node place = SavedPlace("Файл");
            BDNode bd = place.Dictionaries.ParentBDNode;
            AdditionProperty file = place.AdditionalPropertys.Single(p => p.TypeProp.TypeValue == TypeValueBD.FileBinary);
            PropertyDescriptor row = TypeDescriptor.GetConverter(place).GetProperties(place)[file.Name];
            Assert.IsType<FileLoadEditor>(row.GetEditor(typeof(UITypeEditor)));
            // The bytes include 0 and 255, so both ends of the byte range must survive storage
            // unchanged.
            byte[] bytes = { 0, 1, 2, 250, 255 };
            // The content goes into LoadFiles and the grid row gets only the file name; after
            // saving and reloading, the name is the property's ValueString and the bytes are
            // fetched by property id.
            place.LoadFiles.Add(file, bytes);
            row.SetValue(place, "passport.bin");
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            place = db.Connect().Places.ChildNodes.Single(p => p.NamePlace == "Файл");
            file = place.AdditionalPropertys.Single(p => p.TypeProp.TypeValue == TypeValueBD.FileBinary);
            Assert.Equal("passport.bin", file.ValueString);
            bd = place.Dictionaries.ParentBDNode;
            Assert.Equal(bytes, bd.bdconnect.GetAdditionPlaceProperties_data(file.id));

            // Emptying the property drops the stored file.
            TypeDescriptor.GetConverter(place).GetProperties(place)[file.Name].SetValue(place, "");
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            Assert.Empty(bd.bdconnect.GetAdditionPlaceProperties_data(file.id));
        }

        [Fact]
        public void MapDialogTilesLoadAndTheClickedPointIsSavedAsThePlaceCoordinates()
        {
            // The resources the dialog and its map viewer load when they are built.
            Assert.IsType<PointF>(new ComponentResourceManager(typeof(GeoCoordDialog)).GetObject("map.CenterCoord"));
            Assert.IsType<Bitmap>(new ComponentResourceManager(typeof(OpenStreetMapViewer)).GetObject("s2583654498"));

            // The four tiles of the dialog's first view (zoom 1) come from the disk cache (0, 0) and a
            // local tile server, which refuses the tiles of zoom 2.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            var png = new MemoryStream();
            new Bitmap(256, 256).Save(png, ImageFormat.Png);
            int refused = 0;
            // The server thread answers every path under /2/ with 404 and counts it, and every
            // other path with the same blank 256 by 256 PNG.
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    try
                    {
                        HttpListenerContext request = server.GetContext();
                        if (request.Request.Url.AbsolutePath.StartsWith("/2/"))
                        {
                            // Interlocked is used because refused is written on this thread and
                            // read on the test thread.
                            Interlocked.Increment(ref refused);
                            request.Response.StatusCode = 404;
                            request.Response.Close();
                            continue;
                        }
                        request.Response.ContentLength64 = png.Length;
                        request.Response.OutputStream.Write(png.ToArray(), 0, (int)png.Length);
                        request.Response.Close();
                    }
                    catch (HttpListenerException) { }
                }
            }) { IsBackground = true }.Start();
            string cache = Path.Combine(Path.GetTempPath(), "tiles" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cache);
            // Only tile (0, 0) of zoom 1 is placed in the cache, so the other three tiles of the
            // view must come from the server.
            File.WriteAllBytes(Path.Combine(cache, "Zoom1x0x0.png"), png.ToArray());
            var tiles = new TileManager("http://127.0.0.1:" + port, cache);
            Func<TileItem[]> view = () => new[] { tiles.GetTile(1, 0, 0), tiles.GetTile(1, 0, 1), tiles.GetTile(1, 1, 0), tiles.GetTile(1, 1, 1) };
            // The image first returned for tile (0, 0) is kept as the placeholder; the loop polls
            // up to 100 times at 100 ms, about 10 seconds, until no tile shows it.
            Bitmap loading = view()[0].Image;
            for (int wait = 0; wait < 100 && view().Any(t => t.Image == loading); wait++)
                Thread.Sleep(100);
            Assert.All(view(), t => Assert.NotSame(loading, t.Image));
            // A refused tile is not asked for again until it is requested again.
            tiles.GetTile(2, 0, 0);
            // Up to 5 seconds are allowed for the first 404; the count is then taken after 500 ms
            // and must be unchanged 500 ms later, showing no retry on the manager's own.
            for (int wait = 0; wait < 50 && refused == 0; wait++)
                Thread.Sleep(100);
            Thread.Sleep(500);
            int asked = refused;
            Thread.Sleep(500);
            Assert.Equal(asked, refused);
            tiles.FinalizePool();
            Directory.Delete(cache, true);
            server.Stop();

            Node place = SavedPlace("Карта");
            AdditionProperty geo = place.AdditionalPropertys.Single(p => p.TypeProp.TypeValue == TypeValueBD.GeoCoords);
            PropertyDescriptor row = TypeDescriptor.GetConverter(place).GetProperties(place)[geo.Name];
            Assert.IsType<GeoCoordPropertyEditor>(row.GetEditor(typeof(UITypeEditor)));
            // A click at tile point (1.7, 0.6) of zoom 1 as the viewer turns it into a coordinate
            // (X = longitude 126, Y = latitude 58.2), stored as the dialog's OK stores it, and set
            // through the grid row.
            PointF clicked = TileMath.TileToLatLng(1, new PointF(1.7f, 0.6f));
            row.SetValue(place, new GeoCoords { Lat = clicked.Y, Lon = clicked.X });
            Assert.Equal(Storgs.StorageResponce.OK, place.Dictionaries.ParentBDNode.Save());

            place = db.Connect().Places.ChildNodes.Single(p => p.NamePlace == "Карта");
            geo = place.AdditionalPropertys.Single(p => p.TypeProp.TypeValue == TypeValueBD.GeoCoords);
            var saved = (GeoCoords)TypeDescriptor.GetConverter(place).GetProperties(place)[geo.Name].GetValue(place);
            // Only the leading '58.2' of the text form is compared, leaving the digits after it
            // free.
            Assert.StartsWith("58.2", saved.ToString());
            // The dialog opens with its marker where the click was.
            PointF marker = TileMath.LatLngToTile(1, saved.ToPoint());
            Assert.Equal(1.7, marker.X, 3);
            Assert.Equal(0.6, marker.Y, 3);
        }
    }
}
