/*
 * Renders a pannable, zoomable slippy-map view by stitching tiles from a TileManager into an
 * off-screen bitmap, then overlaying clickable labels and one marker. The centre coordinate and
 * zoom level drive every render. CalcDisplayCoords turns them into a tile range and a fractional
 * tile origin, and every pixel-to-coordinate conversion in the mouse handlers goes back through
 * that origin. Mouse gestures are tracked as a small state machine: a left press drags or clicks,
 * and a right press selects a rectangle. The control reports pointed, clicked, marked and
 * displayed-area coordinates through events that are subscribed without locks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace OpenStreetMap
{
    /// <summary>
    ///     Control for displaying maps
    /// </summary>
    public class OpenStreetMapViewer : UserControl
    {
        /// <summary>
        /// Backing delegates for the public events; a null field means no subscribers, and each is
        /// read once per raise through the null-conditional invoke.
        /// </summary>
        private CoordinateHandler coordinatePointedHandler;
        private CoordinateHandler coordinateClickedHandler;
        private CoordinatesHandler coordinatesMarkedHandler;
        private CoordinatesZoomHandler displayedAreaChangedHandler;
        private CoordinateHandler coordinateMarkedHandler;

        public delegate void CoordinateHandler(PointF coord);
        public delegate void CoordinatesHandler(PointF coord1, PointF coord2);
        public delegate void CoordinatesZoomHandler(PointF coord1, PointF coord2, int zoom);

        /// <summary>
        /// Gesture state: Drag begins on a left press, Select on a right press, and None holds
        /// between gestures; MouseMove and MouseUp branch on it.
        /// </summary>
        private enum MouseMode
        {
            None = 0,
            Drag = 1,
            Select = 2
        }

        public event CoordinateHandler CoordinatePointed
        {
            add => AddHandler(ref coordinatePointedHandler, value);
            remove => RemoveHandler(ref coordinatePointedHandler, value);
        }

        /// <summary>
        /// Lock-free subscribe: it reads the current delegate and builds the combined one, then
        /// stores it only if the field is still the value read. If another thread changed the field
        /// meanwhile, CompareExchange returns that other value and the loop retries, so no
        /// concurrent subscription is lost.
        /// </summary>
        private static void AddHandler<T>(ref T source, T a) where T : class, Delegate
        {
            T origVal, newVal;

            do
            {
                origVal = source;
                newVal = (T)Delegate.Combine(origVal, a);
            }
            while (System.Threading.Interlocked.CompareExchange(ref source, newVal, origVal) != origVal);
        }

        /// <summary>
        /// Same compare-and-retry loop for unsubscribing; Delegate.Remove returns the list
        /// unchanged when the handler was never added.
        /// </summary>
        private static void RemoveHandler<T>(ref T source, T a) where T : class, Delegate
        {
            T origVal, newVal;

            do
            {
                origVal = source;
                newVal = (T)Delegate.Remove(origVal, a);
            }
            while (System.Threading.Interlocked.CompareExchange(ref source, newVal, origVal) != origVal);
        }

        public event CoordinateHandler CoordinateClicked
        {
            add => AddHandler(ref coordinateClickedHandler, value);
            remove => RemoveHandler(ref coordinateClickedHandler, value);
        }

        public event CoordinatesHandler CoordinatesMarked
        {
            add => AddHandler(ref coordinatesMarkedHandler, value);
            remove => RemoveHandler(ref coordinatesMarkedHandler, value);
        }

        public event CoordinatesZoomHandler DisplayedAreaChanged
        {
            add => AddHandler(ref displayedAreaChangedHandler, value);
            remove => RemoveHandler(ref displayedAreaChangedHandler, value);
        }

        public event CoordinateHandler CoordinateMarked
        {
            add => AddHandler(ref coordinateMarkedHandler, value);
            remove => RemoveHandler(ref coordinateMarkedHandler, value);
        }

        /// <summary>
        /// Starts at 0 and afterwards changes only through the clamping Zoom setter.
        /// </summary>
        private int zoom;
        private Pen selectPen;
        private Bitmap bmp;
        private TileManager tileManager;
        private MouseMode mouseAction;
        private Label[] labels;
        private Label hoveredLabel;
        private PointF? markerCoords;
        /// <summary>
        /// Pixel of the last mouse press; it is the selection rectangle's anchor, the no-movement
        /// test for a click and the hit point for hoveredLabel.
        /// </summary>
        private Point selectOrigin;
        private Point selectDestination;
        private PointF centerCoord;
        /// <summary>
        /// Fractional tile coordinates of the view's top-left corner at the last render;
        /// OffsetsFromPoint and GetDisplayCoords both convert relative to it, so it must match the
        /// current centre and zoom.
        /// </summary>
        private PointF displayCoordPoint;
        private PointF displayCoordEndPoint;
        /// <summary>
        /// Geo-coordinate under the cursor at the mouse press; dragging keeps it under the cursor,
        /// and selection uses it as one corner.
        /// </summary>
        private PointF origin;
        /// <summary>
        /// Defaults span almost the whole map, with the larger Y at the top (85) and the smaller at
        /// the bottom (-85).
        /// </summary>
        private PointF topLeftCoord = new PointF(-179, 85);
        private PointF bottomRightCoord = new PointF(179, -85);
        private static readonly Brush labelBrush = new SolidBrush(Color.FromArgb(240, 236, 168));

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer checkLabelTimer;
        private System.Windows.Forms.PictureBox markerImage;

        public OpenStreetMapViewer()
        {
            InitializeComponent();

            selectPen = new Pen(Color.Black, 1);
            selectPen.DashStyle = DashStyle.Dash;

            SetDataProvider(DataProviders.OpenStreetMap);
        }

        /// <summary>
        /// Setting the mode also sets the cursor, so the cursor always shows the current gesture.
        /// </summary>
        private MouseMode MouseAction
        {
            get => mouseAction;
            set
            {
                mouseAction = value;
                switch (value)
                {
                    case MouseMode.None:
                        Cursor = Cursors.Hand;
                        break;
                    case MouseMode.Drag:
                        Cursor = Cursors.SizeAll;
                        break;
                    case MouseMode.Select:
                        Cursor = Cursors.Cross;
                        break;
                }
            }
        }

        /// <summary>
        ///     Tile-Manager, which provides the tiles for rendering
        /// </summary>
        public TileManager TileManager => tileManager;

        /// <summary>
        ///     Set the upper left corner geo-coordinate of the visible area
        /// </summary>
        public PointF TopLeftCoord
        {
            // The centre becomes the midpoint of this corner and the stored opposite corner, so
            // setting one corner uses whatever the other currently holds; for example, (-10, 50)
            // with (10, 40) gives the centre (0, 45). The zoom is then fitted to the two corners.
            set
            {
                if (topLeftCoord == value)
                    return;

                topLeftCoord = value;

                CenterCoord = new PointF((topLeftCoord.X + bottomRightCoord.X) / 2f, (topLeftCoord.Y + bottomRightCoord.Y) / 2f);
                Zoom = tileManager.GetOptimalZoomLevel(Size, topLeftCoord, bottomRightCoord);
            }
        }

        /// <summary>
        ///     Set the lower right corner geo-coordinate of the visible area
        /// </summary>
        public PointF BottomRightCoord
        {
            set
            {
                if (bottomRightCoord == value)
                    return;

                bottomRightCoord = value;

                CenterCoord = new PointF((topLeftCoord.X + bottomRightCoord.X) / 2f, (topLeftCoord.Y + bottomRightCoord.Y) / 2f);
                Zoom = tileManager.GetOptimalZoomLevel(Size, topLeftCoord, bottomRightCoord);
            }
        }

        /// <summary>
        ///     Get or set the center geo-coordinate of the displayed area
        /// </summary>
        public PointF CenterCoord
        {
            get => centerCoord;
            set
            {
                if (centerCoord == value)
                    return;

                centerCoord = value;
                // Re-renders right away, so every centre change redraws the bitmap and raises
                // DisplayedAreaChanged.
                renderMap(true);
            }
        }

        /// <summary>
        ///     Get or set the zoom level for rendering
        /// </summary>
        public int Zoom
        {
            get => zoom;
            set
            {
                // Clamps into the tile manager's range; for example, if MaxZoom were 18, setting
                // 20 stores 18. It re-renders even when the value is unchanged.
                zoom = (value < tileManager.MinZoom) ? tileManager.MinZoom : ((value > tileManager.MaxZoom) ? tileManager.MaxZoom : value);
                renderMap(true);
            }
        }

        /// <summary>
        ///     Get or set the geo-coordinate for a marker
        /// </summary>
        public PointF? MarkerCoords
        {
            get => markerCoords;
            set
            {
                if (markerCoords == value)
                    return;

                markerCoords = value;

                // The marked event fires only for a non-null coordinate; clearing the marker
                // redraws silently.
                if (value != null)
                    coordinateMarkedHandler?.Invoke(value.Value);

                renderMap(true);
            }
        }
        /// <summary>
        ///     Get the geo-coordinate of the upper left corner of the displayed area
        /// </summary>
        public PointF TopLeftDisplay => TileMath.TileToLatLng(zoom, displayCoordPoint);
        /// <summary>
        ///     Get the geo-coordinate of the lower right corner of the displayed area
        /// </summary>
        public PointF BottomRightDisplay => TileMath.TileToLatLng(zoom, displayCoordEndPoint);

        /// <summary>
        ///     Get the DataProvider, which is currently used as tile-source
        /// </summary>
        public string DataProvider => tileManager.DataProvider;

        /// <summary>
        ///     Get the directory for caching
        /// </summary>
        public string CacheDirectory => tileManager.CacheDirectory;

        /// <summary>
        ///     Get or set the labels to be displayd on the map
        /// </summary>
        public Label[] Labels
        {
            get => labels;
            set
            {
                if (value == labels)
                    return;

                labels = value;

                // Sorts primary labels ahead of the rest, and renderMap draws in array order, so
                // non-primary labels paint over primary ones. Array.Sort is unstable, so order
                // within each group is not kept.
                if (labels != null)
                    Array.Sort(labels, delegate (Label label1, Label label2) { return (label1.Primary == label2.Primary) ? 0 : (label1.Primary ? -1 : 1); });

                renderMap(true);
            }
        }

        /// <summary>
        ///     Set the default data provider and use the recommended default cache directory
        /// </summary>
        public void SetDefaultDataProvider()
        {
            // Puts the tile cache under Temp\TileCache below the startup path. When the entry
            // assembly's file name is "plugincontrol" in any case, it goes two directories higher
            // instead.
            string cacheDirectory = Application.StartupPath;

            if (System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().CodeBase).ToLower() == "plugincontrol")
                cacheDirectory += @"\..\..";

            SetDataProvider(DataProviders.OpenStreetMap, cacheDirectory + @"\Temp\TileCache");
        }

        /// <summary>
        ///     Set the current data provider and optionaly the cache directory
        /// </summary>
        /// <param name="dataProvider">Tile-Server URL</param>
        /// <param name="cacheDirectory">Set a cache directory for tiles or use null for no caching</param>
        public void SetDataProvider(string dataProvider, String cacheDirectory = null)
        {
            // On the first call, from the constructor, there is no old pool to finalize and no
            // render happens; later calls shut down the old manager's pool before replacing it.
            bool firstCall = (tileManager == null);

            if (!firstCall)
                tileManager.FinalizePool();

            tileManager = new TileManager(dataProvider, cacheDirectory);

            if (!firstCall)
                renderMap(true);
        }

        /// <summary>
        ///     Render the map and optionally invalidate the display
        /// </summary>
        /// <param name="autoInvalidate">specify true to update the display</param>
        public void renderMap(bool autoInvalidate = true)
        {
            // A zero-sized Bitmap cannot be created, so a collapsed control keeps its previous
            // bitmap.
            if (Width <= 0 || Height <= 0)
                return;

            // Calculate the required tile coordinate range and display coordinate offsets
            Point tileMinOffset;
            Point tileMaxOffset;
            // Passing CenterCoord makes CalcDisplayCoords also update displayCoordPoint, which the
            // tile and label placement below depend on.
            CalcDisplayCoords(CenterCoord, out tileMinOffset, out tileMaxOffset);

            // Create a new bitmap, if the current isn't the correct size
            bool clear = true;
            // The bitmap is reallocated only when the control's size has changed, and it is
            // cleared to white before drawing, so missing tiles stay blank.
            if (bmp == null || bmp.Width != Size.Width || bmp.Height != Size.Height)
            {
                if (bmp != null)
                    bmp.Dispose();

                bmp = new Bitmap(Size.Width, Size.Height);
                clear = true;
            }

            Graphics graphics = Graphics.FromImage(bmp);
            try
            {
                // clear
                if (clear)
                    graphics.Clear(Color.White);

                // draw tiles
                for (int x = tileMinOffset.X; x <= tileMaxOffset.X; ++x)
                {
                    for (int y = tileMinOffset.Y; y <= tileMaxOffset.Y; ++y)
                    {
                        // A null tile is skipped. A tile is placed by its own X and Y, not by the
                        // loop indices.
                        TileItem tile = tileManager.GetTile(zoom, x, y);

                        if (tile != null)
                            graphics.DrawImageUnscaled(tile.Image, GetDisplayCoords(tile.X, tile.Y));
                    }
                }

                // draw labels
                hoveredLabel = null;

                // hoveredLabel was reset before this check, so after each render it holds the
                // label that contains the last press point, if any.
                if (Labels != null)
                {
                    foreach (Label label in Labels)
                    {
                        Point displayPos = GetDisplayCoords(label.Coords);
                        SizeF size = graphics.MeasureString(label.Text ?? string.Empty, Font);
                        // The box pads the text by 10 on each side, with a minimum text width of
                        // 20; for example, text measuring 50 by 13 gives a 70 by 33 box whose
                        // corner sits 30 left of and 43 above the coordinate.
                        Size labelSize = new Size((int)Math.Max(size.Width, 20) + 20, (int)size.Height + 20);
                        Point labelPos = new Point(displayPos.X - 30, displayPos.Y - labelSize.Height - 10);
                        Point[] polygon = new Point[7];
                        polygon[0].X = labelPos.X;
                        polygon[0].Y = labelPos.Y;
                        polygon[1].X = labelPos.X + labelSize.Width;
                        polygon[1].Y = labelPos.Y;
                        polygon[2].X = labelPos.X + labelSize.Width;
                        polygon[2].Y = labelPos.Y + labelSize.Height;
                        polygon[3].X = labelPos.X + 30;
                        polygon[3].Y = labelPos.Y + labelSize.Height;
                        // Tail tip of the callout, at 20 right of the box's left edge and 10 below
                        // its bottom, which is 10 pixels left of the coordinate's pixel.
                        polygon[4].X = labelPos.X + 20;
                        polygon[4].Y = labelPos.Y + labelSize.Height + 10;
                        polygon[5].X = labelPos.X + 10;
                        polygon[5].Y = labelPos.Y + labelSize.Height;
                        polygon[6].X = labelPos.X;
                        polygon[6].Y = labelPos.Y + labelSize.Height;

                        graphics.FillPolygon(label.Primary ? labelBrush : SystemBrushes.Control, polygon);
                        graphics.DrawString(label.Text ?? string.Empty, Font, SystemBrushes.WindowText, labelPos.X + 10, labelPos.Y + 10);
                        graphics.DrawPolygon(SystemPens.ActiveBorder, polygon);

                        // The hit test covers the rectangular box only, not the tail. Because
                        // later labels overwrite the field, the last matching label in array order
                        // wins.
                        if (selectOrigin.X >= labelPos.X && selectOrigin.Y >= labelPos.Y && selectOrigin.X <= labelPos.X + labelSize.Width && selectOrigin.Y <= labelPos.Y + labelSize.Height)
                            hoveredLabel = label;
                    }
                }

                // draw marker
                if (MarkerCoords != null)
                {
                    // Shifting by 16 left and 32 up puts the bottom centre of the 32-pixel marker
                    // image on the coordinate.
                    Point markerLocation = GetDisplayCoords(MarkerCoords.Value);
                    markerLocation.X -= 16;
                    markerLocation.Y -= 32;
                    graphics.DrawImage(markerImage.Image, markerLocation);
                }
            }
            finally
            {
                if (graphics != null)
                    ((IDisposable)graphics).Dispose();
            }

            if (autoInvalidate)
                Invalidate();

            // Raised after every render, including timer ticks, with the corners derived from the
            // origin just computed.
            displayedAreaChangedHandler?.Invoke(TopLeftDisplay, BottomRightDisplay, Zoom);
        }

        // Calculate the display offsets and the tile coordinate range
        private bool CalcDisplayCoords(PointF coord, out Point tileMinOffset, out Point tileMaxOffset)
        {
            // LatLngToTile returns fractional tile coordinates. On NaN the method returns false
            // with zero offsets and leaves the display origin untouched.
            PointF remainder = TileMath.LatLngToTile(Zoom, coord); // get fractions of tile coordinates
            if (float.IsNaN(remainder.X) || float.IsNaN(remainder.Y))
            {
                tileMinOffset = new Point();
                tileMaxOffset = new Point();
                return false;
            }

            // The view measured in tiles, centred on the coordinate; for example, a 512x512
            // control with 256-pixel tiles around (10.5, 20.25) gives min (9.5, 19.25) and max
            // (11.5, 21.25), so tiles 9 to 11 by 19 to 21 are drawn.
            SizeF tileSize = new SizeF((float)Size.Width / tileManager.TileSize.Width, (float)Size.Height / tileManager.TileSize.Height);
            PointF min = new PointF(remainder.X - tileSize.Width / 2f, remainder.Y - tileSize.Height / 2f);
            PointF max = new PointF(remainder.X + tileSize.Width / 2f, remainder.Y + tileSize.Height / 2f);

            tileMinOffset = floorPointF(min); // calculate the required tile offsets...
            tileMaxOffset = floorPointF(max); // ...and has to be rendered

            // Only the displayed centre moves the origin, which lets DragMap test a candidate
            // centre without shifting what is on screen.
            if (coord == CenterCoord)
            {
                displayCoordPoint = min;
                displayCoordEndPoint = max;
            }

            return true;
        }

        // calculate the rendering point for a single tile
        private Point GetDisplayCoords(float tileX, float tileY)
        {
            // With the origin at (9.5, 19.25) and 256-pixel tiles, tile 9 lands at x = -128, so
            // partly visible edge tiles get negative positions.
            var offsetX = tileX - displayCoordPoint.X; // fraction of point in tiles to left border of screen
            var offsetY = tileY - displayCoordPoint.Y; // fraction of point in tiles to upper border of screen

            int x = (int)Math.Round(offsetX * tileManager.TileSize.Width); // calculate the display coordinate in pixel
            int y = (int)Math.Round(offsetY * tileManager.TileSize.Height); // calculate the display coordinate in pixel

            return new Point(x, y);
        }

        // calculate the rendering point from geo-coordinates
        private Point GetDisplayCoords(PointF coord)
        {
            // calculate tile offset of coordinate
            var tilePoint = TileMath.LatLngToTile(Zoom, coord);

            // calculate display point in pixel
            return GetDisplayCoords(tilePoint.X, tilePoint.Y);
        }

        private Point floorPointF(PointF pointF)
        {
            // Floor instead of truncation keeps negative fractions in the right tile (-0.5 gives
            // -1), and NaN maps to 0.
            return new Point { X = float.IsNaN(pointF.X) ? 0 : Convert.ToInt32(Math.Floor(pointF.X)), Y = float.IsNaN(pointF.Y) ? 0 : Convert.ToInt32(Math.Floor(pointF.Y)) };
        }

        // calculate tile-offset of point
        private PointF OffsetsFromPoint(Point point)
        {
            // Inverse of GetDisplayCoords: with the origin X at 9.5 and 256-pixel tiles, pixel 128
            // gives tile X 10.0.
            return new PointF((float)point.X / (float)tileManager.TileSize.Width + displayCoordPoint.X, (float)point.Y / (float)tileManager.TileSize.Height + displayCoordPoint.Y);
        }

        private void OpenStreetMapViewer_Paint(object sender, PaintEventArgs e)
        {
            // Renders without invalidating, because this is already inside a paint and
            // invalidating would queue another.
            if (bmp == null)
                renderMap(false);

            e.Graphics.DrawImageUnscaled(bmp, 0, 0);

            // Draw selection rect if in selection mode
            if (MouseAction == MouseMode.Select)
            {
                Rectangle selectRect = new Rectangle();
                // Normalises the two corners so dragging up or left still gives a positive width
                // and height.
                selectRect.Location = new Point(Math.Min(selectOrigin.X, selectDestination.X), Math.Min(selectOrigin.Y, selectDestination.Y));
                selectRect.Width = Math.Abs(selectOrigin.X - selectDestination.X);
                selectRect.Height = Math.Abs(selectOrigin.Y - selectDestination.Y);
                e.Graphics.DrawRectangle(selectPen, selectRect);
            }
        }

        private void OpenStreetMapViewer_MouseClick(object sender, MouseEventArgs e)
        {
            // Fires on every click, independently of the drag-or-marker handling in MouseUp.
            coordinateClickedHandler?.Invoke(TileMath.TileToLatLng(zoom, OffsetsFromPoint(e.Location)));
        }

        private void OpenStreetMapViewer_MouseDown(object sender, MouseEventArgs e)
        {
            // A press during a gesture is ignored; otherwise the press point is recorded, even for
            // buttons that start no mode.
            if (MouseAction != MouseMode.None)
                return;

            origin = TileMath.TileToLatLng(zoom, OffsetsFromPoint(e.Location));
            selectOrigin = e.Location;

            switch (e.Button)
            {
                case MouseButtons.Left:
                    // Renders without invalidating so hoveredLabel is recomputed against the
                    // selectOrigin just stored; MouseUp uses it to decide a label click.
                    renderMap(false);
                    MouseAction = MouseMode.Drag;
                    break;
                case MouseButtons.Right:
                    MouseAction = MouseMode.Select;
                    break;
            }
        }

        private void DragMap(Point point)
        {
            PointF coord = TileMath.TileToLatLng(zoom, OffsetsFromPoint(point));

            // Difference between the grabbed coordinate and the one now under the cursor; adding
            // it to the centre puts the grabbed point back under the cursor.
            var diff = new PointF(origin.X - coord.X, origin.Y - coord.Y);

            var center = CenterCoord;
            PointF newCenter = new PointF(center.X + diff.X, center.Y + diff.Y);

            Point tileMin, tileMax;
            if (!CalcDisplayCoords(newCenter, out tileMin, out tileMax))
                return;

            // Each axis is clamped separately: if the candidate view would need tiles outside 0 to
            // 2^Zoom-1 in the direction of travel, that axis keeps its old centre. At zoom 3 there
            // are 8 tiles, so a tileMax of 8 is rejected.
            if (diff.X < 0)
            {
                if (tileMin.X < 0)
                    newCenter.X = CenterCoord.X;
            }
            else
            {
                if ((double)tileMax.X >= Math.Pow(2, Zoom))
                    newCenter.X = CenterCoord.X;
            }

            // Y is inverted: a rising centre Y moves toward lower tile rows, so that direction
            // checks tileMin.
            if (diff.Y >= 0)
            {
                if (tileMin.Y < 0)
                    newCenter.Y = CenterCoord.Y;
            }
            else
            {
                if ((double)tileMax.Y >= Math.Pow(2, Zoom))
                    newCenter.Y = CenterCoord.Y;
            }

            CenterCoord = newCenter;
        }

        private void OpenStreetMapViewer_MouseMove(object sender, MouseEventArgs e)
        {
            coordinatePointedHandler?.Invoke(TileMath.TileToLatLng(zoom, OffsetsFromPoint(e.Location)));

            switch (MouseAction)
            {
                case MouseMode.Drag:
                    DragMap(e.Location);
                    break;
                case MouseMode.Select:
                    selectDestination = e.Location;
                    Invalidate();
                    break;
            }
        }

        private void OpenStreetMapViewer_MouseUp(object sender, MouseEventArgs e)
        {
            switch (MouseAction)
            {
                case MouseMode.Drag:
                    // A release at the exact press pixel counts as a click: it clicks the hovered
                    // label if there is one, otherwise it places the marker at the pressed
                    // coordinate.
                    if (selectOrigin == e.Location)
                    {
                        if (hoveredLabel != null)
                            hoveredLabel.PerformClick();
                        else
                            MarkerCoords = origin;
                    }
                    else
                    {
                        DragMap(e.Location);
                    }
                    break;
                case MouseMode.Select:
                    // A selection commits only when the right button is released; releasing
                    // another button drops it, because the mode is reset below anyway.
                    if (e.Button == MouseButtons.Right)
                    {
                        PointF coord = TileMath.TileToLatLng(zoom, OffsetsFromPoint(e.Location));
                        float x1 = Math.Min(origin.X, coord.X), x2 = Math.Max(origin.X, coord.X);
                        float y1 = Math.Min(origin.Y, coord.Y), y2 = Math.Max(origin.Y, coord.Y);

                        // The larger Y becomes the top edge. Each corner setter re-fits the centre
                        // and zoom, so the view can render several times here.
                        TopLeftCoord = new PointF(x1, y2);
                        BottomRightCoord = new PointF(x2, y1);

                        coordinatesMarkedHandler?.Invoke(new PointF(x1, y2), new PointF(x2, y1));
                    }
                    break;
            }

            MouseAction = MouseMode.None;
        }

        private void OpenStreetMapViewer_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                Zoom += 1;
                // The Zoom setter has already rendered at the new level around the old centre, so
                // the cursor pixel converted here gives the coordinate under it in the zoomed
                // view, and that point becomes the new centre. Zooming out keeps the centre.
                CenterCoord = TileMath.TileToLatLng(zoom, OffsetsFromPoint(e.Location));
            }
            if (e.Delta < 0)
                Zoom -= 1;
        }

        /// <summary>
        /// The timer is enabled with no interval set, so it re-renders and raises
        /// DisplayedAreaChanged at the timer's default rate.
        /// </summary>
        private void checkLabelTimer_Tick(object sender, EventArgs e)
        {
            renderMap(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();

                if (tileManager != null)
                {
                    try
                    {
                        // Exceptions from shutting down the tile pool are swallowed, so disposal
                        // of the base control still runs.
                        tileManager.FinalizePool();
                    }
                    catch
                    {
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the always-enabled redraw timer and a hidden PictureBox that only supplies the
        /// marker image. It also sets a 512x512 double-buffered control and wires the paint and
        /// mouse handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenStreetMapViewer));
            this.checkLabelTimer = new System.Windows.Forms.Timer(this.components);
            this.markerImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.markerImage)).BeginInit();
            this.SuspendLayout();
            // 
            // checkLabelTimer
            // 
            this.checkLabelTimer.Enabled = true;
            this.checkLabelTimer.Tick += new System.EventHandler(this.checkLabelTimer_Tick);
            // 
            // markerImage
            // 
            this.markerImage.Image = ((System.Drawing.Image)(resources.GetObject(StringDecryptor.GetString(-1711312798))));
            this.markerImage.Location = new System.Drawing.Point(238, 236);
            this.markerImage.Name = StringDecryptor.GetString(-1711312888);
            this.markerImage.Size = new System.Drawing.Size(32, 32);
            this.markerImage.TabIndex = 0;
            this.markerImage.TabStop = false;
            this.markerImage.Visible = false;
            // 
            // OpenStreetMapViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.markerImage);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DoubleBuffered = true;
            this.Name = StringDecryptor.GetString(-1711312836);
            this.Size = new System.Drawing.Size(512, 512);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OpenStreetMapViewer_Paint);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OpenStreetMapViewer_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OpenStreetMapViewer_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OpenStreetMapViewer_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OpenStreetMapViewer_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OpenStreetMapViewer_MouseWheel);
            ((System.ComponentModel.ISupportInitialize)(this.markerImage)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        ///     Represents a clickable, labeld point on the map
        /// </summary>
        public sealed class Label
        {
            /// <summary>
            ///     Geo-coordinates of the label marker
            /// </summary>
            public PointF Coords;
            /// <summary>
            ///     Text to be rendered with the label marker
            /// </summary>
            public string Text;
            /// <summary>
            ///     Optional User-Object, which you can get as e.Tag, if the Click-Event is fired
            /// </summary>
            public Object Tag;
            /// <summary>
            /// Primary labels are sorted first by the Labels setter and are filled with labelBrush;
            /// the others use the control colour.
            /// </summary>
            public bool Primary;

            private EventHandler clickHandler;

            /// <summary>
            ///     Is fired, if the label is clicked
            /// </summary>
            public event EventHandler Click
            {
                add => AddHandler(ref clickHandler, value);
                remove => RemoveHandler(ref clickHandler, value);
            }

            /// <summary>
            ///     Simulates a mouse click on the label
            /// </summary>
            public void PerformClick()
            {
                // Raises Click with the label as sender; the viewer calls it when a press and
                // release fall on the label without movement.
                clickHandler?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    ///     Represents a tile in the TileManager cache
    /// </summary>
    public sealed class TileItem
    {
        private int x;
        private int y;
        private int zoom;
        private Bitmap image;

        /// <summary>
        ///     Generates a TileItem instance
        /// </summary>
        /// <param name="x">tile x-coordinate</param>
        /// <param name="y">tile y-coordinate</param>
        /// <param name="zoom">tile zoom-level</param>
        public TileItem(int x, int y, int zoom, Bitmap image = null)
        {
            this.X = x;
            this.Y = y;
            Zoom = zoom;
            // The image can be null and be set later through Image.
            Image = image;
        }

        /// <summary>
        ///     Get the x-coordinate of the tile
        /// </summary>
        public int X { get => x; private set => x = value; }

        /// <summary>
        ///     Get the y-coordinate of the tile
        /// </summary>
        public int Y { get => y; private set => y = value; }

        /// <summary>
        ///     Get the zoom-level of the tile
        /// </summary>
        public int Zoom { get => zoom; private set => zoom = value; }

        /// <summary>
        ///     Get or set the image associated with tile
        /// </summary>
        public Bitmap Image { get => image; set => image = value; }
    }
}
