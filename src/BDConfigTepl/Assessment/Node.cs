/*
 * Builds and edits a place node in a configuration tree, and loads a whole place subtree from the
 * configuration database. CreateNodeFromBase turns database rows into a Node. GetNodeBase then
 * fills that node in a fixed order: child places (recursively), the connection group, USPD nodes,
 * resources with their groups and parameters, sensors, polling tasks, auto-report tasks and USPD
 * archive tasks. Additional properties live in a hashtable keyed by their
 * TypePlaceAdditionProperty and are created on demand. Changing the place type clears that
 * hashtable, so properties are rebuilt for the new type. Editor-facing setters raise IsChanged
 * and, for name and type, property-change events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml;
using ConvertorsEdit;
using BDConfigTepl.Dictionary;
using static Storgs.DSResPlc;
using static Storgs.DSPlacePostGr;
using static Storgs.DSUSPDcnt;
using Storgs;
using Logging;
using MainConfig;
using BDConfigTepl.PropertysDevices;
using System.Xml.Serialization;
using static Storgs.DSTask;
using System.Linq;
using BDConfigTepl.AutoReports;
using System.Data;
using static Storgs.DSSensor_Property;
using static Storgs.DSContingencies;

namespace BDConfigTepl.Assessment
{
#region помошь пользователю
/// <summary>
/// Place node of the configuration tree. Its children can be other places, resources, a connection
/// group and USPD nodes of both kinds, and the typed array properties filter m_Childs by runtime
/// type.
/// </summary>
[TypeConverter(typeof(NodeConverter))]
public class Node : NodeConfig, IconNodeConfig.IFriendlyIconConfig, NodeConfig.IMoveable
{
  #region .ctor

  /// <summary>
  /// Leaves placeType null, so DisplayName and AdditionalPropertys cannot be read until TypePlace
  /// is assigned.
  /// </summary>
  public Node() : this(string.Empty, string.Empty, null) { }

  public Node(string placeName, string placeComment, TypePlaceNode placeType)
    : base(TypeNodeConfig.Place)
  {
    this.placeType = placeType;
    placeComment_ = placeComment;
    displayname = placeName;
    PlaceUserPatterns = new UserPatternItems();
    // The dictionaries are reached through the type's parent collection, so a node built without a
    // type, or with a type that has no parent, keeps Dictionaries null until GetNodeBase or
    // NewPlace fills it.
    if (placeType != null && placeType.ParentTypesPlace != null)
      Dictionaries = placeType.ParentTypesPlace.ParentDictonary;
  }

  public Node(string placeName, string placeComment, TypePlaceNode placeType, ConnectBDConfig bdconnect)
    : this(placeName, placeComment, placeType)
    => _BDConnect = bdconnect;

  public Node(string placeName, string placeComment, TypePlaceNode placeType, Hashtable properties)
    : this(placeName, placeComment, placeType)
  {
    // Only AdditionProperty values are copied, under their original keys. Each one is re-parented
    // to this node, which is what lets Clone hand over copies made from another node.
    hashAdditionalProperty.Clear();
    foreach (object key in properties.Keys)
    {
      AdditionProperty property = properties[key] as AdditionProperty;
      if (property != null)
      {
        property.Parent = this;
        hashAdditionalProperty.Add(key, property);
      }
    }
  }

  public Node(string placeName, string placeComment, TypePlaceNode placeType, Hashtable properties, ContingenciesDataTable cont)
    : this(placeName, placeComment, placeType, properties)
    {
      // The contingency table is kept by reference and exposed read-only through
      // AssessmentContingencies.
      initializeContingenciesProperty(cont);
    }

  #endregion
  #region данные

  /// <summary>
  /// Additional property values keyed by TypePlaceAdditionProperty; filled lazily by
  /// AdditionalPropertys and GetAdditionProperty, and emptied whenever TypePlace changes.
  /// </summary>
  private Hashtable hashAdditionalProperty = new Hashtable();
  /// <summary>
  /// Top-level auto-report tasks; loaded by GetNodeBase and edited through AddAutoReportTask and
  /// RemoveAutoReportTask.
  /// </summary>
  private List<AutoReportTask> autoReportTask = new List<AutoReportTask>();
  /// <summary>
  /// Place comment, exposed through Comment.
  /// </summary>
  [TeplXmlSerialize]
  private string placeComment_;//comment
  /// <summary>
  /// Type of the place; it supplies the display prefix, the icon, the list of additional property
  /// types and the dictionaries.
  /// </summary>
  [TeplXmlSerialize]
  private TypePlaceNode placeType;
  /// <summary>
  /// Connection group child; set by AddConnectionGroup and reset to null by RemoveChild when that
  /// child is removed.
  /// </summary>
  [TeplXmlSerialize(SearchByHash = true)]
  private ConnectsNode connectNode = null;
  /// <summary>Контейнер справочников</summary>
  private DictionariesNode dictionaries;
  /// <summary>
  /// Содержит перечень пользовательских шаблонов отчетов верхнего уровня
  /// </summary>
  private UserPatternItems userPattern;
  /// <summary>Нештатные ситуации</summary>
  private ContingenciesDataTable _assessmentContingencies;

  /// <summary>Идентификаторы дочерних автоотчетов, полученных из базы данных, используется для открытия доочерних объектов или принятия решения о том добавлять или изменять запись в БД</summary>
  public List<int> originalAutoReportIds = new List<int>();
  /// <summary>Содержит данные файла прошивки для данного объекта</summary>
  public Dictionary<AdditionProperty, byte[]> LoadFiles = new Dictionary<AdditionProperty, byte[]>();

  public List<AutoReportTask> AutoReportTasks { get { return autoReportTask; } }

  /// <summary>
  /// Словарь для хранения типов параметров и типов сенсоров
  /// </summary>
  public DictionariesNode Dictionaries { get { return dictionaries; } protected set { dictionaries = value; } }
  /// <summary>
  /// Получить массив ресурсов объекта
  /// </summary>
  public Resource[] Resource { get { return m_Childs.OfType<Resource>().ToArray(); } }
  /// <summary>
  /// Наименование объекта
  /// </summary>
  [AtrebuteTaget(AssessmentConfigEditor.EditorType.Edit_Name), Category("Основные свойства")]
  public string NamePlace
  {
    get { return displayname; }
    set
    {
      // Assigning the same name does nothing: no change flag and no event.
      if (displayname == value) return;
      IsChanged = true;
      displayname = value;
      // The event carries the Edit_Name editor code so listeners can tell which field changed.
      OnChangProperty(new PropertyChangeArg((int)AssessmentConfigEditor.EditorType.Edit_Name, value, true));
    }
  }
  /// <summary>
  /// Шаблоны отчетов верхнего уровня
  /// </summary>
  [AtrebuteTaget(AssessmentConfigEditor.EditorType.User_Patern), Category("Основные свойства"), Editor(typeof(PlaceUserPatternsEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public UserPatternItems PlaceUserPatterns
  {
    get { return userPattern; }
    set { userPattern = value; }
  }

  public override string DisplayName
  {
    get
    {
      // Produces "<type display name> - <place name>", for example type "Boiler" and name "North"
      // give "Boiler - North".
      return placeType.DisplayName + " - " + displayname;
    }
  }

  /// <summary>
  /// Коментарий объекта
  /// </summary>
  [AtrebuteTaget(AssessmentConfigEditor.EditorType.Comment), Category("Основные свойства")]
  public string Comment
  {
    get { return placeComment_; }
    set
    {
      // Unlike NamePlace, the comment setter raises no property-change event and only marks the
      // node changed.
      if (placeComment_ == value) return;
      placeComment_ = value;
      IsChanged = true;
    }
  }
  /// <summary>
  /// Тип обекта
  /// </summary>
  [AtrebuteTaget(AssessmentConfigEditor.EditorType.TypePlace), Category("Основные свойства")]
  public TypePlaceNode TypePlace
  {
    get { return placeType; }
    set
    {
      if (placeType == value) return;
      placeType = value;
      IsChanged = true;
      // Old property values belong to the previous type's property definitions, so they are
      // dropped and then recreated lazily for the new type.
      hashAdditionalProperty.Clear();
      // Two notifications follow: a TypePlace change, then a ViewInformation refresh, both
      // carrying the new type.
      OnChangProperty(new PropertyChangeArg((int)AssessmentConfigEditor.EditorType.TypePlace, value, true, true));
      OnChangProperty(new PropertyChangeArg((int)AssessmentConfigEditor.EditorType.ViewInformation, value));
    }
  }

  public AdditionProperty[] AdditionalPropertys
  {
    get
    {
      List<AdditionProperty> list = new List<AdditionProperty>();
      AdditionProperty additional;
      // Order and membership follow the type's property definitions, not the hashtable. Entries
      // stored under keys the type no longer lists are not returned.
      foreach (TypePlaceAdditionProperty tpap in placeType.AdditionProperties.ChildNod)
      {
        additional = hashAdditionalProperty[tpap] as AdditionProperty;
        if (additional == null)
        {
          // Missing values are created and cached, so repeated reads return the same
          // AdditionProperty instances.
          additional = new AdditionProperty(tpap, this);
          hashAdditionalProperty.Add(tpap, additional);
        }
        list.Add(additional);
      }
      return list.ToArray();
    }
  }
  /// <summary>
  /// Список УСПД первого типа
  /// </summary>
  public USPDNode[] Uspds { get { return m_Childs.OfType<USPDNode>().ToArray(); } }
  /// <summary>
  /// Список УСПД второго типа
  /// </summary>
  public USPDNode2[] Uspds2 { get { return m_Childs.OfType<USPDNode2>().ToArray(); } }
  /// <summary>
  /// Список дочерних узлов
  /// </summary>
  public Node[] ChildNodes { get { return m_Childs.OfType<Node>().ToArray(); } }
  /// <summary>
  /// Получить таблицу нештатных ситуаций объекта
  /// </summary>
  public ContingenciesDataTable AssessmentContingencies { get { return _assessmentContingencies; } }

  /// <summary>
  /// Only stores the table reference; it is called from the constructor that receives
  /// contingencies.
  /// </summary>
  private void initializeContingenciesProperty(ContingenciesDataTable ati)
  {
    _assessmentContingencies = ati;
  }

  #endregion

  #region Узел групп соединений
  /// <summary>
  /// Получить узел контейнер групп соединений
  /// </summary>
  public ConnectsNode Connects { get { return connectNode; } }
  public bool IsExistConnections
  {
    get
    {
      // True when there is at least one USPD of either kind, or a connection group holding at
      // least one entry.
      return (Uspds.Length > 0 || ((Connects != null && Connects.Count > 0) || Uspds2.Length > 0));
    }
  }
  #endregion
  #region Методы
  /// <summary>
  /// Создать объект по данным из базы конфигурации
  /// </summary>
  /// <param name="nodeID">Идентификатор объекта</param>
  /// <param name="typeID">Идентификатор типа объекта</param>
  /// <param name="placeName">Имя объекта</param>
  /// <param name="placeComment">Коментарий к объекту</param>
  /// <param name="dictionaries">Место где будет хранится детальная информация о объекте (типы параметров, сенсоров и тд.)</param>
  /// <param name="propertyValues">Массив дополнительные свойства объекта</param>
  /// <param name="patterns">Массив отчетов верхнего уровня</param>
  /// <param name="bdconnect">Подключение к базе конфигурации</param>
  /// <returns>Объект</returns>
  public static Node CreateNodeFromBase(int nodeID, int typeID, string placeName, string placeComment, DictionariesNode dictionaries, ResPlcRow[] propertyValues, UserPatternItems.Item[] patterns, ConnectBDConfig bdconnect)
  {
    try
    {
      Hashtable table = new Hashtable();
      // The type is resolved from the dictionary cache by id; every property row is then resolved
      // against that type's property definitions.
      TypePlaceNode tpn = dictionaries.TypesPlace.CacheTypePlace(typeID);
      string value;
      TypePlaceAdditionProperty type;
      AdditionProperty additionalProperty;
      foreach (ResPlcRow resPLC in propertyValues)
      {
        value = string.Empty;
        type = tpn.AdditionProperties.CacheTypeAdditionalPropertys(resPLC.prp_id);
        // A row with a null NameGroup keeps an empty value string.
        if (!resPLC.IsNameGroupNull())
        {
          value = resPLC.NameGroup;
          // For Real-typed properties the decimal point is swapped for a comma, for example "12.5"
          // becomes "12,5".
          if (type.TypeValue == TypeValueBD.Real) value = value.Replace('.', ',');
        }
        // A failure on one row, including a duplicate property type key in the table, is logged
        // and skipped, so the node is still built without that property.
        try
        {
          // A row without res_id gets a property with no stored value or resource id.
          if (resPLC.Isres_idNull())
            additionalProperty = new AdditionProperty(type, null);
          else
            additionalProperty = new AdditionProperty(type, null, resPLC.res_id, value);
          table.Add(type, additionalProperty);
        }
        catch
        {
          Logger.AddMessage(string.Format("Узел импортирован не полностью id объекта {0} id ресурса {1}", nodeID, resPLC.res_id));
        }
      }
      ContingenciesDataTable ati = null;
      // Contingencies are queried only when a connection is supplied; otherwise the node gets a
      // null table.
      if(bdconnect != null) {
        ati = bdconnect.GetContingencies(new []{nodeID} );
      }
      Node nd = new Node(placeName, placeComment, tpn, table, ati);
      // The database id is assigned after construction, because none of the constructors take it.
      nd.id = nodeID;
      for (int i = 0; i < patterns.Length; i++)
        nd.PlaceUserPatterns.items.Add(patterns[i]);
      return nd;
    }
    catch
    {
      // Any other failure is logged and null is returned instead of a node.
      Logger.AddMessage("Ошибка при добавлении объекта id = " + nodeID.ToString());
      return null;
    }
  }

  /// <summary>
  /// Получить массив отчетов верхнего уровня для объекта id
  /// </summary>
  /// <param name="place_id">id объекта</param>
  /// <param name="db">подключение к таблицам BDConfig</param>
  /// <returns>массив отчетов верхнего уровня для объекта</returns>
  public static UserPatternItems.Item[] GetUserPatternsFromTable(int place_id, ConnectBDConfig db)
  {
    // One Item is produced per returned row, in row order.
    DataTable table = db.GetPlaceUserPatterns(place_id);
    UserPatternItems.Item[] list = new UserPatternItems.Item[table.Rows.Count];
    for (int i = 0; i < list.Length; i++)
    {
      // A row without a usp_id becomes a placeholder item with id -255, so the array length always
      // matches the row count.
      if (table.Rows[i].IsNull("usp_id"))
      {
        list[i] = new UserPatternItems.Item { id = -255, name = "Отчет сзаданным, но  не найденным шаблоном" };
        continue;
      }
      list[i] = new UserPatternItems.Item { id = int.Parse(table.Rows[i]["usp_id"].ToString()), name = table.Rows[i]["NAME_BLOCK_REPORT"].ToString() };
    }
    return list;
  }
  /// <summary>
  /// Возвращает массив списков ViewListObject
  /// </summary>
  public override ViewListObject[] GetListView()
  {
    // Collects the resource parameters under this place. The three lists built below are derived
    // from the same array, so the task and point arrays line up by index with it.
    ResourceParameter[] respar = Utils.Navigator.GetResParamFromPlace(this, true);
    TaskParametr[] tasspar = new TaskParametr[respar.Length];
    for (int i = 0; i < respar.Length; i++)
      tasspar[i] = respar[i].ParametrTasks;
    ViewListObject tasks = new ViewListObject("Опрос Параметров", "ОП", null, tasspar);
    PointNode[] nodes = new PointNode[respar.Length];
    for (int i = 0; i < respar.Length; i++)
      nodes[i] = respar[i].PointNod;
    ViewListObject nodesList = new ViewListObject("Точки прибора", "ТП", null, nodes);
    List<FirstSensor> list = new List<FirstSensor>();
    for (int i = 0; i < respar.Length; i++)
    {
      // Parameters without a first sensor are skipped, so the sensor list can be shorter than the
      // other two.
      if (respar[i].FirstSen != null)
        list.Add(respar[i].FirstSen);
    }
    ViewListObject prop = new ViewListObject("Сенсоры", "С", null, list.ToArray());
    return new ViewListObject[] { tasks, nodesList, prop };
  }
  /// <summary>
  /// Возвращает дополнительные свойства объекта
  /// </summary>
  /// <param name="tp">Тип  св-ва объекта по которым хранятся свойства объекта</param>
  /// <returns>Свойство выделенное объекту</returns>
  public AdditionProperty GetAdditionProperty(TypePlaceAdditionProperty tp)
  {
    // Same lazy create-and-cache as AdditionalPropertys, but for a single property type, whether
    // or not the current type lists it.
    AdditionProperty ap = hashAdditionalProperty[tp] as AdditionProperty;
    if (ap == null)
    {
      ap = new AdditionProperty(tp, this);
      hashAdditionalProperty.Add(tp, ap);
    }
    return ap;
  }
  protected override void CreateXmlProperty(XmlNode nod)
  {
    AppendProperty(nod, PropertyNames.NameProperty.Name.ToString(), displayname);
    // The type is written by its id, so placeType must be set.
    AppendProperty(nod, PropertyNames.NameProperty.Type.ToString(), placeType.id.ToString());
    AppendProperty(nod, PropertyNames.NameProperty.Comments.ToString(), Comment);
    // Each additional property becomes an AdditionProperty element with key and value attributes,
    // plus a type attribute when a property type is known.
    foreach (AdditionProperty ap in AdditionalPropertys)
    {
      if (nod.OwnerDocument != null)
      {
        var npr = nod.OwnerDocument.CreateNode(XmlNodeType.Element, "AdditionProperty", string.Empty);
        nod.AppendChild(npr);
        if (npr.OwnerDocument != null)
        {
          var atrId = npr.OwnerDocument.CreateAttribute("key");
          atrId.Value = ap.Name;
          if (npr.Attributes != null)
            npr.Attributes.Append(atrId);
        }
        // The element is already a child of nod. XmlNode.AppendChild on a node that is already in
        // the tree moves it rather than copying it, so nod still ends up with one element per
        // property.
        nod.AppendChild(npr);
        if (npr.OwnerDocument != null)
        {
          var atrValue = npr.OwnerDocument.CreateAttribute("value");
          atrValue.Value = ap.ValueString;
          if (npr.Attributes != null)
            npr.Attributes.Append(atrValue);
        }
        if (ap.TypeProp != null && npr.OwnerDocument != null)
        {
          var atrType = npr.OwnerDocument.CreateAttribute("type");
          // The type attribute holds the numeric System.TypeCode of the runtime type of TypeValue,
          // written as a string.
          atrType.Value = ((int)System.Type.GetTypeCode(ap.TypeProp.TypeValue.GetType())).ToString();
          if (npr.Attributes != null)
            npr.Attributes.Append(atrType);
        }
      }
    }
  }

  /// <summary>
  /// Создает копию объекта , включая все дочерние объекты
  /// </summary>
  public override object Clone()
  {
    Hashtable hashAP = new Hashtable();
    AdditionProperty prop;
    // Every property value is cloned and keyed by its property type. The Node constructor below
    // then re-parents each clone to the new node, replacing the temporary Parent set here.
    foreach (AdditionProperty ap in hashAdditionalProperty.Values)
    {
      prop = ap.Clone() as AdditionProperty;
      prop.Parent = this;
      hashAP.Add(prop.TypeProp, prop);
    }
    Node pl = new Node(NamePlace, Comment, placeType, hashAP);
    // The pattern list is shared by reference with the source, not copied.
    pl.PlaceUserPatterns = PlaceUserPatterns;
    NodeConfig nod;
    // клонирую дочерние ноды
    foreach (NodeConfig n in ChildNod)
    {
      nod = n.Clone() as NodeConfig;
      // Connection containers (the connection group and USPDs) are not copied; every other child
      // is cloned through its own Clone.
      if (nod != null && n.NodeType != TypeNodeConfig.Connects && n.NodeType != TypeNodeConfig.USPD)
        pl.AddChild(nod);
    }
    return pl;
  }

  public IconNodeConfig GetIconConfig()
  {
    // The place type doubles as the icon configuration.
    return this.TypePlace;
  }

  /// <summary>
  /// Получить для БД объект id 
  /// </summary>
  /// <param name="bdconnect"></param>
  public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
  {
    // The connection is stored first, because every later query, and the helper methods
    // AddConnectionGroup and initializeUSPD, read _BDConnect.
    this._BDConnect = bdconnect;
    // Nodes built without dictionaries get them from the type here, because the type and sensor
    // lookups below need them.
    if (Dictionaries == null && TypePlace != null) Dictionaries = TypePlace.ParentTypesPlace.ParentDictonary;
    // Ищем узел BD
    BDNode bdnod = Utils.Navigator.FindBDNode(ParentNode);
    // Counts each processed node on the enclosing BDNode found from the parent, when there is one.
    if (bdnod != null) bdnod.ProcessedNodeCount++;

    PlaceInfoDataTable placePostGroup = _BDConnect.GetAssessmentChildPlace(id);
    ResPlcDataTable properties = null;
    // Property rows are fetched only when there are child places; otherwise an empty table keeps
    // the loop below uniform.
    if (placePostGroup.Count > 0)
      properties = _BDConnect.GetAdditionPlaceProperties(id);
    else properties = new ResPlcDataTable();

    if (placePostGroup != null && properties != null)
    {
      foreach (PlaceInfoRow row in placePostGroup.Rows)
      {
        var sel = string.Format("plc_id = {0}", row.plc_id);
        // Each child place gets only the property rows with its own plc_id, selected with a
        // DataTable filter expression.
        ResPlcRow[] resPlc = (ResPlcRow[])properties.Select(sel);
        if (row.IsCommentObjectNull())
          row.CommentObject = string.Empty;
        if (row.IsNameObjectNull())
          row.NameObject = string.Empty;
        try
        {
          // Each child is built, attached and then loaded recursively before the next row, so the
          // whole subtree below it exists before the next sibling is read.
          Node nod = CreateNodeFromBase(row.plc_id, row.typ_id, row.NameObject, row.CommentObject, Dictionaries, resPlc, GetUserPatternsFromTable(row.plc_id, _BDConnect), _BDConnect);
          AddChild(nod);
          nod.GetNodeBase(bdconnect);
        }
        catch (Exception e)
        {
          Logger.AddMessage("Ошибка при формировании объекта id = " + id);
          // The error is logged with this node's id and rethrown, so a failing descendant aborts
          // the whole load.
          throw e;
        }
      }
    }
    else
    {
      Logger.AddMessage("Ошибка при формировании объекта id = " + id);
      return StorageResponce.Fail;
    }

    {
      // The connection group is loaded from the database. An empty or failed group is not
      // attached, and the load still continues.
      AddConnectionGroup(false);
      // initializeUSPD returns null only when the USPD query itself returns null; an empty list
      // still lets the load continue.
      if (initializeUSPD() == null)
        return StorageResponce.Fail;
    }

    // Lookup tables for this load: one group per group type, resources by key, and parameters by
    // parameter id. The sensor and task rows below are matched against respars.
    Dictionary<TypeResourceGroup, ResourceGroup> groups = new Dictionary<TypeResourceGroup, ResourceGroup>();
    Dictionary<int, Resource> res = new Dictionary<int, Resource>();
    Dictionary<int, ResourceParameter> respars = new Dictionary<int, ResourceParameter>();
    ResPlcDataTable parameterRows = _BDConnect.GetAssessmentParameters(id);
    if (parameterRows == null) return StorageResponce.Fail;
    foreach (ResPlcRow row in parameterRows)
    {
      TypeResourceParameter respar;
      Resource resource;
      ResourceGroup group;

      respar = Dictionaries.TypesResource.GetCacheResourseParametr(row.typ_parm_id);


      try
      {
        // A Resource is reused when res already holds the row's res_id. A new Resource is stored
        // under its type id and attached as a child.
        if (res.ContainsKey(row.res_id))
          resource = res[row.res_id];
        else
        {
          resource = new Resource(respar.ParentTypeResourceGroup.ParentTypeResource);
          res.Add(resource.Type.id, resource);
          AddChild(resource);
        }
      }
      catch
      {
        resource = new Resource(respar.ParentTypeResourceGroup.ParentTypeResource);
        res.Add(resource.Type.id, resource);
        AddChild(resource);
      }

      try
      {
        // Groups are shared across all rows with the same group type. A new group is attached to
        // the current resource and loads its own data straight away.
        if (groups.ContainsKey(respar.ParentTypeResourceGroup))
          group = groups[respar.ParentTypeResourceGroup];
        else
        {
          group = new ResourceGroup(respar.ParentTypeResourceGroup);
          groups.Add(respar.ParentTypeResourceGroup, group);
          resource.AddChild(group);
          group.GetNodeBase(bdconnect);
        }
      }
      catch
      {
        group = new ResourceGroup(respar.ParentTypeResourceGroup);
        groups.Add(respar.ParentTypeResourceGroup, group);
        resource.AddChild(group);
        group.GetNodeBase(bdconnect);
      }
      string s;
      if (row.IsCommentResParPlcNull())
        s = string.Empty;
      else
        s = row.CommentResParPlc;
      // A null parameter comment becomes an empty string.
      ResourceParameter respr = new ResourceParameter(respar, row.prp_id, s);
      group.AddChild(respr);
      respars.Add(respr.id, respr);
      respr.GetNodeBase(bdconnect);
      // Registers the parameter in the connection-wide cache by id. Dictionary.Add throws if that
      // id is already present.
      bdconnect.CacheResourseParametrAll.Add(respr.id, respr);
    }

    // The cached path is taken only when the cache holds rows for this place id; otherwise the
    // sensors are queried directly.
    if (bdconnect.IsCachTable && bdconnect.CachSensorTab.ContainsKey(id))
    {
      if (bdconnect.CachSensorTab.ContainsKey(id))
      {
        List<DataRow> li = bdconnect.CachSensorTab[id];
        if (li.Count > 0)
        {
          // Cached sensor rows are read in order and grouped by consecutive pr_id. A row with a
          // new pr_id starts a FirstSensor, and the rows that follow only add properties to it.
          int lastpr_id = -1;
          TypeSensor type = null;
          ResourceParameter respar = null;
          FirstSensor firstSens = null;
          foreach (DataRow rowSensor in li)
          {
            int pr_id = (int)rowSensor["pr_id"];
            if (pr_id != lastpr_id)
            {
              int typ_sens_id = (int)rowSensor["typ_sens_id"];
              type = placeType.ParentTypesPlace.ParentDictonary.TypesSensor.GetCacheTypeSensor(typ_sens_id);
              // The res_id column is used as the key into respars, that is, as a ResourceParameter
              // id.
              respar = respars[(int)rowSensor["res_id"]];
              string comment;
              if (rowSensor.IsNull("comment_sen"))
                comment = string.Empty;
              else
                comment = (string)rowSensor["comment_sen"];
              firstSens = new FirstSensor(type, respar, (bool)rowSensor["is_block"], comment, pr_id);
              respar.FirstSen = firstSens;
              lastpr_id = pr_id;
            }

            // Rows without id_prop describe only the sensor itself and carry no property.
            if (!rowSensor.IsNull("id_prop"))
            {
              // id_type_property selects which of the sensor's property slots is filled with the
              // stored id and value.
              PropertyDevBase.enAdditionPropDev ena = (PropertyDevBase.enAdditionPropDev)rowSensor["id_type_property"];
              var pro = firstSens.PropertySensor[ena];
              pro.ID = (int)rowSensor["id_prop"];
              if (rowSensor.IsNull("Propert_Value"))
                pro.StringValue = string.Empty;
              else
                pro.StringValue = (string)rowSensor["Propert_Value"];
            }
          }
        }
        else return StorageResponce.Fail;
      }
    }
    else
    {
      DataTable sens = bdconnect.GetSensor(id);
      if (sens != null)
      {
        // The non-cached path reads all sensors first, then fetches their properties in one query
        // using the collected sensor ids.
        Dictionary<int, FirstSensor> firstSens = new Dictionary<int, FirstSensor>();
        foreach (DataRow rowSensor in sens.Rows)
        {
          int typ_sens_id = (int)rowSensor["typ_sens_id"];
          TypeSensor type = placeType.ParentTypesPlace.ParentDictonary.TypesSensor.GetCacheTypeSensor(typ_sens_id);
          ResourceParameter respar = respars[(int)rowSensor["res_id"]];
          string comment;
          if (rowSensor.IsNull("comment_sen"))
            comment = string.Empty;
          else
            comment = (string)rowSensor["comment_sen"];
          FirstSensor sensor = new FirstSensor(type, respar, (bool)rowSensor["is_block"], comment, (int)rowSensor["pr_id"]);
          respar.FirstSen = sensor;
          firstSens.Add(sensor.id, sensor);
        }

        int[] s_Ids = firstSens.Keys.ToArray();
        PropSensDataTable props = bdconnect.GetSensorProperty(s_Ids);
        foreach (PropSensRow row in props)
        {
          PropertyDevBase.enAdditionPropDev propType = (PropertyDevBase.enAdditionPropDev)(int)row.id_type_property;

          // Each property row must reference a sensor loaded above; the dictionary indexer throws
          // otherwise.
          var sensor = firstSens[(int)row.s_id];
          var pro = sensor.PropertySensor[propType];

          pro.ID = (int)row.prop_id;
          if (row.IsPropert_ValueNull())
            pro.StringValue = string.Empty;
          else
            pro.StringValue = row.Propert_Value;
        }
      }
      else return StorageResponce.Fail;
    }
    // This format parses stored date strings of USPD tasks, with "/" between date parts and ":"
    // between time parts.
    var cultureInfo = new System.Globalization.DateTimeFormatInfo();

    cultureInfo.DateSeparator = "/";
    cultureInfo.TimeSeparator = ":";

    if (bdconnect.IsCachTable)
    {
      foreach (ResourceParameter respar in respars.Values)
      {
        if (bdconnect.CachTaskTab.ContainsKey(respar.id))
        {
          // Tasks are matched by the parameter id. Each row fills the existing TaskItem slot for
          // its task type instead of creating a task.
          foreach (DataRow rowTask in bdconnect.CachTaskTab[respar.id])
          {
            TaskTypes ttask = (TaskTypes)rowTask["tsk_typ"];
            TaskItem newt = respar.ParametrTasks.Tasks[ttask];
            newt.id = (int)rowTask["tsk_id"];
            newt.Activ = (bool)rowTask["Aktiv_tsk"];
            if (ttask == TaskTypes.Periodical)
            {
              try
              {
                // A periodical task without a stored period falls back to a period of 1000.
                newt.Period = (int)rowTask["tsk_period"];
              }
              catch
              {
                newt.Period = 1000;
              }
            }
            else
            {
              // Non-periodical tasks take their start time from tsk_Parametr, read as a DateTime.
              DateTime t = (DateTime)rowTask["tsk_Parametr"];
              newt.DateStart = t;
            }
            // The sabotage mask is copied as an integer here, whereas the non-cached path casts it
            // to TypeSabotag.
            newt.MagnetTestMask = (int)rowTask["tsk_SabotagMask"];
            // Cleared after loading so that values read from the database do not count as user
            // edits.
            newt.IsChanged = false;
          }
        }

        if (bdconnect.CachTaskUSPDTab.ContainsKey(respar.id))
        {
          foreach (TasksRow rowTask in bdconnect.CachTaskUSPDTab[respar.id])
          {
            TaskTypes ttask = (TaskTypes)(int)rowTask.tsk_typ;
            // USPD tasks go into the separate UspdFlashParametrTasks set, and their parameter is
            // stored as text.
            TaskItem newt = respar.UspdFlashParametrTasks.Tasks[ttask];

            newt.Activ = rowTask.Aktiv_tsk;
            if (ttask == TaskTypes.Periodical)
            {
              try
              {
                // For USPD tasks the period is parsed from the text parameter, and it falls back
                // to 1000 when parsing fails.
                newt.Period = int.Parse(rowTask.tsk_Parametr);
              }
              catch
              {
                newt.Period = 1000;
              }
            }
            else
            {
              // Non-periodical USPD tasks parse their start time from the text parameter with the
              // "/" and ":" separators set above.
              DateTime t = DateTime.Parse(rowTask.tsk_Parametr, cultureInfo);
              newt.DateStart = t;
            }
            newt.id = (int)rowTask.tsk_id;
            newt.IsChanged = false;
          }
        }
      }
    }
    else
    {
      // Without the cache, all polling tasks of this place come from one query and are routed by
      // res_id, used as the parameter id.
      DataTable tasks = bdconnect.GetPlaceTasks(new int[] { id });
      if (tasks != null)
      {
        foreach (DataRow rowTask in tasks.Rows)
        {
          TaskTypes ttask = (TaskTypes)rowTask["tsk_typ"];
          ResourceParameter resPar = respars[(int)rowTask["res_id"]];
          TaskItem newt = resPar.ParametrTasks.Tasks[ttask];
          newt.id = (int)rowTask["tsk_id"];
          newt.Activ = (bool)rowTask["Aktiv_tsk"];
          if (ttask == TaskTypes.Periodical)
          {
            try
            {
              newt.Period = (int)rowTask["tsk_period"];
            }
            catch
            {
              newt.Period = 1000;
            }
          }
          else
          {
            DateTime t = (DateTime)rowTask["tsk_Parametr"];
            newt.DateStart = t;
          }
          newt.TestMagnet = (TypeSabotag)rowTask["tsk_SabotagMask"];
          newt.IsChanged = false;
        }
      }
      else return StorageResponce.Fail;

    }

    // Patterns are read again for this place so that each auto-report row can be linked to its
    // report item.
    UserPatternItems.Item[] pitems = GetUserPatternsFromTable(id, _BDConnect);

    var autoReportTasks = bdconnect.GetPlaceAutoReportTasks(new int[] { id });
    if (autoReportTasks != null)
    {
      foreach (DataRow rtab in autoReportTasks.Rows)
      {
        AutoReportTask autoTask = new AutoReportTask();
        autoTask.id = (int)rtab["tsk_id"];
        // The report is matched by usp_id, and it stays null when no pattern of this place has
        // that id.
        autoTask.report = pitems.FirstOrDefault(i => (int)rtab["usp_id"] == i.id);
        autoTask.type_arhiv = (int)rtab["type_arhiv"];
        autoTask.directory = (string)(Convert.IsDBNull(rtab["directory"]) ? string.Empty : rtab["directory"]);
        autoTask.emails = (string)(Convert.IsDBNull(rtab["Emails"]) ? string.Empty : rtab["Emails"]);
        // Null database fields fall back to defaults: empty strings for directory, emails and
        // sending period, active for the flag, and fixed default dates.
        autoTask.aktiv_tsk = (bool)(Convert.IsDBNull(rtab["Aktiv_tsk"]) ? true : rtab["Aktiv_tsk"]);
        autoTask.date_start = (DateTime)rtab["DateStart_tsk"];
        autoTask.first_date = (DateTime)(Convert.IsDBNull(rtab["FirstDate_tsk"]) ? new DateTime(2000, 1, 1) : rtab["FirstDate_tsk"]);
        autoTask.last_date = (DateTime)(Convert.IsDBNull(rtab["LastDate_tsk"]) ? new DateTime(2000, 1, 31) : rtab["LastDate_tsk"]);
        autoTask.do_date = (DateTime)(Convert.IsDBNull(rtab["do_date"]) ? new DateTime(2000, 1, 1) : rtab["do_date"]);
        autoTask.Sending_period = (string)(Convert.IsDBNull(rtab["Sending_period"]) ? string.Empty : rtab["Sending_period"]);
        AutoReportTasks.Add(autoTask);
        // Loaded ids are remembered in originalAutoReportIds, next to the task list.
        originalAutoReportIds.Add(autoTask.id);
      }
    }
    else return StorageResponce.Fail;
    // USPD archive tasks are queried only without the cache, because the cached path already
    // filled them from CachTaskUSPDTab.
    if (!bdconnect.IsCachTable)
    {
      TasksDataTable arhiv = bdconnect.GetPlaceArhivUSPDTasks(new int[] { id });
      if (arhiv != null)
      {
        foreach (TasksRow rowTask in arhiv)
        {
          TaskTypes ttask = (TaskTypes)(int)rowTask.tsk_typ;
          // Archive task rows locate their parameter through pr_id.
          ResourceParameter resPar = respars[(int)rowTask.pr_id];
          TaskItem newt = resPar.UspdFlashParametrTasks.Tasks[ttask];

          newt.Activ = rowTask.Aktiv_tsk;
          if (ttask == TaskTypes.Periodical)
          {
            try
            {
              newt.Period = int.Parse(rowTask.tsk_Parametr);
            }
            catch
            {
              newt.Period = 1000;
            }
          }
          else
          {
            DateTime t = DateTime.Parse(rowTask.tsk_Parametr, cultureInfo);
            newt.DateStart = t;
          }
          newt.id = (int)rowTask.tsk_id;
          newt.IsChanged = false;
        }
      }

      else return StorageResponce.Fail;
    }

    return StorageResponce.Ok;

  }
  /// <summary>
  /// Удалить ноду
  /// </summary>
  /// <param name="nodeConfig"></param>

  public override void RemovNоdeBase(NodeConfig nodeConfig)
  {
    // For a resource, each of its children is removed through the resource's own RemovNоdeBase
    // before the resource itself is removed.
    if (nodeConfig.NodeType == TypeNodeConfig.Resourse)
    {
      foreach (NodeConfig child in nodeConfig.ChildNod)
      {
        nodeConfig.RemovNоdeBase(child);
      }
    }
    base.RemovNоdeBase(nodeConfig);
  }
  /// <summary>
  /// Удалить дочерний элемент
  /// </summary>
  /// <param name="nc"></param>
  public override bool RemoveChild(NodeConfig nc)
  {
    var res = base.RemoveChild(nc);
    // Forgets the connection group when that child is removed, so Connects returns null
    // afterwards.
    if (res && nc == connectNode)
      connectNode = null;
    return res;
  }
  /// <summary>
  /// Сортирует дочерние объекты 
  /// </summary>
  public override void Sort()
  {
    // This node's own sort step runs before the children are sorted.
    SortInternal();
    SortChilds();
  }
  #endregion
  #region фабрика помощь пользователю
  /// <summary>
  /// Создать объект -"объект" 
  /// </summary>
  public Node NewPlace()
  {
    // Same dictionary fallback as GetNodeBase, because the first place type is taken from the
    // dictionaries.
    if (Dictionaries == null && TypePlace != null) Dictionaries = TypePlace.ParentTypesPlace.ParentDictonary;
    // The new place always gets the first place type in the dictionary and shares this node's
    // connection.
    Node newPlace = new Node("Новый объект", string.Empty, Dictionaries.TypesPlace.TypePlaces[0], _BDConnect);
    AddChild(newPlace);
    return newPlace;
  }
  /// <summary>
  /// Создать узел -"ресурс"
  /// Тип ресурса выбирается произвольно
  /// </summary>
  public Resource NewResource()
  {
    TypeResource tres = null;
    // Picks the first resource type in dictionary order that no Resource child already has. For
    // example, with types A, B and C and an existing A child, a B resource is created.
    foreach (var i in Dictionaries.TypesResource.TypeResource)
    {
      bool b = false;
      foreach (var j in Resource)
        if (j.Type == i)
        {
          b = true;
          break;
        }
      if (!b) { tres = i; break; }
    }
    // Returns null when every resource type is already present.
    return tres == null ? null : NewResource(tres);
  }
  /// <summary>
  /// Создать узел -"ресурс"
  /// </summary>
  /// <param name="tres">Тип ресурса</param>
  public Resource NewResource(TypeResource tres)
  {
    var newResource = new Resource(tres);
    AddChild(newResource);
    return newResource;
  }
  /// <summary>
  /// Создать группу соединений
  /// </summary>
  public ConnectsNode AddConnectionGroup(bool isNotLoadFromDB = true)
  {
    var gr = new ConnectsNode(Dictionaries, _BDConnect);
    // When loading from the database, the group is attached only if the load succeeds and yields
    // at least one entry. Otherwise null is returned and Connects keeps its previous value.
    if (!isNotLoadFromDB)
    {
      if (gr.GetNodeBase(_BDConnect, this.id) != StorageResponce.Ok || gr.Count <= 0)
        return null;
    }
    AddChild(gr);
    // The new group becomes the current connection group, and the caller's tree holds it as a
    // child.
    connectNode = gr;
    return gr;
  }
  /// <summary>
  /// Создать УСПД первого типа
  /// </summary>
  public USPDNode AddUSPD()
  {
    var uspd = new USPDNode(Dictionaries, _BDConnect);
    AddChild(uspd);
    return uspd;
  }
  /// <summary>
  /// Создать УСПД второго типа
  /// </summary>
  public USPDNode2 AddUSPD2()
  {
    var uspd2 = new USPDNode2(Dictionaries, _BDConnect);
    AddChild(uspd2);
    return uspd2;
  }
  /// <summary>
  /// Инициализация всех нижестоящих УСПД (конкретизация  первого или второго типа)
  /// </summary>
  private ArrayList initializeUSPD()
  {
    // Получение описания УСПД
    USPDDataTable uspdDescription = _BDConnect.GetUspd(id);

    if (uspdDescription == null)
      return null;

    // Rows are assumed ordered by usp_id. Consecutive rows with the same id make one USPD, and
    // non-adjacent runs of the same id make separate nodes.
    ArrayList nodes = new ArrayList();
    if (uspdDescription.Count > 0)
    {
      ArrayList tmp = new ArrayList();
      Int32 prevId = (int)uspdDescription[0].usp_id;
      //группировка данных по типам УСПД
      int i = 0;
      while (i < uspdDescription.Count)
      {
        // On an id change, the collected run is turned into a node, and the current row is
        // revisited without advancing i so that it starts the next run. For ids 5,5,7: rows 0–1
        // give one node, then row 2 gives a second.
        bool sameGroup = uspdDescription[i].usp_id == prevId;
        if (sameGroup)
          tmp.Add(uspdDescription[i]);
        if ((i == uspdDescription.Count - 1) || !sameGroup)
        {
          USPDRow[] rows = (USPDRow[])tmp.ToArray(typeof(USPDRow));
          var test = rows.Where(u => u.NameParemetr == "Тип УСПД");
          NodeConfig nod;
          // The "Тип УСПД" parameter chooses the node kind, and a run without that parameter is
          // treated as type 1.
          switch (test.Count() == 0 ? 1 : int.Parse(test.First().ValueProperty))
          {
            case 1:
              nod = new USPDNode(Dictionaries, rows);
              break;
            case 2:
              nod = new USPDNode2(Dictionaries, rows);
              break;
            default:
              Logger.Error("Конфигурация не может содержать УСПД типа отличного от 1,2");
              // Any other type logs an error and returns an empty, non-null list. Nodes already
              // attached stay as children.
              return new ArrayList();
          }
          tmp.Clear();
          prevId = (int)uspdDescription[i].usp_id;
          AddChild(nod);
          nodes.Add(nod);
          // Each USPD node is attached and loads its own data before the next run is grouped.
          nod.GetNodeBase(_BDConnect);
          // Reached only on the last row when it belongs to the current run, which ends the loop.
          if (sameGroup)
            break;
          continue;
        }
        i++;
      }
    }
    return nodes;
  }
  /// <summary>
  /// Добавить задания на автоепорты верхнего уровня для данного объекта
  /// </summary>
  /// <param name="task"></param>
  public void AddAutoReportTask(AutoReportTask task)
  {
    autoReportTask.Add(task);
    // Adding a task always marks the node changed.
    IsChanged = true;
  }
  /// <summary>
  /// Удаляет задание на создание автоотчета верхнего уровня из списка
  /// </summary>
  /// <param name="task"></param>
  public void RemoveAutoReportTask(AutoReportTask task)
  {
    autoReportTask.Remove(task);
    // Only tasks with a positive id mark the node changed; removing a task that has no positive id
    // leaves IsChanged as it was.
    if (task.id > 0)
      IsChanged = true;
  }
  #endregion
  #region Вложенные классы
  /// <summary>
  /// Содержит шаблон пользовательских отчетов верхнего уровня для объекта
  /// </summary>
  public class UserPatternItems
  {
    /// <summary>
    /// Change flag for the pattern list; the code here only initializes it to false.
    /// </summary>
    public bool is_changed = false;
    public class Item
    {
      public int id;
      public string name;
    }
    public List<Item> items = new List<Item>();

    public override string ToString()
    {
      var sb = new StringBuilder();
      // Joins the item names with "; ", for example names "A" and "B" give "A; B".
      for (int i = 0; i < items.Count; i++)
      {
        sb.Append(items[i].name);
        if (i != items.Count - 1)
          sb.Append("; ");
      }
      return sb.ToString();
    }

  }
  #endregion
  #region Члены NodeConfig.IMoveable

  bool NodeConfig.IMoveable.CanMoveTo(NodeConfig a)
  {
    // Only place nodes can be moved, and only under a place or a places container.
    if (NodeType != TypeNodeConfig.Place)
      return false;

    if (a.NodeType != TypeNodeConfig.Place && a.NodeType != TypeNodeConfig.Places)
      return false;

    // Walks up from the target through its parents and rejects the move if this node is found, so
    // a place cannot be moved into itself or into its own descendant.
    for (var c = a; c != null; c = c.ParentNode)
      if (c == this)
        return false;

    return true;
  }

  void NodeConfig.IMoveable.AfterMove(NodeConfig a, NodeConfig b)
  {
    // After a move, a node that is not new is marked changed, and a node already marked changed
    // stays marked.
    IsChanged = IsChanged || !IsNew;
  }

  #endregion
}
#endregion
}
