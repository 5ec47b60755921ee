/*
 * Gives user configuration nodes the base property set, reordered so that name, surname, login and
 * password come first. The visibility dates and comment follow, then the edit, contingency,
 * read-error and current-value view rights.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BDConfigTepl.PropertyNames;

namespace ConvertorsEdit
{
    /// <summary>
    /// Конвертер для конфигурационных нод пользователей
    /// </summary>
    public class UserNodeConverter : NodeConverterBase
    {
        public UserNodeConverter() : base() { }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            // Nothing is added or removed here; only the order handed to SortFromEnum differs from
            // the base set.
            PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);            
            return  SortFromEnum(properties, NameProperty.UserName, NameProperty.UserFamili, NameProperty.UserLogin,
                NameProperty.UserPassword, NameProperty.StartVisibleDate,
                NameProperty.EndVisibleDate, NameProperty.UserComment, NameProperty.EditRight,
                NameProperty.ContingencyViewRight, NameProperty.ViewReadErrorRight,
                NameProperty.CurrentValuesViewRight);
        }
    }
}
