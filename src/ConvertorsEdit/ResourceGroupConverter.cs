/*
 * Limits a resource group's type drop-down to the group types that no other group of the same
 * resource already uses. It takes the base descriptors, builds the list from the children of the
 * parent resource type, and sets that list as the converter on the group-name row.
 */
using System;
using System.ComponentModel;
using BDConfigTepl.PropertyNames;
using BDConfigTepl;
using System.Collections.Generic;
using BDConfigTepl.Dictionary;

namespace ConvertorsEdit
{
    /// <summary>
    /// Клас для поддерживающий типа конвертор для ресурса  ResourceGroup
    /// </summary>
    public  class ResourceGroupConverter : NodeConverterBase
    {
        /// <summary>
        /// Возвращает список описателей объекта с конверторами.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection  GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection props = base.GetProperties(context, value, attributes);
            BDConfigTepl.Assessment.ResourceGroup r_g = value as BDConfigTepl.Assessment.ResourceGroup;
            List<TypeResourceGroup> lstype = new List<TypeResourceGroup>();
            List<String> lsnametype = new System.Collections.Generic.List<string>();

  
            // A type used by a sibling group is dropped, but the group's own type stays in the
            // list. Example: with types A, B and C, this group on A and a sibling on B, the list
            // is A, C.
            foreach (NodeConfig nconfig in r_g.Type.ParentTypeResource.ChildNod)
            {
               TypeResourceGroup  trg = (TypeResourceGroup )nconfig;
                bool isParsed=false;
                 foreach (BDConfigTepl.Assessment.ResourceGroup will_trg in r_g.ParentResource.GroupParametrs)
                {
                    if (will_trg .Type == trg && will_trg !=r_g)  { isParsed = true; break; }
                }
                if (!isParsed)
                {
                        lsnametype.Add(trg.DisplayName);
                        lstype.Add(trg);
                }

            }

            string [] mass_strs = lsnametype.ToArray();
            TypeConverter convrt_open = new ListStringConvertor(mass_strs, lstype.ToArray() );

            // The base collection is changed in place and returned. Names and types share indexes
            // in the two arrays passed to the converter.
            ProvaiderDescript will_p = Findproperty(props, NameProperty.NameGroupParametrRes) as ProvaiderDescript;
            will_p.SetNewConverter(convrt_open);

            return  props;
        }
 


    }


}
