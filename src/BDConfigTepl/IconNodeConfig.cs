/*
 * Base class for configuration nodes that carry a small image, with one Image field exposed two
 * ways. Icon is the property-grid view, with a modal file-picking editor and a thumbnail painter.
 * IconData is a base64 PNG string used for storage. Setting either property marks the node changed
 * and raises a PmIcon change notification, while the string constructor loads the image silently.
 * GetIconListName gives each instance a fixed image-list key, made from the subclass prefix and a
 * number taken from a class-wide counter on the first call.
 */
using System.ComponentModel;
using System.Drawing;
using ConvertorsEdit;
using System.Drawing.Design;
using Logging;
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace BDConfigTepl
{
    /// <summary>
    /// Базоввый класс для все, которые могут иметь иконки.
    /// </summary>
    [Serializable()]
    public abstract class IconNodeConfig : NodeConfig
    {
        /// <summary>
        /// Интерфейс дружественной замены базового объекта иконки.
        /// </summary>
        public interface IFriendlyIconConfig
        {
            /// <summary>
            /// Редактируемый объект.
            /// </summary>
            /// <returns>Редактируемый объект.</returns>
            IconNodeConfig GetIconConfig();
        }

        System.Drawing.Image icon = null;

        public IconNodeConfig(TypeNodeConfig _typnode) : base(_typnode)
        {
        }

    	public IconNodeConfig(TypeNodeConfig _typnode, string icon_data)
			: base(_typnode)
        {
            // Passing forEditor = false writes the field directly, so a node built from stored
            // data neither sets IsChanged nor raises a change event.
            SetIconData(icon_data);
        }

		/// <summary>
		/// Иконка (размер 24x24 px).
		/// </summary>
		[AtrebuteTaget(TepBlockPrefixD.pmicon)]
        [Editor(typeof(IconFileEditor), typeof(UITypeEditor))]
        public Image Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                IsChanged = true;
                OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.PmIcon, value, false, true, false));
            }
        }

		/// <summary>
		/// Данные иконки (строка base 64).
		/// </summary>
		public string IconData
		{
			get
			{
				if (icon != null)
				{
					MemoryStream ms = new MemoryStream();
					try
					{
						// Whatever the source format, the string is always a PNG re-encoding. A
						// JPEG loaded from a file therefore comes back as PNG base64.
						icon.Save(ms, ImageFormat.Png);

						return Convert.ToBase64String(ms.ToArray());
					}
					catch (Exception e)
					{
						// After a failed save a warning is logged and the getter falls through to
						// null, the same result as having no icon.
						Logger.Warn(e, string.Format("Cant save property to string at object id {0} type {1}", id, (int)NodeType));
					}
				}

				return null;
			}
			set
			{
                // Going through the editor path routes assignment via the Icon setter, so a change
                // made through the string is also flagged and notified.
                SetIconData(value, true);
			}
		}

        private void SetIconData(string iconData, bool forEditor = false)
        {
            // A null or empty string clears the icon; on the editor path the clear still notifies
            // through Icon.
            if (string.IsNullOrEmpty(iconData))
            {
                if (forEditor) Icon = null;
                else icon = null;
                return;
            }

            // Decoding happens before the try, so a malformed base64 string throws FormatException
            // to the caller. Only failures while reading the image itself are logged.
            var ms = new MemoryStream(Convert.FromBase64String(iconData.Trim()));
            try
            {
                if (forEditor)
                {
                    Icon = Image.FromStream(ms);
                }
                else
                {
                    icon = Image.FromStream(ms);
                }
            }
            catch (Exception e)
            {
                // Neither assignment ran, so the previous icon is kept.
                Logger.Warn(e, string.Format("Cant set property icon at base64 string id {0} type {1}", id, (int)NodeType));
            }
        }

        /// <summary>
        /// Редактор значка для коллекций узла иконок.
        /// </summary>
        private sealed class IconFileEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                // Modal makes the property grid offer a button that opens EditValue.
                return UITypeEditorEditStyle.Modal;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                // The dialog reopens after an unreadable file. Cancelling returns the incoming
                // value.
                while (true)
                {
                    using (var ofd = new OpenFileDialog())
                    {
                        ofd.Filter = "Изображение 24x24 (*.png)|*.png";
                        if (ofd.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                // Image.FromFile throws for a file that is not a readable image,
                                // which sends control to the catch and reopens the dialog.
                                var img = Image.FromFile(ofd.FileName);
                                if (img.Width != 24 || img.Height != 24)
                                {
                                    // A wrong size only triggers a warning. The image is still
                                    // returned at its own size, and nothing here resizes it.
                                    MessageBox.Show("Иконка должна быть размером 24х24 пикселей. Размер будет устанолвен автоматически и может быть не корректным!", "Внимание");
                                }

                                return (img);
                            }
                            catch
                            {
                                MessageBox.Show("Выбранный файл не является иконкой!", "Ошибка");
                                continue;
                            }
                        }

                        return (value);
                    }
                }
            }

            public override bool GetPaintValueSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override void PaintValue(PaintValueEventArgs e)
            {
                if ((e.Value) != null)
                {
                    // The image is stretched into the small swatch rectangle the grid supplies.
                    e.Graphics.DrawImage((Image)e.Value, e.Bounds);
                }
            }
        }

        public string GetIconListName()
        {
            // -1 means no number has been assigned yet. The first instance to call gets 0 and the
            // next gets 1, giving names like prefix_0. Later calls on the same instance reuse its
            // number.
            if (icon_index == -1)
            {
                icon_index = icon_ind++;
            }
            return GetIconPreffix() + "_" + icon_index;
        }

        protected abstract string GetIconPreffix();

        /// <summary>
        /// A single counter is shared by every instance of every subclass and is never reset, so
        /// numbers stay distinct across prefixes.
        /// </summary>
        static int icon_ind = 0;
        int icon_index = -1;
    }
}
