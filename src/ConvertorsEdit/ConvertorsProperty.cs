/*
 * Builds the property-grid descriptor lists for sensor, node and contingency-pattern objects. Each
 * converter starts from descriptors made by NodeConverterBase, swaps in ListStringConvertor
 * drop-downs that pair display labels with stored objects by index, and in two cases appends
 * descriptors for extra properties. The sensor converter fills its type list from the dictionary
 * reached through the sensor's parent chain, then adds one field per enum member with a converter
 * chosen by member. The node converter lists sibling place types and adds the node's additional
 * properties, choosing converters and editors by declared value type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PropertyNames = BDConfigTepl.PropertyNames;
using BDConfigTepl.PropertysDevices;

namespace ConvertorsEdit
{
    public class FirstSensorConverter : NodeConverterBase
    {
        public FirstSensorConverter() { }

        /// <summary>
        /// Because GetCollection is virtual, a derived converter can change the list without
        /// overriding this method.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
            Attribute[] attributes)
        {
            var prSensor = value as FirstSensor;

            return GetCollection(prSensor);
        }

        public virtual PropertyDescriptorCollection GetCollection(FirstSensor fsen)
        {
            // The base class builds the starting descriptors for the sensor, and the ones built
            // below are appended to that collection.
            var properties = base.GetPropertyDescriptTaget(fsen);

            var lsTag = new List<BDConfigTepl.Dictionary.TypeSensor>();
            var lsName = new List<string>();
            // Walks up from the sensor's parameter to the dictionary and reads its sensor types.
            // The explicit cast below throws if any child is not a TypeSensor.
            foreach (var target in fsen.ParentParametr.Type.ParentTypeResourceGroup.ParentTypeResource
                .ParentTypesResource.ParentDictonary.TypesSensor.ChildNod)
            {
                lsName.Add(target.DisplayName);
                lsTag.Add((BDConfigTepl.Dictionary.TypeSensor)target);
            }

            // Names and tags are filled in the same loop, so entry i of each array describes the
            // same sensor type, which is how ListStringConvertor matches a chosen label to its
            // object.
            var ls = lsName.ToArray();
            var typCon = new ListStringConvertor(ls, lsTag.ToArray());

            // Replacing the converter makes the sensor-type property a drop-down of the
            // dictionary's sensor types.
            var pr = Findproperty(properties, PropertyNames.NameProperty.TypeSensorParametrResourse) as
                ProvaiderDescript;
            pr.SetNewConverter(typCon);

            // Every enum member is visited, and each gets one descriptor unless its case below
            // ends in continue.
            foreach (PropertyDevBase.enAdditionPropDev en in Enum.GetValues(typeof(PropertyDevBase.enAdditionPropDev)))
            {
                var addProp = fsen.PropertySensor[en];
                var properTag = TypeDescriptor.GetProperties(addProp);
                // The DisplayName descriptor of the extra-property object is handed to the new
                // descriptor built below.
                var prDisplayName = properTag.Find(BDConfigTepl.PropertyNames.NameProperty.DisplayName.ToString(), false);

                TypeConverter conv;
                // The default label shares the string group, so any member not named in a case
                // still gets a StringConverter.
                switch (en)
                {
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.SerialNumbe:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.NumbeAgreement:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.NameDevelop:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID1:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID2:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID3:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID4:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID5:
                    default:
                        conv = new StringConverter();
                        break;

                    // Date members get a DateTimeConverter, and ShiftValue below gets a
                    // DoubleConverter.
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.DateLastCheck:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.DateNextCheck:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.DateInstal:
                        conv = new DateTimeConverter();
                        break;
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.ShiftValue:
                        conv = new DoubleConverter();
                        break;

                    // These four time members are skipped before the attribute lookup, so no
                    // descriptor is added for them and they need no CommentDescriptAttr.
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AutoCorrectTime:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.DeltaTime:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.MaxDeltaTime:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.ArhivDeltaTime:
                        continue;
                }

                // The member's CommentDescriptAttr supplies the display text and comment for the
                // descriptor.
                var property = BDConfigTepl.NodeConfig.GetAttributeIsEnum(typeof(BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev),
                    en, typeof(CommentDescriptAttr)) as CommentDescriptAttr;
                var addproperty = new NodeConverterBase.ProvaiderDescript(
                    typeof(FirstSensor), addProp, property.Description, BDConfigTepl.PropertyNames.LabelProperty.AddinProp,
                    property.Comment, prDisplayName, false);
                addproperty.SetNewConverter(conv);

                properties.Add(addproperty);
            }


            return properties;
        }
    }



    public class NodeConverter : NodeConverterBase
    {
        public NodeConverter() { }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context,
            object value,
            System.Attribute[] attributes)
        {
            // A Nodes collection gets an empty descriptor collection, so the grid shows no
            // properties for it.
            if (value is  BDConfigTepl.Assessment.Nodes)
                return new System.ComponentModel.PropertyDescriptorCollection(null);

            var properties = base.GetProperties(context, value, attributes);
            var dc = value as BDConfigTepl.Assessment.Node;

            // Finds the place-type descriptor so its converter can be replaced with a list of
            // types.
            var proPlace = Findproperty(properties, PropertyNames.NameProperty.TypePlacePlace) as ProvaiderDescript;

            // The choices are every child of the current type's parent, so the list holds all
            // types at that level, including the current one.
            var typesPlace = dc.TypePlace.ParentTypesPlace;
            var ls = new string[typesPlace.ChildNod.Length];
            var objTyp = new object[typesPlace.ChildNod.Length];
            // Both arrays use the same index, so label i maps to type object i when a choice is
            // saved.
            for (int i = 0; i < typesPlace.ChildNod.Length; i++)
            {
                ls[i] = typesPlace.ChildNod[i].DisplayName;
                objTyp[i] = typesPlace.ChildNod[i];
            }

            var typCon = new ListStringConvertor(ls, objTyp);
            proPlace.SetNewConverter(typCon);

            // Each additional property of the node becomes one descriptor, named by the property
            // and commented from its type.
            foreach (BDConfigTepl.Assessment.AdditionProperty prDev in dc.AdditionalPropertys)
            {
                var addDev = TypeDescriptor.GetProperties(prDev);
                // The new descriptor wraps the item's Value property, so edits go to that value.
                var value2 = Findproperty(addDev, PropertyNames.NameProperty.Value);

                var property = new ProvaiderDescript(
                typeof(BDConfigTepl.Assessment.Node), prDev, prDev.Name, BDConfigTepl.PropertyNames.LabelProperty.AddinProp, prDev.TypeProp.Comment, value2, false);

                // The declared value type picks the converter. If no case matches, SetNewConverter
                // is not called for that descriptor.
                switch (prDev.TypeProp.TypeValue)
                {
                    case BDConfigTepl.TypeValueBD.DateTimeT:
                        var typeConver = new DateTimeConverter();
                        property.SetNewConverter(typeConver);
                        break;

                    case BDConfigTepl.TypeValueBD.integer:
                    // ISUR_patern values are edited as integers, like plain integer values.
                    case BDConfigTepl.TypeValueBD.ISUR_patern:
                        var typeConver1 = new Int32Converter();
                        property.SetNewConverter(typeConver1);
                        break;

                    case BDConfigTepl.TypeValueBD.Real:
                        var typeConver2 = new DoubleConverter();
                        property.SetNewConverter(typeConver2);
                        break;

                    // The ISUR_url, ISUR_user and ISUR_pasw types are edited as plain text, like
                    // str.
                    case BDConfigTepl.TypeValueBD.str:
                    case BDConfigTepl.TypeValueBD.ISUR_url:
                    case BDConfigTepl.TypeValueBD.ISUR_user:
                    case BDConfigTepl.TypeValueBD.ISUR_pasw:
                        var typeConver3 = new StringConverter();
                        property.SetNewConverter(typeConver3);
                        break;

                    // Coordinates are kept as text but edited through the geo-coordinate
                    // UITypeEditor that the EditorAttribute attaches.
                    case BDConfigTepl.TypeValueBD.GeoCoords:
                        property.SetNewConverter(new StringConverter());
                        property.AddAttribute(new EditorAttribute(typeof(BDConfigTepl.Geo.GeoCoordPropertyEditor),
                            typeof(System.Drawing.Design.UITypeEditor)));
                        break;
                    // Binary file values are also shown as text, with FileLoadEditor attached as
                    // their editor.
                    case BDConfigTepl.TypeValueBD.FileBinary:
                        property.SetNewConverter(new StringConverter());
                        property.AddAttribute(new EditorAttribute(typeof(FileLoadEditor),
                            typeof(System.Drawing.Design.UITypeEditor)));
                        break;
                }

                properties.Add(property);
            }


            // All descriptors, the added ones included, pass through SortFromEnum with four
            // place-related names, and the collection it returns is the result.
            return SortFromEnum(properties, BDConfigTepl.PropertyNames.NameProperty.NamePlace, BDConfigTepl.PropertyNames.NameProperty.CommentPlace,
                BDConfigTepl.PropertyNames.NameProperty.PlaceUserPatterns, BDConfigTepl.PropertyNames.NameProperty.TypePlacePlace);
        }

    }

    public class PatternContingencyConverter : NodeConverterBase
    {
        public PatternContingencyConverter() { }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context,
            object value,
            System.Attribute[] attributes)
        {
            var properties = base.GetProperties(context, value, attributes);

            // The action value descriptor gets a two-entry list converter, so the grid offers a
            // fixed choice in place of free text.
            var prActionPatt = Findproperty(properties, PropertyNames.NameProperty.ActionValue) as ProvaiderDescript;
            var falseTrue = new string[] { "Не выполняется", "Выполняется" };
            // Labels and values pair by index, so the first label stores false and the second
            // stores true; reordering either array swaps what gets saved.
            var obj = new object[] { false, true };
            ListStringConvertor typCon = new ListStringConvertor(falseTrue, obj);
            prActionPatt.SetNewConverter(typCon);
            
            // Apart from that converter change, the collection is returned as the base class built
            // it.
            return properties;
        }


    }



}
