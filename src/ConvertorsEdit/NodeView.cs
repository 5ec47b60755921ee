/*
 * Builds the property-grid views for task parameters and resources, and converts IP addresses to
 * and from text. TaskParametrConverter.GetProperties assembles its own descriptor collection from
 * the task items in TaskParametr.tsk: one activity checkbox per TaskTypes value, a single start
 * date and a period. Along the way it lowers each Activ flag to what the device type can read. For
 * selected device codes it also adds sabotage-test properties, picked from the base converter's
 * descriptors and given list converters. ResourseConverter narrows the resource-type choice to
 * types not already taken by sibling resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using BDConfigTepl;
using PropertyNames = BDConfigTepl.PropertyNames;
using BDConfigTepl.Dictionary;
using BDConfigTepl.Assessment;

namespace ConvertorsEdit
{
    /// <summary>
    /// конвертер параметров задачи
    /// </summary>
    public partial class TaskParametrConverter : NodeConverterBase
    {
        /// <summary>
        /// конструктор
        /// </summary>
        public TaskParametrConverter()
            : base()
        {
        }
        /// <summary>
        /// при перечислении свойст
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value">редактируемый объект</param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The value is cast directly rather than with "as", so any object other than a
            // TaskParametr throws InvalidCastException before any descriptor is built.
            TaskParametr task = (TaskParametr)value;
            // The collection starts empty rather than from base.GetProperties, so only descriptors
            // added below are shown; base descriptors are consulted only in the sabotage branch
            // further down.
            PropertyDescriptorCollection ds = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            // Each TaskTypes value gets exactly one activity descriptor, added whether or not the
            // device checks below run.
            foreach (TaskTypes taskType in Enum.GetValues(typeof(TaskTypes)))
            {
                TaskActivityDescriptor p = new TaskActivityDescriptor(task.tsk[taskType]);
                // When the point or its device parameter is missing, the descriptor stays editable
                // and the Activ flag is left unchanged.
                if (task.ОwnerParametr.PointNod != null &&
                    task.ОwnerParametr.PointNod.Deviceparametr != null)
                {
                    switch (taskType)
                    {
                        case TaskTypes.Hourly:
                            // Activ is ANDed with the matching capability flag, so listing
                            // properties also changes the model. For example, if Activ is true but
                            // HourDataRead is false, Activ becomes false and the checkbox is shown
                            // read-only; a false Activ is never raised.
                            task.tsk[TaskTypes.Hourly].Activ = task.tsk[TaskTypes.Hourly].Activ &&
                                                               task.ОwnerParametr.PointNod.Deviceparametr.Type.HourDataRead;
                            p.SetReadOnly(!task.ОwnerParametr.PointNod.Deviceparametr.Type.HourDataRead);
                            break;
                        case TaskTypes.HalfHourly:
                            task.tsk[TaskTypes.HalfHourly].Activ = task.tsk[TaskTypes.HalfHourly].Activ &&
                                                                   task.ОwnerParametr.PointNod.Deviceparametr.Type.HalfHourDataRead;
                            p.SetReadOnly(!task.ОwnerParametr.PointNod.Deviceparametr.Type.HalfHourDataRead);
                            break;
                        case TaskTypes.Daily:
                            task.tsk[TaskTypes.Daily].Activ = task.tsk[TaskTypes.Daily].Activ &&
                                                              task.ОwnerParametr.PointNod.Deviceparametr.Type.DayDataRead;
                            p.SetReadOnly(!task.ОwnerParametr.PointNod.Deviceparametr.Type.DayDataRead);
                            break;
                        case TaskTypes.Monthly:
                            task.tsk[TaskTypes.Monthly].Activ = task.tsk[TaskTypes.Monthly].Activ &&
                                                                task.ОwnerParametr.PointNod.Deviceparametr.Type.MonthDataRead;
                            p.SetReadOnly(!task.ОwnerParametr.PointNod.Deviceparametr.Type.MonthDataRead);
                            break;
                        case TaskTypes.Custom:
                            task.tsk[TaskTypes.Custom].Activ = task.tsk[TaskTypes.Custom].Activ &&
                                                               task.ОwnerParametr.PointNod.Deviceparametr.Type.VariantDataRead;
                            p.SetReadOnly(!task.ОwnerParametr.PointNod.Deviceparametr.Type.VariantDataRead);
                            break;
                        case TaskTypes.Periodical:
                            task.tsk[TaskTypes.Periodical].Activ = task.tsk[TaskTypes.Periodical].Activ &&
                                                                   task.ОwnerParametr.PointNod.Deviceparametr.Type.CurrentDataRead;
                            p.SetReadOnly(!task.ОwnerParametr.PointNod.Deviceparametr.Type.CurrentDataRead);
                            break;
                        case TaskTypes.Journal:
                            task.tsk[TaskTypes.Journal].Activ = task.tsk[TaskTypes.Journal].Activ &&
                                                                task.ОwnerParametr.PointNod.Deviceparametr.Type.JournalDataRead;
                            p.SetReadOnly(!task.ОwnerParametr.PointNod.Deviceparametr.Type.JournalDataRead);
                            break;
                    }
                }
                ds.Add(p);
            }

            // Only one start-date descriptor is shown; it reads from one chosen task, but its
            // SetValue writes to every non-periodical task.
            StartDateDescriptor last = null;
            foreach (TaskTypes tp in Enum.GetValues(typeof(TaskTypes)))
            {
                // The loop overwrites last each time, so it ends on the last task in enum order
                // with a nonzero id, skipping Periodical. For example, if Hourly and Daily both
                // have nonzero ids, the later of the two in TaskTypes order is used.
                if (task.tsk[tp].id != 0 && tp != TaskTypes.Periodical)
                {
                    last = new StartDateDescriptor(task.tsk[tp]);
                }
            }
            // Falls back to the Hourly task when no non-periodical task has a nonzero id, so a
            // start date is always shown.
            last = last != null ? last : new StartDateDescriptor(task.tsk[TaskTypes.Hourly]);
            ds.Add(last);
            // Named after NameProperty.PeriodicalTask, this is separate from the Periodical
            // activity checkbox added in the first loop.
            ds.Add(new PeriodicalDescriptor(task.tsk[TaskTypes.Periodical]));

            // Sort returns a new collection and puts descriptors whose names match this list
            // first, in the listed order; names with no matching descriptor are ignored. Anything
            // added after this line is appended after the sorted entries.
            ds = ds.Sort(new string[]
                {
                PropertyNames.NameProperty.StartData.ToString(),
                TaskTypes.HalfHourly.ToString(),
                TaskTypes.Hourly.ToString(),
                TaskTypes.Daily.ToString(),
                TaskTypes.Monthly.ToString(),
                TaskTypes.Custom.ToString(),
                TaskTypes.Journal.ToString(),
                TaskTypes.Periodical.ToString(),
                PropertyNames.NameProperty.Period.ToString(),
                PropertyNames.NameProperty.OneDay.ToString()
                });

            // IndexOf(...) == 0 means the device parameter's ReaderId must begin with the string
            // from StringDecryptor. All of point, current device and device parameter must be
            // present, otherwise no sabotage properties are added.
            if (task.ОwnerParametr.PointNod != null && task.ОwnerParametr.PointNod.CurrentDevice != null &&
                task.ОwnerParametr.PointNod.Deviceparametr != null &&
                task.ОwnerParametr.PointNod.Deviceparametr.Type.ReaderId.IndexOf(StringDecryptor.GetString(-1711311888)) == 0)
            {
                // Only the TypDev codes listed below get sabotage properties; any other code
                // leaves the collection as sorted above.
                switch (task.ОwnerParametr.PointNod.CurrentDevice.TypDev)
                {
                    case 12:
                    case 98:
                    case 101:
                    case 114:
                    case 120:
                    case 132:
                    case 145:
                    case 153:
                    case 166:
                    case 172:
                    case 213:
                    case 224:
                    case 226:
                    case 252:
                    case 260:
                    case 266:
                    case 289:
                    case 297:
                    case 308:
                    case 311:
                    case 313:
                    case 327:
                    case 338:
                    case 408:
                        // The base converter's descriptors are fetched only here, to reuse the
                        // TestSabotag and ChannelSabotag descriptors it exposes.
                        PropertyDescriptorCollection baseProperties = base.GetProperties(context, value, attributes);
                        // If the base collection has no matching ProvaiderDescript, the test
                        // property is simply omitted and the channel step below still runs.
                        ProvaiderDescript dm = Findproperty(baseProperties, PropertyNames.NameProperty.TestSabotag) as ProvaiderDescript;
                        if (dm != null)
                        {
                            // The descriptor's converter is replaced so the grid offers the values
                            // of the TypeSabotag enum as a drop-down list.
                            dm.SetNewConverter(new ListStringConvertor(typeof(TypeSabotag)));
                            ds.Add(dm);
                        }
                        DeviceNode device = task.ОwnerParametr.PointNod.CurrentDevice;
                        // This is a subset of the codes above. For these codes the channel is
                        // taken from the device parameter's own ReaderId and no channel property
                        // is shown; the other codes get a user-selectable channel list.
                        switch (device.TypDev)
                        {
                            case 120:
                            case 260:
                            case 266:
                            case 289:
                            case 297:
                            case 308:
                            case 338:
                            case 408:
                                // The characters after the first one in ReaderId are parsed as the
                                // channel. byte.Parse throws on non-digits or on values above 255,
                                // so those inputs abort GetProperties.
                                task.ChannelMagnetTest = byte.Parse(task.ОwnerParametr.PointNod.Deviceparametr.Type.ReaderId.Substring(1));
                                break;
                            default:
                                dm = Findproperty(baseProperties, PropertyNames.NameProperty.ChannelSabotag) as ProvaiderDescript;
                                if (dm != null)
                                {
                                    // The option lists are kept parallel: Names[i] is shown for
                                    // Values[i]. The first pair is a fixed entry with value 0, so
                                    // a zero channel is always selectable.
                                    ChannelSabotagOptions options = new ChannelSabotagOptions();
                                    options.Names = new List<string>();
                                    options.Names.Add(StringDecryptor.GetString(-1711311995));
                                    options.Values = new List<object>();
                                    options.Values.Add((byte)0);
                                    // The device type's node tree is walked with AddChannel as the
                                    // callback, and each qualifying parameter appends one
                                    // name/value pair to the lists.
                                    Utils.Navigator.ReqursiveLoopFix((NodeConfig)device.Type, new Action<NodeConfig>(options.AddChannel));
                                    // The parallel lists become the list converter's display
                                    // strings and values, so choosing a name stores its byte
                                    // channel.
                                    dm.SetNewConverter(new ListStringConvertor(options.Names.ToArray(), options.Values.ToArray()));
                                    ds.Add(dm);
                                }
                                break;
                        }
                        break;
                }
            }
            return ds;
        }
        /// <summary>
        /// подкласс своиства активности задачи
        /// </summary>
        private sealed partial class TaskActivityDescriptor : SimplePropertyDescriptor
        {
            /// <summary>
            /// This flag is set by GetProperties through SetReadOnly from the device capability;
            /// when no check runs it keeps its default of false, so the checkbox stays editable.
            /// </summary>
            private bool readOnly;
            /// <summary>
            /// The descriptor reads and writes this task item directly, and the component passed to
            /// GetValue and SetValue is ignored.
            /// </summary>
            private TaskItem taskItem;

            /// <summary>
            /// конструктор
            /// </summary>
            /// <param name="taskItem">настройка задачи</param>
            public TaskActivityDescriptor(TaskItem taskItem)
                : base(typeof(TaskParametr), taskItem.TaskTyp.ToString(), typeof(System.Boolean))
            {
                // The base constructor names the property after TaskTyp.ToString(), which is the
                // name the Sort list in GetProperties matches on.
                this.taskItem = taskItem;
                ArrayList mga = new ArrayList(this.AttributeArray);
                // The AtrebuteTaget id follows the task type. Custom, and any type not matched in
                // the chain, fall through to HourlyTask.
                mga.Add(new AtrebuteTaget(this.taskItem.TaskTyp == TaskTypes.Daily ? (int)PropertyNames.NameProperty.DaylyTask : this.taskItem.TaskTyp == TaskTypes.Hourly ? (int)PropertyNames.NameProperty.HourlyTask : this.taskItem.TaskTyp == TaskTypes.Monthly ? (int)PropertyNames.NameProperty.MonthlyTask : this.taskItem.TaskTyp == TaskTypes.HalfHourly ? (int)PropertyNames.NameProperty.HalfHourlyTask : this.taskItem.TaskTyp == TaskTypes.Periodical ? (int)PropertyNames.NameProperty.PeriodicalTask : this.taskItem.TaskTyp == TaskTypes.Journal ? (int)PropertyNames.NameProperty.JournalTask : (int)PropertyNames.NameProperty.HourlyTask));
                // The attribute list is copied into an ArrayList, extended and written back,
                // because the base AttributeArray is an array and cannot grow in place.
                this.AttributeArray = (System.Attribute[])mga.ToArray(typeof(Attribute));
            }
            /// <summary>
            /// значение свойства
            /// </summary>
            /// <param name="component">контейнер</param>
            /// <returns>значение</returns>
            public override object GetValue(object component)
            {
                return this.taskItem.Activ;
            }
            /// <summary>
            /// установить значение свойства
            /// </summary>
            /// <param name="component">контейнер</param>
            /// <param name="val">значение</param>
            public override void SetValue(object component, object val)
            {
                // Only a Daily toggle triggers updateProps on the owning parameter; other task
                // types just store the flag.
                this.taskItem.Activ = (System.Boolean)val;
                if (this.taskItem.TaskTyp == TaskTypes.Daily)
                    this.taskItem.OwnerTasks.ОwnerParametr.updateProps();
            }
            /// <summary>
            /// категория
            /// </summary>
            public override string Category
            {
                get
                {
                    return StringDecryptor.GetString(-1711311896);
                }
            }
            /// <summary>
            /// отображаемое имя
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    // The display text comes from the TaskTypes description rather than from the
                    // property name used for sorting.
                    return NodeConfig.GetEnumDiscription(typeof(TaskTypes), this.taskItem.TaskTyp);
                }
            }
            /// <summary>
            /// только для чтения
            /// </summary>
            public override bool IsReadOnly
            {
                get
                {
                    return this.readOnly;
                }
            }

            /// <summary>
            /// Called by GetProperties after construction, once the device's read capability for
            /// this task type is known.
            /// </summary>
            public void SetReadOnly(bool value)
            {
                this.readOnly = value;
            }
        }

        /// <summary>
        /// подкласс своиства старт задачи
        /// </summary>
        private sealed class StartDateDescriptor : SimplePropertyDescriptor
        {
            /// <summary>
            /// Reads come from this one task item; SetValue writes through its OwnerTasks to the
            /// whole task set.
            /// </summary>
            private TaskItem starTask;
            /// <summary>
            /// The text comes from the StartData entry's CommentDescriptAttr and is looked up once
            /// here, then used for both DisplayName and Description.
            /// </summary>
            private CommentDescriptAttr comment;

            /// <summary>
            /// конструктор
            /// </summary>
            /// <param name="taskItem">настройка задачи</param>
            public StartDateDescriptor(TaskItem taskItem)
                : base(typeof(TaskParametr), PropertyNames.NameProperty.StartData.ToString(), typeof(DateTime))
            {
                this.starTask = taskItem;
                this.comment = NodeConfig.GetAttributeIsEnum(typeof(PropertyNames.NameProperty), PropertyNames.NameProperty.StartData, typeof(CommentDescriptAttr)) as CommentDescriptAttr;
            }
            /// <summary>
            /// категория
            /// </summary>
            public override string Category
            {
                get
                {
                    return StringDecryptor.GetString(-1711311896);
                }
            }
            /// <summary>
            /// отображаемое имя
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    // Both text properties dereference the attribute fetched in the constructor.
                    return this.comment.Description;
                }
            }

            /// <summary>
            /// описание
            /// </summary>
            public override string Description
            {
                get
                {
                    return this.comment.Comment;
                }
            }

            /// <summary>
            /// значение свойства
            /// </summary>
            /// <param name="component">контейнер</param>
            /// <returns>значение</returns>
            public override object GetValue(object component)
            {
                return this.starTask.DateStart;
            }
            /// <summary>
            /// установить значение свойства
            /// </summary>
            /// <param name="component">контейнер</param>
            /// <param name="val">значение</param>
            public override void SetValue(object component, object val)
            {
                // Every task type except Periodical receives the same start date. Whichever task
                // was chosen for display therefore stays in step with the rest, and the periodical
                // task keeps its own date.
                foreach (TaskTypes taskType in Enum.GetValues(typeof(TaskTypes)))
                {
                    // The unboxing cast requires a DateTime; any other boxed type throws
                    // InvalidCastException.
                    DateTime dst = (DateTime)val;

                    if (taskType == TaskTypes.Periodical)
                        continue;
                    this.starTask.OwnerTasks.tsk[taskType].DateStart = dst;
                }
            }
        }

        private sealed class PeriodicalDescriptor : SimplePropertyDescriptor
        {
            private TaskItem starTask;
            private CommentDescriptAttr comment;

            /// <summary>
            /// конструктор
            /// </summary>
            /// <param name="taskItem">настройка задачи</param>
            public PeriodicalDescriptor(TaskItem taskItem)
                : base(typeof(TaskParametr), PropertyNames.NameProperty.PeriodicalTask.ToString(), typeof(int))
            {
                // Bound to the Periodical task item; its Period is edited as an int.
                starTask = taskItem;
                comment = NodeConfig.GetAttributeIsEnum(typeof(PropertyNames.NameProperty), PropertyNames.NameProperty.PeriodicalTask, typeof(CommentDescriptAttr)) as CommentDescriptAttr;
                ArrayList attributeArray = new ArrayList(this.AttributeArray);
                // The tag id is always PeriodicalTask, unlike the activity descriptor, which picks
                // its id by task type.
                attributeArray.Add(new AtrebuteTaget((int)PropertyNames.NameProperty.PeriodicalTask));
                AttributeArray = (System.Attribute[])attributeArray.ToArray(typeof(Attribute));
            }

            /// <summary>
            /// категория
            /// </summary>
            public override string Category
            {
                get
                {
                    return StringDecryptor.GetString(-1711311896);
                }
            }
            /// <summary>
            /// отображаемое имя
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    return comment.Description;
                }
            }
            /// <summary>
            /// описание
            /// </summary>
            public override string Description
            {
                get
                {
                    return comment.Comment;
                }
            }

            /// <summary>
            /// значение свойства
            /// </summary>
            /// <param name="component">контейнер</param>
            /// <returns>значение</returns>
            public override object GetValue(object component)
            {
                return this.starTask.Period;
            }
            /// <summary>
            /// установить значение свойства
            /// </summary>
            /// <param name="component">контейнер</param>
            /// <param name="val">значение</param>
            public override void SetValue(object component, object val)
            {
                // The value is unboxed straight to int, so the grid must hand over a boxed int.
                this.starTask.Period = (int)val;
            }
        }


        private sealed partial class ChannelSabotagOptions
        {
            /// <summary>
            /// Filled in parallel with Values by GetProperties and AddChannel, so each display
            /// name's index matches its channel value.
            /// </summary>
            public List<string> Names;
            public List<object> Values;

            /// <summary>
            /// Параметр типа прибора, идентификатор чтения которого после первого символа - номер
            /// канала, становится вариантом канала теста магнита.
            /// </summary>
            public void AddChannel(NodeConfig node)
            {
                // Nodes that are not TypeDeviceParameter, or that have a null or one-character
                // ReaderId, are skipped. TryParse also skips text that is not a byte, so "1300"
                // after the first character adds nothing, while "5" adds channel 5 under the
                // parameter's DisplayName.
                TypeDeviceParameter parameter = node as TypeDeviceParameter;
                if (parameter != null && parameter.ReaderId != null && parameter.ReaderId.Length > 1 &&
                    byte.TryParse(parameter.ReaderId.Substring(1), out byte channel))
                {
                    Names.Add(parameter.DisplayName);
                    Values.Add(channel);
                }
            }
        }
    }
    /// <summary>
    /// конвертер IP - адреса
    /// </summary>
    public class TeplIPAddressConverter : System.ComponentModel.TypeConverter
    {
        /// <summary>
        /// конструктор
        /// </summary>
        public TeplIPAddressConverter()
            : base()
        {
        }

        /// <summary>
        /// конвертировать
        /// </summary>
        /// <param name="context">контекст</param>
        /// <param name="culture">культура</param>
        /// <param name="value">значение</param>
        /// <param name="destinationType">приводимый тип</param>
        /// <returns>результат приведения</returns>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            // Only an exact IPAddress with a string target is handled here; all other pairs go to
            // the base TypeConverter.
            if (value != null && value.GetType() == typeof(System.Net.IPAddress) && destinationType == typeof(System.String))
                return value.ToString();

            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        /// конвертировать
        /// </summary>
        /// <param name="context">контекст</param>
        /// <param name="culture">культура</param>
        /// <param name="value">значение</param>
        /// <returns>результат приведения</returns>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Any string goes to IPAddress.Parse, which throws FormatException on text that is not
            // a valid address instead of returning null.
            if (value is System.String)
                return System.Net.IPAddress.Parse(value.ToString());

            return base.ConvertFrom(context, culture, value);
        }
    }

    public class ResourseConverter : NodeConverterBase
    {
        public ResourseConverter()
            : base()
        {
        }

        /// <summary>
        /// при перечислении свойст
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value">редактируемый объект</param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // With "as", a non-Resource value reaches GetCollection as null.
            Resource rez = value as Resource;
            return GetCollection(rez);
        }
        /// <summary>
        /// Builds the tagged descriptors for a resource and limits its type choice to types in the
        /// same parent group that no other sibling resource already uses.
        /// </summary>
        public PropertyDescriptorCollection GetCollection(Resource res)
        {
            // These are the base class's tagged descriptors for the resource, and the list
            // converter is attached to one of them.
            PropertyDescriptorCollection propertyColle = GetPropertyDescriptTaget(res);
            List<System.Object> tpr = new List<object>();
            List<System.String> st = new List<string>();
            // tpr and st are filled in parallel, so each display name matches its TypeResource
            // value at the same index.
            foreach (BDConfigTepl.Dictionary.TypeResource subres in res.Type.ParentTypesResource.TypeResource)
            {
                bool bn = false;
                // The resource itself is excluded from the check, so its current type stays in the
                // list. For example, with group types A, B and C, a sibling using A and this
                // resource using B, the choices are B and C.
                foreach (BDConfigTepl.Assessment.Resource i in res.ParentNod.Resource)
                    if (i.Type == subres && i != res)
                    {
                        bn = true;
                        break;
                    }
                if (!bn)
                {
                    st.Add(subres.DisplayName);
                    tpr.Add(subres);
                }
            }
            ListStringConvertor cbh = new ListStringConvertor(st.ToArray(), tpr.ToArray());
            // The choice list is attached to the TypeResourePlace descriptor, which is then cast
            // to ProvaiderDescript and used without a null check.
            ProvaiderDescript cm = Findproperty(propertyColle, PropertyNames.NameProperty.TypeResourePlace) as ProvaiderDescript;
            cm.SetNewConverter(cbh);
            return propertyColle;
        }
    }

}
