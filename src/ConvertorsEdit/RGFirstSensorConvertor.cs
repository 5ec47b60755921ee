/*
 * Builds property grid rows for a sensor wrapper by reusing the rows of its inner first sensor.
 * GetProperties unwraps the RGFirstSensor and passes its sensor to GetCollection. GetCollection
 * fills the sensor-type row with the sensor types from the dictionary reached through the
 * parameter's type chain. It then appends one row for each additional sensor property that the
 * switch does not skip.
 */
using System;
using System.ComponentModel;
using BDConfigTepl.PropertysDevices;
using BDConfigTepl;
using RG;
using BDConfigTepl.Dictionary;
using System.Collections.Generic;
namespace ConvertorsEdit
{
    /// <summary>
    /// Класс конвертор для резерва.
    /// </summary>
    public class RGFirstSensorConvertor : FirstSensorConverter
    {
        /// <summary>
        /// Возврашяем ссписок описателей, которые поддерживают  конверторы.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public  override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            RGFirstSensor rg_sen = value as RGFirstSensor;
            // value must be an RGFirstSensor; the rows describe its sensor, not the wrapper.
            return GetCollection(rg_sen.sensor);

        }
        /// <summary>
        /// Возвращает список описателей свойств измерительного с конверторами объекта.
        /// </summary>
        /// <param name="fsen"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetCollection(FirstSensor fsen)
        {
            PropertyDescriptorCollection res = GetPropertyDescriptTaget(fsen);

            TypeConverter convrt;

            List<TypeSensor> lssens = new List<TypeSensor>();
            List<string> lssstr = new List<string>();
            // The sensor types come from the dictionary at the top of this chain: parameter type,
            // resource group type, resource type, resource types. Every link must be set.
            TypesSensor sensors = fsen.ParentParametr.Type.ParentTypeResourceGroup.ParentTypeResource.ParentTypesResource.ParentDictonary.TypesSensor;

            foreach (TypeSensor sen in sensors.ChildNod)
            {
                lssstr.Add(sen.DisplayName); lssens.Add(sen);
            }
            // Names and types sit at matching indexes in the two arrays, so the name at index k
            // selects the type at index k.
            string[] mass_strs = lssstr.ToArray();
            object[] mass_vals = lssens.ToArray();
            convrt = new ListStringConvertor(mass_strs, mass_vals);

            ProvaiderDescript pr_prov = Findproperty(res, BDConfigTepl.PropertyNames.NameProperty.TypeSensorParametrResourse) as ProvaiderDescript;
            pr_prov.SetNewConverter(convrt);



            // One row is added for each enAdditionPropDev member that the switch does not skip.
            // Each row is bound to the sensor's property object for that member and uses that
            // object's DisplaySetting.IsVisible descriptor.
            foreach (PropertyDevBase.enAdditionPropDev ed in Enum.GetValues(typeof(PropertyDevBase.enAdditionPropDev)))
            {
                PropertyDevBase test_dev = fsen.PropertySensor[ed];
                PropertyDescriptorCollection test_des = TypeDescriptor.GetProperties(test_dev, false);
                PropertyDescriptor desc_visibl = test_des.Find("DisplaySetting.IsVisible", false);

                TypeConverter test_convrt;
                switch (ed)
                {
                    case PropertyDevBase.enAdditionPropDev.SerialNumbe: case PropertyDevBase.enAdditionPropDev.NumbeAgreement:
                        test_convrt = new StringConverter();
                        break;
                    case PropertyDevBase.enAdditionPropDev.DateNextCheck: case PropertyDevBase.enAdditionPropDev.DateInstal:
                        test_convrt = new DateTimeConverter();
                        break;
                    case PropertyDevBase.enAdditionPropDev.DateLastCheck: case PropertyDevBase.enAdditionPropDev.NameDevelop:
                    case PropertyDevBase.enAdditionPropDev.AdditionID1: case PropertyDevBase.enAdditionPropDev.AdditionID2:
                    case PropertyDevBase.enAdditionPropDev.AdditionID3: case PropertyDevBase.enAdditionPropDev.AdditionID4:
                    case PropertyDevBase.enAdditionPropDev.AdditionID5:
                        // These members get no row; continue moves on to the next enum value
                        // before a row is built.
                        continue;
                    default:
                        test_convrt = new StringConverter();
                        break;
                }

                 
                CommentDescriptAttr com_attr_dev = NodeConfig.GetAttributeIsEnum(typeof(PropertyDevBase.enAdditionPropDev), ed, typeof(CommentDescriptAttr)) as CommentDescriptAttr;

                // The caption and help text come from the enum member's CommentDescriptAttr. All
                // these rows share one fixed category string.
                ProvaiderDescript prov_new = new ProvaiderDescript(typeof(FirstSensor), test_dev, com_attr_dev.Description, "Дополнительные Данные", com_attr_dev.Comment, desc_visibl, false);
                prov_new.SetNewConverter(test_convrt);
                res.Add(prov_new);
            }

            return res;

        }
  
    }
}
