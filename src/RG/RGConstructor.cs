/*
 * Builds a draft place with its channel, configuration, device and two resource parameters, then
 * writes that draft into the configuration tree. The constructor fills the draft with defaults in
 * constructor mode. In edit mode it copies from an existing place: the place's two parameters are
 * found by type id, and the device, configuration and channel are reached upwards from the first
 * one. Callers adjust the draft through the public properties and the SetProperty methods, then
 * call DoInsert to add a new place under the parent or DoUpdate to rewrite the edited place. Both
 * reuse a matching channel, configuration and device when one is found and create them otherwise.
 * RemoveGasObject deletes a place together with the devices, configurations and channels that only
 * it uses, while RGPointTask and RGFirstSensor wrap a resource parameter and a sensor for display
 * through their own type converters.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using BDConfigTepl;
using BDConfigTepl.Assessment;

using BDConfigTepl.Dictionary;
using BDConfigTepl.PropertysDevices;
using ConvertorsEdit;

namespace RG
{
    // Конструктор
    public class RGConstructor
    {
        /// <summary>
        /// Place under which DoInsert adds the new place and from which channel searches start. In
        /// constructor mode it is the argument itself; in edit mode it is the parent of the edited
        /// place.
        /// </summary>
        private Node _nodeparent;
        /// <summary>
        /// True when a new place is being built (defaults, then DoInsert); false when an existing
        /// place is edited (values copied from it, then DoUpdate).
        /// </summary>
        private bool constructormode;
        /// <summary>
        /// Draft place; DoInsert and DoUpdate read its type, its properties and its first resource
        /// and resource group.
        /// </summary>
        private Node _NewNode;
        /// <summary>
        /// Draft channel holding one configuration with one device; DoInsert and DoUpdate copy from
        /// CreatingConnect, CreatingConnect[0] and CreatingConnect[0].Devices[0].
        /// </summary>
        private ConnectNode _NewConnect;
        /// <summary>
        /// The edited place itself; set only in edit mode, and overwritten with the draft's values
        /// by DoUpdate.
        /// </summary>
        private Node NodeImportOwner;
        private DictionariesNode Dict;
        /// <summary>
        /// Database connection found from nodeparent, handed to the draft channel and, in
        /// constructor mode, to the draft place.
        /// </summary>
        private ConnectBDConfig rootConnect;
        /// <summary>
        /// Draft parameter of type id _ID_Par_NAS, exposed as PrMain.
        /// </summary>
        private ResourceParameter ProrityResourcePriz = null;
        /// <summary>
        /// Draft parameter of type id _ID_Par_AAS, exposed as PrTestLine; it is created in the same
        /// resource group as PrMain.
        /// </summary>
        private ResourceParameter ProrityResourceGaz = null;
        /// <summary>
        /// Wrappers around the two draft parameters, built once at the end of the constructor.
        /// </summary>
        private RGPointTask rgt1;
        private RGPointTask rgt2;

        //
        // Предки ресурсов
        //
        private Node _parentNodeNod;
        /// <summary>
        /// Parameter of the edited place with type id _ID_Par_NAS. DpParent, DeviceParent,
        /// ConfigParent and ConnectParent are all derived from it, so they are null in constructor
        /// mode or when the place has no such parameter.
        /// </summary>
        private ResourceParameter _PrParent;
        /// <summary>
        /// Parameter of the edited place with type id _ID_Par_AAS; supplies the comment, tasks and
        /// reader id of the second draft parameter.
        /// </summary>
        private ResourceParameter _PrParentAlar;

        /// <summary>
        /// Cleared at the start of DoUpdate and DoInsert.
        /// </summary>
        private List<string> Message = new List<string>();

        // Типы каналов
        private ConnectType.enTypeConnect TypeConnectMain = ConnectType.enTypeConnect.GSM;
        /// <summary>
        /// Device type id tried first when no device type comes from the edited place; the first
        /// dictionary device type is the fallback.
        /// </summary>
        private int _ID_TDevice_USPD04 = 12;
        /// <summary>
        /// Resource parameter type ids used both to find the edited place's two parameters and to
        /// create the draft's two parameters.
        /// </summary>
        private int _ID_Par_NAS = 288;
        private int _ID_Par_AAS = 370;
        /// <summary>
        /// ReaderId values that decide which device parameters the two draft parameters are linked
        /// to; in edit mode they are taken from the edited place's linked device parameters.
        /// </summary>
        private string __NameReaderIdD = "";
        private string __NameReaderIdA = "";
        /// <summary>
        /// Display name of the sensor type tried first when no sensor is copied from the edited
        /// place.
        /// </summary>
        private string _NameSensor = "";
        /// <summary>
        /// Task types switched on by default for the main parameter; every other TaskTypes value is
        /// switched off by _SetPriorParametrTasks.
        /// </summary>
        private TaskTypes[] _TasksMain = new TaskTypes[] { TaskTypes.Hourly, TaskTypes.Daily, TaskTypes.Monthly };
        /// <summary>
        /// Default active task types for the second parameter.
        /// </summary>
        private TaskTypes[] _TasksAlar = new TaskTypes[] { TaskTypes.Daily, TaskTypes.Monthly };

        //
        public RGConstructor(Node nodeparent, bool constructormode)
        {
            // Режим конструктора
            this.constructormode = constructormode;

            // In edit mode the draft is modelled on nodeparent, while _nodeparent moves one level
            // up so that it names the container of the edited place.
            if (constructormode)
                _nodeparent = nodeparent;
            else
            {
                _nodeparent = nodeparent.ParentNode as Node;
                NodeImportOwner = nodeparent;

                // Для форматирования
                foreach (Resource rs in nodeparent.Resource)
                {
                    // Scans every parameter of the edited place and keeps the ones matching the
                    // two type ids; a later match replaces an earlier one. This has to run before
                    // ConnectParent, ConfigParent and DeviceParent are read below, since they all
                    // derive from _PrParent.
                    foreach (ResourceGroup rg in rs.GroupParametrs)
                    {
                        foreach (NodeConfig nc in rg.ChildNod)
                        {
                            ResourceParameter rp = nc as ResourceParameter;

                            if (rp.Type.id == _ID_Par_NAS)
                            {
                                _PrParent = rp;
                            }
                            else if (rp.Type.id == _ID_Par_AAS)
                            {
                                _PrParentAlar = rp;
                            }
                        }
                    }
                }
            }

            // Словарь
            Dict = nodeparent.TypePlace.ParentTypesPlace.ParentDictonary;

            // root склонения
            rootConnect = Utils.Navigator.FindBDNode(nodeparent).bdconnect;

            // Основной канал
            _NewConnect = new ConnectNode(Dict, rootConnect);
            // The draft channel gets a ConnectsNode parent of its own, built with no connection,
            // rather than one from the tree.
            ConnectsNode citemp = new ConnectsNode(Dict, null); // Чтобы работала ссылка
            _NewConnect.ParentNode = citemp;

            if (constructormode == true)
            {
                // A new place always starts with the channel type given by TypeConnectMain.
                _NewConnect.Type = _NewConnect.SelectConnectType((int)TypeConnectMain);
            }
            else
            {
                // The edited place keeps the channel type reached through its linked device;
                // without that link the default type is used.
                if (ConnectParent != null)
                    _NewConnect.Type = ConnectParent.Type;
                else
                    _NewConnect.Type = _NewConnect.SelectConnectType((int)TypeConnectMain);
            }

            // Конфигурация
            ConnectConfigNode cfnode = _NewConnect.NewCongiguration();

            if (constructormode == false)
            {
                // Channel and configuration properties are copied only when the edited place's
                // main parameter leads to a configuration; otherwise the configuration keeps what
                // NewCongiguration gave it.
                if (ConfigParent != null)
                {
                    // копируем конфигурацию и устройство
                    NodeConverterBase.CloneProperty(ConnectParent, _NewConnect);
                    NodeConverterBase.CloneProperty(ConfigParent, cfnode);
                }
            }
            else
            {
                // Defaults for a new place: empty phone number, read time 00:00, answer timeout
                // 4000 and repeat on read errors.
                cfnode.GSMInfo.Tel_Number = "";
                cfnode.ReadTimes = "00:00";
                cfnode.GSMInfo.TimeOutAnswer = 4000;
                cfnode.RepeatErrorRead = true;
            }

            // Устройство
            DeviceNode devnode = cfnode.NewDevice();

            // Stays null unless the edited place's device supplies it; null triggers the
            // dictionary search below.
            TypeDevice TypeDev = null;

            if (constructormode == false)
            {
                if (DeviceParent != null)
                {
                    TypeDev = DeviceParent.Type;
                    devnode.Numbe = DeviceParent.Numbe;
                    devnode.Comment = DeviceParent.Comment;
                }
            }
            else
            {
                devnode.Numbe = "1";
            }


            // Device type fallback: the dictionary type whose id equals _ID_TDevice_USPD04, else
            // the first device type, so the dictionary must hold at least one.
            if (TypeDev == null)
            {
                // Ищем USPD04
                foreach (TypeDevice td in Dict.TypesDevice.ChildNod)
                {
                    if (td.id == _ID_TDevice_USPD04) // USPD04
                    {
                        TypeDev = td;
                        break;
                    }
                }

                if (TypeDev == null)
                    TypeDev = Dict.TypesDevice.ChildNod[0] as TypeDevice;
            }

            devnode.Type = TypeDev;

            //---------------------------------------------------
            // Режим Import - не формируется место установки - пустое
            TypePlaceNode tplace = null;
            // The place type is the first one whose trimmed display name is blank, else the first
            // in the dictionary; the edited place's own type replaces it in edit mode.
            foreach (TypePlaceNode tpn in Dict.TypesPlace.ChildNod)
            {
                if (tpn.DisplayName.Trim() == "")
                {
                    tplace = tpn;
                    break;
                }
            }

            if (tplace == null)
                tplace = Dict.TypesPlace.ChildNod[0] as TypePlaceNode;
            //

            if (constructormode == true)
            {
                _NewNode = new Node("", "", tplace, rootConnect);
            }
            else
            {
                // In edit mode the draft takes the name, comment and type of the edited place,
                // then its remaining properties by cloning.
                _NewNode = new Node(nodeparent.NamePlace, nodeparent.Comment, nodeparent.TypePlace);
                NodeConverterBase.CloneProperty(nodeparent, _NewNode);
            }

            // ресурс
            TypeResourceParameter prmain = Dict.TypesResource.GetCacheResourseParametr(_ID_Par_NAS);
            TypeResourceParameter tstline = Dict.TypesResource.GetCacheResourseParametr(_ID_Par_AAS);
            // Both the resource group and the resource type come from the main parameter type; the
            // second parameter is placed in that same group.
            var rgrp = prmain.ParentTypeResourceGroup;
            TypeResource rtype = rgrp.ParentTypeResource;

            {
                var resnode = _NewNode.NewResource(rtype);
                ResourceGroup prnc = resnode.NewResourceGroup(rgrp);
                ProrityResourcePriz = prnc.NewResourceParametr(prmain);
                ProrityResourceGaz = prnc.NewResourceParametr(tstline);

                if (constructormode == false)
                {
                    if (_PrParent != null)
                    {
                        ProrityResourcePriz.Comment = _PrParent.Comment;
                    }

                    if (_PrParentAlar != null)
                    {
                        ProrityResourceGaz.Comment = _PrParentAlar.Comment;
                    }
                }


                // Ends up as the edited place's sensor type when it has one, with the sensor's
                // properties cloned; otherwise the lookup below runs.
                TypeSensor tsen = null;
                if (constructormode == false)
                {
                    if (_PrParent != null)
                    {
                        if (_PrParent.TypeFirstSen != null)
                        {
                            tsen = _PrParent.TypeFirstSen;
                            ProrityResourcePriz.TypeFirstSen = tsen;
                            NodeConverterBase.CloneProperty(_PrParent.FirstSen, ProrityResourcePriz.FirstSen);
                        }
                    }
                }

                // Fallback sensor: the type whose display name equals _NameSensor, else the first
                // sensor type, else none. A sensor chosen here gets serial number "1" instead of
                // copied properties.
                if (tsen == null)
                {
                    // Расходомер
                    foreach (TypeSensor tsns in Dict.TypesSensor.ChildNod)
                    {
                        if (tsns.DisplayName == _NameSensor)
                        {
                            tsen = tsns;
                            break;
                        }
                    }

                    // Если не нашли

                    if (tsen == null)
                    {
                        if (Dict.TypesSensor.ChildNod.Length > 0)
                            tsen = Dict.TypesSensor.TypeSensor[0];
                    }

                    ProrityResourcePriz.TypeFirstSen = tsen;

                    if (ProrityResourcePriz.TypeFirstSen != null)
                    {
                        ProrityResourcePriz.FirstSen.PropertySensor[PropertyDevBase.enAdditionPropDev.SerialNumbe].Value = "1";
                    }
                }

                //
                // Получаем указатель на устройство
                //
                if (constructormode == false)
                {
                    // выстовляем
                    if (_PrParent != null)
                    {
                        // In edit mode the reader ids come from the device parameters the edited
                        // place's parameters are linked to; otherwise the field values stay as
                        // initialised.
                        if (_PrParent.PointNod.Deviceparametr != null)
                        {
                            __NameReaderIdD = _PrParent.PointNod.Deviceparametr.Type.ReaderId;
                        }
                    }

                    // выстовляем
                    if (_PrParentAlar != null)
                    {
                        if (_PrParentAlar.PointNod.Deviceparametr != null)
                        {
                            __NameReaderIdA = _PrParentAlar.PointNod.Deviceparametr.Type.ReaderId;
                        }
                    }
                }

                // Ищем
                DeviceParametr dpparent = null;
                DeviceParametr dpparental = null;
                // Every device parameter is tested against both names with no break, so for each
                // name the last match wins and one device parameter may be linked to both; with no
                // match the link stays null.
                foreach (DeviceParametr dp in devnode.Parameters)
                {
                    if (dp.Type.ReaderId == __NameReaderIdD)
                    {
                        dpparent = dp;
                    }

                    if (dp.Type.ReaderId == __NameReaderIdA)
                    {
                        dpparental = dp;
                    }
                }

                // Присваеваем 
                ProrityResourcePriz.PointNod.Deviceparametr = dpparent;
                ProrityResourceGaz.PointNod.Deviceparametr = dpparental;

                // Формируем
                rgt1 = new RGPointTask(ProrityResourcePriz);
                // Built after linking so each wrapper sees its parameter in final form.
                rgt2 = new RGPointTask(ProrityResourceGaz);

                // Задания - осовные
                if (constructormode == false)
                {
                    // In edit mode each parameter copies the tasks of its counterpart in the
                    // edited place, falling back to the defaults only when that counterpart is
                    // missing.
                    if (_PrParent != null)
                    {
                        NodeConverterBase.CloneProperty(_PrParent.ParametrTasks, ProrityResourcePriz.ParametrTasks);
                    }
                    else
                    {
                        _SetPriorParametrTasks(ProrityResourcePriz.ParametrTasks, _TasksMain);
                    }

                    // Задания - аварии
                    if (_PrParentAlar != null)
                    {
                        NodeConverterBase.CloneProperty(_PrParentAlar.ParametrTasks, ProrityResourceGaz.ParametrTasks);
                    }
                    else
                    {
                        _SetPriorParametrTasks(ProrityResourceGaz.ParametrTasks, _TasksAlar);
                    }
                }
                else
                {
                    _SetPriorParametrTasks(ProrityResourcePriz.ParametrTasks, _TasksMain);

                    _SetPriorParametrTasks(ProrityResourceGaz.ParametrTasks, _TasksAlar);
                }

            }
        }

        public Node CreatingNode
        {
            get
            {
                return _NewNode;
            }
        }

        public ConnectNode CreatingConnect
        {
            get
            {
                return _NewConnect;
            }
        }

        public ResourceParameter PrMain
        {
            get
            {
                return ProrityResourcePriz;
            }
        }

        public ResourceParameter PrTestLine
        {
            get
            {
                return ProrityResourceGaz;
            }
        }

        public RGPointTask PrPointMain
        {
            get
            {
                return rgt1;
            }
        }

        public RGPointTask PrPointTestLine
        {
            get
            {
                return rgt2;
            }
        }

        /// <summary>
        /// A new array on each call, main parameter first, then the second one.
        /// </summary>
        public RGPointTask[] PrPointTasks
        {
            get
            {
                return new RGPointTask[] { rgt1, rgt2 };
            }
        }

        /// <summary>
        /// True in constructor mode, false when editing.
        /// </summary>
        public bool Insmode
        {
            get
            {
                return constructormode;
            }
        }

        /// <summary>
        /// Device parameter the edited place's main parameter points to; null in constructor mode.
        /// </summary>
        private DeviceParametr DpParent
        {
            get
            {
                if (_PrParent != null)
                    return _PrParent.PointNod.Deviceparametr;
                else
                    return null;
            }
        }

        private DeviceParametr DpParentAlar
        {
            get
            {
                if (_PrParentAlar != null)
                    return _PrParentAlar.PointNod.Deviceparametr;
                else
                    return null;
            }
        }

        /// <summary>
        /// Device owning that device parameter, whether the parameter sits directly in the device
        /// or in a parameter group of it.
        /// </summary>
        private DeviceNode DeviceParent
        {
            get
            {
                if (DpParent != null)
                {
                    if (DpParent.ParentNode.NodeType == NodeConfig.TypeNodeConfig.Device)
                            return DpParent.Device;
                        else
                            return DpParent.ParentGroup.ParentDevice;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Configuration, and below it the channel, reached upwards from DeviceParent; each is
        /// recomputed on every read, not cached.
        /// </summary>
        private ConnectConfigNode ConfigParent
        {
            get
            {
                if (DeviceParent != null)
                    return DeviceParent.ParentConfigNode;
                else
                    return null;
            }
        }

        private ConnectNode ConnectParent
        {
            get
            {
                if (ConfigParent != null)
                    return ConfigParent.ParentConnect;
                else
                    return null;
            }
        }

        public Node Nodeparent
        {
            get
            {
                return _nodeparent;
            }
        }

        /// <summary>
        /// Sets every TaskTypes entry of pt: active only when listed in intask, and starting at
        /// midnight 44 days before today, except Periodical, whose start is left unchanged. For
        /// example, with intask Daily and Monthly, Hourly becomes inactive while Daily and Monthly
        /// are active, all starting 44 days back.
        /// </summary>
        private void _SetPriorParametrTasks(TaskParametr pt, TaskTypes[] intask)
        {
            DateTime datebegin = DateTime.Now;
            // Date drops the time of day before the 44 days are subtracted, so a run at any hour
            // gives the same start.
            datebegin = datebegin.Date; datebegin = datebegin.AddDays(-44);

            foreach (TaskTypes tts in Enum.GetValues(typeof(TaskTypes)))
            {
                // ArrayList.IndexOf gives -1 when tts is not in intask, which makes the task
                // inactive.
                pt.Tasks[tts].Activ = new ArrayList(intask).IndexOf(tts) >= 0;

                if (tts != TaskTypes.Periodical)
                    pt.Tasks[tts].DateStart = datebegin;
            }
        }

        // Используется при редактировании для связывания новых параметров
        private void _SetPointParametr(ResourceParameter p1, ResourceParameter p2, DeviceNode dn)
        {
            // Links p1 and p2 to the parameters of dn whose ReaderId matches the device parameters
            // linked to PrMain and PrTestLine. Both draft parameters need a linked device
            // parameter, since its ReaderId is read on every pass. Unmatched links are set to
            // null, and the property set here is SelectDeviceParametr, not Deviceparametr.
            DeviceParametr dp1 = null;
            DeviceParametr dp2 = null;

            // Ищем
            foreach (DeviceParametr dp in dn.Parameters)
            {
                if (dp.Type.ReaderId == PrMain.PointNod.Deviceparametr.Type.ReaderId)
                {
                    dp1 = dp;
                }

                if (dp.Type.ReaderId == PrTestLine.PointNod.Deviceparametr.Type.ReaderId)
                {
                    dp2 = dp;
                }
            }

            // Присваеваем 
            p1.PointNod.SelectDeviceParametr = dp1;
            p2.PointNod.SelectDeviceParametr = dp2;
        }

        #region Установить параметры
        /// <summary>
        /// Установка парамеров для основного канала - аналог PropertyGrid
        /// </summary>
        public void SetPropertyConnect(ConnectNode cn)
        {
            // Тип канала
            CreatingConnect.Type = cn.Type;
            // The type is assigned first, then the remaining properties of cn are cloned onto the
            // draft channel; cn itself is not kept.
            NodeConverterBase.CloneProperty(cn, CreatingConnect);
        }

        /// <summary>
        /// Установка парамеров для конфигурация - аналог PropertyGrid
        /// </summary>
        public void SetPropertyConnectConfig(ConnectConfigNode cnf)
        {
            // CreatingConnect[0] is the draft's single configuration, the one DoInsert and
            // DoUpdate copy into the tree.
            NodeConverterBase.CloneProperty(cnf, CreatingConnect[0]);
        }

        #endregion


        /// <summary>
        /// Deletes a place in two phases: first it checks that no device used by the place also
        /// serves a parameter of another place, returning false with nothing removed if one does;
        /// then it removes the devices, configurations left empty, channels left empty and finally
        /// the place, returning true.
        /// </summary>
        public static bool RemoveGasObject(Node nod)
        {
            // Ищем структуры
            ResourceParameter[] rps = Utils.Navigator.GetResParamFromPlace(nod, true);
            // Lookup list for the check below: a device may be removed only if every linked point
            // on it belongs to one of these parameters.
            ArrayList rpsind = new ArrayList(rps);

            foreach (ResourceParameter rpt in rps)
            {
                DeviceNode dnd;

                // Ищем
                if (rpt.PointNod.Deviceparametr != null)
                {
                    // A device parameter sits either directly in a device or in a parameter group
                    // of one; both branches resolve the owning device.
                    if (rpt.PointNod.Deviceparametr.ParentNode.NodeType == NodeConfig.TypeNodeConfig.Device)
                    {
                        dnd = rpt.PointNod.Deviceparametr.Device;
                    }
                    else
                    {
                        dnd = rpt.PointNod.Deviceparametr.ParentGroup.ParentDevice;
                    }

                    foreach (DeviceParametr dpar in dnd.Parameters)
                    {
                        if (dpar.PointNod != null)
                        {
                            // A point on the same device that belongs to a parameter outside this
                            // place aborts the whole removal.
                            if (rpsind.IndexOf(dpar.PointNod.ResourceParameter) < 0)
                            {
                                // Обнаружено подключение для другого ресурса - удаление невозможно
                                return false;
                            }
                        }
                    }
                }
            }

            // Теперь удаляем
            List<DeviceNode> dndlist = new List<DeviceNode>();

            foreach (ResourceParameter rpt in rps)
            {
                DeviceNode dnd;

                // Ищем
                if (rpt.PointNod.Deviceparametr != null)
                {
                    if (rpt.PointNod.Deviceparametr.ParentNode.NodeType == NodeConfig.TypeNodeConfig.Device)
                    {
                        dnd = rpt.PointNod.Deviceparametr.Device;
                    }
                    else
                    {
                        dnd = rpt.PointNod.Deviceparametr.ParentGroup.ParentDevice;
                    }

                    // Devices shared by several parameters of the place are listed once, so two
                    // parameters on one device give one entry.
                    if (dndlist.IndexOf(dnd) < 0)
                    {
                        dndlist.Add(dnd);
                    }
                }
            }

            // Удаление устройств и конфигурации и каналов
            foreach (DeviceNode d in dndlist)
            {
                ConnectConfigNode cfnt = d.ParentConfigNode;
                ConnectNode cnd = cfnt.ParentConnect;
                ConnectsNode cds = cnd.ParentConnects;

                // Removal cascades upwards: the configuration goes once it has no children, and
                // the channel once its Count drops to zero.
                cfnt.RemovNоdeBase(d);
                if (cfnt.ChildNod.Length == 0)
                    cnd.RemovNоdeBase(cfnt);

                if (cnd.Count == 0)
                    cds.RemovNоdeBase(cnd);
            }

            // Удаление 
            nod.ParentNode.RemovNоdeBase(nod);
            // Reached only after every device check above has passed.
            return true;
        }

        /// <summary>
        /// Writes the draft over the edited place in the order channel, configuration, device,
        /// place, parameters, reusing the edited place's existing objects where they exist and
        /// finding or creating them where they do not. Returns true when all steps finish, false
        /// when _nodeparent is the places root or when any step throws.
        /// </summary>
        public bool DoUpdate()
        {
            ConnectNode cnd = null;
            ConnectConfigNode cfnd = null;
            DeviceNode devnd = null;

            Message.Clear();

            try
            {
                // Null when the edited place's main parameter has no device link; then a channel
                // is searched for or created instead.
                cnd = ConnectParent;

                //
                // Основной канал
                // Если первоначально пустой
                //


                if (cnd == null)
                {
                    // ищем старый в имени канал 
                    cnd = _FindConnect(_nodeparent);

                    // Основной канал
                    if (cnd == null)
                    {
                        // No matching channel was found up the tree, so a new one is created in
                        // the Connects of _nodeparent. The places root holds no channels.
                        Node nod = _nodeparent;
                        // Leaving here changes nothing in the tree.
                        if (nod is Nodes)
                            return false;
                        // The Connects group is created on demand before the channel is added to
                        // it.
                        if (nod.Connects == null)
                            nod.AddConnectionGroup(true);
                        cnd = nod.Connects.NewConnection();
                    }
                }
                else
                {
                    // Меняем основной канал
                    if (cnd.Type != CreatingConnect.Type && cnd.Count > 0)
                    {
                        // Runs only when the type changes and the channel holds configurations:
                        // the edited configuration moves to a sibling channel of the new type, or
                        // to a new sibling when there is none, instead of changing the shared
                        // channel's type.
                        bool flagfczfound = true;
                        // The loop also visits the current channel, which cannot match because its
                        // type differs.
                        foreach (ConnectNode cni in cnd.ParentConnects.ChildNod)
                        {
                            if (cni.Type == CreatingConnect.Type)
                            {
                                // Нашли
                                cnd = cni;
                                ConfigParent.MoveNode(cnd);
                                flagfczfound = false;
                                break;
                            }
                        }

                        // Не нашли касла - формируем и переносим
                        if (flagfczfound)
                        {
                            // Берем из существующего
                            cnd = cnd.ParentConnects.NewConnection();
                            // The new channel briefly takes the old type, read from ConnectParent
                            // before the move, and gets the edited type right after the
                            // configuration is moved.
                            cnd.Type = ConnectParent.Type;
                            ConfigParent.MoveNode(cnd);

                            // Основной новый
                            cnd.Type = CreatingConnect.Type;
                        }
                    }
                }

                // Тип канала дочернее должно совпадать с NEW - в любом случае
                cnd.Type = CreatingConnect.Type;

                // Cloned onto whichever channel was chosen, so a found or shared channel also
                // takes the draft's properties.
                NodeConverterBase.CloneProperty(CreatingConnect, cnd);

                // 
                // Конфигурация
                //
                // Если первоначально пустой
                cfnd = ConfigParent;

                // Without an original configuration, the last configuration of cnd that
                // CompareProperty finds equal to the draft is reused, else a new one is made.
                if (ConfigParent == null)
                {
                    // Ищем конфигурацию похожую - с такими параметрами

                    foreach (ConnectConfigNode cfn in cnd.ChildNod)
                    {
                        if (NodeConverterBase.CompareProperty(cfn, CreatingConnect[0]))
                        {
                            cfnd = cfn;
                        }
                    }

                    // Если в списке таких нет - формируем
                    if (cfnd == null)
                    {
                        cfnd = cnd.NewCongiguration();
                    }
                }

                // Присваеваем - копируем
                NodeConverterBase.CloneProperty(CreatingConnect[0], cfnd);

                // 
                // Устройство
                //
                // 
                // Если первоначально пустой
                //
                devnd = DeviceParent;

                // Without an original device, the first device with the draft's type and trimmed
                // number is reused, else a new one is made; the draft's properties are cloned onto
                // it in both cases.
                if (DeviceParent == null)
                {
                    foreach (DeviceNode devn in cfnd.ChildNod)
                    {
                        if (devn.Type == CreatingConnect[0].Devices[0].Type &&
                            devn.Numbe.Trim() == CreatingConnect[0].Devices[0].Numbe.Trim())
                        {
                            devnd = devn;
                            break;
                        }
                    }

                    if (devnd == null)
                    {
                        devnd = cfnd.NewDevice();
                    }
                }

                // Присваеваем - копируем
                NodeConverterBase.CloneProperty(CreatingConnect[0].Devices[0], devnd);

                //
                // Место установки
                //
                NodeImportOwner.TypePlace = CreatingNode.TypePlace;
                // The edited place is updated in place with the draft's type and properties, not
                // replaced.
                NodeConverterBase.CloneProperty(CreatingNode, NodeImportOwner);

                //
                // Ресурс
                //
                ResourceParameter p1 = null;
                ResourceParameter p2 = null;
                {
                    Resource rts1 = null;
                    ResourceGroup rg1 = null;

                    // Ищем структуры
                    ResourceParameter[] rps = Utils.Navigator.GetResParamFromPlace(NodeImportOwner, false);
                    // Existing parameters of the edited place are matched by type; only missing
                    // ones are created, inside the resource and group of the draft's types, each
                    // found or created.
                    foreach (ResourceParameter rp in rps)
                    {
                        if (rp.Type == PrMain.Type)
                            p1 = rp;
                        else if (rp.Type == PrTestLine.Type)
                            p2 = rp;
                    }

                    if (p1 == null || p2 == null)
                    {
                        // Ищем
                        foreach (Resource rt in NodeImportOwner.Resource)
                        {
                            if (rt.Type == CreatingNode.Resource[0].Type)
                            {
                                rts1 = rt;
                                break;
                            }
                        }

                        if (rts1 == null)
                        {
                            rts1 = NodeImportOwner.NewResource(CreatingNode.Resource[0].Type);
                        }

                        foreach (ResourceGroup rg in rts1.GroupParametrs)
                        {
                            if (rg.Type == CreatingNode.Resource[0].GroupParametrs[0].Type)
                            {
                                rg1 = rg;
                                break;
                            }
                        }

                        if (rg1 == null)
                        {
                            rg1 = rts1.NewResourceGroup(CreatingNode.Resource[0].GroupParametrs[0].Type);
                        }

                        if (p1 == null)
                        {
                            p1 = rg1.NewResourceParametr(PrMain.Type);
                        }
                        if (p2 == null)
                        {
                            p2 = rg1.NewResourceParametr(PrTestLine.Type);
                        }
                    }

                    // Устанавливаем
                    _SetPointParametr(p1, p2, devnd);

                    // Присваеваем - копируем
                    NodeConverterBase.CloneProperty(PrMain.ParametrTasks, p1.ParametrTasks);
                    NodeConverterBase.CloneProperty(PrTestLine.ParametrTasks, p2.ParametrTasks);

                    // 
                    p1.TypeFirstSen = PrMain.TypeFirstSen;
                    // Only the main parameter takes the sensor; the second parameter's sensor is
                    // left as it was.
                    if (p1.TypeFirstSen != null)
                    {
                        NodeConverterBase.CloneProperty(PrMain.FirstSen, p1.FirstSen);
                    }
                }

                return true;
            }
            catch
            {
                // Any exception, including one from _SetPointParametr, turns into false here;
                // steps already applied are not undone.
                return false;
            }
        }

        /// <summary>
        /// Returns a channel on place or one of its ancestors that CompareProperty finds equal to
        /// the draft channel, or null.
        /// </summary>
        private ConnectNode _FindConnect(Node place)
        {
            Node node;
            NodeConfig nc;

            ConnectNode cnd = null;

            // Climbs through ParentNode until a node of type Places, using each node on the way as
            // a Node. The break leaves only the inner loop, so a match on a higher ancestor
            // replaces one found lower: matches at both parent and grandparent return the
            // grandparent's.
            for (nc = place; nc.NodeType != NodeConfig.TypeNodeConfig.Places; nc = nc.ParentNode)
            {
                // Основной
                node = nc as Node;

                if (node.Connects != null && node.Connects.Count > 0)
                {
                    // похожие или одинаковые
                    foreach (ConnectNode cin in node.Connects.ChildNod)
                    {
                        if (NodeConverterBase.CompareProperty(cin, CreatingConnect))
                        {
                            cnd = cin;
                            break;
                        }
                    }
                }
            }

            return cnd;
        }

        /// <summary>
        /// Adds the draft as a new place under _nodeparent, reusing a matching channel,
        /// configuration and device where found. Returns true on success and false on any
        /// exception.
        /// </summary>
        public bool DoInsert()
        {
            Message.Clear();

            ConnectConfigNode cfnd = null;
            ConnectNode cnd = null;
            DeviceNode devnd = null;
            ResourceParameter p1 = null;
            ResourceParameter p2 = null;
            Node nodenew = null;


            try
            {
                // Основной канал
                cnd = _FindConnect(_nodeparent);

                // Конфигурация 
                if (cnd == null)
                {
                    // No matching channel was found, so one is created, with a Connects group made
                    // first when missing.
                    if (_nodeparent.Connects == null)
                    {
                        // Формируем
                        _nodeparent.AddConnectionGroup(true);
                    }

                    //  нет связи - формируем
                    if (_nodeparent.Connects != null)
                    {
                        // сначала каналы
                        cnd = _nodeparent.Connects.NewConnection();
                    }

                    cnd.Type = CreatingConnect.Type;
                    NodeConverterBase.CloneProperty(CreatingConnect, cnd);
                }
                else
                {
                    // The last configuration equal to the draft wins, since there is no break;
                    // after a new channel is created cfnd stays null and a new configuration
                    // follows.
                    foreach (ConnectConfigNode cfn in cnd.ChildNod)
                    {
                        if (NodeConverterBase.CompareProperty(cfn, CreatingConnect[0]))
                        {
                            // Та же конфигурация - выставляем
                            cfnd = cfn;
                        }
                    }
                }

                // Добавляем конфигурацию
                if (cfnd == null)
                {
                    cfnd = cnd.NewCongiguration();
                    // The name given by NewCongiguration is kept to see whether cloning changed
                    // it; if not, the configuration is named after the draft place.
                    string namecf = cfnd.Name;
                    NodeConverterBase.CloneProperty(CreatingConnect[0], cfnd);

                    if (namecf == cfnd.Name)
                    {
                        // Пришло вообще пусто
                        cfnd.Name = CreatingNode.DisplayName;
                    }
                }

                // Ищем устройство
                foreach (DeviceNode dvn in cfnd.Devices)
                {
                    // Existing devices are matched by trimmed number and type, and the last match
                    // is kept; a reused device keeps its own properties, and only a new one
                    // receives the draft's.
                    if (dvn.Numbe.Trim() == CreatingConnect[0].Devices[0].Numbe.Trim() &&
                        dvn.Type == CreatingConnect[0].Devices[0].Type)
                    {
                        // Нашли - устройство найдено - выставляем
                        devnd = dvn;
                    }
                }

                if (devnd == null)
                {
                    // Формируем устройство
                    devnd = cfnd.NewDevice();
                    NodeConverterBase.CloneProperty(CreatingConnect[0].Devices[0], devnd);
                }

                // Формирование мест установки
                nodenew = _nodeparent.NewPlace();

                //
                // Место установки
                //
                nodenew.TypePlace = CreatingNode.TypePlace;
                // A new place is always created, even when channel, configuration and device were
                // all reused.
                NodeConverterBase.CloneProperty(CreatingNode, nodenew);

                //
                // Ресурс
                //
                Resource rts1 = nodenew.NewResource(CreatingNode.Resource[0].Type);

                ResourceGroup rg1 = rts1.NewResourceGroup(CreatingNode.Resource[0].GroupParametrs[0].Type);
                p1 = rg1.NewResourceParametr(PrMain.Type);
                // Only the main parameter takes the draft's sensor type and sensor properties.
                p1.TypeFirstSen = PrMain.TypeFirstSen;

                if (p1.TypeFirstSen != null)
                {
                    NodeConverterBase.CloneProperty(PrMain.FirstSen, p1.FirstSen);
                }

                p2 = rg1.NewResourceParametr(PrTestLine.Type);


                // Устанавливаем
                _SetPointParametr(p1, p2, devnd);

                // Присваеваем - копируем
                NodeConverterBase.CloneProperty(PrMain.ParametrTasks, p1.ParametrTasks);
                NodeConverterBase.CloneProperty(PrTestLine.ParametrTasks, p2.ParametrTasks);

                // Подтвердили
                return true;
            }
            catch
            {
                return false;
            }
        }

    }

    // Первичный расходомер
    [TypeConverter(typeof(RGFirstSensorConvertor))]
    public class RGFirstSensor : FirstSensor
    {
        /// <summary>
        /// The wrapped sensor; the base is built from its type and parent parameter.
        /// </summary>
        public FirstSensor sensor;

        public RGFirstSensor(FirstSensor f) : base(f.Type, f.ParentParametr)
        {
            sensor = f;
            // The wrapper uses the wrapped sensor's ChangPropertyHandler instead of keeping a
            // handler of its own.
            ChangPropertyHandler = f.ChangPropertyHandler;
        }
    }

    /// <summary>
    /// Presents a resource parameter as a NodeConfig, shown through RGPointTaskConverter;
    /// PrPointMain, PrPointTestLine and PrPointTasks return these wrappers.
    /// </summary>
    [TypeConverter(typeof(RGPointTaskConverter))]
    public class RGPointTask: NodeConfig
    {
        private ResourceParameter rp1;

        public RGPointTask(ResourceParameter prp)
        {
            rp1 = prp;
        }

        public ResourceParameter prRes
        {
            get
            {
                return rp1;
            }
        }

        /// <summary>
        /// Read from the wrapped parameter on every call, so renaming the parameter is reflected at
        /// once.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return rp1.DisplayName;
            }
        }
    }

}
