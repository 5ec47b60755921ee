/*
 * Defines nodes for state templates in the dictionaries. DevicePatternContingency and
 * PatternContingency are leaf templates that hold a comment, an accident message and a norm
 * message; PatternContingency also holds an action flag and a checking interval. A template made
 * without values gets a default name from a static prefix plus a static suffix counter.
 * DevicePatternsContingency is the container: it adds templates for the user or from database
 * rows, and GetNodeBase loads every row of the database table into it. Each template writes its
 * message fields to XML through CreateXmlProperty.
 */
using System.Xml;
using System.ComponentModel;
using ConvertorsEdit;
using Storgs;
using System.Linq;
using System;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    /// Шаблон состояния
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(DevicePatternContingencyConverter))]
    public class DevicePatternContingency : NodeConfig
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        public DevicePatternContingency() : base(TypeNodeConfig.DevicePatternContingency)
        {
            // A new, unsaved template gets id -1 and a generated name.
            id = -1;
            displayname = NewName();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="contingencyId"></param>
        /// <param name="name"></param>
        /// <param name="comment"></param>
        /// <param name="accidentComment"></param>
        /// <param name="normComment"></param>
        public DevicePatternContingency(int contingencyId, string name, string comment, string accidentComment, string normComment)
            : this()
        {
            // Runs after the parameterless constructor, so these values replace the generated id
            // and name.
            id = contingencyId;
            displayname = name;
            commentProperty = comment;
            accidentCommentProperty = accidentComment;
            normCommentPropetry = normComment;
            // The backing flag is cleared directly, so a template built from stored values does
            // not count as edited.
            isChanged = false;
        }

        /// <summary>
        /// Счтетчик суффикса
        /// </summary>
        static int name_suffix;
        /// <summary>
        /// Defaults used by templates created through the parameterless constructor.
        /// </summary>
        string commentProperty = string.Empty;
        string accidentCommentProperty = "ХудОшибка";
        string normCommentPropetry = "ХорошоЕсть";
        /// <summary>
        /// Shared prefix for generated names, also exposed through DefaultName.
        /// </summary>
        static string ContingencyName = "Параметр";
        /// <summary>
        /// Родитель истории
        /// </summary>
        public DevicePatternsContingency ParentDevicePatternsContingency
        {
            get
            {
                // A direct cast: it gives null when there is no parent and throws
                // InvalidCastException when the parent is another node type.
                return (DevicePatternsContingency)ParentNode;
            }
        }
        /// <summary>
        /// Комментарий
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.DevicePatternComment)]
        public string Comment
        {
            get
            {
                return commentProperty;
            }
            set
            {
                // There is no comparison: every assignment, even of the same text, marks the
                // template changed, and no change event is raised.
                commentProperty = value;
                IsChanged = true;
            }
        }

        /// <summary>
        /// ReadOnly only affects property-grid editing; code can still assign through the setter.
        /// </summary>
        [ReadOnly(true)]
        [AtrebuteTaget((int)PropertyNames.NameProperty.DeviceContingencyPattern)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                // The event argument is built with the new value before the base name is replaced.
                // The node is marked changed before listeners are notified.
                var var_temp = new PropertyChangeArg((int)PropertyNames.NameProperty.DeviceContingencyPattern, value, true);
                base.DisplayName = value;
                IsChanged = true;
                OnChangProperty(var_temp);
            }
        }
        /// <summary> 
        /// Сообщение аварии
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.DeviceAccidentComment)]
        public string AccidentComment
        {
            get
            {
                return accidentCommentProperty;
            }
            set
            {
                // Every assignment marks the template changed, with no event.
                accidentCommentProperty = value;
                IsChanged = true;
            }
        }

        /// <summary>
        /// Комментарий нормы
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.DeviceNormComment)]
        [ReadOnly(true)]
        public string NormComment
        {
            get
            {
                return normCommentPropetry;
            }
            // Code can still set this despite the ReadOnly attribute; each set marks the template
            // changed.
            set
            {
                normCommentPropetry = value;
                IsChanged = true;
            }
        }
        /// <summary>
        /// Суффикс наименования
        /// </summary>
        public static int NameSuffix
        {
            get
            {
                // The counter is static, so it is shared by all templates of this class. Nothing
                // in this class increments it; NewName reads it only at construction.
                return name_suffix;
            }
            set
            {
                name_suffix = value;
            }
        }
        /// <summary>
        /// наименование шаблона
        /// </summary>
        public static string DefaultName
        {
            get
            {
                return ContingencyName;
            }
        }

        string NewName()
        {
            // For example, a suffix of 0 gives the prefix alone, and a suffix of 3 gives the
            // prefix followed by "3".
            return ContingencyName + (name_suffix == 0 ? string.Empty : name_suffix.ToString());
        }

        /// <summary>
        /// Only the accident and norm messages are written as extra properties; Comment is not
        /// exported here.
        /// </summary>
        protected override void CreateXmlProperty(XmlNode nod)
        {
            AppendProperty(nod, PropertyNames.NameProperty.AccidentComment.ToString(), AccidentComment);
            AppendProperty(nod, PropertyNames.NameProperty.NormComment.ToString(), NormComment);
        }
    }

    /// <summary>
    /// Справочник шаблонов состояния
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(NodeConverterBase))]
    public class DevicePatternsContingency : NodeConfig
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        public DevicePatternsContingency() : base(TypeNodeConfig.DevicePatternsContingency)
        {
            // The container is created with id 0.
            id = 0;
        }
        /// <summary>
        /// Родительский узел справочников
        /// </summary>
        public DictionariesNode ParentDictonary
        {
            get
            {
                // A direct cast, so it throws InvalidCastException if the parent is not a
                // DictionariesNode.
                return (DictionariesNode)ParentNode;
            }
        }
        /// <summary>
        /// Шаблоны состояния
        /// </summary>
        public DevicePatternContingency[] Patterns
        {
            get
            {
                // A new array is made on each call. Cast throws InvalidCastException if any child
                // is not a DevicePatternContingency.
                return m_Childs.Cast<DevicePatternContingency>().ToArray();
            }
        }
        /// <summary>
        /// Новый шаблон мы добавляем пользователь
        /// </summary>
        public DevicePatternContingency NewDevicePatternContingency()
        {
            // Gets the default generated name; the suffix counter is not advanced here.
            var var_temp = new DevicePatternContingency();
            AddChild(var_temp);
            return var_temp;
        }

        /// <summary>
        /// Добавить новый
        /// </summary>
        /// <param name="contingencyId"></param>
        /// <param name="name"></param>
        /// <param name="comment"></param>
        /// <param name="accidentComment"></param>
        /// <param name="normComment"></param>
        /// <returns></returns>
        public DevicePatternContingency NewPatternContingency(int contingencyId, string name, string comment, string accidentComment, string normComment)
        {
            // Adds a template built from explicit values, which starts unchanged.
            var var_temp = new DevicePatternContingency(contingencyId, name, comment, accidentComment, normComment);
            AddChild(var_temp);
            return var_temp;
        }
        /// <summary>
        /// Новый шаблон из строки БД
        /// </summary>
        public DevicePatternContingency NewDevicePatternContingency(DSDevicePatternContingencies.DevicePatternContingenciesRow contingency)
        {
            DevicePatternContingency result = null;
            // A null row adds nothing, and the method returns null.
            if (contingency is object)
            {
                // Row columns are read directly, so their null values must already be replaced, as
                // GetNodeBase does.
                result = new DevicePatternContingency(contingency.ID, contingency.Name, contingency.Comment, contingency.AccidentComment, contingency.NormComment);
                AddChild(result);
            }
            return result;
        }
        /// <summary>
        /// загрузить насколько возможно из справочника БД
        /// </summary>
        /// <param name="bdconnect">подключение++</param>
        /// <returns>Статус</returns>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // Stays ErrorAddding when there is no connection or the table query returns null.
            StorageResponce result = StorageResponce.ErrorAddding;
            if (bdconnect is object)
            {
                // Keeps the connection in the inherited field before querying.
                _BDConnect = bdconnect;
                DSDevicePatternContingencies.DevicePatternContingenciesDataTable tem = _BDConnect.GetDevicePatternContingencies();
                if (tem is object)
                {
                    if (tem.Count > 0)
                    {
                        foreach (DSDevicePatternContingencies.DevicePatternContingenciesRow item in tem)
                        {
                            // Null columns are replaced with empty strings before the row is read,
                            // since typed row properties throw on DBNull.
                            if (item.IsAccidentCommentNull())
                                item.AccidentComment = string.Empty;
                            if (item.IsCommentNull())
                                item.Comment = string.Empty;
                            if (item.IsNameNull())
                                item.Name = string.Empty;
                            if (item.IsNormCommentNull())
                                item.NormComment = string.Empty;
                            // Existing children are not cleared, so each call adds one more child
                            // per row.
                            NewDevicePatternContingency(item);
                        }
                    }
                    // Once a table is returned the load is complete, even when the table is empty.
                    result = StorageResponce.OK;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Образец состояния
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(PatternContingencyConverter))]
    public class PatternContingency : NodeConfig
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        public PatternContingency() : base(TypeNodeConfig.PatternContingency)
        {
            // A new, unsaved template gets id -1 and a generated name.
            id = -1;
            displayname = NewName();
        }
        /// <summary>
        /// Новый шаблон
        /// </summary>
        /// <param name="contingencyId">Идентификатор</param>
        /// <param name="name">Наименование</param>
        /// <param name="comment">комментарий</param>
        /// <param name="actionValue">boolean статус</param>
        /// <param name="accidentComment">Сообщение аварии</param>
        /// <param name="normComment">Сообщение нормы</param>
        /// <param name="checkingInverval">Интервал обработки</param>
        public PatternContingency(int contingencyId, string name, string comment, bool actionValue, string accidentComment, string normComment, int checkingInverval)
            : this()
        {
            // Runs after the parameterless constructor, so these values replace the defaults.
            id = contingencyId;
            displayname = name;
            commentProperty = comment;
            actionValueProperty = actionValue;
            accidentCommentProperty = accidentComment;
            normCommentPropetry = normComment;
            checkingIntervalProperty = checkingInverval;
            // The backing flag is cleared directly, so a template built from stored values starts
            // unchanged.
            isChanged = false;
        }
        /// <summary>
        /// Индекс подфикса
        /// </summary>
        static int name_;
        string commentProperty = string.Empty;
        /// <summary>
        /// Defaults for templates made without values: action flag true and checking interval 5000.
        /// </summary>
        bool actionValueProperty = true;
        string accidentCommentProperty = "ХудОшибка";
        string normCommentPropetry = "ХорошоЕсть";
        int checkingIntervalProperty = 5000;
        static string ContingencyName = "Шаблон состояния";
        /// <summary>
        /// Родительское представление для конкретного шаблона
        /// </summary>
        public PatternsContingency ParentPatternsContingency
        {
            get
            {
                // A direct cast: it gives null without a parent and throws InvalidCastException
                // for a parent of another type.
                return (PatternsContingency)ParentNode;
            }

        }
        /// <summary>
        /// комментарий
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.PatternContingencyComment)]
        public string Comment
        {
            get
            {
                return commentProperty;
            }
            set
            {
                // There is no comparison; every assignment marks the template changed, with no
                // event.
                commentProperty = value;
                IsChanged = true;
            }
        }
        /// <summary>
        /// Название
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.PatternContingencyName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                // The argument is captured with the new value. The name is then replaced, the node
                // marked changed, and listeners notified last.
                var arg = new PropertyChangeArg((int)PropertyNames.NameProperty.PatternContingencyName, value, true);
                base.DisplayName = value;
                IsChanged = true;
                OnChangProperty(arg);
            }
        }
        /// <summary>
        /// Состояние выполнения
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.ActionValue)]
        public bool ActionValue
        {
            get
            {
                return actionValueProperty;
            }
            set
            {
                // Every assignment marks the template changed, with no event.
                actionValueProperty = value;
                IsChanged = true;
            }
        }
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.AccidentComment)]
        public string AccidentComment
        {
            get
            {
                return accidentCommentProperty;
            }
            set
            {
                accidentCommentProperty = value;
                IsChanged = true;
            }
        }
        /// <summary>
        /// Сообщение при удачной проверке
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.NormComment)]
        public string NormComment
        {
            get
            {
                return normCommentPropetry;
            }
            set
            {
                normCommentPropetry = value;
                IsChanged = true;
            }
        }
        /// <summary>
        /// Интервал выполнения проверки
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.CheckingInterval)]
        public int CheckingInterval
        {
            get
            {
                return checkingIntervalProperty;
            }
            set
            {
                // The value is stored without any range check, and every set marks the template
                // changed.
                checkingIntervalProperty = value;
                IsChanged = true;
            }
        }
        /// <summary>
        /// Счетчик прибавки
        /// </summary>
        public static int NameSuffix
        {
            get
            {
                // Shared by all PatternContingency instances and separate from the
                // DevicePatternContingency counter; it is read only when a new default name is
                // made.
                return name_;
            }
            set
            {
                name_ = value;
            }
        }
        /// <summary>
        /// Наименование шаблона по умолчанию
        /// </summary>
        public static string DefaultName
        {
            get
            {
                return ContingencyName;
            }
        }

        string NewName()
        {
            // For example, a counter of 0 gives the prefix alone, and a counter of 2 gives the
            // prefix followed by "2".
            return ContingencyName + (name_ == 0 ? string.Empty : name_.ToString());
        }

        protected override void CreateXmlProperty(XmlNode nod)
        {
            // Writes action flag, accident message, norm message and checking interval, in that
            // order; Comment is not exported here.
            AppendProperty(nod, PropertyNames.NameProperty.ActionValue.ToString(), ActionValue);
            AppendProperty(nod, PropertyNames.NameProperty.AccidentComment.ToString(), AccidentComment);
            AppendProperty(nod, PropertyNames.NameProperty.NormComment.ToString(), NormComment);
            AppendProperty(nod, PropertyNames.NameProperty.CheckingInterval.ToString(), CheckingInterval);
        }
    }
}
