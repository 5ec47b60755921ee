/*
 * Holds one extra property value of a Node as text, and converts it to and from a typed object
 * according to the TypeValue of its property type. The constructors seed the text either from the
 * type's default or from a supplied value. The Value getter parses that text, and the setter
 * formats an incoming object back into it. On failure the getter logs and returns null, while the
 * setter logs and leaves the text in place. The setter also drives id and the change flag: a
 * positive id marks the property changed, while id 0 is moved to -1 with the flag cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using ConvertorsEdit;


using Logging;

using BDConfigTepl.Dictionary;

namespace BDConfigTepl.Assessment
{
    /// <summary>
    /// Класс описывает дополнительное свойство объекта
    /// </summary>
    public class AdditionProperty : ICloneable
    {
        /// <summary>
        /// Конструктор сериализации
        /// </summary>
        public AdditionProperty()
        { }
        /// <summary>
        /// Конструктор инициализации
        /// </summary>
        /// <param name="typeprop_"></param>
        /// <param name="parent_"></param>
        public AdditionProperty(TypePlaceAdditionProperty typeprop_, Node parent_)
        {
            type_prop = typeprop_;
            parent = parent_;
            _id = 0;
            // type_prop must be non-null here, since DefaultValue is read from it; the starting
            // text is the type's default, so Value parses that text until something else is set.
            value_string = type_prop.DefaultValue;
            isset_new = false;
        }
        /// <summary>
        /// Конструктор инициализации
        /// </summary>
        /// <param name="typeprop_"></param>
        /// <param name="parent_"></param>
        /// <param name="idbase_"></param>
        public AdditionProperty(TypePlaceAdditionProperty typeprop_, Node parent_, int idbase_, string setvalue)
            :this(typeprop_,parent_)
        {
            // Runs after the chained constructor, so these overwrite the id 0 and default text set
            // there; setvalue is stored as given, without any check against the type.
            _id = idbase_;
            value_string = setvalue;
        }
        #region ПОЛЯ И СВОЙСТВА
	
        /// <summary>
        /// id записи
        /// </summary>
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Строковое значение
        /// </summary>
        public string ValueString
        {
            // Read-only; the text changes only through the Value setter, the constructors and
            // Clone.
            get { return value_string; }
        }
        /// <summary>
        /// Родительский объект
        /// </summary>
        public Node Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        /// <summary>
        /// Имя свойства
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.AdditionPropertyName)]
        public string Name
        {
            // Reads through type_prop, so it throws if the parameterless constructor was used and
            // type_prop was never set.
            get { return type_prop.DisplayName; }
        }
        /// <summary>
        /// Признак изменения
        /// </summary>
        public bool IsChanged
        {
            get { return isset_new; }
            set { isset_new = value; }
        }
        /// <summary>
        /// Тип свойства (Объектной модели)
        /// </summary>
        public BDConfigTepl.Dictionary.TypePlaceAdditionProperty TypeProp
        {
            get { return type_prop; }
        }
        /// <summary>
        /// Значение свойства(Объектной модели)
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.Value)]
        public object Value
        {
            get
            {
                object result;
                try
                {
                    // Any conversion exception in a case below reaches the outer catch at the end,
                    // which logs and returns null, so callers get null rather than an exception.
                    switch (type_prop.TypeValue)
                    {
                        case TypeValueBD.DateTimeT:
                            // Built fresh on each read; a new DateTimeFormatInfo starts from
                            // culture-independent patterns, and only its separators are replaced,
                            // so the short date pattern is read with these separators.
                            DateTimeFormatInfo   ruDateFormat = new DateTimeFormatInfo()
                            {
                                DateSeparator = StringDecryptor.GetString(-1711334616), 
                                TimeSeparator = StringDecryptor.GetString(-1711334624) 
                            };
                            // This inner try turns a date that does not match the pattern into
                            // null without the log entry that the outer catch would write.
                            try
                            {
                                result = DateTime.ParseExact(ValueString, ruDateFormat.ShortDatePattern, ruDateFormat);
                            }
                            catch
                            {
                                result = null;
                            }
                            break;
                        case TypeValueBD.integer:
                        case TypeValueBD.ISUR_patern:
                            // Convert.ToInt32 returns 0 for null text but throws on non-numeric
                            // text such as "abc", which then reaches the outer catch and gives
                            // null; both integer and ISUR_patern become int.
                            result = System.Convert.ToInt32(ValueString);
                            break;
                        case TypeValueBD.Real:
                            // Parsed with the current culture, the same culture the setter's
                            // ToString uses, so a value written and read under one culture
                            // round-trips.
                            result = System.Convert.ToDouble(ValueString);
                            break;
                        case TypeValueBD.ISUR_url:
                        case TypeValueBD.ISUR_user:
                        case TypeValueBD.ISUR_pasw:
                        case TypeValueBD.FileBinary:
                        case TypeValueBD.str:
                            result = ValueString;
                            break;
                        case TypeValueBD.GeoCoords:
                            result = new GeoCoords(ValueString);
                            break;
                        default:
                            // An unlisted TypeValue is logged with the parent's id and the type's
                            // id, and the result is null.
                            Logger.AddMessage(StringDecryptor.GetString(-1711335208) + parent.id.ToString() + StringDecryptor.GetString(-1711335247) + this.TypeProp.id.ToString());
                            result = null;                            
                            break;
                    }

                }
                catch
                {
                    Logger.AddMessage(StringDecryptor.GetString(-1711335262) + parent.id.ToString() + StringDecryptor.GetString(-1711335371) + this.TypeProp.id.ToString());
                    result = null;
                }
	            return result;
            }
            set
            {
                try
                {
                    switch (type_prop.TypeValue)
                    {
                        case TypeValueBD.DateTimeT:
                            // Same format as the getter, so text written here parses back there.
                            DateTimeFormatInfo ruDateFormat = new DateTimeFormatInfo()
                            {
                                DateSeparator = StringDecryptor.GetString(-1711334616),
                                TimeSeparator = StringDecryptor.GetString(-1711334624)
                            };
                            try
                            {
                                // The cast throws when value is null or not a boxed DateTime; the
                                // inner catch then sets the text to empty, which the getter later
                                // reads as null.
                                DateTime setdate = (DateTime)value;
                                value_string = setdate.ToString(ruDateFormat.ShortDatePattern, ruDateFormat);
                            }
                            catch
                            {
                                value_string = string.Empty;
                            }
                            break;
                        case TypeValueBD.integer:
                        case TypeValueBD.Real:
                        case TypeValueBD.str:
                        case TypeValueBD.GeoCoords:                            
                        case TypeValueBD.ISUR_url:
                        case TypeValueBD.ISUR_user:
                        case TypeValueBD.ISUR_pasw:
                        case TypeValueBD.ISUR_patern:
                        case TypeValueBD.FileBinary:
                            // A null value throws here; the outer catch logs it, and the id and
                            // flag steps below are skipped, leaving both unchanged.
                            value_string = value.ToString();
                            break;
                        default:
                            // The text is left as it was, but the id and flag steps below still
                            // run.
                            Logger.AddMessage(StringDecryptor.GetString(-1711335208) + parent.id.ToString() + StringDecryptor.GetString(-1711335247) + this.TypeProp.id.ToString());
                            break;
                    }
                    // Example: with id 5, IsChanged becomes true; with id 0, id becomes -1 and
                    // IsChanged false; with id -1 on a later set, id stays -1 and the flag is
                    // untouched.
                    if (id > 0)
                        isset_new = true;
                    if (id == 0)
                    {
                        id = -1;
                        isset_new = false;
                    }
                }
                catch
                {
                    Logger.AddMessage(StringDecryptor.GetString(-1711334949) + parent.id.ToString() + StringDecryptor.GetString(-1711335247) + this.TypeProp.id.ToString());
                }
            }
        }

        
        #endregion
        #region ICloneable Members

        public object Clone()
        {
            // This constructor sets id 0 and the default text; both are overwritten just below.
            AdditionProperty result = new AdditionProperty(this.type_prop, this.parent);
            // The clone gets a copy of the stored text, ends with id -1
            // and is not flagged changed.
            result.value_string = this.value_string;
            result.id = -1;
            return result;
        }

        #endregion
        //-------------------------------------------------------
        // ПОЛЯ
        /// <summary>
        /// Тип дополнительного свойства
        /// </summary>
        [TeplXmlSerialize]
        private BDConfigTepl.Dictionary.TypePlaceAdditionProperty type_prop;
        /// <summary>
        /// value_string is the only stored form of the value, and Value converts to and from it on
        /// every access; unlike these fields, _id carries no TeplXmlSerialize attribute.
        /// </summary>
        [TeplXmlSerialize]
        private string value_string;
        /// <summary>
        /// Ссылка на узел
        /// </summary>
        [TeplXmlSerialize(ParentRef=true)]
        private Node parent;
        /// <summary>
        /// Изменяли ли  
        /// </summary>
        [TeplXmlSerialize]
        private bool isset_new;
        //-------------------------------------------------------
        private int _id;

    }
}
