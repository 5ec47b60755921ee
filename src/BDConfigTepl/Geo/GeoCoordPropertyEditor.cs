/*
 * A property-grid editor for GeoCoords values. GetEditStyle reports Modal, so the grid shows a
 * button that calls EditValue. EditValue opens GeoCoordDialog seeded with the current value, takes
 * its Coords when they are set, and otherwise hands back the value it received.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace BDConfigTepl.Geo
{

    /* Редактор пользовательского свойства географических координат*/
    public class GeoCoordPropertyEditor : UITypeEditor
    {
        /*<summary>*/
        /* Конструктор*/
        /*</summary>*/
        public GeoCoordPropertyEditor() : base() { }

        /*<summary>*/
        /* Определяет тип интерфейса этого редактора*/
        /*</summary>*/
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /*<summary>*/
        /* Вызов формы выбора значения*/
        /*</summary>*/
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, no dialog opens and the incoming value goes back unchanged.
            if (context != null)
            {
                // A value that is not a GeoCoords becomes null here, so the dialog opens with no
                // starting coordinates.
                using (GeoCoordDialog tzDialog = new GeoCoordDialog(value as GeoCoords))
                {
                    tzDialog.ShowDialog(Form.ActiveForm);
                    // When the dialog leaves Coords null, the original value is kept.
                    if (tzDialog.Coords != null)
                        value = tzDialog.Coords;
                }
            }
            // The base UITypeEditor.EditValue returns the value it is given, so this returns
            // either the new or the original coordinates.
            return base.EditValue(context, provider, value);
        }
    }
}
