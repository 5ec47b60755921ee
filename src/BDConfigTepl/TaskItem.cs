/*
 * Holds one schedule entry in a parameter's task set. It records the task kind, whether the task
 * is active, a start date, a period or time of day, and a packed mask with a sabotage test type
 * and the device port for that test. Each item belongs to a TaskParametr that keeps one item per
 * task kind. An item still at id 0 is moved to -1 when first edited through Activ, TestMagnet or
 * ChannelMagnetTest. A non-periodical item then copies its timing from a sibling that already has
 * an id. The Activ, DateStart, Period, TestMagnet and ChannelMagnetTest setters do nothing when
 * given the current value.
 */
using System;
using Logging;
using System.Xml.Serialization;

namespace BDConfigTepl
{
    public class TaskItem : NodeConfig
    {
        [TeplXmlSerialize]
        TaskTypes m_TaskType;
        [TeplXmlSerialize(ParentRef = true)]
        TaskParametr ownertask;
        [TeplXmlSerialize]
        Object m_PeriodOrTimeTask;
        [TeplXmlSerialize]
        bool m_Activ;
        [TeplXmlSerialize]
        DateTime m_DateStart;
        /// <summary>
        /// Unlike the fields above, Period and the test mask carry no TeplXmlSerialize attribute.
        /// </summary>
        int m_Period;
        int m_MagnetTestMask;

        public TaskItem()
            : base(TypeNodeConfig.TaskItem)
        {
        }

        public TaskItem(TaskTypes ttyp,TaskParametr owntasks)
            : this()
        {
            m_TaskType = ttyp;
            ownertask = owntasks;
            id = 0;
            m_Period = 1000;
            m_MagnetTestMask = 0;
            // Periodical items start with the number 1000 here, while every other kind starts with
            // today's date at midnight. Code reading this field must check the task kind before
            // casting.
            m_PeriodOrTimeTask = (ttyp== TaskTypes.Periodical)?1000:(Object)DateTime.Now.Date;
            m_DateStart = DateTime.Now ;


        }

        /// <summary>
        /// Copies the schedule and state into another item but not the owner, so the copy stays
        /// attached to its own TaskParametr.
        /// </summary>
        public void CopyTo(TaskItem dest)
        {
            dest.id = id;
            dest.m_TaskType = m_TaskType;
            dest.m_PeriodOrTimeTask = m_PeriodOrTimeTask;
            dest.m_Activ = m_Activ;
            dest.m_DateStart = m_DateStart;
            dest.m_MagnetTestMask = m_MagnetTestMask;
            dest.m_Period = m_Period;
            dest.m_MagnetTestMask = m_MagnetTestMask;
            dest.isChanged = isChanged;
        }
       

        /// <summary>
        /// Тип задания
        /// </summary>
        public TaskTypes TaskTyp { get { return m_TaskType; } }

        /// <summary>
        /// Родительское задание
        /// </summary>
        public TaskParametr OwnerTasks { get { return ownertask; } }

        /// <summary>
        /// Активно ли задание
        /// </summary>
        public bool Activ
        {
            get { return m_Activ; }
            set
            {
                if (m_Activ != value)
                {
                    m_Activ  = value;
                    // On the first activation of an item still at id 0, the id becomes -1. A
                    // non-periodical item then takes the time and start date of the first other
                    // non-periodical sibling with a non-zero id, so newly enabled kinds share that
                    // schedule.
                    if (id == 0)
                    {
                        id = -1;
                        if (m_TaskType == TaskTypes.Periodical) return;
                        foreach (TaskTypes t in Enum.GetValues(typeof(TaskTypes)))
                        {
                            // Relies on the owner having an entry for every TaskTypes value, as
                            // the TaskParametr constructor provides. A missing entry would throw
                            // KeyNotFoundException.
                            if (ownertask.Tasks[t].id != 0 && t != TaskTypes.Periodical && t != m_TaskType)
                            {
                                m_PeriodOrTimeTask = ownertask.Tasks[t].m_PeriodOrTimeTask;
                                m_DateStart = ownertask.Tasks[t].m_DateStart;
                                break;
                            }//end if
                        }//end foreach
                    }//end if
                    IsChanged = true;
                }//end if
            }
        }

