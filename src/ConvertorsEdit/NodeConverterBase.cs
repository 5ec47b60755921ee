/*
 * Supplies property-grid type converters that expose only the properties marked with
 * AtrebuteTaget, relabelled with a display name and description looked up from the attribute's
 * Type and id. GetProperties hands off to GetPropertyDescriptTaget, which passes each marked
 * property to SetNameCommentPropDescr to be wrapped in a ProvaiderDescript; the wrapper reads and
 * writes the component it captured, not the one the caller passes. Static helpers copy or compare
 * two objects through their converters' property sets and find descriptors by attribute id.
 * ListStringConvertor and its sorted variants map display strings to values for drop-down editing,
 * and make repeated names unique with a numeric suffix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using BDConfigTepl;
using BDConfigTepl.PropertyNames;
using System.Data;
using System.Globalization;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace ConvertorsEdit
{
    /// <summary>
    /// Subclasses change which properties appear and how they are labelled by overriding
    /// GetPropertyDescriptTaget or SetNameCommentPropDescr, and can order the result with
    /// SortFromEnum.
    /// </summary>
    public class NodeConverterBase: TypeConverter
    {
        public NodeConverterBase()
        {
        }
        /// <summary>
        /// Returning true lets a property grid expand values that use this converter into their
        /// child properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
        {
            return GetPropertyDescriptTaget(value);
        }
        /// <summary>
        /// Builds a fresh collection from the value's plain TypeDescriptor properties, so the
        /// filtering here does not feed back into this converter.
        /// </summary>
        protected virtual PropertyDescriptorCollection GetPropertyDescriptTaget(Object val)
        {
            PropertyDescriptorCollection newpdc = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            PropertyDescriptor newPropDesc;
           
            PropertyDescriptorCollection pdcv = TypeDescriptor.GetProperties(val);
            foreach (PropertyDescriptor pd in pdcv)
            {
                AtrebuteTaget pr = pd.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                // Properties without AtrebuteTaget are skipped entirely. Properties that have it
                // but get null back from SetNameCommentPropDescr, because no CommentDescriptAttr
                // is found, are dropped too.
                if (pd.Attributes[typeof(AtrebuteTaget)] != null)
                {
                    newPropDesc = SetNameCommentPropDescr(pd, pr, val);
                    if (newPropDesc != null) newpdc.Add(newPropDesc);
                }
            }
            return newpdc;
        }

        /// <summary>
        /// Copies every property of objectA that has a same-named property on objectB. Names are
        /// matched case-sensitively, and both sides come from each object's converter, so for
        /// converters of this kind only the wrapped, filtered properties take part.
        /// </summary>
        public static bool CloneProperty(object objectA, object objectB)
        {
            bool res = true;
            PropertyDescriptor newobjB;
            TypeConverter tcA = TypeDescriptor.GetConverter(objectA);
            PropertyDescriptorCollection pdcA = tcA.GetProperties(objectA);
            TypeConverter tcB = TypeDescriptor.GetConverter(objectB);
            PropertyDescriptorCollection pdcB = tcB.GetProperties(objectB);
            foreach (PropertyDescriptor pd in pdcA)
            {
                newobjB = pdcB.Find(pd.Name, false);
              
                // Properties missing on objectB are skipped silently and do not affect the result.
                if (newobjB != null)
                {

                    // A failed get or set only clears the result flag, and the loop goes on, so
                    // the remaining properties are still copied and a false return can mean a
                    // partial copy.
                    try
                    {
                        object val = pd.GetValue(objectA);
                        newobjB.SetValue(objectB, val);
                    }
                    catch { res = false; }
                }
            }
            return res;
        }
        /// <summary>
        /// Returns true only when both objects have the same runtime type and every property pair
        /// matches. Any exception thrown on the way is caught and reported as false.
        /// </summary>
        public static bool CompareProperty(object objectA, object objectB)
        {
            bool result;
            try
            {
                if (objectA.GetType() == objectB.GetType())
                {

                    TypeConverter tcA = TypeDescriptor.GetConverter(objectA);
                    TypeConverter tcB = TypeDescriptor.GetConverter(objectB);

                    PropertyDescriptorCollection pdcA = tcA.GetProperties(objectA);
                    PropertyDescriptorCollection pdcB = tcB.GetProperties(objectB);
                    foreach (PropertyDescriptor pd in pdcA)
                    {
                        // Find ignores case here. If no matching property exists, opFind is null,
                        // the next line throws, and the catch turns that into false.
                        PropertyDescriptor opFind = pdcB.Find(pd.Name, true);
                        Object value1 = pd.GetValue(objectA), value2 = opFind.GetValue(objectB);
                        // Two null values count as equal. If only value1 is null, value1.GetType()
                        // throws and the catch yields false.
                        if (value1 != null || value2 != null)
                        {
                            TypeCode typeCode =  Type.GetTypeCode(value1.GetType());
                            // Values whose TypeCode is Object, such as class instances, are
                            // compared by reference through the object == operator. Primitives,
                            // strings, enums and DateTime are compared with Equals instead.
                            if (typeCode == TypeCode.Object)
                            {
                                if (!(value1 == value2)) return false;
                            }
                            else if (!(value1.Equals(value2))) return false;
                            
                        }
                    }
                    result = true;
                }
                else result = false;
            }
            catch { result = false; }
            return result;
        }

        /// <summary>
        /// For each NameProperty in the order given, finds the first descriptor whose AtrebuteTaget
        /// id equals that enum's integer value and records its name. Ids with no match are skipped.
        /// </summary>
        protected virtual PropertyDescriptorCollection SortFromEnum(PropertyDescriptorCollection pdc,params NameProperty[] props)
        {
            ArrayList lst = new ArrayList();
            foreach (NameProperty np in props)
            {
                foreach (PropertyDescriptor pdInt in pdc)
                {
                    AtrebuteTaget at = pdInt.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                    if (at != null && at.id == (int)np)
                    {
                        lst.Add(pdInt.Name);
                        break;
                    }
                }
            }
            string[] readOnlyPropOrder = (string[])lst.ToArray(typeof(string));
            // PropertyDescriptorCollection.Sort puts the listed names first in the given order and
            // places the rest after them in its default order.
            return  pdc.Sort(readOnlyPropOrder);
            
        }
        /// <summary>
        /// Returns a wrapper for pd that keeps its other attributes but replaces DisplayName with
        /// atr.Description and Description with atr.Comment. Returns null when pr is null or no
        /// CommentDescriptAttr is found for pr.Type and pr.id.
        /// </summary>
        public virtual PropertyDescriptor SetNameCommentPropDescr(PropertyDescriptor pd, AtrebuteTaget pr, Object component)
        {
            if (pr != null)
            {
                CommentDescriptAttr atr = BDConfigTepl.NodeConfig.GetAttributeIsEnum(pr.Type, pr.id, typeof(CommentDescriptAttr)) as CommentDescriptAttr;
                if (atr != null)
                {
                    ArrayList lstAttribute = new ArrayList(pd.Attributes);
                    // The old attributes are removed before the new ones are added, so the array
                    // never holds two DisplayName or Description attributes.
                    lstAttribute.Remove(pd.Attributes[typeof(DisplayNameAttribute)]);
                    lstAttribute.Remove(pd.Attributes[typeof(DescriptionAttribute)]);
                    DisplayNameAttribute displEdit = new DisplayNameAttribute(atr.Description);
                    DescriptionAttribute descrEdit = new DescriptionAttribute(atr.Comment);
                    lstAttribute.Add(displEdit);
                    lstAttribute.Add(descrEdit);
                    Attribute[] arrAttribute = (Attribute[])lstAttribute.ToArray(typeof(Attribute));
                    // The wrapper binds to component, so later reads and writes go to that
                    // instance even when the grid passes its own owner object.
                    PropertyDescriptor newPropDesc = new ProvaiderDescript(pd.ComponentType, component, pd, arrAttribute);
                    return newPropDesc;
                }
            }
            return null;
                    
        }
        /// <summary>
        /// All three overloads return the first descriptor whose AtrebuteTaget id matches, or null.
        /// The third overload also requires AtrebuteTaget.Type to equal t, so ids from different
        /// enum types can be told apart.
        /// </summary>
        public static PropertyDescriptor Findproperty(PropertyDescriptorCollection pdc, NameProperty pr)
        {
            foreach (PropertyDescriptor pd in pdc)
            {
                AtrebuteTaget at = pd.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                if (pd.Attributes[typeof(AtrebuteTaget)] != null && at.id == (int)pr) return pd;
            }
            return null;
        }
        public static PropertyDescriptor Findproperty(PropertyDescriptorCollection pdc, int pr)
        {
            foreach (PropertyDescriptor pd in pdc)
            {
                AtrebuteTaget at = pd.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                if (pd.Attributes[typeof(AtrebuteTaget)] != null && at.id == pr) return pd;
            }
            return null;
        }
        public static PropertyDescriptor Findproperty(PropertyDescriptorCollection pdc, Type t, int pr)
        {
            foreach (PropertyDescriptor pd in pdc)
            {
                AtrebuteTaget at = pd.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                if (pd.Attributes[typeof(AtrebuteTaget)] != null && at.Type == t && at.id == pr) return pd;
            }
            return null;
        }
        /// <summary>
        /// Property descriptor that forwards to a real descriptor on a fixed component while
        /// showing its own name and attributes. Its converter starts as the real property's
        /// converter and can be swapped with SetNewConverter.
        /// </summary>
        protected class ProvaiderDescript : TypeConverter.SimplePropertyDescriptor
        {
            protected PropertyDescriptor pdWork;
            protected object ComponentWork;
            protected Hashtable htHandler = new Hashtable();
            protected TypeConverter typeconverter;

            public ProvaiderDescript(Type TypeOvnerComponent, object ComponentRealProperty, PropertyDescriptor realPropDeckript, Attribute[] atrs)
                :base(TypeOvnerComponent,realPropDeckript.Name,realPropDeckript.PropertyType)
            {
                pdWork = realPropDeckript;
                ComponentWork = ComponentRealProperty;
                AttributeArray = atrs;
                typeconverter = realPropDeckript.Converter;
            }
           /// <summary>
           /// Uses NameProperty as the descriptor name and replaces all attributes with exactly
           /// three: Category, Description and ReadOnly.
           /// </summary>
           public ProvaiderDescript(Type TypeOvnerComponent, object ComponentRealProperty,string NameProperty,string CategoryProperty,string CommentProperty,PropertyDescriptor realPropDeckript,bool PropertyReadOnly)
                :base(TypeOvnerComponent, NameProperty,realPropDeckript.PropertyType )
            {
                pdWork = realPropDeckript;
                ComponentWork = ComponentRealProperty;
                CategoryAttribute newCategory = new CategoryAttribute(CategoryProperty);
                DescriptionAttribute newDescr = new DescriptionAttribute(CommentProperty);
                ReadOnlyAttribute atrRO = new ReadOnlyAttribute(PropertyReadOnly);
                AttributeArray = new Attribute[] { newCategory, newDescr, atrRO };
                typeconverter = realPropDeckript.Converter;
            }
            /// <summary>
            /// Copies the real property's display name, category, description and read-only flag,
            /// then adds back its AtrebuteTaget, so that Findproperty and SortFromEnum still find
            /// the wrapper.
            /// </summary>
            public ProvaiderDescript(Type TypeOvnerComponent, object ComponentRealProperty,PropertyDescriptor realPropDeckript)
                :this(TypeOvnerComponent,ComponentRealProperty,realPropDeckript.DisplayName,realPropDeckript.Category,realPropDeckript.Description,realPropDeckript,realPropDeckript.IsReadOnly)
            {
                AtrebuteTaget atr = realPropDeckript.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                if (atr != null)
                {
                    ArrayList atrsl = new ArrayList(AttributeArray);
                    atrsl.Add(atr);
                    AttributeArray = (Attribute[])atrsl.ToArray(typeof(Attribute));
                    
                }
            }

            public override System.ComponentModel.TypeConverter Converter
            {
                get
                {
                    return typeconverter;
                }
            }
            /// <summary>
            /// Works on a copy of AttributeArray and assigns it back, because the array cannot grow
            /// in place.
            /// </summary>
            public void AddAttribute(Attribute attr)
            {
                if (attr == null) throw new ArgumentNullException("Atribute is null");
                List<Attribute> atrs = new List<Attribute>(AttributeArray);
                atrs.Add(attr);
                AttributeArray = atrs.ToArray();
            }
            /// <summary>
            /// The component argument is ignored; the value always comes from ComponentWork.
            /// SetValue below does the same.
            /// </summary>
            public override object GetValue(object component)
            {
                return pdWork.GetValue(ComponentWork);
            }
            public override void SetValue(object component, object value)
            {
                pdWork.SetValue(ComponentWork,value);
            }
            public void SetNewConverter(TypeConverter newconverter)
            {
               typeconverter = newconverter;
            }
            /// <summary>
            /// Keeps at most one handler per component. Hashtable.Add throws on a duplicate key,
            /// and that exception is swallowed, so a second registration for the same component is
            /// dropped.
            /// </summary>
            public override void AddValueChanged(Object component, EventHandler handler)
            {
                try { htHandler.Add(component, handler); }
                catch { };
            }
            /// <summary>
            /// Removal is keyed only by component, so whichever handler is stored for it is
            /// removed, whatever handler is passed.
            /// </summary>
            public override void RemoveValueChanged(Object component, EventHandler handler)
            {
                try { htHandler.Remove(component); }
                catch { };
               
            }
         }
        /// <summary>
        /// Drop-down converter backed by a table from display string to value: ConvertTo turns a
        /// value into its display string, and ConvertFrom turns a display string back into its
        /// value.
        /// </summary>
        public class ListStringConvertor : TypeConverter
        {
            protected Hashtable Entries = new Hashtable();
            public ListStringConvertor(string[] DisplayNames, object[] values)
            {
                Convert(DisplayNames, values);
            }
            public ListStringConvertor(Hashtable htin)
            {
                // A null table leaves the empty default in place. Otherwise the caller's table is
                // used directly, so changes to it show up in this converter.
                if (htin != null) Entries = htin;
            }
            /// <summary>
            /// Display strings come from each enum member's DescriptionAttribute when it has one,
            /// or from the member name otherwise, so a member without a description is still
            /// listed.
            /// </summary>
            public ListStringConvertor(Type enType)
            {
                ArrayList lstNames = new ArrayList(Enum.GetValues(enType));
                string[] dispvals = new string[lstNames.Count];
                for (int i = 0; i < lstNames.Count; i++)
                {
                    DescriptionAttribute atname = NodeConfig.GetAttributeIsEnum(enType, lstNames[i], typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (atname != null) dispvals[i] = atname.Description;
                    else dispvals[i] = Enum.GetName(enType, lstNames[i]);
                    lstNames[i] = lstNames[i];
                }
                Convert(dispvals, (object[])lstNames.ToArray(typeof(object)));
            }
            /// <summary>
            /// Repeated display names get a suffix. For example, {"A","A","B"} becomes keys "A",
            /// "A(1)" and "B", and each key keeps its own value.
            /// </summary>
            private void Convert(string[] DisplayNames, object[] values)
            {
                Entries.Clear();
                for (int i = 0; i < DisplayNames.Length; i++)
                {
                    // Suffixes run up to DisplayNames.Length - 1, which is enough for every name
                    // to find a free key even if all of them are the same.
                    for (int idouble = 0; idouble < DisplayNames.Length; idouble++)
                    {
                        string nameAdd = idouble <= 0 ? DisplayNames[i] : String.Format("{0}({1})", DisplayNames[i], idouble);
                        if (!Entries.ContainsKey(nameAdd))
                        {
                            Entries.Add(nameAdd, values[i]);
                            break;
                        }
                    }
                }
            }
            /// <summary>
            /// Exclusive standard values make the grid show a fixed drop-down list, with no free
            /// text entry.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
            public override bool IsValid(ITypeDescriptorContext context, object value)
            {
                return true;
            }
            public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
            {
                return true;
            }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Values come back in the Hashtable's enumeration order, which does not follow
                // insertion order. The sorted subclasses override this method to set an order.
                return new StandardValuesCollection(Entries.Values);
            }
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return true;
            }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // Hashtable.Keys and Values enumerate in the same order, so the index of the value
                // in Values finds its display string in Keys. If the value appears more than once,
                // the first match wins.
                int indexOf = new ArrayList(Entries.Values).IndexOf(value);
                if (indexOf >= 0)
                {
                    string valnew = new ArrayList(Entries.Keys)[indexOf] as string;
                    return valnew;
                }
                // A value that is not in the table is shown as an empty string.
                return String.Empty;
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return true;
            }
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // An unknown display string makes the Hashtable return null rather than throw.
                return Entries[value];
            }
        }
        /// <summary>
        /// Same mapping as ListStringConvertor, but the drop-down values are listed through
        /// NodeNameComparer.
        /// </summary>
        public class SortedListStringConvertor : ListStringConvertor
        {
            public SortedListStringConvertor(Hashtable htin):base(htin)
            {
               
            }
            public SortedListStringConvertor(string[] DisplayNames, object[] values):base(DisplayNames,values)
            {
                
            }
            public SortedListStringConvertor(Type enType):base(enType)
            { 
            
            }
            public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
            {
                ArrayList lstkeys = new ArrayList();
                lstkeys.AddRange(Entries.Values);
                // NodeConfig values are ordered by DisplayName, other values by their default
                // comparison. A null is treated as equal to anything.
                lstkeys.Sort(new NodeNameComparer());
                return new StandardValuesCollection(lstkeys);

            }
        }
        /// <summary>
        /// Lists the drop-down values sorted by the comparison supplied by the caller. Every stored
        /// value must be of type T, or the cast in GetStandardValues throws.
        /// </summary>
        public class SortedListStringConvertor<T> : ListStringConvertor
        {
            public SortedListStringConvertor(Hashtable htin, Comparison<T> comparison) : base(htin)
            {
                _comparison = comparison;
            }
            public SortedListStringConvertor(string[] names, object[] values, Comparison<T> comparison) : base(names, values)
            {
                _comparison = comparison;
            }
            public SortedListStringConvertor(Type enType, Comparison<T> comparison) : base(enType)
            {
                _comparison = comparison;
            }

            public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
            {
                List<T> lstkeys = new List<T> ();
                var values = Entries.Values.GetEnumerator();
                while(values.MoveNext())
                {
                    lstkeys.Add((T)values.Current);
                }
                lstkeys.Sort(_comparison);
                return new StandardValuesCollection(lstkeys);
            }
            private readonly Comparison<T> _comparison;
        }
        private sealed class NodeNameComparer : IComparer
        {
            #region IComparer Members

            /// <summary>
            /// Two NodeConfig values are ordered by String.Compare on DisplayName, which uses the
            /// current culture.
            /// </summary>
            public int Compare(object a, object b)
            {
                if (a != null && b != null)
                {
                    if (!(a is NodeConfig) || !(b is NodeConfig)) return Comparer.Default.Compare(a, b);
                    return String.Compare(((NodeConfig)a).DisplayName, ((NodeConfig)b).DisplayName);
                }
                else return 0;
            }

            #endregion
        }
       
     }

  }
