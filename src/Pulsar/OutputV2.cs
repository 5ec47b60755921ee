namespace Pulsar.USPD.OutputV2
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Структура опроса УСПД для загрузки через API: адрес и свойства объекта, линии связи
    /// с настройками и приборами, объекты с ресурсами. <see cref="ToString"/> дает JSON.
    /// </summary>
    public class StructObject
    {
        public string Address { get; set; }
        public List<Property> Properties { get; set; }
        public List<Connection> Connections { get; set; }
        public List<Place> Places { get; set; }

        /// <summary>
        /// Структура в виде текста JSON.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Свойство объекта: имя и значение.
    /// </summary>
    public class Property
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Линия связи (порт) с ее настройками.
    /// </summary>
    public class Connection
    {
        public int Port { get; set; }
        public List<Config> Configs { get; set; }
    }

    /// <summary>
    /// Настройка линии связи и приборы на ней.
    /// </summary>
    public class Config
    {
        public int DataBit { get; set; }
        public int Parity { get; set; }
        public int Repeat { get; set; }
        public int Speed { get; set; }
        public int StopBit { get; set; }
        public int Timeout { get; set; }
        public int Wait { get; set; }
        public List<Device> Devices { get; set; }
    }

    /// <summary>
    /// Прибор: сетевой адрес, GUID для ссылок из ресурсов, тип прибора.
    /// </summary>
    public class Device
    {
        public string Address { get; set; }
        public string Guid { get; set; }
        public int DeviceType { get; set; }
    }

    /// <summary>
    /// Объект учета с ресурсами.
    /// </summary>
    public class Place
    {
        public string Address { get; set; }
        public List<Resource> Resources { get; set; }
    }

    /// <summary>
    /// Ресурс: параметр прибора (по GUID прибора) и параметр ресурса.
    /// </summary>
    public class Resource
    {
        public string DevParam { get; set; }
        public string Guid { get; set; }
        public string Param { get; set; }
    }
}
