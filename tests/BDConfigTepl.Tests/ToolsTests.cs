using System;
using System.ComponentModel;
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
    [Collection("database")]
    public class ToolsTests
    {
        private readonly DatabaseFixture db;

        public ToolsTests(DatabaseFixture db)
        {
            this.db = db;
        }

        /// <summary>
        /// A place of a new place type with a file and a map-coordinates extra property, saved.
        /// </summary>
        private Node SavedPlace(string name)
        {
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
            return db.Connect().Places.ChildNodes.Single(p => p.NamePlace == name);
        }

        [Fact]
        public void FileAttachedToAPlacePropertyIsSavedAndDownloaded()
        {
            Node place = SavedPlace("Файл");
            BDNode bd = place.Dictionaries.ParentBDNode;
            AdditionProperty file = place.AdditionalPropertys.Single(p => p.TypeProp.TypeValue == TypeValueBD.FileBinary);
            PropertyDescriptor row = TypeDescriptor.GetConverter(place).GetProperties(place)[file.Name];
            Assert.IsType<FileLoadEditor>(row.GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
            byte[] bytes = { 0, 1, 2, 250, 255 };
            place.LoadFiles.Add(file, bytes);
            row.SetValue(place, "passport.bin");
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            place = db.Connect().Places.ChildNodes.Single(p => p.NamePlace == "Файл");
            file = place.AdditionalPropertys.Single(p => p.TypeProp.TypeValue == TypeValueBD.FileBinary);
            Assert.Equal("passport.bin", file.ValueString);
            Assert.Equal(bytes, place.Dictionaries.ParentBDNode.bdconnect.GetAdditionPlaceProperties_data(file.id));
        }

        [Fact]
        public void MapDialogTilesLoadAndTheClickedPointIsSavedAsThePlaceCoordinates()
        {
            // The resources the dialog and its map viewer load when they are built.
            Assert.IsType<PointF>(new ComponentResourceManager(typeof(GeoCoordDialog)).GetObject("map.CenterCoord"));
            Assert.IsType<Bitmap>(new ComponentResourceManager(typeof(OpenStreetMapViewer)).GetObject("s2583654498"));

            // The four tiles of the dialog's first view (zoom 1) all come from a local tile server.
            var server = new HttpListener();
            int port = 18000 + Environment.TickCount % 1000;
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            var png = new MemoryStream();
            new Bitmap(256, 256).Save(png, ImageFormat.Png);
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    try
                    {
                        HttpListenerContext request = server.GetContext();
                        request.Response.ContentLength64 = png.Length;
                        request.Response.OutputStream.Write(png.ToArray(), 0, (int)png.Length);
                        request.Response.Close();
                    }
                    catch (HttpListenerException) { }
                }
            }) { IsBackground = true }.Start();
            var tiles = new TileManager("http://127.0.0.1:" + port);
            Bitmap loading = tiles.GetTile(1, 0, 0).Image;
            for (int wait = 0; wait < 100 && new[] { 0, 1 }.SelectMany(x => new[] { 0, 1 }.Select(y => tiles.GetTile(1, x, y))).Any(t => t.Image == loading); wait++)
                Thread.Sleep(100);
            Assert.All(new[] { 0, 1 }.SelectMany(x => new[] { 0, 1 }.Select(y => tiles.GetTile(1, x, y))), t => Assert.NotSame(loading, t.Image));
            tiles.FinalizePool();
            server.Stop();

            Node place = SavedPlace("Карта");
            AdditionProperty geo = place.AdditionalPropertys.Single(p => p.TypeProp.TypeValue == TypeValueBD.GeoCoords);
            PropertyDescriptor row = TypeDescriptor.GetConverter(place).GetProperties(place)[geo.Name];
            Assert.IsType<GeoCoordPropertyEditor>(row.GetEditor(typeof(UITypeEditor)));
            // A click at tile point (1.3, 0.6) of zoom 1 as the viewer turns it into a coordinate,
            // stored as the dialog's OK stores it, and set through the grid row.
            PointF clicked = TileMath.TileToLatLng(1, new PointF(1.3f, 0.6f));
            row.SetValue(place, new GeoCoords { Lat = clicked.X, Lon = clicked.Y });
            Assert.Equal(Storgs.StorageResponce.OK, place.Dictionaries.ParentBDNode.Save());

            place = db.Connect().Places.ChildNodes.Single(p => p.NamePlace == "Карта");
            geo = place.AdditionalPropertys.Single(p => p.TypeProp.TypeValue == TypeValueBD.GeoCoords);
            var saved = (GeoCoords)TypeDescriptor.GetConverter(place).GetProperties(place)[geo.Name].GetValue(place);
            // The dialog opens with its marker where the click was.
            PointF marker = TileMath.LatLngToTile(1, saved.ToPoint());
            Assert.Equal(1.3, marker.X, 3);
            Assert.Equal(0.6, marker.Y, 3);
        }
    }
}
