namespace DeviceWork
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Список приборов: дерево элементов с корнем <see cref="Root"/>, сохраняемое в XML-файл
    /// &lt;DeviceList&gt;&lt;Device id="..."/&gt;...&lt;/DeviceList&gt;.
    /// </summary>
    public class DeviceList
    {
        /// <summary>
        /// Имя файла для сохранения.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Корень списка.
        /// </summary>
        public Item Root { get; } = new Item();

        /// <summary>
        /// Сохранить список в файл <see cref="FileName"/>.
        /// </summary>
        /// <returns>true - список сохранен</returns>
        public bool Save()
        {
            try
            {
                using (var w = XmlWriter.Create(FileName, new XmlWriterSettings { Indent = true }))
                {
                    w.WriteStartElement("DeviceList");
                    Root.WriteChilds(w);
                    w.WriteEndElement();
                }
                return true;
            }
            catch (IOException)
            {
            }
            return false;
        }

        /// <summary>
        /// Элемент списка с дочерними элементами.
        /// </summary>
        public class Item
        {
            private readonly List<Item> childs = new List<Item>();

            /// <summary>
            /// Добавить дочерний элемент.
            /// </summary>
            /// <returns>Добавленный элемент</returns>
            public Item AddChild(Item child)
            {
                childs.Add(child);
                return child;
            }

            internal virtual void Write(XmlWriter w)
            {
                w.WriteStartElement("Item");
                WriteChilds(w);
                w.WriteEndElement();
            }

            internal void WriteChilds(XmlWriter w)
            {
                foreach (var c in childs)
                    c.Write(w);
            }
        }

        /// <summary>
        /// Элемент списка: прибор с индексом типа.
        /// </summary>
        public class DeviceItem : Item
        {
            private int deviceId;

            /// <summary>
            /// Задать индекс типа прибора.
            /// </summary>
            /// <returns>Этот элемент</returns>
            public DeviceItem Initialize(int deviceId)
            {
                this.deviceId = deviceId;
                return this;
            }

            internal override void Write(XmlWriter w)
            {
                w.WriteStartElement("Device");
                w.WriteAttributeString("id", deviceId.ToString());
                WriteChilds(w);
                w.WriteEndElement();
            }
        }
    }
}
