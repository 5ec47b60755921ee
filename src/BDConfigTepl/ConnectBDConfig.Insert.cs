using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using BDConfigTepl.Assessment;
using BDConfigTepl.Exceptions;
using ConvertorsEdit;
using Logging;

namespace BDConfigTepl
{
    /// <summary>
    /// Сбор новых узлов для вставки и пакетная запись их в базу (части Save).
    /// </summary>
    public partial class ConnectBDConfig
    {
        /// <summary>
        /// На вставке оба дополнительных столбца параметра ресурса получают это значение.
        /// </summary>
        private const int stub = 0;

        /// <summary>
        /// Рекурсивный обход дерева: новые узлы и новые объекты, привязанные к узлам (дополнительные
        /// свойства объекта, датчик, нештатная ситуация, задания и точка чтения параметра,
        /// дополнительные свойства прибора).
        /// </summary>
        private void InsertPrivate(NodeConfig config)
        {
            if (config.IsNew)
                InsertList.Add(config);

            switch (config.NodeType)
            {
                case NodeConfig.TypeNodeConfig.Place:
                    foreach (AdditionProperty item in ((Node)config).AdditionalPropertys)
                    {
                        // Свойство, ещё не записанное в базу, имеет id 0.
                        if (item.id <= 0)
                            InsertList.Add(new AdditionPropertyConfig(item));
                    }
                    break;
                case NodeConfig.TypeNodeConfig.ParametrRes:
                    ResourceParameter rp = (ResourceParameter)config;
                    if (rp.FirstSen != null && rp.FirstSen.IsNew)
                        InsertList.Add(rp.FirstSen);
                    // Свойство датчика, получившее значение, но ещё не записанное в базу, имеет ID -1.
                    if (rp.FirstSen != null)
                        foreach (PropertysDevices.PropertyDevBase item in rp.FirstSen.PropertySensor.Values)
                        {
                            if (item.ID < 0)
                                InsertList.Add(new PropertysDevices.ProppertyFirstSensor(item, rp.FirstSen));
                        }
                    if (rp.Contingency != null && rp.Contingency.IsNew && rp.Contingency.Pattern != null)
                        InsertList.Add(rp.Contingency);
                    foreach (TaskParametr tasks in new[] { rp.ParametrTasks, rp.UspdFlashParametrTasks })
                    {
                        foreach (TaskItem ti in tasks.Tasks.Values)
                        {
                            if (ti.IsNew)
                                InsertList.Add(ti);
                        }
                    }
                    if (rp.PointNod != null && rp.PointNod.IsNew && rp.PointNod.Deviceparametr != null)
                        InsertList.Add(rp.PointNod);
                    break;
                case NodeConfig.TypeNodeConfig.Device:
                    // Свойство, получившее значение, но ещё не записанное в базу, имеет ID -1.
                    foreach (PropertysDevices.PropertyDevBase item in ((DeviceNode)config).PropertyDevice.Values)
                    {
                        if (item.ID < 0)
                            InsertList.Add(new PropertysDevices.ProppertySecondDevice(item, (DeviceNode)config));
                    }
                    break;
            }

            foreach (NodeConfig child in config.ChildNod)
                InsertPrivate(child);
        }

        /// <summary>
        /// Записывает объект отдельно, сначала записав его ещё не сохранённых родителей, чтобы
        /// вложенные узлы получили идентификатор своего объекта.
        /// </summary>
        private void InsertPlaceWithChildren(Node place)
        {
            if (!place.IsNew)
                return;
            Node parent = place.ParentNode as Node;
            if (parent != null)
                InsertPlaceWithChildren(parent);
            InsertAssessmentPlace(new ArrayList { place }, new ArrayList { place.NamePlace }, new ArrayList { place.Comment },
                new ArrayList { place.TypePlace.id.ToString() }, new ArrayList { "Нет" }, new ArrayList { place.ParentNode.id.ToString() });
            // Как и у объектов пакета, за объектом записываются его задания автоотчётов.
            if (IsNotReady(place))
                throw new AssessmentPlaceInsertException("Не удалось записать задания автоотчётов объекта " + place.NamePlace);
        }

        /// <summary>
        /// Пакетная вставка объектов; идентификаторы из базы получают узлы по порядку. Уже
        /// записанные объекты пропускаются, ещё не записанный родитель записывается раньше.
        /// </summary>
        private void InsertAssessmentPlace(ArrayList places, ArrayList names, ArrayList comments, ArrayList types, ArrayList marks, ArrayList parentIds)
        {
            var nodes = new List<Node>();
            var sNames = new List<string>();
            var sComments = new List<string>();
            var sTypes = new List<string>();
            var sMarks = new List<string>();
            var sParents = new List<string>();
            for (int i = 0; i < places.Count; i++)
            {
                Node place = (Node)places[i];
                if (!place.IsNew)
                    continue;
                Node parent = place.ParentNode as Node;
                if (parent != null && parent.IsNew)
                    InsertPlaceWithChildren(parent);
                nodes.Add(place);
                sNames.Add((string)names[i]);
                sComments.Add((string)comments[i]);
                sTypes.Add((string)types[i]);
                sMarks.Add((string)marks[i]);
                sParents.Add(parent != null ? parent.id.ToString() : (string)parentIds[i]);
            }
            if (nodes.Count == 0)
                return;
            int[] ids = InsertAssessmentPlace(sNames.ToArray(), sComments.ToArray(), sTypes.ToArray(), sMarks.ToArray(), sParents.ToArray());
            SetIds(nodes, ids, new AssessmentPlaceInsertException("Не удалось записать объекты учёта"));
        }