        public DateTime DateStart
        {
            get { return m_DateStart; }
            set
            {
                if (m_DateStart != value)
                {
                    m_DateStart = value;
                    IsChanged = true;
                }
            }
        }

        public int MagnetTestMask
        {
            get { return m_MagnetTestMask; }
            set { m_MagnetTestMask = value; }
        }

        /// <summary>
        /// Период через который выполняется задание в секундах
        /// </summary>
        public int Period
        {
            get { return m_Period; }
            set
            {
                if (m_Period != value)
                {
                    m_Period = value;
                    IsChanged = true;
                }//end if
            }
        }

        /// <summary>
        /// Тип провокации(задание на Тест)
        /// </summary>
        public TypeSabotag TestMagnet
        {
            // The mask packs the test type in bits 0-7 and the port in bits 8-15, so 0x000305
            // reads as type 5 on port 3.
            get { return (TypeSabotag)(MagnetTestMask & 0x00FF); }
            set
            {
                if (TestMagnet != value)
                {
                    // Choosing the magnet test with no port set derives a port from the device.
                    // The text after the reader id's first character is parsed as a number n.
                    // Device type 120 uses n, types 98 and 145 use port 1, and all others use n+1,
                    // so n = 3 gives port 3 or 4.
                    if (value == TypeSabotag.TestMagnet && ChannelMagnetTest == 0)
                    {
                        try
                        {
                            byte numManget = Byte.Parse(OwnerTasks.ОwnerParametr.PointNod.Deviceparametr.Type.ReaderId.Substring(1));
                            switch (OwnerTasks.ОwnerParametr.PointNod.CurrentDevice.TypDev)
                            {
                                case 120:
                                    ChannelMagnetTest = numManget;
                                    break;
                                case 98:
                                case 145:
                                    ChannelMagnetTest = 1;
                                    break;
                                default:
                                    ChannelMagnetTest =(byte)( numManget+1);
                                    break;
                            }//end switch
                        }//end try
                        catch 
                        {
                            Logger.Error("Ошибка определения порта для теста воздействия магнита");
                        }//end catch
                    }//end if
                    // Replaces the low byte and keeps the port, so setting type 2 on 0x000305
                    // gives 0x000302. Bits above 23 are cleared by the mask.
                    m_MagnetTestMask = (m_MagnetTestMask & 0xFFFF00) | (int)value;
                    // If a port was just assigned above, the ChannelMagnetTest setter has already
                    // moved an id of 0 to -1, so this block is skipped in that case.
                    if (id == 0)
                    {
                        id = -1;
                        if (m_TaskType == TaskTypes.Periodical) return;
                        foreach (TaskTypes t in Enum.GetValues(typeof(TaskTypes)))
                        {
                            if (ownertask.Tasks[t].id != 0 && t != TaskTypes.Periodical && t != m_TaskType)
                            {
                                m_PeriodOrTimeTask =ownertask. Tasks[t].m_PeriodOrTimeTask;
                                break;
                            }//end if
                        }//end foreach
                    }//end if
                    IsChanged = true;
                }//end if
            }
        }

        /// <summary>
        /// Порт апарата, к которому подключен магнит
        /// </summary>
        public byte ChannelMagnetTest
        {
            get { return (byte)((m_MagnetTestMask & 0x00FF00) >> 8); }
            set
            {
                if (ChannelMagnetTest != value)
                {
                    // Replaces bits 8-15 with the port and keeps the type, so port 7 on 0x000302
                    // gives 0x000702.
                    m_MagnetTestMask = (m_MagnetTestMask & 0xFF00FF) | ((int)value << 8);
                    if (id == 0)
                    {
                        id = -1;
                        if (m_TaskType == TaskTypes.Periodical) return;
                        foreach (TaskTypes t in Enum.GetValues(typeof(TaskTypes)))
                        {
                            if (ownertask.Tasks[t].id != 0 && t != TaskTypes.Periodical && t != m_TaskType)
                            {
                                m_PeriodOrTimeTask = ownertask. Tasks[t].m_PeriodOrTimeTask;
                                break;
                            }//end if
                        }//end foreach
                    }//end if
                    IsChanged = true;
                }//end if
            }
        }

        



    }
}
