/*
 * Builds a plain-text property table for a configuration node. The table has a title line from its
 * DisplayName, a dashed rule, then one row per property descriptor.
 */
using System;
using System.Text;
using BDConfigTepl;
using System.ComponentModel;
using System.Reflection;

namespace Utils
{
    /// <summary>
    /// Класс, предоставляющий полную информацию о ноде
    /// </summary>
    static public class GetInfoNode
    {
        /// <summary>
        /// Формирует строку информации о любом ноде
        /// </summary>
        public static String GetPropertyList(NodeConfig nod)
        {
            // A null node yields a fixed message instead of an empty table.
            if (nod == null)
                return "Информация о ноде: Данных нет";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(nod.DisplayName + " Таблица Свойств");
            sb.AppendLine("---------------");

            #region
            // The rows come from the converter the type descriptor supplies for the node, so which
            // properties appear depends on that converter.
            TypeConverter tc = TypeDescriptor.GetConverter(nod);
            PropertyDescriptorCollection properties = tc.GetProperties(nod);
            string strValue = "";
            string strNameProperty;
            foreach (PropertyDescriptor prp in properties)
            {
                strNameProperty = prp.DisplayName;
                object val = prp.GetValue(nod);
                // A null property value prints as "-". A value that is itself a node prints its
                // DisplayName rather than ToString.
                strValue = "-";
                if (val != null)
                {
                    if (val is NodeConfig)
                    {
                        NodeConfig nodv = val as NodeConfig;
                        strValue = nodv.DisplayName;
                    }
                    else
                    {
                        strValue = val.ToString();
                    }
                }
                // Each row left-aligns the name in 30 characters and the value in 20, with four
                // spaces between. Longer texts are not cut and push the columns out.
                sb.AppendFormat("{0,-30}    {1,-20}", strNameProperty, strValue);
                sb.AppendLine();
            }
            #endregion
            return sb.ToString();
        }
    }
}
