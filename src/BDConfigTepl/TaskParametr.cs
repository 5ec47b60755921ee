/*
 * Groups the tasks of one resource parameter. The constructor creates one TaskItem for every
 * TaskTypes value, each pointing back to this owner. The sabotage-test properties write to all
 * items and read from one representative item. The display name joins the names of up to three
 * ancestors of the parameter's resource group with the parameter's own name.
 */
using System.ComponentModel;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using ConvertorsEdit;
namespace BDConfigTepl
{

    /// <summary>
    /// Семейство классов, описывающих задания, связанных с опросом базового прибора
    /// </summary>
    [TypeConverter(typeof(ConvertorsEdit.TaskParametrConverter))]
    public class TaskParametr : NodeConfig
    {


        /// <summary>
        /// Every task kind gets an item here, so Tasks[kind] lookups in this class and in TaskItem
        /// find an entry for any declared kind.
        /// </summary>
        public TaskParametr() : base(NodeConfig.TypeNodeConfig.TaskParametr)
        {
            DepthDisplayName = 3;
            Tasks = new Dictionary<TaskTypes, TaskItem>();
            foreach (TaskTypes ttp in Enum.GetValues(typeof(TaskTypes)))
            {
                Tasks.Add(ttp, new TaskItem(ttp, this));
            }
        }

        [TeplXmlSerialize(ParentRef = true)]
        BDConfigTepl.Assessment.ResourceParameter m_OwnerParametr;

        public TaskParametr(BDConfigTepl.Assessment.ResourceParameter prowner)
            : this()
        {
            id = 0;
            m_OwnerParametr = prowner;
        }

        public TaskParametr(BDConfigTepl.Assessment.ResourceParameter prowner, bool uspdtasks)
            : this(prowner)
        {
            USPDtasks = uspdtasks;
        }

        /// <summary>
        /// Глубина до родителя у которого надо взять имя в полное отображаемое имя признака задания
        /// </summary>
        public int DepthDisplayName { get; private set; }


        /// <summary>
        /// Признак что задание не относится к конкретному признаку связанному с устройством, и является заданием USPD в целом
        /// </summary>
        public bool USPDtasks { get; private set; }


        public Dictionary<TaskTypes, TaskItem> Tasks{ get; private set; }

        /// <summary>
        /// Прежнее имя Tasks.
        /// </summary>
        public Dictionary<TaskTypes, TaskItem> tsk => Tasks;
        
        public override string DisplayName
        {
            get
            {
                StringBuilder sfName = new StringBuilder();
                // Requires an owner parameter. After the parameterless constructor m_OwnerParametr
                // is null, and this getter throws.
                NodeConfig owner = m_OwnerParametr.ParentResourceGroup;
                // Walks up at most DepthDisplayName ancestors and stops early at a Places node,
                // prepending each name and a backslash. With group G under P under a Places node,
                // the result is "P\G\" followed by the parameter name.
                for (int i = 0; i < DepthDisplayName && owner.NodeType != TypeNodeConfig.Places; owner = owner.ParentNode, i++)
                {
                    sfName.Insert(0, '\\');
                    sfName.Insert(0, owner.DisplayName);
                }//end for
                sfName.Append(m_OwnerParametr.DisplayName);
                return sfName.ToString();
            }
        }


        public BDConfigTepl.Assessment.ResourceParameter ОwnerParametr { get { return m_OwnerParametr; } }





        /// <summary>
        /// Тип задания на провокацию
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.TestSabotag)]
        [System.ComponentModel.Category("Нештатные ситуации")]
        public TypeSabotag TestMagnet
        {
            get
            {
                // Reads from the first active item in dictionary enumeration order, or from the
                // Hourly item when none is active. The setter gives every item the same value, so
                // the choice matters only after items were changed one by one.
                TaskItem ti = Tasks.Values.FirstOrDefault(x => x.Activ == true);
                return (ti == null ? Tasks[TaskTypes.Hourly] : ti).TestMagnet;
            }
            set
            {
                // Assigns each item in turn, so each runs its own change and id logic, including
                // the port lookup when the test is first switched on.
                foreach (TaskTypes ttp in Enum.GetValues(typeof(TaskTypes)))
                {
                    Tasks[ttp].TestMagnet=value;
                }
            }
        }

        /// <summary>
        /// Порт на который устанавливается магнит
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.ChannelSabotag)]
        [System.ComponentModel.Category("Нештатные ситуации")]
        public byte ChannelMagnetTest
        {
            get
            {
                TaskItem ti = Tasks.Values.FirstOrDefault(x => x.Activ == true);
                return (ti == null ? Tasks[TaskTypes.Hourly] : ti).ChannelMagnetTest;
            }
            set
            {
                // Works like the TestMagnet setter: every task kind gets the same port.
                foreach (TaskTypes ttp in Enum.GetValues(typeof(TaskTypes)))
                {
                    Tasks[ttp].ChannelMagnetTest =value;
                }
            }
        }


    }
}
