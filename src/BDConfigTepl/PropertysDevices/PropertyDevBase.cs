/*
 * Holds one typed extra attribute of a device and converts it between its stored object and text.
 * An enum member picks the attribute. GetTypeAdditionProp and GetDefaultValueProp map each member
 * to a type code and a fallback value. Both constructors, the Value setter and StringValue use
 * them, so unparsable input falls back to the default instead of throwing. The database id in
 * m_Iddb and the flag m_Modified together record whether the value came from storage and has since
 * been edited. Dates are read and written with '.' and ':' separators, and the correction value
 * with the invariant culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using ConvertorsEdit;

namespace BDConfigTepl.PropertysDevices
{
    /// <summary>
    /// Параметры из дополнительный свойств
    /// </summary>
    public class PropertyDevBase
    {

        /// <summary>
        /// Типы дополнительных свойств, задействованных для установки и настройки каналов связи
        /// </summary>
        public  enum enAdditionPropDev
        {
            /// <summary>
            /// Серийный номер
            /// </summary>
            [CommentDescriptAttr("Серийный номер", "Серийный номер прибора")]
            SerialNumbe,
            /// <summary>
            /// Последняя поверка
            /// </summary>
            [CommentDescriptAttr("Последняя поверка", "Дата последней проведённой поверки")]
            DateLastCheck,
            /// <summary>
            /// Следующая поверка
            /// </summary>
            [CommentDescriptAttr("Следующая поверка", "Дата следующей поверки")]
            DateNextCheck,
            /// <summary>
            /// Дата монтажа(включения)
            /// </summary>
            [CommentDescriptAttr("Дата монтажа", "Дата монтажа прибора")]
            DateInstal,
            /// <summary>
            /// Номер договора обслуживания
            /// </summary>
            [CommentDescriptAttr("Номер договора", "Номер договора обслуживания прибора")]
            NumbeAgreement,
            /// <summary>
            /// Производитель прибора
            /// </summary>
            [CommentDescriptAttr("Производитель", "Производитель прибора")]
            NameDevelop,
            /// <summary>
            /// Произвольный ID
            /// </summary>
            [CommentDescriptAttr("Доп. ID1", "Дополнительное свойство ID1")]
            AdditionID1,
            /// <summary>
            /// Произвольный ID
            /// </summary>
            [CommentDescriptAttr("Доп. ID2", "Дополнительное свойство ID2")]
            AdditionID2,
            /// <summary>
            /// Произвольный ID
            /// </summary>
            [CommentDescriptAttr("Доп. ID3", "Дополнительное свойство ID3")]
            AdditionID3,
            /// <summary>
            /// Параметр коррекции времени
            /// Если вкл время в приборе будет корректироваться логикой
            /// </summary>
            [CommentDescriptAttr("Авто коррекция времени", "Автоматическая коррекция системного времени прибора")]
            AutoCorrectTime,
            /// <summary>
            /// Параметр коррекции времени
            /// Если расхождение хода часов прибора (в секундах) меньше то коррекция не проводится
            /// </summary>
            [CommentDescriptAttr("Допустимое расхождение", "Если расхождение хода часов прибора (в секундах) меньше то коррекция не проводится")]
            DeltaTime,
            /// <summary>
            /// Параметр коррекции времени
            /// Если расхождение привышает параметр (в минутах) то коррекция не производится
            /// </summary>
            [CommentDescriptAttr("Аварийное расхождение", "Если расхождение (в минутах) привышает параметр то коррекция не производится")]
            MaxDeltaTime,
            /// <summary>
            /// Параметр коррекции времени
            /// Вести архив расхождения времени
            /// </summary>
            [CommentDescriptAttr("Архивировать расхождения", "Вести архив расхождений времени")]
            ArhivDeltaTime,
            /// <summary>
            /// Параметр поправки значения параметра
            /// </summary>
            [CommentDescriptAttr("Поправка", "Добавить величину к показаниям при чтении текущих и архивов")]
            ShiftValue,
            /// <summary>
            /// Произвольный ID
            /// </summary>
            [CommentDescriptAttr("Доп. ID4", "Дополнительное свойство ID4")]
            AdditionID4,
            /// <summary>
            /// Произвольный ID
            /// </summary>
            [CommentDescriptAttr("Доп. ID5", "Дополнительное свойство ID5")]
            AdditionID5,
            /// <summary>
            /// Произвольный комментарий 1
            /// </summary>
            [CommentDescriptAttr("Доп. описание 1", "Дополнительное описание 1")]
            AdditionComment1,
            /// <summary>
            /// Произвольный комментарий 2
            /// </summary>
            [CommentDescriptAttr("Доп. описание 2", "Дополнительное описание 2")]
            Additioncomment2,
            /// <summary>
            /// Значение пароля для некоторых типов приборов
            /// </summary>
            [CommentDescriptAttr("Пароль", "Пароль для настроек прибора")]
            Password,
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="tproperty">Тип свойства</param>
        public PropertyDevBase(enAdditionPropDev tproperty)
        {
            // Builds a new property that has no stored form. It takes its kind's default, for
            // example 300 for DeltaTime or an empty string for Password, and id 0, which the Value
            // setter turns into -1 on the first assignment.
            m_type = tproperty;
            m_value = GetDefaultValueProp(tproperty);
            m_Iddb = 0;
        } // end  ()

        /// <summary>
        /// Restores a property from its stored text and database id. Every branch assigns m_value,
        /// and text that cannot be converted is replaced by the kind's default rather than
        /// reported.
        /// </summary>
        public PropertyDevBase(enAdditionPropDev tproperty,int idbase, string valuestring)
        {
            m_type = tproperty;
            m_Iddb = idbase;
            // The branch follows how the text must be parsed. Most kinds use Convert.ChangeType
            // with the current culture, dates need the custom separators, and the correction value
            // needs invariant number parsing.
            switch (tproperty)
            {
                case enAdditionPropDev.AutoCorrectTime:
                case enAdditionPropDev.ArhivDeltaTime:
                case enAdditionPropDev.DeltaTime:
                case enAdditionPropDev.MaxDeltaTime:
                case enAdditionPropDev.SerialNumbe:
                case enAdditionPropDev.NumbeAgreement:
                case enAdditionPropDev.NameDevelop:
                case enAdditionPropDev.AdditionID1:
                case enAdditionPropDev.AdditionID2:
                case enAdditionPropDev.AdditionID3:
                case enAdditionPropDev.AdditionID4:
                case enAdditionPropDev.AdditionID5:
                case enAdditionPropDev.AdditionComment1:
                case enAdditionPropDev.Additioncomment2:
                case enAdditionPropDev.Password:
                    try
                    {
                        // Converts to the type code from GetTypeAdditionProp. For example, "120"
                        // for DeltaTime gives the int 120 and "true" for AutoCorrectTime gives
                        // true. "abc" for AdditionID2 throws and the catch stores -1. Strings pass
                        // through unchanged, and a null text stores null for the string kinds.
                        m_value = Convert.ChangeType(valuestring, GetTypeAdditionProp( tproperty));
                    }//end try
                    catch
                    {
                        m_value = GetDefaultValueProp( tproperty);
                    }
                    break;
                case enAdditionPropDev.DateLastCheck:
                case enAdditionPropDev.DateNextCheck:
                case enAdditionPropDev.DateInstal:
                    // A new DateTimeFormatInfo is culture-independent, so only the separators set
                    // here differ from the invariant patterns. The same setup appears in both
                    // StringValue accessors, so loaded, displayed and edited dates share one
                    // format.
                    System.Globalization.DateTimeFormatInfo dtfi = new System.Globalization.DateTimeFormatInfo();
                    dtfi.DateSeparator = ".";
                    dtfi.TimeSeparator = ":";
                    try
                    {
                        // Parses a DateTime with this provider. An empty or malformed string
                        // throws, and the catch substitutes DateTime.Now, so an unreadable stored
                        // date becomes the load time.
                        m_value = Convert.ChangeType(valuestring, GetTypeAdditionProp(tproperty), dtfi);
                    }//end try
                    catch
                    {
                        m_value = GetDefaultValueProp(tproperty);
                    }//end catch
                    break;
                case enAdditionPropDev.ShiftValue:
                    Single oldv;
                    // NumberStyles.Float allows a sign, '.' as the decimal point and an exponent,
                    // but no thousands separators. With the invariant culture "1.5" and "-2e-1"
                    // parse, while "1,5" fails and yields the default 0.
                    NumberStyles style = NumberStyles.Float;
                    // The value is kept as a Single; StringValue converts it to double when
                    // formatting it.
                    if (Single.TryParse(valuestring, style, CultureInfo.InvariantCulture, out oldv)) m_value = oldv;
                    else m_value = GetDefaultValueProp(tproperty);
                    break;
                // Reached only by an enum value outside the declared members, such as one cast
                // from an out-of-range integer.
                default:
                    m_value = GetDefaultValueProp(tproperty);
                    break;
            }
        }

        /// <summary>
        /// Определить тип св-ва
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public static TypeCode GetTypeAdditionProp(enAdditionPropDev en)
        {
            // Maps each property kind to the CLR type its text is parsed into. The second
            // constructor passes this result straight to Convert.ChangeType, so changing an entry
            // changes how stored text is converted. AdditionID2 is the only 64-bit kind.
            switch (en)
            {
               
                case enAdditionPropDev.DateLastCheck:
                case enAdditionPropDev.DateNextCheck:
                case enAdditionPropDev.DateInstal:
                    return TypeCode.DateTime;
                case enAdditionPropDev.SerialNumbe:
                case enAdditionPropDev.NumbeAgreement:
                case enAdditionPropDev.NameDevelop:
                case enAdditionPropDev.AdditionComment1:
                case enAdditionPropDev.Additioncomment2:
                case enAdditionPropDev.Password:
                    return TypeCode.String;
                case enAdditionPropDev.AdditionID2:
                    return TypeCode.Int64;
                case enAdditionPropDev.AdditionID1:
                case enAdditionPropDev.AdditionID3:
                case enAdditionPropDev.DeltaTime:
                case enAdditionPropDev.MaxDeltaTime:
                case enAdditionPropDev.AdditionID4:
                case enAdditionPropDev.AdditionID5:
                    return TypeCode.Int32;
                case enAdditionPropDev.AutoCorrectTime:
                case enAdditionPropDev.ArhivDeltaTime:
                    return TypeCode.Boolean;
                case enAdditionPropDev.ShiftValue:
                    return TypeCode.Double;
                default:
                    return TypeCode.Empty;
            }
        }

        /// <summary>
        /// Supplies the fallback used whenever a value is missing or fails to parse. Dates get the
        /// current time, text gets an empty string, the extra ids get -1, the flags get false, the
        /// two time-difference limits get 300 and 1140, and the correction gets 0. The ids and
        /// limits come back as boxed int, AdditionID2 included.
        /// </summary>
        public static Object GetDefaultValueProp(enAdditionPropDev en)
        {
            switch (en)
            {

                case enAdditionPropDev.DateLastCheck:
                case enAdditionPropDev.DateNextCheck:
                case enAdditionPropDev.DateInstal:
                    // Evaluated on each call, so every defaulted date is the moment of that call,
                    // not a fixed value.
                    return DateTime.Now;
                case enAdditionPropDev.SerialNumbe:
                case enAdditionPropDev.NumbeAgreement:
                case enAdditionPropDev.NameDevelop:
                case enAdditionPropDev.AdditionComment1:
                case enAdditionPropDev.Additioncomment2:
                case enAdditionPropDev.Password:
                    return string.Empty;
                case enAdditionPropDev.AdditionID1:
                case enAdditionPropDev.AdditionID2:
                case enAdditionPropDev.AdditionID3:
                case enAdditionPropDev.AdditionID4:
                case enAdditionPropDev.AdditionID5:
                    return -1;
                case enAdditionPropDev.AutoCorrectTime:
                case enAdditionPropDev.ArhivDeltaTime:
                    return false;
                case enAdditionPropDev.DeltaTime:
                    return 300;
                case enAdditionPropDev.MaxDeltaTime:
                    return 1140;
                case enAdditionPropDev.ShiftValue:
                    return 0f;
                default:
                    return TypeCode.Empty;
            }
        }

        /// <summary>
        /// The current value as an object. Its runtime type depends on the path that last assigned
        /// it: StringValue stores the extra ids as strings, while the second constructor stores
        /// them as numbers.
        /// </summary>
        Object m_value;
        /// <summary>
        /// Значение
        /// </summary>
        public object Value { 
            get { return m_value; }
            set
            {
                // Only properties with a positive id can set the change flag here; new properties,
                // whose id is 0 or -1, leave it unchanged.
                if (m_value != value)
                {                    
                    if (m_Iddb > 0)//признак что свойство из БД
                    {
                        m_Modified = true;
                    }
                }
                // The first assignment moves a new property's id from 0 to -1. After any
                // assignment the id is therefore -1 or the database id, never 0.
                if (m_Iddb == 0) m_Iddb = -1;
                m_value = value;
            } 
        } 
        /// <summary>
        /// Значение в строке сетки свойств (конверторы устройства и датчика правят его под этим именем)
        /// </summary>
        public object DisplayName { get => Value; set => Value = value; }
        /// <summary>
        /// Название св-ва
        /// </summary>
        public String Name
        {
            // Looks up the CommentDescriptAttr on the current enum member and returns its
            // Description. Every declared member carries one, so only an undeclared value would
            // make the cast give null here.
            get
            {
                ConvertorsEdit.CommentDescriptAttr xx =
                NodeConfig.GetAttributeIsEnum(typeof(enAdditionPropDev), m_type, typeof(CommentDescriptAttr)) as CommentDescriptAttr;
                return xx.Description;
            }
        }

        /// <summary>
        /// Значение в строке
        /// </summary>
        public string StringValue
        {
            // Formats the value as text. Text, numbers and flags use plain ToString, dates use the
            // dotted format, and the correction uses invariant text. A null or mismatched value
            // falls back to the default's text.
            get
            {
                string ret;
                // The cases are grouped by formatting rule; the default branch applies only to
                // undeclared enum values.
                switch (m_type)
                {
                    case enAdditionPropDev.SerialNumbe:
                    case enAdditionPropDev.NumbeAgreement:
                    case enAdditionPropDev.NameDevelop:
                    case enAdditionPropDev.AdditionID1:
                    case enAdditionPropDev.AdditionID2:
                    case enAdditionPropDev.AdditionID3:
                    case enAdditionPropDev.AutoCorrectTime:
                    case enAdditionPropDev.DeltaTime:
                    case enAdditionPropDev.MaxDeltaTime:
                    case enAdditionPropDev.ArhivDeltaTime:
                    case enAdditionPropDev.AdditionID4:
                    case enAdditionPropDev.AdditionID5:
                    case enAdditionPropDev.AdditionComment1:
                    case enAdditionPropDev.Additioncomment2:
                    case enAdditionPropDev.Password:
                        try
                        {
                            // A null m_value throws here and is caught, so the result becomes the
                            // default's text, such as "" for Password or "300" for DeltaTime.
                            ret = m_value.ToString();
                        }
                        catch
                        {
                            ret = PropertyDevBase.GetDefaultValueProp(m_type).ToString();
                        }//end catch
                        break;
                    case enAdditionPropDev.DateLastCheck:
                    case enAdditionPropDev.DateNextCheck:
                    case enAdditionPropDev.DateInstal:
                         System.Globalization.DateTimeFormatInfo dtfi = new System.Globalization.DateTimeFormatInfo();
                         dtfi.DateSeparator = ".";
                         dtfi.TimeSeparator = ":";
                         // With the invariant patterns and these separators, ToString(dtfi)
                         // produces month, day and four-digit year joined by '.', then hours,
                         // minutes and seconds joined by ':'.
                         DateTime dt;
                         try
                         {
                             dt = (DateTime)m_value;
                         }//end try
                         catch
                         {
                             // If the stored value is not a DateTime, the getter replaces it with
                             // DateTime.Now and returns that. Reading can therefore change m_value
                             // without touching the id or the change flag.
                             m_value = PropertyDevBase.GetDefaultValueProp(m_type);
                             dt = (DateTime)m_value;
                         }//end catch
                         return dt.ToString(dtfi);
                    case enAdditionPropDev.ShiftValue:
                            double d;                       
                            try
                            {
                                d=Convert.ToDouble(m_value, System.Globalization.CultureInfo.InvariantCulture);
                                ret = d.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }//end try
                            catch
                            {
                                m_value = PropertyDevBase.GetDefaultValueProp(m_type);
                                d = Convert.ToDouble(m_value, System.Globalization.CultureInfo.InvariantCulture);
                                ret = d.ToString(System.Globalization.CultureInfo.InvariantCulture);                                
                            }//end catch
                        break;
                    default:
                        return PropertyDevBase.GetDefaultValueProp(m_type).ToString();
                }
                return ret;
            }
            // Parses text into the stored value by kind. It writes m_value directly instead of
            // going through Value, so neither the database id nor the change flag is updated here.
            set
            {
                switch (m_type)
                {
                    case enAdditionPropDev.AutoCorrectTime:
                    case enAdditionPropDev.ArhivDeltaTime:
                        try
                        {
                            // Boolean.Parse accepts only "True" or "False" in any letter case,
                            // with surrounding white space. "1" or "yes" throw, and the catch
                            // resets the flag to false.
                            m_value = Boolean.Parse(value);
                        }
                        catch
                        {
                            m_value = PropertyDevBase.GetDefaultValueProp(m_type);
                        }
                        break;
                    case enAdditionPropDev.DeltaTime:
                    case enAdditionPropDev.MaxDeltaTime:
                     try
                        {
                           // Int32.Parse uses the current culture, so "600" stores 600. "" or
                           // "10.5" throws, and the catch restores 300 for DeltaTime or 1140 for
                           // MaxDeltaTime.
                           m_value = Int32.Parse(value);  
                        }
                        catch
                        {
                            m_value = PropertyDevBase.GetDefaultValueProp(m_type);
                        }
                    break;
                    // Text kinds and the five extra ids store the given string without parsing.
                    // After this setter an id such as AdditionID1 holds a string rather than a
                    // number.
                    case enAdditionPropDev.SerialNumbe:
                    case enAdditionPropDev.NumbeAgreement:
                    case enAdditionPropDev.NameDevelop:
                    case enAdditionPropDev.AdditionID1:
                    case enAdditionPropDev.AdditionID2:
                    case enAdditionPropDev.AdditionID3:
                    case enAdditionPropDev.AdditionID4:
                    case enAdditionPropDev.AdditionID5:
                    case enAdditionPropDev.AdditionComment1:
                    case enAdditionPropDev.Additioncomment2:
                    case enAdditionPropDev.Password:
                        try
                        {
                            m_value = value;                           
                        }
                        catch
                        {
                            m_value = string.Empty;
                        }//end catch
                        break;
                    case enAdditionPropDev.DateLastCheck:
                    case enAdditionPropDev.DateNextCheck:
                    case enAdditionPropDev.DateInstal:
                            System.Globalization.DateTimeFormatInfo dtfi = new System.Globalization.DateTimeFormatInfo();
                            dtfi.DateSeparator = ".";
                            dtfi.TimeSeparator = ":";
                            DateTime dt;
                            // Uses the same separators the getter formats with. Unreadable text
                            // stores the current time instead of failing.
                            if (DateTime.TryParse(value, dtfi, System.Globalization.DateTimeStyles.None, out dt))
                            {
                                m_value = dt;
                            }//end try
                            else
                            {
                                m_value = PropertyDevBase.GetDefaultValueProp(m_type);
                            }
                        break;
                    case enAdditionPropDev.ShiftValue:
                            float fdouble;
                            // Follows the constructor's rule: invariant culture, '.' as the
                            // decimal point, no thousands separators. "-0.25" stores -0.25f and
                            // "0,25" stores 0.
                            if (Single.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fdouble))
                            {
                                m_value = fdouble;
                            }//end try
                            else
                            {
                                m_value = PropertyDevBase.GetDefaultValueProp(m_type);
                            }
                        break;
                    default:
                        m_value = PropertyDevBase.GetDefaultValueProp(m_type).ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// The database id is positive for a stored property and 0 for one just built by the
        /// type-only constructor. Such a property gets -1 after its first assignment through Value.
        /// The ID setter writes it directly, outside these rules.
        /// </summary>
        int m_Iddb;
        /// <summary>
        /// ID
        /// </summary>
        public int ID 
        { 
           get{return m_Iddb;}
           set { m_Iddb = value; }
        }

        /// <summary>
        /// Fixed at construction and exposed without a setter, so a property never changes its
        /// kind.
        /// </summary>
        enAdditionPropDev m_type;
        /// <summary>
        /// Тип параметра
        /// </summary>
        public enAdditionPropDev TypePropert
        {
            get { return m_type; }
        }

        /// <summary>
        /// This class only ever sets the flag to true, in the Value setter; IsChange is the only
        /// way to clear it.
        /// </summary>
        bool m_Modified;
        public bool IsChange
        {
            get { return m_Modified; }
            set { m_Modified = value; }
        }

        
    }
}
