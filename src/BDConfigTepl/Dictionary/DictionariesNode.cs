/*
 * Holds the system dictionaries as eight child nodes that the constructor creates once and
 * read-only properties expose. Loading walks the dictionaries in a set order that differs from the
 * order they were added as children. It stops at the first response that is not Success and
 * returns that response. The place-type and sensor-type dictionaries also refresh their caches
 * right after they load.
 */
using ConvertorsEdit;
using Storgs;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    /// Узел для создания словарей системы
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(NodeConverterBase))]
    public class DictionariesNode : NodeConfig
    {
        /// <summary>
        /// Each field references a child that is also in the child list, so the properties return
        /// the same instances the tree holds; the fields are assigned only in the constructor.
        /// </summary>
        private TypesPlaceNode typesPlace;
        private TypesConnected typesConnect;
        private TypesDevice typesDevice;
        private TypesResource typesResource;
        private PatternsContingency patternsContingency;
        private DevicePatternsContingency devicePatternsContingency;
        private TypesSensor typesSensor;
        private AnalyticsParametersNode analyticsParameters;

        /// <summary>
        /// Конструктор
        /// </summary>
        public DictionariesNode(): base(NodeConfig.TypeNodeConfig.Dictionarys)
        {
            // The order of the AddChild calls below sets the child order: places, connections,
            // devices, resources, patterns, device patterns, sensors, analytics.
            id = 0;

            //Создаем элементы словарей
            //типы мест
            typesPlace = new TypesPlaceNode();
            AddChild(typesPlace);

            //Типы соединения
            typesConnect = new TypesConnected();
            AddChild(typesConnect);

            //Типы устройств
            typesDevice = new TypesDevice();
            AddChild(typesDevice);

            typesResource = new TypesResource();
            AddChild(typesResource);

            patternsContingency = new PatternsContingency();
            AddChild(patternsContingency);

            devicePatternsContingency = new DevicePatternsContingency();
            AddChild(devicePatternsContingency);

            //Типы каналов
            typesSensor = new TypesSensor();
            AddChild(typesSensor);

            analyticsParameters = new AnalyticsParametersNode();
            AddChild(analyticsParameters);
        }

        /// <summary>
        /// Родительский узел 
        /// </summary>
        public BDNode ParentBDNode
        {
            // This is a direct cast, so it throws InvalidCastException when the parent is another
            // node type and returns null when there is no parent.
            get { return (BDNode)ParentNode; }
        }

        /// <summary>
        /// Получить словарь видов мест
        /// </summary>
        public TypesPlaceNode TypesPlace
        {
            get { return typesPlace; }
        }

        /// <summary>
        /// Получить словарь типов соединений
        /// </summary>
        public TypesConnected TypesConnect
        {
            get { return typesConnect; }
        }

        /// <summary>
        /// Получить словарь типов устройств
        /// </summary>
        public TypesDevice TypesDevice
        {
            get { return typesDevice; }
        }

        /// <summary>
        /// Получить словарь ресурсов
        /// </summary>
        public TypesResource TypesResource
        {
            get { return typesResource; }

        }

        /// <summary>
        /// Получить словарь шаблонов
        /// </summary>
        public PatternsContingency PatternsContingency
        {
            get { return patternsContingency; }
        }

        /// <summary>
        /// Получить устройства по шаблонам
        /// </summary>
        public DevicePatternsContingency DevicePatternsContingency
        {
            get { return devicePatternsContingency; }
        }

        /// <summary>
        /// Словарь типы каналов
        /// </summary>
        public TypesSensor TypesSensor
        {
            get { return typesSensor; }
        }

        /// <summary>
        /// Честные параметры
        /// </summary>
        public AnalyticsParametersNode AnalyticsParameters
        {
            get { return analyticsParameters; }
        }

        /// <summary>
        /// load data
        /// </summary>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            _BDConnect = bdconnect;

            StorageResponce resp = typesPlace.GetNodeBase(bdconnect);
            // The place-type cache refresh runs whatever the load returned, even when resp is not
            // Success.
            typesPlace.RefreshCachTypePlace();

            //Типы соединения
            if (resp == StorageResponce.Success) resp = typesConnect.GetNodeBase(bdconnect);

            // Device patterns load right after connection types, ahead of device types, resources
            // and patterns, even though they were added to the tree after them.
            if (resp == StorageResponce.Success) resp = devicePatternsContingency.GetNodeBase(bdconnect);

            //Типы устройств
            if (resp == StorageResponce.Success) resp = typesDevice.GetNodeBase(bdconnect);
            // Each step runs only while resp is still Success. If typesDevice returns an error,
            // resources, patterns, sensors and analytics are skipped and that error is returned.
            if (resp == StorageResponce.Success) resp = typesResource.GetNodeBase(bdconnect);
            if (resp == StorageResponce.Success) resp = patternsContingency.GetNodeBase(bdconnect);

            //Типы каналов
            if (resp == StorageResponce.Success)
            {
                resp = typesSensor.GetNodeBase(bdconnect);
                // Unlike the place cache, this refresh runs only when every earlier load
                // succeeded, but it still runs when the sensor load itself fails.
                typesSensor.RefreshCacheTypeSensor();
            }

            if (resp == StorageResponce.Success) resp = analyticsParameters.GetNodeBase(bdconnect);

            // A null connection is not rejected here and is passed on to each child.
            return resp;
        }
    }
}
