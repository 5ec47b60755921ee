/*
 * Turns the BDNameWeb property of a WebServerNode into a drop-down of "Нет" plus the display names
 * of the child database nodes under DbNodes. Each choice maps by index to the BDNode stored on
 * selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BDConfigTepl.PropertyNames;
using BDConfigTepl;


namespace ConvertorsEdit
{
    /// <summary>
    /// Конвертер для WebВывода
    /// </summary>
    public class WebServerNodeConverter : NodeConverterBase
    {
        public WebServerNodeConverter() : base() { }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            PropertyDescriptorCollection propertyDescriptors = base.GetProperties(context, value, attributes);
            WebServerNode webTreeView = value as WebServerNode;
            List<BDNode> bdNodes = new List<BDNode>();
            List<string> areaList = new List<string>();
            // Index 0 pairs "Нет" with null, so choosing it clears the link. With children X and
            // Y, the names are [Нет, X, Y] and the values are [null, X, Y].
            bdNodes.Add(null);
            areaList.Add("Нет");
            // When DbNodes is null, the converter is left untouched and the base descriptors are
            // returned as they are.
            if (webTreeView.DbNodes != null)
            {
                foreach (BDNode item in webTreeView.DbNodes.ChildNod)
                {
                    areaList.Add(item.DisplayName);
                    bdNodes.Add(item);
                }
                string[] name = areaList.ToArray();
                object[] val = bdNodes.ToArray();
                ListStringConvertor d1 = new ListStringConvertor(name, val);
                ProvaiderDescript p = Findproperty(propertyDescriptors, NameProperty.BDNameWeb)
                    as ProvaiderDescript;
                p.SetNewConverter(d1);
            }
            return propertyDescriptors;
        }
    }
}
