/*
 * Builds the property list that a property grid shows for a resource parameter. It starts from the
 * base converter's descriptors and attaches list converters to the dictionary-backed fields, so
 * they edit through fixed choices. It also merges in the properties of nested objects (first
 * sensor, contingency, tasks and point node) and removes several fields when device parameters are
 * hidden. Every choice list is taken from the dictionary reached by walking up the parent chain
 * from the parameter's type. TeplBooleanConverter shows boolean values as "Авто" or "Ручной" and
 * is attached to selected fields along the way.
 */
using BDConfigTepl;
using PropertyNames = BDConfigTepl.PropertyNames;
using BDConfigTepl.Dictionary;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ConvertorsEdit
{
    /// <summary>
    /// Конвертор для преобразования объекта и сворйств
    /// </summary>
    public class ResourceParameterConverter : NodeConverterBase
    {
        public ResourceParameterConverter() 
        {
        }

        /// <summary>
        /// Получить свойства объекта
        /// </summary>
        /// <param name="context">Контекст объекта</param>
        /// <param name="value">Объект</param>
        /// <param name="attributes">атрибуты</param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Every section below edits this base collection in place. If value is not a
            // ResourceParameter, r stays null: the dictionary sections then attach empty choice
            // lists, and the merge sections do nothing.
            PropertyDescriptorCollection collection = base.GetProperties(context, value, attributes);

            BDConfigTepl.Assessment.ResourceParameter r = value as BDConfigTepl.Assessment.ResourceParameter;
            // Records descriptor names in order. The base names are added here, and each merged
            // descriptor below appends its name as well.
            List<String> _sort = new List<String>();

            foreach (PropertyDescriptor item in collection)
            {
                _sort.Add(item.Name);
            }

            #region Конвертер для отображения справочника видов параметра
            {
                // list and sl are filled in step, so sl[i] is the display text for list[i]. They
                // are then passed together to ListStringConvertor.
                List<BDConfigTepl.Dictionary.TypeResourceParameter> list = new List<TypeResourceParameter>();
                List<string> sl = new List<string>();

                // Candidate kinds are the children of the group that owns the parameter's current
                // type. Each child is cast explicitly, so a child of another class throws
                // InvalidCastException.
                if (r != null)
                    foreach (var _pt in r.Type.ParentTypeResourceGroup.ChildNod)
                    {
                        BDConfigTepl.Dictionary.TypeResourceParameter pt = (BDConfigTepl.Dictionary.TypeResourceParameter)_pt;
                        bool en = false;
                        // A kind is offered only if no other parameter in the same resource group
                        // already uses it, and the parameter's own current kind stays available.
                        // Example: the group types are A, B and C, parameter P1 has kind A and P2
                        // has kind B; editing P1 offers A and C.
                        foreach (BDConfigTepl.Assessment.ResourceParameter item in r.ParentResourceGroup.ChildNod)
                        {
                            if (item.Type == pt && item != r)
                            {
                                en = true;
                                break;
                            }
                        }

                        if (!en)
                        {
                            sl.Add(pt.DisplayName);
                            list.Add(pt);
                        }
                    }

                // Built even when r is null or every kind is taken, giving an empty choice list.
                ListStringConvertor convertNameParametrResourse = new ListStringConvertor(sl.ToArray(), list.ToArray());

                // Only a descriptor of class ProvaiderDescript can take a new converter. A
                // descriptor that is missing or of another class is left unchanged.
                ProvaiderDescript prov = Findproperty(collection, PropertyNames.NameProperty.NameParametrResourse) as ProvaiderDescript;
                if (prov != null)
                    prov.SetNewConverter(convertNameParametrResourse);
            }
            #endregion

            #region Конвертер для отображения справочника тип датчика
            {
                List<BDConfigTepl.Dictionary.TypeSensor> list = new List<TypeSensor>();
                List<string> sl = new List<string>();

                if (r != null)
                {
                    // The sensor-type dictionary is reached by walking up from the parameter's
                    // type through each parent to the root dictionary. A null link anywhere in
                    // this chain throws NullReferenceException.
                    TypesSensor ts = r.Type.ParentTypeResourceGroup.ParentTypeResource.ParentTypesResource.ParentDictonary.TypesSensor;
                    // A null entry paired with "<не задано>" is always placed first, so the user
                    // can clear the choice. The same pattern is repeated for templates, contract,
                    // user and metrological values.
                    list.Add(null);
                    sl.Add("<не задано>");
                    foreach (TypeSensor pt in ts.ChildNod)
                    {
                        sl.Add(pt.DisplayName);
                        list.Add(pt);
                    }
                }

                ListStringConvertor convertTypeSensorParametrResourse = new ListStringConvertor(sl.ToArray(), list.ToArray());
                ProvaiderDescript prov = Findproperty(collection, PropertyNames.NameProperty.TypeSensorParametrResourse) as ProvaiderDescript;
                if (prov != null)
                    prov.SetNewConverter(convertTypeSensorParametrResourse);
            }
            #endregion

            #region Конвертер для отображения FirstSen

            // First-sensor fields are merged only when a sensor type is set and device parameters
            // are not hidden.
            if (r != null && r.TypeFirstSen!= null && !r.HideDeviceParamProperty)
            {
                 // If the converter registered for FirstSen is not a FirstSensorConverter, fs is
                 // null and no sensor fields are added.
                 FirstSensorConverter fs = TypeDescriptor.GetConverter(r.FirstSen) as FirstSensorConverter;
                 if (fs != null)
                 {
                   PropertyDescriptorCollection c =fs.GetCollection(r.FirstSen);
                     foreach (PropertyDescriptor item in c)
                     {
                       // Each sensor descriptor is wrapped together with the FirstSen object and
                       // the ResourceParameter type, then added to this collection, so the sensor
                       // fields appear in the parameter's own grid.
                       var p =  new ProvaiderDescript(typeof(BDConfigTepl.Assessment.ResourceParameter), r.FirstSen, item);
                        collection.Add(p);
                        _sort.Add(p.Name);
                     }
                 }

                // OnKof is looked up after the merge and only inside this branch, so it switches
                // to the Авто/Ручной display only when a sensor type is set and device parameters
                // are shown.
                ProvaiderDescript prov = Findproperty(collection, PropertyNames.NameProperty.OnKof) as ProvaiderDescript;
                 if (prov != null)
                     prov.SetNewConverter(new TeplBooleanConverter());

            }

            #endregion

            #region Конвертер для отображения Шаблонов возникновения внештатных и нештатных ситуаций

            {
                List<BDConfigTepl.Dictionary.PatternContingency> list = new List<PatternContingency>();
                List<string> sl = new List<string>();

                if (r != null)
                {
                    PatternsContingency ts = r.Type.ParentTypeResourceGroup.ParentTypeResource.ParentTypesResource.ParentDictonary.PatternsContingency;
                    list.Add(null);
                    sl.Add("<не задано>");
                    foreach (PatternContingency pt in ts.ChildNod)
                    {
                        sl.Add(pt.DisplayName);
                        list.Add(pt);
                    }
                }

                ListStringConvertor convertPatternContingencyParametrResourse = new ListStringConvertor(sl.ToArray(), list.ToArray());
                ProvaiderDescript prov = Findproperty(collection, PropertyNames.NameProperty.PatternContingencyName) as ProvaiderDescript;
                if (prov != null)
                    prov.SetNewConverter(convertPatternContingencyParametrResourse);

            }

            #endregion

            #region Конвертер для отображения ContingencyPattern

            // This section runs only when ContingencyPattern is set, while the merged fields come
            // from the Contingency object.
            if (r != null && r.ContingencyPattern != null)
            {
                ContingencyConverter fs = TypeDescriptor.GetConverter(r.Contingency) as ContingencyConverter;
                if (fs != null)
                {
                    PropertyDescriptorCollection c = fs.GetCollection(r.Contingency);
                    foreach (PropertyDescriptor item in c)
                    {
                        var p = new ProvaiderDescript(typeof(BDConfigTepl.Assessment.ResourceParameter), r.Contingency, item);
                        collection.Add(p);
                        _sort.Add(p.Name);
                    }
                }
            }

            #endregion

            #region Конвертер для отображения контрактных величин

            {
                List<ContractValueNode> list = new List<ContractValueNode>();
                List<string> sl = new List<string>();

                if (r != null)
                {
                    // Contract values sit under AnalyticsParameters in the same root dictionary.
                    // The user and metrological sections below read their sibling lists from there
                    // as well.
                    ContractValuesNode ts = r.Type.ParentTypeResourceGroup.ParentTypeResource.ParentTypesResource.ParentDictonary.AnalyticsParameters.ContractValues;
                    list.Add(null);
                    sl.Add("<не задано>");
                    foreach (ContractValueNode pt in ts.ChildNod)
                    {
                        sl.Add(pt.DisplayName);
                        list.Add(pt);
                    }
                }

                ListStringConvertor convertPatternContingencyParametrResourse = new ListStringConvertor(sl.ToArray(), list.ToArray());
                ProvaiderDescript prov = Findproperty(collection, PropertyNames.NameProperty.ContractValueName) as ProvaiderDescript;
                if (prov != null)
                    prov.SetNewConverter(convertPatternContingencyParametrResourse);

            }

            #endregion

            #region Конвертер для отображения пользовательских величин

            {
                List<UserValueNode> list = new List<UserValueNode>();
                List<string> sl = new List<string>();

                if (r != null)
                {
                    UserValuesNode ts = r.Type.ParentTypeResourceGroup.ParentTypeResource.ParentTypesResource.ParentDictonary.AnalyticsParameters.UserValues;
                    list.Add(null);
                    sl.Add("<не задано>");
                    foreach (UserValueNode pt in ts.ChildNod)
                    {
                        sl.Add(pt.DisplayName);
                        list.Add(pt);
                    }
                }

                ListStringConvertor convertPatternContingencyParametrResourse = new ListStringConvertor(sl.ToArray(), list.ToArray());
                ProvaiderDescript prov = Findproperty(collection, PropertyNames.NameProperty.UserValueName) as ProvaiderDescript;
                if (prov != null)
                    prov.SetNewConverter(convertPatternContingencyParametrResourse);

            }

            #endregion

            #region Конвертер для отображения метрологических величин

            {
                List<MetrologicalValueNode> list = new List<MetrologicalValueNode>();
                List<string> sl = new List<string>();

                if (r != null)
                {
                    MetrologicalValuesNode ts = r.Type.ParentTypeResourceGroup.ParentTypeResource.ParentTypesResource.ParentDictonary.AnalyticsParameters.MetrologicalValues;
                    list.Add(null);
                    sl.Add("<не задано>");
                    foreach (MetrologicalValueNode pt in ts.ChildNod)
                    {
                        sl.Add(pt.DisplayName);
                        list.Add(pt);
                    }
                }

                ListStringConvertor convertPatternContingencyParametrResourse = new ListStringConvertor(sl.ToArray(), list.ToArray());
                ProvaiderDescript prov = Findproperty(collection, PropertyNames.NameProperty.MetrologicalValueName) as ProvaiderDescript;
                if (prov != null)
                    prov.SetNewConverter(convertPatternContingencyParametrResourse);

            }

            #endregion

            #region Конвертер для отображения ParametrTasks

            if (r != null)
            {
                // Unlike the sensor and contingency sections, the task properties are read through
                // GetProperties with the caller's context.
                TaskParametrConverter fs = TypeDescriptor.GetConverter(r.ParametrTasks) as TaskParametrConverter;
                if (fs != null)
                {
                    PropertyDescriptorCollection c = fs.GetProperties(context, r.ParametrTasks, null);
                    foreach (PropertyDescriptor item in c)
                    {
                        var p = new ProvaiderDescript(typeof(BDConfigTepl.Assessment.ResourceParameter), r.ParametrTasks, item);

                        // Any task property whose type is not int, TypeSabotag, byte, string or
                        // DateTime gets TeplBooleanConverter. For example, a bool flag shows as
                        // Авто or Ручной, while an int keeps its own converter.
                        if (item.PropertyType != typeof(int) && item.PropertyType != typeof(TypeSabotag) &&
                            item.PropertyType != typeof(byte) && item.PropertyType != typeof(string) && 
                            item.PropertyType != typeof(DateTime))
                        {
                          TeplBooleanConverter b = new TeplBooleanConverter();
                            p.SetNewConverter(b);
                        }

                        collection.Add(p);
                        _sort.Add(item.Name);
                    }
                }
            }

            #endregion

            #region Конвертер для отображения PointNod
            if (r != null)
            {
                // The point node's properties are requested with a null context. They are merged
                // only when device parameters are shown.
                PointNodeConverter fs = TypeDescriptor.GetConverter(r.PointNod) as PointNodeConverter;
                if (fs != null && !r.HideDeviceParamProperty)
                {
                    PropertyDescriptorCollection c = fs.GetProperties(null, r.PointNod, null);
                    // Copies the parameter's ChangPropertyHandler onto the point node before its
                    // descriptors are wrapped, so both objects hold the same handler.
                    r.PointNod.ChangPropertyHandler = r.ChangPropertyHandler;
                    // The collection returned by the point node converter is checked for null
                    // before it is enumerated.
                    if (c != null)
                        foreach (PropertyDescriptor item in c)
                        {
                            var p = new ProvaiderDescript(typeof(BDConfigTepl.Assessment.ResourceParameter), r.PointNod, item);
                            collection.Add(p);
                            _sort.Add(item.Name);
                        }
                }

                // This runs last, so converters already attached to the removed fields no longer
                // matter. Together with the skipped sensor and point merges, hiding leaves the
                // sensor type and the remaining base fields. The kind field is removed directly,
                // and each later field is removed only if it is found.
                if (r.HideDeviceParamProperty)
                {
                    collection.Remove(Findproperty(collection, PropertyNames.NameProperty.NameParametrResourse));

                    var p = Findproperty(collection, PropertyNames.NameProperty.PatternContingencyName);
                    if (p != null)
                    {
                        collection.Remove(p);
                    }

                    p = Findproperty(collection, PropertyNames.NameProperty.ContractValueName);
                    if (p != null)
                    {
                        collection.Remove(p);
                    }

                    p = Findproperty(collection, PropertyNames.NameProperty.UserValueName);
                    if (p != null)
                    {
                        collection.Remove(p);
                    }

                    p = Findproperty(collection, PropertyNames.NameProperty.MetrologicalValueName);
                    if (p != null)
                    {
                        collection.Remove(p);
                    }

                    p = Findproperty(collection, PropertyNames.NameProperty.ResourceParameterID);
                    if (p != null)
                    {
                        collection.Remove(p);
                    }

                }
            }
            #endregion

            return collection;
        }

        #region класс сортировки колекции PrpertyDescript 

        /// <summary>
        /// Orders property descriptors by the difference of their GetHashCode values. For example,
        /// hash codes 10 and 3 give 7, which places x after y. If either argument is not a
        /// PropertyDescriptor, the two compare as equal.
        /// </summary>
        protected class ComparPropertys : IComparer
        {
            Dictionary<string, int> vv = new Dictionary<string, int>();

            public ComparPropertys()
            {
            }

            public int Compare(object x, object y)
            {
                PropertyDescriptor x1 = x as PropertyDescriptor;
                PropertyDescriptor y1 = y as PropertyDescriptor;

                if (x1 != null && y1 != null)
                {
                    return x1.GetHashCode() - y1.GetHashCode();
                }

                return 0;
            }
        }
        #endregion
    }



    /// <summary>
    /// Shows true as "Авто" and false as "Ручной" in the grid and parses those two words back. The
    /// standard true and false values of BooleanConverter are therefore displayed with these words
    /// as well.
    /// </summary>
    public class TeplBooleanConverter : BooleanConverter
    {
        public TeplBooleanConverter():base()
        {
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only a bool converted to string gets the custom text. Every other value or target
            // type goes to BooleanConverter unchanged.
            if (value != null && value is bool && destinationType == typeof(string))
            {
                if ((bool)value)
                {
                    return "Авто";
                }
                else
                {
                    return "Ручной";
                }
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Matching is exact and case-sensitive. Any other string, including a lowercase
            // "авто", is passed to BooleanConverter, which parses it as standard boolean text.
            if (value is string)
            {
                if ("Авто" == (string)value)
                {
                    return true;
                }
                else
                if ("Ручной" == (string)value)
                {
                    return false;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
