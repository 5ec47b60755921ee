/*
 * Models a secondary device in the configuration tree, together with the parameter nodes that hang
 * under it. A new device fills one additional property for each enum value and resolves its type
 * from the dictionaries. It then builds group and parameter children from that type, either
 * directly or while loading from the database. Changing the type rebuilds all children and moves
 * resource-parameter links over to new parameters that share a reader id. XML export writes the
 * device's type, address and time-correction attributes, and writes a parameter only when it is
 * linked to a stored resource parameter. Two static helpers encrypt and decrypt byte buffers with
 * Rijndael through a MemoryStream.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Cryptography;
using ConvertorsEdit;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using Storgs;
using Utils;
using BDConfigTepl.PropertysDevices;

namespace BDConfigTepl
{
    /// <summary>
    /// Вторичные приборы
    /// </summary>
    [TypeConverterAttribute(typeof(DeviceNodeConverter))]
    public class DeviceNode : NodeConfig, NodeConfig.IMoveable
    {
        /// <summary>
        /// Категоря для вторичных приборов
        /// </summary>
        public const string CATEGOR_DEVICE = /*En-US*/"Вторичный прибор";

        /// <summary>
        /// Тип вторичного прибора
        /// </summary>
        [TeplXmlSerialize]
        private TypeDevice typeDevice;

        /// <summary>
        /// Serialized as a reference to the parent node; the constructor sets it, and AfterMove
        /// reassigns it to the new ConnectConfigNode.
        /// </summary>
        [TeplXmlSerialize(ParentRef = true)]
        private ConnectConfigNode configurationNode;

        /// <summary>
        /// Starts as null; the main constructor replaces a null address with the Freename()
        /// default.
        /// </summary>
        [TeplXmlSerialize]
        private string netAddress = null;
        [TeplXmlSerialize]
        private string comment = string.Empty;

        /// <summary>
        /// Holds one entry per enAdditionPropDev value, filled by the parameterless constructor, so
        /// lookups by Password, AutoCorrectTime, DeltaTime and MaxDeltaTime find an entry. The
        /// dictionary instance is never replaced.
        /// </summary>
        readonly Dictionary<PropertyDevBase.enAdditionPropDev, PropertyDevBase> additionalProperties = new Dictionary<PropertyDevBase.enAdditionPropDev, PropertyDevBase>();

        /// <summary>
        /// Every other constructor chains here; id starts at -1 and only the overload that takes
        /// deviceId overwrites it.
        /// </summary>
        public DeviceNode()
            : base(TypeNodeConfig.Device)
        {
            id = -1;
            foreach (PropertyDevBase.enAdditionPropDev nameProperty in Enum.GetValues(typeof(PropertyDevBase.enAdditionPropDev)))
            {
                additionalProperties.Add(nameProperty, new PropertyDevBase(nameProperty));                
            }
        }

        /// <summary>
        /// Order matters: comment must be set before the last line, because Freename reads it
        /// through Comment, and typeDevice must be resolved before the display name is composed.
        /// </summary>
        public DeviceNode(DictionariesNode dictionaries, int typeId, string netAddress, string comments, ConnectConfigNode configuration)
            : this()
        {
            configurationNode = configuration;
            comment = comments;
            // With a null address the device gets "00000", which is zero formatted to five digits.
            this.netAddress = netAddress ?? Freename();
            // If the lookup yields null, Freename below falls back to the address alone as the
            // display name.
            typeDevice = dictionaries.TypesDevice.GetDeviceByID(typeId);
            displayname = Freename(typeDevice, this.netAddress, Comment);
        }
        /// <summary>
        /// Выделить вторичный прибор при конфигурировании от БД
        /// </summary>
        /// <param name="deviceId">код параметра</param>
        /// <param name="typeId">Тип</param>
        /// <param name="netAddress">Сетевой адрес</param>
        /// <param name="comments">Примечаиня</param>
        /// <param name="configuration">Базово представление параметров</param>
        public DeviceNode(DictionariesNode dictionaries, int deviceId, int typeId, string netAddress, string comments, ConnectConfigNode configuration)
            : this(dictionaries, typeId, netAddress, comments, configuration)
        {
            // Runs after the chained constructor, so the stored database id replaces the -1
            // default.
            id = deviceId;
        }
        /// <summary>
        /// Выделить вторичный прибор
        /// </summary>
        public DeviceNode(DictionariesNode dictionaries, string comments, ConnectConfigNode configuration)
            : this(dictionaries, dictionaries.TypesDevice != null ? dictionaries.TypesDevice.TypeDevices[0].id : -1, null, comments, configuration)
        {
        }
        /// <summary>
        /// Код типа прибора
        /// </summary>
        public int TypDev
        {
            get
            {
                // Gives -1 when the type is missing; CreateAtrUSPD writes this value as the
                // TypeDevice attribute.
                return typeDevice == null ? -1 : typeDevice.id;
            }
        }
        /// <summary>
        /// Тип вторичного прибора
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.TypeDevice)]
        [Category(CATEGOR_DEVICE)]
        public TypeDevice Type
        {
            get
            {
                return typeDevice;
            }
            set
            {
                // Assigning the same type object is a no-op: no rebuild, no event, no change flag.
                if (value == typeDevice)
                    return;

                // Maps each parameter of the new type whose reader id matches a currently linked
                // parameter to that link's resource parameter. Linked parameters without a match
                // lose their link right away.
                Dictionary<TypeDeviceParameter, ResourceParameter> tmp = new Dictionary<TypeDeviceParameter, ResourceParameter>();
                foreach (var item in Parameters)
                {
                    if (item.PointNod != null && item.PointNod.ResourceParameter != null)
                    {
                        // Searches the new type's top-level parameters first, then the parameters
                        // inside its groups.
                        var tp = NewFunctionObj(value, item.Type.ReaderId);
                        if (tp != null)
                            tmp.Add(tp, item.PointNod.ResourceParameter);
                        else
                            item.PointNod.SelectDeviceParametr = null;
                    }
                }
                // The field must hold the new type before AddAllChildren, which reads typeDevice
                // to create the children.
                typeDevice = value;
                // All old group and parameter nodes are removed before the new type's nodes are
                // added.
                ChilClear();
                AddAllChildren();
                // Parameters now yields the rebuilt nodes. Each node whose Type is a key in tmp is
                // reattached to the saved resource parameter. The entry is then removed, so each
                // resource parameter is reattached at most once.
                foreach (var item in Parameters)
                {
                    if (tmp.ContainsKey(item.Type))
                    {
                        ResourceParameter v = tmp[item.Type];
                        v.PointNod.SelectDeviceParametr = item;
                        tmp.Remove(item.Type);
                    }
                }
                // Raised only after children are rebuilt and links restored, so listeners see the
                // final tree.
                OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.TypeDevice, value, true, false, false));
                IsChanged = true;
            }
        }
        /// <summary>
        /// Комментарий об узле конфигурации
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.DeviceComment)]
        [Category(CATEGOR_DEVICE)]
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // Only a differing value stores the comment, raises the change event and marks the
                // node changed.
                if (value != comment)
                {
                    comment = value;
                    OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.DeviceComment, value, true, false, false));
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Пароль
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.DevicePassword)]
        [PasswordPropertyTextAttribute(true)]
        public string Password
        {
            get
            {
                // The stored Password entry holds hex text produced by AesCipher; the getter
                // decrypts it on every read.
                AesCipher pd = new AesCipher();
                string tmp = pd.DecryptFromHex(PropertyDevice[PropertyDevBase.enAdditionPropDev.Password].Value.ToString());
                return tmp;
            }
            set
            {
                // The incoming plain text is compared with the stored hex text. When they differ,
                // the value is encrypted to hex, stored in the Password entry, and the node is
                // marked changed.
                if (value != PropertyDevice[PropertyDevBase.enAdditionPropDev.Password].Value.ToString())
                {
                    AesCipher pd = new AesCipher();
                    string din = pd.EncryptToHex(value);
                    PropertyDevice[PropertyDevBase.enAdditionPropDev.Password].Value = din;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Дополнительные свойства вторичного прибора.
        /// </summary>       
        public Dictionary<PropertyDevBase.enAdditionPropDev, PropertyDevBase> PropertyDevice
        {
            get 
            {
                return additionalProperties;
            }
        }

        /// <summary>
        /// Encrypts data into mem with the given Key and IV. It returns true once the final block
        /// is flushed, and false if a CryptographicException or UnauthorizedAccessException
        /// escapes. The ciphertext is appended at mem's current position.
        /// </summary>
        public static bool EncryptBytesToMemory(byte[] data, MemoryStream mem, byte[] Key, byte[] IV)
        {
            try
            {
                Rijndael rijAlg = Rijndael.Create();

                CryptoStream encStream = new CryptoStream(mem, rijAlg.CreateEncryptor(Key, IV), CryptoStreamMode.Write);

                try
                {
                    // Any exception from the write is swallowed here, and the finally block still
                    // flushes.
                    encStream.Write(data, 0, data.Length);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // FlushFinalBlock emits the last padded block; without it the final partial
                    // block would be missing from mem.
                    encStream.FlushFinalBlock();
                }
                return true;
            }
            catch (CryptographicException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return false;
        }
        /// <summary>
        /// Decrypts the whole of mem with the given Key and IV and returns the plain bytes. It
        /// returns null when decryption throws at any step.
        /// </summary>
        public static byte[] DecryptBytesFromMemory(MemoryStream mem, byte[] Key, byte[] IV)
        {
            try
            {
                Rijndael rijAlg = Rijndael.Create();

                CryptoStream decStream = new CryptoStream(mem, rijAlg.CreateDecryptor(Key, IV), CryptoStreamMode.Read);

                byte[] res = null;

                try
                {
                    // Rewinds the source stream so decryption reads from its start. The result
                    // holds exactly the bytes the decryptor returns.
                    mem.Position = 0;
                    MemoryStream outMem = new MemoryStream();
                    // The buffer is as large as the whole ciphertext; the loop still copies any
                    // number of chunks the decryptor returns.
                    byte[] buf = new byte[mem.Length];
                    int n;
                    while ((n = decStream.Read(buf, 0, buf.Length)) > 0)
                        outMem.Write(buf, 0, n);
                    res = outMem.ToArray();
                }
                catch (Exception)
                {
                }
                // Stays null if the read loop threw, because res is assigned only after a complete
                // read.
                return res;
            }
            catch (CryptographicException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        public override string DisplayName
        {
            get
            {
                // Built on every call from type name, address and comment joined by "; ". For
                // example, type "T", address "00000" and an empty comment give "T; 00000; ". A
                // fixed marker replaces the type name when the type is missing.
                return (typeDevice == null ? "***УДАЛЕН => " : typeDevice.DisplayName) + "; " + netAddress + "; " + Comment;
            }
        }

        /// <summary>
        /// Сетевой адрес
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.DeviceNumber)]
        [Category(CATEGOR_DEVICE)]
        public string Numbe
        {
            get
            {
                return netAddress;
            }
            set
            {
                // Only a differing address is stored, announced and marked as a change.
                if (value != netAddress)
                {
                    netAddress = value;
                    OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.DeviceNumber, value, true, false, false));
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Получить все параметры данного прибора рекурсивным поиском
        /// </summary>
        public IList<DeviceParametr> Parameters
        {
            get
            {
                // A new list is built on each call from the nodes handed to the loop callback that
                // are DeviceParametr. Adding to or removing from the list leaves the tree
                // unchanged.
                List<DeviceParametr> iList = new List<DeviceParametr>();
                Navigator.ReqursiveLoop(this, (node) =>
                {
                    if (node is DeviceParametr)
                        iList.Add(node as DeviceParametr);
                }
                );
                return iList;
            }
        }

        public ConnectConfigNode ParentConfigNode
        {
            get
            {
                // Gives null when the parent is absent or is not a ConnectConfigNode.
                return ParentNode as ConnectConfigNode;
            }
        }

        /// <summary>
        /// Соединение, в конфигурации которого стоит прибор.
        /// </summary>
        public ConnectNode Parent => ParentConfigNode?.ParentNode as ConnectNode;

        /// <summary>
        /// Сетевой адрес (прежнее имя Numbe).
        /// </summary>
        public string AddrNet { get => Numbe; set => Numbe = value; }

        string Freename()
        {
            // Always "00000": zero padded to five digits.
            return string.Format("{0:D5}", 0);
        }

        /// <summary>
        /// Добавить все группы и параметры типа прибора
        /// </summary>
        public void AddAllChildren()
        {
            // Groups are added before loose parameters, which fixes the child order. typeDevice
            // must not be null here.
            AddGroupPar();
            AddParam();
        }

        void AddGroupPar()
        {
            // Requires typeDevice to be set; the Type setter assigns it before calling
            // AddAllChildren.
            foreach (var group in typeDevice.GroupsParametr)
                AddNodesGr(group, this);
        }

        DeviceParametrGroupNode AddNodesGr(TypeDeviceParameterGroup group, DeviceNode device)
        {
            // In the shown calls device is always this device, so the group refers back to its
            // owner.
            DeviceParametrGroupNode node = new DeviceParametrGroupNode(group, device);
            AddChild(node);
            return node;
        }

        void AddParam()
        {
            foreach (var parameter in typeDevice.Parametrs)
                AddNodesParam(parameter, this);

        }

        DeviceParametr AddNodesParam(TypeDeviceParameter parameter, DeviceNode device)
        {
            // In the shown calls device is always this device.
            DeviceParametr node = new DeviceParametr(parameter, device);
            AddChild(node);
            return node;
        }

        /// <summary>
        /// Builds the same children as AddAllChildren, but loads each child from the database right
        /// after attaching it, and only then runs the base load.
        /// </summary>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // A device whose type is not in the dictionary has no parameters to build.
            if (typeDevice == null)
                return base.GetNodeBase(bdconnect);

            foreach (var group in typeDevice.GroupsParametr)
            {
                DeviceParametrGroupNode groupNode = new DeviceParametrGroupNode(group, this);
                AddChild(groupNode);
                groupNode.GetNodeBase(bdconnect);
            }

            foreach (var parameter in typeDevice.Parametrs)
            {
                DeviceParametr parameterNode = new DeviceParametr(parameter, this);
                AddChild(parameterNode);
                parameterNode.GetNodeBase(bdconnect);
            }
            return base.GetNodeBase(bdconnect);
        }

        void ChilClear()
        {
            ClearChild();
        }

        /// <summary>
        /// Gives the address alone when no type is known. Otherwise it gives "name; address;
        /// comment"; for example "T", "00000" and "c" give "T; 00000; c".
        /// </summary>
        string Freename(TypeDevice named, string number, string com)
        {
            var result = number;
            if (named != null)
            {
                result = named.DisplayName + "; " + number + "; " + com;
            }
            return result;
        }

        /// <summary>
        /// Returns the first parameter with the given reader id. Top-level parameters win over
        /// those inside groups, and only direct TypeDeviceParameter children of each group are
        /// checked. Returns null when nothing matches.
        /// </summary>
        TypeDeviceParameter NewFunctionObj(TypeDevice device, string readerid)
        {
            foreach (var item in device.Parametrs)
            {
                if (item.ReaderId == readerid)
                    return item;
            }
            foreach (var item in device.GroupsParametr)
            {
                foreach (var subitem in item.ChildNod.OfType<TypeDeviceParameter>().ToArray())
                {
                    if (subitem.ReaderId == readerid)
                        return subitem;
                }
            }
            return null;
        }

        /// <summary>
        /// Получить XML представление
        /// </summary>
        protected override void CreateXmlPropertyUSPD(XmlNode nod)
        {
        }
        /// <summary>
        /// Добавить аттрибут
        /// </summary>
        /// <param name="nod"></param>
        protected override void CreateAtrUSPD(XmlNode nod)
        {
            // Base attributes come first, then the type id (-1 when none) and the network address.
            base.CreateAtrUSPD(nod);
            if (nod.OwnerDocument != null && nod.Attributes != null)
            {
                XmlAttribute atr = nod.OwnerDocument.CreateAttribute(NameDeviceProperty.TypeDevice.ToString());
                atr.Value = TypDev.ToString();
                nod.Attributes.Append(atr);

                atr = nod.OwnerDocument.CreateAttribute(NameDeviceProperty.NetAddres.ToString());
                atr.Value = netAddress;
                nod.Attributes.Append(atr);
                // The three time-correction attributes are written only when AutoCorrectTime holds
                // true; otherwise DeltaTime and MaxDeltaTime are left out as well.
                if ((Boolean)(additionalProperties[PropertyDevBase.enAdditionPropDev.AutoCorrectTime].Value))
                {
                    atr = nod.OwnerDocument.CreateAttribute(PropertyDevBase.enAdditionPropDev.AutoCorrectTime.ToString());
                    atr.Value = "True";
                    nod.Attributes.Append(atr);

                    atr = nod.OwnerDocument.CreateAttribute(PropertyDevBase.enAdditionPropDev.DeltaTime.ToString());
                    atr.Value = additionalProperties[PropertyDevBase.enAdditionPropDev.DeltaTime].Value.ToString();
                    nod.Attributes.Append(atr);

                    atr = nod.OwnerDocument.CreateAttribute(PropertyDevBase.enAdditionPropDev.MaxDeltaTime.ToString());
                    atr.Value = additionalProperties[PropertyDevBase.enAdditionPropDev.MaxDeltaTime].Value.ToString();
                    nod.Attributes.Append(atr);
                }
            }
        }

        bool IMoveable.CanMoveTo(NodeConfig target)
        {
            // A device may only be dropped onto a connection configuration node.
            return target.NodeType == TypeNodeConfig.ConnectConfig;
        }
        void IMoveable.AfterMove(NodeConfig oldParent, NodeConfig newParent)
        {

            // Stays true if already set; otherwise it becomes true unless IsNew is true.
            IsChanged = IsChanged || !IsNew;
            // Points configurationNode of this device, and of any DeviceNode the loop reaches, at
            // the new parent.
            Navigator.ReqursiveLoop(
                           this,
                           (node) =>
                           {
                               if (node is DeviceNode device) device.configurationNode = newParent as ConnectConfigNode;
                           });
        }


        /// <summary>
        /// Свойства прибора
        /// </summary>
        public enum NameDeviceProperty
        {
            /// <summary>
            /// 0-Описатель прибора из Типа прибора
            /// </summary>
            TypeDevice,
            /// <summary>
            /// 1-Сетевой адрес
            /// </summary>
            NetAddres,
            /// <summary>
            /// 2-Комментарии
            /// </summary>
            Comments
        }


    }


    /// <summary>
    /// Параметры связанные с устройством
    /// </summary>
    [TypeConverterAttribute(typeof(DeviceParametrConverter))]
    public class DeviceParametr : NodeConfig
    {
        /// <summary>
        /// Устройство связанное с параметром
        /// </summary>
        [TeplXmlSerialize(SearchByHash = true)]
        private readonly DeviceNode readonlyDeviceProperty;
        /// <summary>
        /// Тип связанного устройства
        /// </summary>
        [TeplXmlSerialize]
        private readonly TypeDeviceParameter readonlyTypeParameterProperty;
        /// <summary>
        /// Параметер связанный с данным устройством
        /// </summary>
        [TeplXmlSerialize(SearchByHash = true)]
        private PointNode selectResourceParameterProperty;


        /// <summary>
        /// id is 1 until the typed constructor copies the type's id.
        /// </summary>
        public DeviceParametr()
            : base(TypeNodeConfig.ParametrDevice)
        {
            id = 1;
        }

        /// <summary>
        /// The owning device is stored even when type is null; in that case id stays 1 and no
        /// display name is set.
        /// </summary>
        public DeviceParametr(TypeDeviceParameter type, DeviceNode device)
            : this()
        {
            readonlyDeviceProperty = device;
            if (type == null) return;
            readonlyTypeParameterProperty = type;
            id = type.id;
            displayname = type.DisplayName;
        }


        /// <summary>
        /// Параметер связанный с данным устройством
        /// </summary>
        public PointNode PointNod
        {
            get
            {
                return selectResourceParameterProperty;
            }
            set
            {
                // This local only records whether the link differs. The node's own IsChanged flag
                // is not touched here, and the event fires only on a real change.
                bool IsChanged = selectResourceParameterProperty != value;
                selectResourceParameterProperty = value;
                if (IsChanged)
                    OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.DataHolder, value, false, false, true));
            }
        }


        string GName()
        {
            // Needs a type; a parameter created without one has no reader id to return.
            return readonlyTypeParameterProperty.ReaderId;
        }

        /// <summary>
        /// Вторичный прибор, к котророму привязан параметр объекта слежения
        /// </summary>
        public DeviceNode Device
        {
            get
            {
                return readonlyDeviceProperty;
            }
        }

        /// <summary>
        /// Тин свящанный с привязанным параметром
        /// </summary>
        public TypeDeviceParameter Type
        {
            get { return readonlyTypeParameterProperty; }
        }

        /// <summary>
        /// Номер параметра прибора: id его типа (так он хранится в точке чтения).
        /// </summary>
        public int NumberParametr => id;

        /// <summary>
        /// Родительская группа данного параметра
        /// </summary>
        public DeviceParametrGroupNode ParentGroup
        {
            get
            {

                // Null when the parent is the device itself or any node that is not a group.
                return ParentNode as DeviceParametrGroupNode;

            }
        }

        /// <summary>
        /// Параметер связанный с данным устройством
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.DataHolder)]
        public ResourceParameter DataHolder
        {
            // Null when no point node is linked.
            get { return selectResourceParameterProperty == null ? null : selectResourceParameterProperty.ResourceParameter; }
        }

        public string DepthName
        {
            get
            {
                // Walks up through parent groups, putting each group's name in front. For example,
                // groups "A" then "B" over parameter "P" give "A/B/P".
                StringBuilder res = new StringBuilder(DisplayName);
                DeviceParametrGroupNode temp;
                temp = ParentGroup;
                while (temp != null)
                {
                    res.Insert(0, temp.DisplayName + "/");
                    temp = temp.ParentGroup;
                }
                return res.ToString();
            }
        }

        /// <summary>
        /// Добавить аттрибут
        /// </summary>
        /// <param name="nod"></param>
        protected override void CreateAtrUSPD(XmlNode nod)
        {
            // Nothing is written unless the parameter is linked to a resource parameter and the
            // XML node has a document and attributes.
            if (PointNod == null ||
                    PointNod.ResourceParameter == null ||
                    nod.Attributes == null ||
                    nod.OwnerDocument == null) return;
            // The node type is written as its integer value, the point id as idPoInt, and the
            // reader id under the Parameter name.
            XmlAttribute atrtribut = nod.OwnerDocument.CreateAttribute(/*En-US*/ "Type");
            atrtribut.Value = ((int)this.NodeType).ToString();
            nod.Attributes.Append(atrtribut);
            atrtribut = nod.OwnerDocument.CreateAttribute(/*En-US*/ "idPoInt");
            atrtribut.Value = PointNod.ResourceParameter.id.ToString();
            nod.Attributes.Append(atrtribut);
            atrtribut = nod.OwnerDocument.CreateAttribute(PropertyNames.NameProperty.Parameter.ToString());
            atrtribut.Value = GName();
            nod.Attributes.Append(atrtribut);
            // A sabotage-type attribute with a fixed value is added only when the linked resource
            // parameter's task is TestMagnet.
            if (PointNod != null && PointNod.ResourceParameter != null &&
                PointNod.ResourceParameter.ParametrTasks.TestMagnet == TypeSabotag.TestMagnet)
            {
                atrtribut = nod.OwnerDocument.CreateAttribute(/*En-US*/ "ТипСаботажа");
                atrtribut.Value = /*En-US*/ "Сухой контакт";
                nod.Attributes.Append(atrtribut);
            }
        }

        protected override void GetXMLnodUSPD(XmlNode xmlnod)
        {
            // The parameter node is exported only when linked to a resource parameter whose id is
            // 0 or greater.
            if (PointNod != null &&
                    PointNod.ResourceParameter != null &&
                    PointNod.ResourceParameter.id >= 0)
                base.GetXMLnodUSPD(xmlnod);
        }
    }
}
