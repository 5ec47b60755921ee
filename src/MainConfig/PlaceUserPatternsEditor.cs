/*
 * Lets the user pick, in a modal checklist, which report patterns stored in the database for a
 * place's type belong to that place. EditValue loads the pattern table by the place type's id and
 * pre-checks each entry whose id is already in the place's list. On OK the checked entries replace
 * that list and it is flagged changed; otherwise the value comes back untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using BDConfigTepl;
using BDConfigTepl.Assessment;

namespace MainConfig
{
    /// <summary>
    /// Выбор пользовательских шаблонов отчётов объекта учёта из шаблонов его типа в БД.
    /// </summary>
    public class PlaceUserPatternsEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// The chosen list replaces the items of the same UserPatternItems and marks it changed, so
        /// the next save writes the place's patterns.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Node place = context == null ? null : context.Instance as Node;
            Node.UserPatternItems patterns = value as Node.UserPatternItems;
            BDNode bd = place == null ? null : Utils.Navigator.FindBDNode(place);
            // If the place, its pattern list, database node, connection or place type is missing,
            // the value comes back unchanged and no dialog is shown.
            if (patterns == null || bd == null || bd.bdconnect == null || place.TypePlace == null)
                return value;
            Hashtable reports = bd.bdconnect.GetPaternRep(place.TypePlace.id);
            if (reports == null)
                return value;

            // Keys are sorted, and each row index matches its position in items, so CheckedIndices
            // map straight back to items. For example, keys {7, 3} give rows [3, 7], and checking
            // row 1 selects id 7. Cast<int> throws if a key is not an int.
            List<Node.UserPatternItems.Item> items = reports.Keys.Cast<int>().OrderBy(k => k)
                .Select(k => new Node.UserPatternItems.Item { id = k, name = reports[k] as string }).ToList();
            using (Form form = new Form { Text = "Шаблоны отчётов", StartPosition = FormStartPosition.CenterParent, Width = 400, Height = 400 })
            {
                CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                foreach (Node.UserPatternItems.Item item in items)
                    list.Items.Add(item.name, patterns.items.Any(p => p.id == item.id));
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog(Form.ActiveForm) != DialogResult.OK)
                    return value;
                patterns.items = list.CheckedIndices.Cast<int>().Select(i => items[i]).ToList();
                patterns.is_changed = true;
            }
            return value;
        }
    }
}
