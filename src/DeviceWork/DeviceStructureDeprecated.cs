namespace DeviceWork.DeviceStructureDeprecated
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Добавление параметров в структуру прибора.
    /// </summary>
    public interface ChildManager
    {
        /// <summary>
        /// Добавить параметр прибора.
        /// </summary>
        /// <param name="name">Имя параметра</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="group">Имя группы параметра (пусто - без группы)</param>
        /// <param name="readerId">Код параметра для чтения из прибора</param>
        /// <returns>Добавленный параметр</returns>
        ParametrStruct AddParametr(string name, string comment, string group, string readerId);
    }

    /// <summary>
    /// Параметр в структуре прибора.
    /// </summary>
    public class ParametrStruct
    {
        internal string Name, Comment, Group, ReaderId;

        /// <summary>
        /// Маска поддерживаемых данных параметра (MaskSupportData).
        /// </summary>
        public int SupportData { get; set; }
    }

    /// <summary>
    /// Структура прибора: имя, комментарий, индекс типа и его параметры.
    /// </summary>
    public class DeviceStruct : ChildManager
    {
        private readonly string name, comment, group;
        private readonly int id;
        internal readonly List<ParametrStruct> Parametrs = new List<ParametrStruct>();

        /// <param name="name">Имя прибора</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="group">Имя группы приборов (null - без группы)</param>
        /// <param name="id">Индекс типа прибора</param>
        public DeviceStruct(string name, string comment, string group, int id)
        {
            this.name = name;
            this.comment = comment;
            this.group = group;
            this.id = id;
        }

        /// <summary>
        /// Маска дополнительной информации прибора (MaskSupportData).
        /// </summary>
        public int AdditionInfo { get; set; }

        ParametrStruct ChildManager.AddParametr(string name, string comment, string group, string readerId)
        {
            var p = new ParametrStruct { Name = name, Comment = comment, Group = group, ReaderId = readerId };
            Parametrs.Add(p);
            return p;
        }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("Device");
            w.WriteAttributeString("id", id.ToString());
            w.WriteAttributeString("name", name ?? string.Empty);
            w.WriteAttributeString("comment", comment ?? string.Empty);
            if (!string.IsNullOrEmpty(group))
                w.WriteAttributeString("group", group);
            w.WriteAttributeString("additionInfo", AdditionInfo.ToString());
            foreach (var p in Parametrs)
            {
                w.WriteStartElement("Parametr");
                w.WriteAttributeString("name", p.Name ?? string.Empty);
                w.WriteAttributeString("comment", p.Comment ?? string.Empty);
                if (!string.IsNullOrEmpty(p.Group))
                    w.WriteAttributeString("group", p.Group);
                w.WriteAttributeString("readerId", p.ReaderId ?? string.Empty);
                w.WriteAttributeString("supportData", p.SupportData.ToString());
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    /// <summary>
    /// Список структур приборов, сохраняемый в XML-файл конфигурации приборов.
    /// </summary>
    public class DeviceStructList
    {
        private readonly List<DeviceStruct> devices = new List<DeviceStruct>();

        /// <summary>
        /// Добавить структуру прибора в список.
        /// </summary>
        public void AddDeviceStruct(DeviceStruct device)
        {
            devices.Add(device);
        }

        /// <summary>
        /// Сохранить список структур приборов в файл (XML, UTF-8):
        /// &lt;DeviceStructList&gt;&lt;Device id name comment [group] additionInfo&gt;
        /// &lt;Parametr name comment [group] readerId supportData/&gt;...&lt;/Device&gt;...
        /// </summary>
        public static void SaveDeviceStructure(string fileName, DeviceStructList list)
        {
            using (var w = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
            {
                w.WriteStartElement("DeviceStructList");
                foreach (var d in list.devices)
                    d.Write(w);
                w.WriteEndElement();
            }
        }
    }
}
