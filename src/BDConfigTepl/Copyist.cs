/*
 * Saves object graphs to XML and rebuilds them from it through reflection, for copy and paste.
 * AppendObject writes an object's TeplXmlSerialize fields, with each object's hash code as an
 * attribute and its child node, additional property and task lists as nested elements;
 * AppendFields writes other field values as nested elements. The public LoadFromXML recreates
 * instances by element name, registers each under its recorded hash in Branches and queues
 * hash-referencing fields in _refHashFields. It resolves "type|id" references against the
 * dictionary tree. Both maps are static and shared across calls, so a paste must run PrepareCopy,
 * then the LoadFromXML calls, then AfterPaste, which binds the queued references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using BDConfigTepl.Dictionary;
using Logging;

namespace BDConfigTepl
{
    /// <summary>
    /// Holds no per-call state: everything loaded between PrepareCopy and AfterPaste shares the two
    /// static maps below.
    /// </summary>
    public static class Copyist
    {
        #region ПОЛЯ

        /// <summary>
        /// Maps the hash recorded on each XML element to the instance created from it. LoadFromXML
        /// adds to it (and swaps in a resource parameter when one replaces the instance);
        /// AfterPaste and GetHashesByField read it.
        /// </summary>
        private static readonly Dictionary<int, object> Branches = new Dictionary<int, object>();

        /// <summary>
        /// Pending hash references: target hash, then each referring instance with the field that
        /// should receive the target. Entries are added while loading and bound only in
        /// GetHashesByField.
        /// </summary>
        private static Dictionary<int, Dictionary<object, FieldInfo>> _refHashFields = new Dictionary<int, Dictionary<object, FieldInfo>>();

        /// <summary>
        /// Types of this library are created by name through this assembly; types from other
        /// assemblies go through Assembly.Load instead.
        /// </summary>
        private static readonly Assembly assembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// The names below are fetched once at type initialization and name the XML attribute and
        /// elements that the writer and reader must agree on, plus values and module names compared
        /// against. Changing one breaks reading XML written with the old value.
        /// </summary>
        private static readonly string AttrObjectHash = StringDecryptor.GetString(-1711320968);
        private static readonly string ChildNodeConfigs = StringDecryptor.GetString(-1711320971);
        private static readonly string AditionalPropertyNodes = StringDecryptor.GetString(-1711320986);
        private static readonly string TasksList = StringDecryptor.GetString(-1711321073);
        private static readonly string DisplayName = StringDecryptor.GetString(-1711321029);
        private static readonly string NameObjectKeyOwner = StringDecryptor.GetString(-1711321047);
        private static readonly string TreeEtcName = StringDecryptor.GetString(-1711334139);
        private static readonly string TreeEvaluationName = StringDecryptor.GetString(-1711321049);
        private static readonly string CodingTimeLabel = StringDecryptor.GetString(-1711320611);
        private static readonly string AssebmleController = StringDecryptor.GetString(-1711321013);
        private static readonly string CoreLibraryModule = StringDecryptor.GetString(-1711320903);
        private static readonly string SystemLibraryModule = StringDecryptor.GetString(-1711320920);

        #region МЕТОДЫ

        #endregion

        #region Методы пользовательской средой под копирование
        /// <summary>
        /// Подготовить копирование: очистить накопленные объекты и ссылки
        /// </summary>
        public static void PrepareCopy()
        {
            // Must run before a new paste: Branches.Add throws on a hash still present from an
            // earlier load, and stale queued references would be bound to the wrong objects.
            _refHashFields.Clear();
            Branches.Clear();
        }
        /// <summary>
        /// Связать объекты, ссылающиеся друг на друга по хешу, после вставки
        /// </summary>
        public static void AfterPaste()
        {
            // Вставленные узлы несут id исходных: сброшенные, они вставляются в БД как новые
            foreach (var branch in Branches.Values)
                if (branch is NodeConfig node)
                    Utils.Navigator.ReqursiveLoop(node, n => { if (n.IsStored) n.ClearID(); });
            // Runs after the ids are cleared, so linked objects already carry their reset ids;
            // references whose hash matches no pasted object stay unassigned.
            GetHashesByField();
        }
        #endregion
        #region Методы под XML формат сериализации
        /// <summary>
        /// Метод записывает полностью поля обьекта рекурсивно
        /// в XML контейнер XMLNode
        /// </summary>
        /// <param name="parent">XML контейнер, родительского обьекта</param>
        /// <param name="obj">Обьект для записи в XML контейнер</param>
        public static void AppendObject(XmlNode parent, object obj)
        {
            // A null obj makes GetType throw below, and the catch only logs it, so nothing is
            // appended.
            if (parent == null || parent.OwnerDocument == null)
                return;
            try
            {
                XmlNode objNode;
                // The element is named by the namespace-qualified type name, which the loader
                // passes straight to CreateInstance, so a renamed or moved type can no longer be
                // read.
                var objType = obj.GetType();
                string objTypeString = objType.ToString();
                objNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, objTypeString, string.Empty);


                // Returns public fields (inherited ones included) and the non-public fields the
                // runtime type declares or inherits as non-private; private fields of base classes
                // are not seen.
                var fields = objType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                foreach (var fieldInfo in fields)
                {
                    var attributes = fieldInfo.GetCustomAttributes(typeof(TeplXmlSerialize), false);
                    // Only fields marked TeplXmlSerialize are written here; other classes reached
                    // through AppendFields are written whole.
                    if (attributes.Length == 0) 
                        continue;
                    
                    var serializationAttribute = attributes[0] as TeplXmlSerialize;
                    // Parent links are skipped so the walk does not climb back to the parent; the
                    // loader refills them with the parent it passes down.
                    if (serializationAttribute != null && serializationAttribute.ParentRef)
                        continue;

                    var value = fieldInfo.GetValue(obj);
                    string fieldName = fieldInfo.Name;

                    if (objNode.OwnerDocument == null) 
                        continue;
                    var onode = parent.OwnerDocument.CreateAttribute(fieldName);

                    if (value != null)
                    {
                        // Only the target's hash is written. When loading, the field is queued
                        // under that hash and bound in AfterPaste to the instance whose hash
                        // attribute matched, e.g. "12345" links to the element carrying hash
                        // 12345.
                        if (serializationAttribute != null && serializationAttribute.SearchByHash)
                        {
                            var hash = value.GetHashCode();
                            onode.Value = hash.ToString();
                            objNode.Attributes?.Append(onode);
                        }
                        else if (value is NodeConfig)
                        {
                            // Если некотрое иное поле ссылается на уже сохраненный объект, пишем ссылку
                            var valueNode = (NodeConfig)value;
                            // A node inside the dictionary tree is written as "type|id", e.g.
                            // "Ns.TypeX|7"; the loader splits on '|' and looks the pair up in the
                            // dictionary it is given, so the copy points at the existing entry
                            // instead of a duplicate.
                            if ((IsBranchInDictionaryTree(valueNode)))
                            {
                                onode.Value = (valueNode).GetType() + "|" + valueNode.id;
                                objNode.Attributes?.Append(onode);
                            }
                            else // Иначе сохраняем обьект вместе с тегом класса (типом)
                            {
                                // Any other node is nested in full: an element named after the
                                // field holding an element named after the node's type, written
                                // recursively.
                                var child = parent.OwnerDocument.CreateNode(XmlNodeType.Element, fieldName, string.Empty);
                                AppendObject(child, valueNode);
                                objNode.AppendChild(child);
                            }
                        }
                        else if (
                            fieldInfo.FieldType.IsPrimitive ||
                            fieldInfo.FieldType == typeof(string) ||
                            fieldInfo.FieldType.IsEnum ||
                            value.GetType() == typeof(int) ||
                            value.GetType() == typeof(DateTime) || value.GetType() == typeof(System.Net.IPAddress))
                        {
                            // The checks use the declared type for primitives, strings and enums
                            // but the runtime type for int, DateTime and IPAddress, so such values
                            // in fields of wider type are also written as text. DateTime text
                            // follows the current culture, as does its parsing on load.
                            onode.Value = value.ToString();
                            objNode.Attributes?.Append(onode);
                        }
                        else
                        {
                            // Other objects become an element named after the field, filled by
                            // AppendFields with all of their fields whether marked or not.
                            var child = parent.OwnerDocument.CreateNode(XmlNodeType.Element, fieldName, string.Empty);
                            objNode.AppendChild(child);
                            AppendFields(child, value);
                        }
                    }
                    else // specia workaround here to read those references that were null at Saving moment
                    {
                        // A null field whose declared type has NodeConfig as its immediate base
                        // gets an empty element; on load its missing first child gives null, which
                        // is assigned back. Deeper subclasses take the empty-attribute path
                        // instead.
                        if (fieldInfo.FieldType.BaseType == typeof(NodeConfig))
                        {
                            var dataNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, fieldName, string.Empty);
                            objNode.AppendChild(dataNode);
                        }
                        else
                        {
                            // Loading an empty attribute into a string field gives an empty
                            // string; for most other types the conversion throws, is logged, and
                            // the field keeps its constructed value.
                            onode.Value = string.Empty;
                            objNode.Attributes?.Append(onode);
                        }
                    }
                }

                {
                    // Every element gets the object's hash code, so references written through
                    // SearchByHash in the same copy can find their target when loading.
                    var hashHolder = parent.OwnerDocument.CreateAttribute(AttrObjectHash);
                    hashHolder.Value = obj.GetHashCode().ToString();
                    objNode.Attributes?.Append(hashHolder);
                }

                parent.AppendChild(objNode);
                if (obj is NodeConfig)
                {
                    // Children are written into one list element, one nested element each; the
                    // last pass of LoadFromXML reads them back and attaches them with AddChild.
                    var listNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, ChildNodeConfigs, string.Empty);
                    objNode.AppendChild(listNode);

                    var nodeConfig = (NodeConfig)obj;
                    foreach (var childNode in nodeConfig.ChildNod)
                    {
                        AppendObject(listNode, childNode);
                    }
                }

                // Compares exact types, so subclasses of this Node do not get their additional
                // properties written.
                if (typeof(BDConfigTepl.Assessment.Node) == objType)
                {
                    var listNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, AditionalPropertyNodes, string.Empty);
                    objNode.AppendChild(listNode);

                    var nodeConfig = (BDConfigTepl.Assessment.Node)obj;
                    foreach (var addPr in nodeConfig.AdditionalPropertys)
                    {
                        AppendObject(listNode, addPr);
                    }
                }

                // Only the dictionary's values are written; the loader rebuilds each key from the
                // task's TaskTyp.
                if (typeof(TaskParametr) == objType)
                {
                    var listNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, TasksList, string.Empty);
                    objNode.AppendChild(listNode);

                    var taskParametr = (TaskParametr)obj;
                    foreach (var addPr in taskParametr.Tasks.Values)
                    {
                        AppendObject(listNode, addPr);
                    }
                }
            }
            catch (Exception ex)
            {
                // If the failure comes before the element is attached, nothing is appended to
                // parent; after that, the element stays with whatever lists were written.
                Logger.AddMessage(ex);
            }
        }
        /// <summary>
        /// Записать все поля обьекта (включая поля базового типа) в XML контейнер
        /// </summary>
        /// <param name="parent">XML контейнер поля</param>
        /// <param name="obj">Значение поля</param>
        private static void AppendFields(XmlNode parent, object obj)
        {
            // A null value writes nothing, leaving the caller's field element empty.
            if (parent == null || obj == null || parent.OwnerDocument == null)
                return;
            try
            {
                var objType = obj.GetType();
                var objNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, objType.ToString(), string.Empty);

                var fields = new List<FieldInfo>();
                // Adds this type's fields and then its immediate base type's fields; fields from
                // deeper ancestors only come in through the first call where the runtime lookup
                // returns them.
                fields.AddRange(objType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public));
                fields.AddRange(objType.BaseType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public));

                foreach (var fieldInfo in fields)
                {
                    if (objNode.OwnerDocument == null)
                        continue;

                    var moduleName = fieldInfo.FieldType.Module.Name;
                    // Compares the module of the field's declared type with the two stored module
                    // names to tell library types from the program's own types.
                    bool isLibraryType = moduleName == CoreLibraryModule || moduleName == SystemLibraryModule;

                    // Types that are not primitive, not string and not from those modules are
                    // written as a nested element, recursively; a null value stops at an empty
                    // element.
                    if (!fieldInfo.FieldType.IsPrimitive && fieldInfo.FieldType != typeof(string) && !isLibraryType)
                    {
                        var child = objNode.OwnerDocument.CreateNode(XmlNodeType.Element, fieldInfo.Name, string.Empty);
                        objNode.AppendChild(child);
                        AppendFields(child, fieldInfo.GetValue(obj));
                    }
                    else
                    {
                        var attribute = objNode.OwnerDocument.CreateAttribute(fieldInfo.Name);
                        try
                        {
                            if (isLibraryType)
                                attribute.Value = fieldInfo.FieldType + "|" + fieldInfo.GetValue(obj)?.ToString();
                            else
                                attribute.Value = fieldInfo.GetValue(obj).ToString();
                        }
                        catch (Exception ex)
                        {
                            attribute.Value = string.Empty;
                            Logger.AddMessage(ex);
                        }
                        objNode.Attributes?.Append(attribute);
                    }
                }

                // The element is attached only after all fields succeed; an error above leaves
                // parent without it.
                parent.AppendChild(objNode);
            }
            catch (Exception ex)
            {
                Logger.AddMessage(ex);
            }
        }
        /// <summary>
        /// Заполнить поля обьекта из XML формата
        /// </summary>
        /// <param name="xmlNode">Обьект в формате XML</param>
        /// <param name="dict">Нужные поиску обьекты из справочников, для связывания</param>
        /// <returns>Созданный обьект или null</returns>
        public static object LoadFromXML(XmlNode xmlNode, BDConfigTepl.Dictionary.DictionariesNode dict, ConnectBDConfig bdconnect, NodeConfig parentNodeConfig)
        {
            // Rebuilds an object written by AppendObject. The type is looked up in this assembly
            // by element name; an unknown name returns null, while a type without a public
            // parameterless constructor throws here and, being outside the try, reaches the
            // caller.
            if (xmlNode == null)
                return null;
            string typeName = xmlNode.Name;
            object instance = assembly.CreateInstance(typeName);
            if (instance == null)
                return null;

            #region

            int objHash = 0;
            if (xmlNode.Attributes != null)
            {
                // A missing or non-numeric hash leaves objHash at 0, and 0 is never registered.
                int.TryParse(xmlNode.Attributes[AttrObjectHash]?.Value, out objHash);
                if (objHash != 0)
                    Branches.Add(objHash, instance);
            }

            var instanceType = instance.GetType();
            try
            {
                // Every field is examined, marked or not: service fields are injected and child
                // elements are matched for all of them.
                var instanceFields = instanceType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

                foreach (var fieldInfo in instanceFields)
                {
                    // Any field typed as the dictionary gets the caller's dict, and any connection
                    // field gets bdconnect, whatever the XML holds.
                    if (fieldInfo.FieldType == typeof(BDConfigTepl.Dictionary.DictionariesNode))
                    {
                        fieldInfo.SetValue(instance, dict);
                        continue;
                    }

                    if (fieldInfo.FieldType == typeof(ConnectBDConfig))
					{
                        fieldInfo.SetValue(instance, bdconnect);
                        continue;
					}

				    var attributes = fieldInfo.GetCustomAttributes(typeof(TeplXmlSerialize), false);
                    // Attribute values are read only for marked fields; the child-element loop
                    // further down still runs for all fields.
                    if (attributes.Length != 0)
                    {
                        var serializationAttribute = attributes[0] as TeplXmlSerialize;
                        // Parent links take parentNodeConfig, the object whose child list or field
                        // held this element; for the top call it is whatever the caller passes.
                        if (serializationAttribute != null && serializationAttribute.ParentRef)
                        {
                            fieldInfo.SetValue(instance, parentNodeConfig);
                            continue;
                        }

						if (xmlNode.Attributes != null)
                            foreach (XmlAttribute attribute in xmlNode.Attributes)
                            {
                                // Finds the attribute named after the field; names are unique
                                // within one element, so at most one match is used.
                                if (attribute.Name != fieldInfo.Name)
                                    continue;

                                // Hash references are only queued here and bound later by
                                // AfterPaste. A zero or unparsable hash is ignored, and two fields
                                // of one instance pointing at the same hash make the second Add
                                // throw, which the outer catch turns into a null result.
                                if (serializationAttribute is { SearchByHash: true })
                                {
                                    int.TryParse(attribute.Value, out var hash);
                                    if (hash != 0)
                                    {
                                        if (!_refHashFields.ContainsKey(hash))
                                            _refHashFields[hash] = new Dictionary<object, FieldInfo>();
                                        _refHashFields[hash].Add(instance, fieldInfo);
                                    }
                                }
                                else
                                {
                                    // Exactly two '|' parts mean a "type|id" reference to a
                                    // dictionary entry; anything else falls through to the plain
                                    // value conversions below.
                                    var data = attribute.Value.Split('|');
                                    if (data.Length == 2)
                                    {
                                        var typeDataNode = (NodeConfig)assembly.CreateInstance(data[0]);
                                        // A type name not found in this assembly leaves the field
                                        // unset and ends the scan for this field.
                                        if (typeDataNode == null)
                                            break;
                                        try
                                        {
                                            // Заполнение типов типов ресурсных групп обьекта ресурсных групп
                                            if (instance is BDConfigTepl.Assessment.ResourceGroup)
                                            {
                                                // A resource group takes its type from the parent
                                                // resource's type, matched by the element's display
                                                // name attribute; a missing attribute throws, and
                                                // the catch below logs it.
                                                bool found = false;
                                                if ((object)parentNodeConfig is BDConfigTepl.Assessment.Resource resurce)
                                                {
                                                    foreach (var typeRecGroup in resurce.Type.TypeResourceGroups)
                                                    {
                                                        string displayName = xmlNode.Attributes[DisplayName].Value;

                                                        if (typeRecGroup.DisplayName == displayName)
                                                        {
															fieldInfo.SetValue(instance, typeRecGroup);
															found = true;
															break;

														}

													}
                                                }

                                                if (found)
                                                    continue;
                                            }
                                                // Присваивание обьектов по ссылке, тип дерева - ключ, id - ключ
                                            typeDataNode.id = int.Parse(data[1]);

                                            // Searches depth-first from the dictionary root for a
                                            // node of the same runtime type and id; "Ns.TypeX|7"
                                            // only matches a TypeX with id 7.
                                            var leaf = FindBranchByKeyName(dict, typeDataNode);
                                            if (leaf != null)
                                            {
												// When the entry is a resource parameter type under
												// a resource group, the new object from
												// NewResourceParametr replaces instance. Fields set
												// earlier in this loop stay on the first object;
												// later fields, queued references and the returned
												// value use the new one.
												if ( leaf is TypeResourceParameter)
												{
                                                    var resGroup = (object)parentNodeConfig as BDConfigTepl.Assessment.ResourceGroup;
                                                    if (resGroup != null)
                                                    {
                                                        instance = resGroup.NewResourceParametr((TypeResourceParameter)leaf);
                                                        // Вставленным узлом становится параметр группы: AfterPaste сбрасывает его id.
                                                        if (objHash != 0)
                                                            Branches[objHash] = instance;
                                                    }

                                                }

												//Присваивание значения полю по ен
												fieldInfo.SetValue(instance, leaf);
                                            }
                                            else
                                                if ((object)typeDataNode is TypePlaceNode)
                                            {
                                                // A place type that is not found falls back to the
                                                // first child of the dictionary's place tree.
                                                leaf = dict.TypesPlace.ChildNod[0];
                                                    fieldInfo.SetValue(instance, leaf);
                                            }
                                            // A handled reference ends the attribute scan for this
                                            // field.
                                            break;
                                        }
                                        catch (Exception ex2)
                                        {
                                            Logger.AddMessage(ex2);
                                            break;
                                        }
                                    }


									try
									{
                                        // Если загружаем дереву обьектов, то пропускаем инициализвиацию ключей обьектов
                                        if (fieldInfo.Name == NameObjectKeyOwner && attribute.Value != TreeEtcName && attribute.Value != TreeEvaluationName)
                                            continue;

                                        if (fieldInfo.FieldType.IsEnum)
										{
                                            // Enum.Parse accepts the member name that ToString
                                            // wrote, and a numeric string as well.
                                            fieldInfo.SetValue(instance, System.Convert.ChangeType(Enum.Parse(fieldInfo.FieldType, attribute.Value), fieldInfo.FieldType));
                                        }
                                        else
                                        if (fieldInfo.Name == CodingTimeLabel && instance.GetType() == typeof(TaskItem))
										{
                                            DateTime.TryParse(attribute.Value, out DateTime time);
                                            if(time.Year > 1)
                                            {
												fieldInfo.SetValue(instance, System.Convert.ChangeType(time, typeof(DateTime)));
                                            }
											else
											{
                                                fieldInfo.SetValue(instance, System.Convert.ChangeType(int.Parse(attribute.Value), typeof(int)));
                                            }
                                        }
                                        else
                                        if (fieldInfo.FieldType == typeof(System.Net.IPAddress))
                                        {
                                            var ipAddress = System.Net.IPAddress.Parse(attribute.Value);
											fieldInfo.SetValue(instance, ipAddress);
                                        }
                                        else
										{
											//Присваивание значения полю по ен
											fieldInfo.SetValue(instance, System.Convert.ChangeType(attribute.Value, fieldInfo.FieldType));
										}
										break;
                                    }
                                    catch (Exception ex3)
                                    {
                                        Logger.AddMessage(ex3);
                                        break;
                                    }
                                }
                            }
                    }

                    // Child elements named after the field hold nested objects; the three list
                    // elements are skipped here and handled after all fields.
                    try
                    {
                        foreach (XmlNode node in xmlNode.ChildNodes)
                        {
                            if (node.Name == ChildNodeConfigs || node.Name == AditionalPropertyNodes || node.Name == TasksList || node.Name != fieldInfo.Name) 
                                continue;
                            
                            object objF = null;

							if (node.FirstChild != null)
							{
								// Element names whose first dot-separated part equals
								// AssebmleController are loaded by this overload with instance as
								// parent; if instance is not a NodeConfig the cast throws and the
								// object becomes null.
								if(node.FirstChild.Name.Split('.')[0] == AssebmleController)
								{
									objF = LoadFromXML(node.FirstChild, dict, bdconnect, (NodeConfig)instance);
								}
								else if (IsInstanceOfField(node.FirstChild, fieldInfo))
                                    objF = LoadFromXML(node.FirstChild);
							}

							// Assigns even when objF is null, so an empty element, which
							// AppendObject writes for a null node, resets the field to null.
							fieldInfo.SetValue(instance, objF);
                        }
                    }
                    catch (Exception ex4)
                    {
                        Logger.AddMessage(ex4);
                        // Any failure while reading nested fields discards the whole object.
                        return null;
                    }
                }
            }
            catch (Exception ex4)
            {
                Logger.AddMessage(ex4);
                return null;
            }

            // Если обьект - дерево
            try
            {
                // Runs after all fields are set, so children are loaded with a parent whose fields
                // are already filled.
                foreach (XmlNode node in xmlNode.ChildNodes)
                {
                    if (node.Name == ChildNodeConfigs)
                    {
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            // A resource parameter child is not passed to AddChild here, and a
                            // child that fails to load is skipped with a logged message.
                            var temp = LoadFromXML(childNode, dict, bdconnect, (NodeConfig)instance);
                            if (temp != null)
                            {
                                // Ресурсы не, ресурсы в ресурсной группе, ему место в ресурсных параметрах
                                if (!(temp is BDConfigTepl.Assessment.ResourceParameter))
                                {
                                    ((NodeConfig)instance).AddChild((NodeConfig)temp);
                                }
                            }
                            else
                            {
                                Logger.AddMessage("Ошибка при чтении, файл xml не корректен, уст.по умолч.");
                            }
                        }
                    }

                    // Exact type check, matching the writer; properties are keyed by TypeProp, and
                    // a duplicate TypeProp makes Hashtable.Add throw, so the catch below returns
                    // null.
                    if (typeof(BDConfigTepl.Assessment.Node) == instanceType && node.Name == AditionalPropertyNodes)
                    {
                        var dictProp = new Hashtable();
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            var temp = LoadFromXML(childNode, dict, bdconnect, (NodeConfig)instance);
                            if (temp != null)
                            {
                                var prop = temp as BDConfigTepl.Assessment.AdditionProperty;
                                if (prop != null && prop.TypeProp != null)
                                {
                                    dictProp.Add(prop.TypeProp, prop);
                                }
                            }
                            else
                            {
                                Logger.AddMessage("Ошибка при чтении, файл xml не корректен");
                            }
                        }

                        // The table is written into the field by name through reflection; if no
                        // field has that name, the properties are dropped.
                        var fieldInfo = instanceType.GetField("hashAdditionalProperty", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                        if (fieldInfo != null)
                            fieldInfo.SetValue(instance, dictProp);
                    }

                    if (typeof(TaskParametr) == instanceType && node.Name == TasksList)
                    {
                        // Tasks are keyed by TaskTyp; a repeated type makes Add throw, so the
                        // catch below returns null for the whole object.
                        var dictTasks = new Dictionary<TaskTypes, TaskItem>();
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            var temp = LoadFromXML(childNode, dict, bdconnect, (NodeConfig)instance);
                            if (temp != null)
                            {
                                var task = temp as TaskItem;
                                if (task != null)
                                    dictTasks.Add(task.TaskTyp, task);
                            }
                            else
                            {
                                Logger.AddMessage("Ошибка при чтении, файл xml не корректен, уст.по умолч.");
                            }
                        }

                        // Stored by field name through reflection, as with the property table.
                        var fieldInfo = instanceType.GetField("tsk", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                        if (fieldInfo != null)
                            fieldInfo.SetValue(instance, dictTasks);
                    }
                }
            }
            catch (Exception ex4)
            {
                Logger.AddMessage(ex4);
                return null;
            }
            #endregion

            // The returned object may be the replacement created by NewResourceParametr, not the
            // instance created at the start.
            return instance;
        } 
        /// <summary>
        /// Создать обьект стороннего типа и заполнить его поля из XML формата
        /// </summary>
        /// <param name="xmlNode">Обьект в формате XML</param>
        /// <returns>Созданный обьект или null</returns>
        private static object LoadFromXML(XmlNode xmlNode)
        {
            // Rebuilds values written by AppendFields for types from other assemblies, e.g.
            // "A.B.C" loads the assembly named "A" and creates "A.B.C" from it.
            if (xmlNode == null)
                return null;
            string typeName = xmlNode.Name;
            string assemblyName = typeName.Split('.')[0];
            // Names of this library's own types belong to the public overload, so null is returned
            // for them.
            if (assemblyName == AssebmleController)
                return null;

            // Assembly.Load throws when no assembly of that name can be found; this is outside the
            // try, so the exception reaches the caller.
            object instance = Assembly.Load(assemblyName).CreateInstance(typeName);
            if (instance == null)
                return null;

            var instanceType = instance.GetType();
            try
            {
                var instanceFields = new List<FieldInfo>();
                instanceFields.AddRange(instanceType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public));
                // Reads the same own-plus-immediate-base field set that AppendFields writes.
                instanceFields.AddRange(instanceType.BaseType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public));

                foreach (var fieldInfo in instanceFields)
                {
                    if (xmlNode.Attributes != null)
                        foreach (XmlAttribute attribute in xmlNode.Attributes)
                        {
                            if (attribute.Name != fieldInfo.Name)
                                continue;

                            try
                            {
                                // Two parts mean the "type|value" form that AppendFields writes
                                // for library types; data[1] carries the value text.
                                var data = attribute.Value.Split('|');
                                if (data.Length == 2)
                                {
                                    if (fieldInfo.FieldType == typeof(System.Net.IPEndPoint))
                                    {
                                        var endPointData = data[1].Split(':');
                                        var address = System.Net.IPAddress.Parse(endPointData[0]);
                                        fieldInfo.SetValue(instance, new System.Net.IPEndPoint(address, int.Parse(endPointData[1])));
                                        continue;
                                    }

                                    if (fieldInfo.FieldType == typeof(System.Net.IPAddress))
                                    {
                                        fieldInfo.SetValue(instance, System.Net.IPAddress.Parse(data[1]));
                                        continue;
                                    }

                                    fieldInfo.SetValue(instance, System.Convert.ChangeType(data[1], fieldInfo.FieldType));
                                }
                                else
                                {
                                    // Values without the type prefix, such as primitives and
                                    // strings, are converted whole.
                                    fieldInfo.SetValue(instance, System.Convert.ChangeType(attribute.Value, fieldInfo.FieldType));
                                }
                                // A field is filled from at most one attribute; a failed
                                // conversion is logged and leaves the field as constructed.
                                break;
                            }
                            catch (Exception ex)
                            {
                                Logger.AddMessage(ex);
                                break;
                            }
                        }

                    try
                    {
                        foreach (XmlNode node in xmlNode.ChildNodes)
                        {
                            // A nested element is loaded only when its type can be assigned to the
                            // field; otherwise the field keeps its constructed value.
                            if (node.Name == fieldInfo.Name && node.FirstChild != null && IsInstanceOfField(node.FirstChild, fieldInfo))
                                fieldInfo.SetValue(instance, LoadFromXML(node.FirstChild));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.AddMessage(ex);
                        // Any failure while reading nested values makes the whole object null.
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddMessage(ex);
                return null;
            }

            return instance;
        }
        /// <summary>
        /// Проверить, что тип, записанный в XML, может быть значением данного поля
        /// </summary>
        private static bool IsInstanceOfField(XmlNode xmlNode, FieldInfo fieldInfo)
        {
            string typeName = xmlNode.Name;
            // The assembly is taken from the text before the first dot of the element name;
            // Assembly.Load throws if it is missing, and both callers catch that.
            var type = Assembly.Load(typeName.Split('.')[0]).GetType(typeName);
            return type != null && fieldInfo.FieldType.IsAssignableFrom(type);
        }
        /// <summary>
        /// Обход словаря ссылок: связывание найденных обьектов, возврат ссылок без найденных обьектов.
        /// </summary>
		private static Dictionary<int, Dictionary<object, FieldInfo>> GetHashesByField()
        {
            // Binds queued references and returns the hashes that had no pasted target. For
            // example, with {42: {a: f}} queued and Branches holding 42 → x, field f of a is set
            // to x and nothing is returned.
            var result = new Dictionary<int, Dictionary<object, FieldInfo>>();
            try
            {
                foreach (var objWithFieldInfoPair in _refHashFields)
                {
                    if (Branches.ContainsKey(objWithFieldInfoPair.Key))
                    {
                        // Получил обькты, которые ссылаются на объект с hash-кодом == objWithFieldInfoPair.Key
                        var objsWithFieldInfo = _refHashFields[objWithFieldInfoPair.Key];
                        foreach (var pair in objsWithFieldInfo)
                        {
                            // Получил обьект - ссылку, ссылающуюся на объект с hash-кодом == objWithFieldInfoPair.Key
                            var refFieldInfo = pair.Value;
                            // Получил обьект ссылку
                            var refObj = pair.Key;
                            // Получил обьект-значение на которой ссылаемся
                            var valueObj = Branches[objWithFieldInfoPair.Key];
                            
                            try
                            {
                                // A target whose type does not fit the field makes SetValue throw;
                                // it is logged and the other references still get bound.
                                refFieldInfo.SetValue(refObj, valueObj);
                            }
                            catch (Exception ex0)
                            {
                                Logger.AddMessage(ex0);
                            }
                        }
                    }
                    else
                    {
                        // Unmatched entries are returned, not removed, so they stay in
                        // _refHashFields until the next PrepareCopy.
                        result.Add(objWithFieldInfoPair.Key, _refHashFields[objWithFieldInfoPair.Key]);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddMessage(ex);
            }
            return result;
        }
        /// <summary>
        /// Определить, является ли данная ветвь, веткой справочника ? -true является, -false не является
        /// </summary>
		private static bool IsBranchInDictionaryTree(NodeConfig branch)
        {
            // Walks up the parents and returns true once one of them is a DictionariesNode; the
            // branch itself being one does not count, and null returns false.
            while (branch is { ParentNode: { } })
            {
                if (branch.ParentNode is DictionariesNode)
                    return true;
                branch = branch.ParentNode;
            }
            return false;
        }
        /// <summary>
        /// Найти в дереве справочника, запись нужной ветки
        /// </summary>
		private static NodeConfig FindBranchByKeyName(NodeConfig dictBranch, NodeConfig findingBranch)
        {
            // Depth-first, pre-order search on exact runtime type and id; the first match wins,
            // and null comes back if either argument is null or nothing matches.
            NodeConfig node = null;
            if (dictBranch != null && findingBranch != null)
            {
                // Если в словаре такая же ветка
                if (dictBranch.GetType() == findingBranch.GetType() && dictBranch.id == findingBranch.id)
                    return dictBranch;

                foreach (var childNode in dictBranch.ChildNod)
                {
                    node = FindBranchByKeyName(childNode, findingBranch);
                    if (node != null)
                        break;
                }
            }

            return node;
        }
        #endregion
        #endregion
    }
}
