/*
 * Shows a map dialog where the user clicks to mark a location and reads the chosen point back as
 * GeoCoords. Clicking the map raises CoordinateMarked, which enables OK. OK copies the marker into
 * a new GeoCoords, while Cancel only closes, so Coords stays null unless OK was pressed. The
 * overloaded constructor preloads a valid coordinate set by placing the marker, enabling OK,
 * centring the map and zooming in. Null or NaN coordinates leave the designer defaults: zoom 1, no
 * marker and OK disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BDConfigTepl.Geo
{
    /// <summary>
    /// Форма выбора георегионального местоположения.
    /// </summary>
    public class GeoCoordDialog : Form
    {
        private GeoCoords _Coords;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public GeoCoordDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Перегруженный конструктор.
        /// </summary>
        /// <param name="coords">Координаты.</param>
        public GeoCoordDialog(GeoCoords coords)
            : this()
        {
            // This runs before the validity check, so the data provider is set even when the
            // dialog opens without coordinates.
            map.SetDefaultDataProvider();
            if (coords == null || !coords.Correct)
            {
                return;
            }

            PointF location = coords.ToPoint();
            map.MarkerCoords = location;
            // The handler is called directly so that OK is enabled for a preloaded marker without
            // waiting for a click.
            OnCoordsMarked(location);
            map.CenterCoord = location;
            // The designer starts at zoom 1, which shows the whole map; 15 zooms close to the
            // preloaded point.
            map.Zoom = 15;
        }

        /// <summary>
        /// Координаты.
        /// </summary>
        public GeoCoords Coords
        {
            get { return _Coords; }
        }

        private void SetCoords(GeoCoords coords)
        {
            _Coords = coords;
        }

        private void button_Click(object sender, EventArgs e)
        {
            if (sender == buttonOk)
            {
                // GeoCoords() starts with NaN latitude and longitude; both are filled in on the
                // next lines through the Coords getter.
                SetCoords(new GeoCoords());
                // OK is enabled only once a marker exists, so Value is expected to be present
                // here. The map's points are (X = longitude, Y = latitude), as GeoCoords.ToPoint gives them.
                PointF location = map.MarkerCoords.Value;
                Coords.Lat = location.Y;
                Coords.Lon = location.X;
            }

            // Both buttons share this handler, so the Cancel path closes without touching _Coords.
            Close();
        }

        /// <summary>
        /// The point is ignored; marking a location only needs to make OK clickable.
        /// </summary>
        private void OnCoordsMarked(PointF coords)
        {
            buttonOk.Enabled = true;
        }

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">
        /// Признак того, что управляемые ресурсы должны быть освобождены.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private IContainer components = null;
        private OpenStreetMap.OpenStreetMapViewer map;
        private Button buttonOk;
        private Button buttonCancel;
        private Label labelInfo;

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GeoCoordDialog));
            map = new OpenStreetMap.OpenStreetMapViewer();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            labelInfo = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // map
            // 
            map.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            map.CenterCoord = (System.Drawing.PointF)resources.GetObject("map.CenterCoord");
            map.Cursor = System.Windows.Forms.Cursors.Hand;
            map.Location = new System.Drawing.Point(0, 0);
            map.MarkerCoords = null;
            map.Name = "map";
            map.Size = new System.Drawing.Size(512, 512);
            map.TabIndex = 0;
            map.Zoom = 1;
            map.CoordinateMarked += this.OnCoordsMarked;
            // 
            // buttonOk
            // 
            buttonOk.Enabled = false;
            buttonOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            buttonOk.Location = new System.Drawing.Point(12, 518);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(75, 23);
            buttonOk.TabIndex = 1;
            buttonOk.Text = "ОK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += this.button_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new System.Drawing.Point(93, 518);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Отменить";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += this.button_Click;
            // 
            // labelInfo
            // 
            labelInfo.AutoSize = true;
            labelInfo.ForeColor = System.Drawing.SystemColors.GrayText;
            labelInfo.Location = new System.Drawing.Point(289, 517);
            labelInfo.Name = "labelInfo";
            labelInfo.Size = new System.Drawing.Size(219, 26);
            labelInfo.TabIndex = 3;
            labelInfo.Text = "Для получения координат\r\nкликните в нужном месте на карте";
            // 
            // GeoCoordDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(512, 547);
            Controls.Add(labelInfo);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOk);
            Controls.Add(map);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "GeoCoordDialog";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Местоположение измерительного объекта";
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
