/*
 * Assembles the property grid rows for a point task from two inner objects held in prRes: the
 * point node and its parameter tasks. Each object's own type converter is asked for its
 * descriptors, and the needed ones are picked by NameProperty. Each picked descriptor is wrapped
 * in a ProvaiderDescript bound to the inner object it came from, while RGPointTask is given as the
 * component type.
 */
using System;
using System.ComponentModel;
using BDConfigTepl.PropertyNames;
using RG;

namespace ConvertorsEdit
{
    /// <summary>
    /// Класс для работы с конвертором типа RGPointTask.
    /// </summary>

    public  class RGPointTaskConverter: NodeConverterBase
    {
        /// <summary>
        /// Возвращает список описателей свойств типа RGPointTask с конвертором.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection  GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptor findprop;
            PropertyDescriptorCollection res = new PropertyDescriptorCollection(new System.ComponentModel.PropertyDescriptor[] {});
            RG.RGPointTask pt_task = value as RGPointTask;
            PropertyDescriptorCollection prop_point_task, prop_task;
      
            // Both inner converters are called with a null context and null attributes.
            TypeConverter convrt_pr = TypeDescriptor.GetConverter(pt_task .prRes.PointNod );
            prop_point_task = convrt_pr.GetProperties(null,pt_task .prRes.PointNod ,null);

            TypeConverter convrt_t = TypeDescriptor.GetConverter(pt_task .prRes.ParametrTasks  );
            prop_task  = convrt_t.GetProperties(null, pt_task .prRes.ParametrTasks , null);

            findprop = Findproperty(prop_point_task, NameProperty.ParametrDevicePoint);
            ProvaiderDescript will_pont_sparam = new ProvaiderDescript(typeof(RGPointTask), pt_task . prRes.PointNod, findprop);

            findprop = Findproperty(prop_task, NameProperty.HourlyTask);
            ProvaiderDescript will_hour = new ProvaiderDescript(typeof(RGPointTask), pt_task . prRes.ParametrTasks , findprop);

            findprop = Findproperty(prop_task, NameProperty.DaylyTask);
            ProvaiderDescript will_dayl = new ProvaiderDescript(typeof(RGPointTask), pt_task . prRes .ParametrTasks, findprop);

            findprop = Findproperty(prop_task, NameProperty.MonthlyTask);
            ProvaiderDescript will_mont = new ProvaiderDescript(typeof(RGPointTask), pt_task . prRes.ParametrTasks , findprop);

            // The start-date row is looked up by name with Find, ignoring case, rather than
            // through Findproperty.
            findprop = prop_task.Find(NameProperty.StartData.ToString(), true);
            ProvaiderDescript will_mont1 = new ProvaiderDescript(typeof(RGPointTask), pt_task . prRes .ParametrTasks, findprop);

            // The sabotage rows exist only for the channels that offer them.
            findprop = Findproperty(prop_task, NameProperty.TestSabotag);
            // When a channel has no sabotage descriptor, the wrapper stays null and is not added
            // below.
            ProvaiderDescript will_sab = findprop == null ? null : new ProvaiderDescript(typeof(RGPointTask), pt_task . prRes .ParametrTasks, findprop);

            findprop = Findproperty(prop_task, NameProperty.ChannelSabotag);
            ProvaiderDescript will_isab = findprop == null ? null : new ProvaiderDescript(typeof(RGPointTask), pt_task . prRes .ParametrTasks, findprop);

            // Rows are added in a fixed order: start date, device parameter, hourly task, daily
            // task, monthly task, and then the sabotage rows when present.
            res.Add(will_mont1);
            res.Add(will_pont_sparam);
            res.Add(will_hour);
            res.Add(will_dayl);
            res.Add(will_mont);
            if (will_sab != null) res.Add(will_sab);
            if (will_isab != null) res.Add(will_isab);

            return res;


        }
    }



}