        /// <summary>
        /// Пакетная вставка параметров ресурсов; идентификаторы получают параметры по порядку.
        /// </summary>
        private void InsertAssessmentParameters(ArrayList parameters, ArrayList parentIds, ArrayList groupNames, ArrayList types, ArrayList comments, ArrayList extra1, ArrayList extra2)
        {
            int[] ids = InsertAssessmentParameters((string[])parentIds.ToArray(typeof(string)), (string[])groupNames.ToArray(typeof(string)),
                (string[])types.ToArray(typeof(string)), (string[])comments.ToArray(typeof(string)),
                (string[])extra1.ToArray(typeof(string)), (string[])extra2.ToArray(typeof(string)));
            SetIds(parameters, ids, new AssessmentParametersInsertException("Не удалось записать параметры ресурсов"));
        }

        /// <summary>
        /// Записывает соединение объекта или УСПД.
        /// </summary>
        private void SaveConnectNode(ConnectNode connectNode)
        {
            int newId;
            if (connectNode.USPD != null || (object)connectNode.ParentNode is USPDNode2)
                newId = InsertUSPDConnect(connectNode.Name, connectNode.Comment, connectNode.Type.id, connectNode.ParentNode.id, connectNode.ParentConnects.ParentPlaceNode.id, connectNode.Starter_id);
            else
                newId = InsertConnect(connectNode.Name, connectNode.Comment, connectNode.Type.id, connectNode.ParentConnects.ParentPlaceNode.id, connectNode.MobileUsage, connectNode.Starter_id);
            if (newId < 0)
                throw new ConnectionInsertException("Не удалось записать соединение " + connectNode.Name);
            connectNode.id = newId;
        }

        /// <summary>
        /// Пакетная вставка конфигураций соединений вместе с их свойствами связи.
        /// </summary>
        private void InsertConfigConnect(ArrayList configs, ArrayList parentIds, ArrayList names, ArrayList comments)
        {
            int[] ids = InsertConfigConnect((int[])parentIds.ToArray(typeof(int)), (string[])names.ToArray(typeof(string)), (string[])comments.ToArray(typeof(string)));
            SetIds(configs, ids, new ConfigurationInsertException("Не удалось записать конфигурации соединений"));
            InsertPropertyConfConn(configs);
        }

        /// <summary>
        /// Пакетная вставка приборов; идентификаторы получают приборы по порядку.
        /// </summary>
        private void InsertDevice(ArrayList devices, ArrayList types, ArrayList configIds, ArrayList numbers, ArrayList comments, ArrayList placeIds)
        {
            int[] ids = InsertDevice((int[])types.ToArray(typeof(int)), (int[])configIds.ToArray(typeof(int)), (string[])numbers.ToArray(typeof(string)),
                (string[])comments.ToArray(typeof(string)), (int[])placeIds.ToArray(typeof(int)));
            SetIds(devices, ids, new DeviceInsertException("Не удалось записать приборы"));
        }

        /// <summary>
        /// Идентификаторы пакетной вставки получают узлы по порядку; если их нет или их число не то,
        /// бросается error.
        /// </summary>
        private static void SetIds(IList nodes, int[] ids, Exception error)
        {
            if (ids == null || ids.Length != nodes.Count)
                throw error;
            for (int i = 0; i < ids.Length; i++)
                ((NodeConfig)nodes[i]).id = ids[i];
        }

        /// <summary>
        /// Записывает свойства связи конфигураций: каждое свойство с идентификатором
        /// enPropertyTypeConnect, которое поддерживает тип соединения (или общие группы Base и
        /// Times), как строку значения (перечисления - числом) с кодом свойства.
        /// </summary>
        private void InsertPropertyConfConn(ArrayList configs)
        {
            var parentIds = new List<int>();
            var values = new List<string>();
            var typeIds = new List<int>();
            foreach (ConnectConfigNode config in configs)
            {
                ConnectType.enTypeConnect type = config.ParentConnect.TypeConnect;
                foreach (PropertyInfo property in config.GetType().GetProperties())
                {
                    AtrebuteTaget target = (AtrebuteTaget)Attribute.GetCustomAttribute(property, typeof(AtrebuteTaget));
                    PropertyTypeConnectAttribute supported = (PropertyTypeConnectAttribute)Attribute.GetCustomAttribute(property, typeof(PropertyTypeConnectAttribute));
                    if (target == null || target.Type != typeof(ConnectType.enPropertyTypeConnect) || supported == null ||
                        !(supported.SupportConnect(type) || supported.SupportConnect(ConnectType.enTypeConnect.Base) || supported.SupportConnect(ConnectType.enTypeConnect.Times)))
                        continue;
                    object value = property.GetValue(config, null);
                    if (value is Enum)
                        value = Convert.ToInt32(value);
                    parentIds.Add(config.id);
                    values.Add(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);
                    typeIds.Add(target.id);
                }
            }
            if (parentIds.Count > 0 && InsertConfigConnectProperties(parentIds.ToArray(), values.ToArray(), typeIds.ToArray()) == null)
                Logger.Error("Не удалось записать свойства конфигураций соединений");
        }
    }
}
