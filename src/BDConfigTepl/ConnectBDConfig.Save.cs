/*
 * Writes a configuration tree's pending edits to storage through one locked method, Save, which
 * reads four collections of the class in turn. InsertList and UpdateList are indexed up to the
 * counts that RefreshInsertList and RefreshUpdateList return for BD, while MoveList and DeleteList
 * are used as they stand. Rows created by inserts hand their new ids back onto the objects, and
 * later runs read those ids through parent links, so when a parent and its child are both new, the
 * parent's item must come earlier in InsertList. Successful updates clear IsChanged and related
 * flags on the objects, and the move and delete steps empty their lists only when every entry in
 * them succeeded. The typed Insert, Update, Delete and Save helpers of the class do the storage
 * work, and Save turns each run of items into the parallel arrays or lists those helpers take.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BDConfigTepl.Exceptions;
using Logging;
using Storgs;

namespace BDConfigTepl
{
    public partial class ConnectBDConfig
    {

        /// <summary>
        /// Writes every pending change of BD to the database in four phases: inserts, configuration
        /// moves, updates and deletes. Each phase walks its list in runs of adjacent items of one
        /// type and sends each run in as few calls as the case allows. The first failed step
        /// returns Error at once. This method does nothing to undo steps already written, and
        /// objects already given ids or cleared flags keep them.
        /// </summary>
        public StorageResponce Save(BDNode BD)
        {
            // count is reassigned at the start of each phase to bound that phase's list, i_obj is
            // reset to 0 as that phase's cursor, and j serves every inner index loop, so none of
            // them carries meaning from one phase into the next. newId, parentId and batch are
            // only read inside the case that set them.
            int count, i_obj, firstIndex, j, newId, parentId, batch;
            // Holds what Save returns once the lock is released. Every failing step returns its
            // own result directly and never stores it here, so this variable only reports the
            // outcome of a walk that reached its end.
            StorageResponce retValue;
            // Locks the instance so two saves on it cannot interleave their walks over the shared
            // lists and collections. Every early return leaves through the lock, and so does any
            // exception not caught below.
            lock (this)
            {
                // The item under the cursor, read as the common base type so the switch can test
                // typ. The run loops reassign it while looking ahead, so after a run it holds the
                // item that stopped the run, or the last item taken when the list ran out.
                NodeConfig obj;
                // These lists are shared by all cases of all three phases. A case clears or
                // recreates each list it fills before using it. Otherwise entries left by an
                // earlier run would be sent along with its own.
                ArrayList col_ID = new ArrayList();
                // Collects the display names sent by the running case. Its entries stay aligned by
                // position with col_Comment, col_Type and the other lists that the same case
                // fills, because each item of a run adds exactly one entry to each list the case
                // uses.
                ArrayList col_Name = new ArrayList();
                // Comments of the running case's items. A null comment passes through the
                // ToArray(typeof(string)) conversions as a null element, so no case here needs to
                // replace it before sending.
                ArrayList col_Comment = new ArrayList();
                // The type column of the running case, whose element type changes by case: text
                // ids for places, parameters and property types, raw TypDev values for inserted
                // devices, TypDev text for updated devices, and ints for analytics nodes.
                ArrayList col_Type = new ArrayList();
                // Values of the running case, always added as text: property type defaults with
                // dots in place of commas, addition property values, and sensor or device property
                // values read through StringValue.
                ArrayList col_Value = new ArrayList();
                // Holds whole place objects in the Place insert case, so InsertAssessmentPlace and
                // the readiness check can reach them, and place ids in the Device cases, boxed as
                // they come on insert and as text on update.
                ArrayList col_Objects = new ArrayList();
                // Resource parameters that passed the chain check, in the order they were sent.
                // The range step, and on update the clearing of IsChanged, both walk this list, so
                // a parameter left out of it is touched by neither.
                ArrayList col_ResParams = new ArrayList();
                // Objects or ids that a run needs after collecting: configuration objects in the
                // ConnectConfig cases, or configuration ids in the Device cases, boxed as they
                // come on insert and as text on update.
                ArrayList col_Items = new ArrayList();
                // The devices of the current run, kept so the insert call receives the objects
                // themselves and the update case can clear each one's flag after success.
                ArrayList col_Devices = new ArrayList();
                // Device numbers as Numbe returns them. The update case converts this list with a
                // string array cast, which throws InvalidCastException unless every entry is a
                // string.
                ArrayList col_Numbers = new ArrayList();
                // Group names of resource parameters. The chain check only adds a name after
                // testing it for null, so the group name column never holds null.
                ArrayList col_GroupNames = new ArrayList();
                // Addition properties of one insert run, in the same order as col_ID and
                // col_Value, so the ids returned by the insert can be matched back to the right
                // objects.
                ArrayList col_Properties = new ArrayList();
                // Filled only by the ParametrRes cases, one text entry per parameter that passed
                // the chain check, and sent as the first of the two extra columns.
                ArrayList col_Extra1 = new ArrayList();
                ArrayList col_Extra2 = new ArrayList();
                // The parameters' own ids, as text, used only by the ParametrRes update case; the
                // insert case never adds to it.
                ArrayList col_ParamIds = new ArrayList();
                // Holds the fixed mark text for places, and in the sensor and device property
                // update cases the property objects themselves, whose IsChanged flags are cleared
                // once the update call has succeeded.
                ArrayList col_Marks = new ArrayList();
                // Parent ids: place parents as text in the Place cases, owning node ids as text
                // for inserted parameters, and connection ids boxed as they come for inserted
                // configurations.
                ArrayList col_ParentIds = new ArrayList();
                // Declared without a value. Each case that uses one of these assigns a new list
                // first, which also satisfies the compiler's definite assignment rule for every
                // path that reads them.
                ArrayList col_Nodes, col_Accident, col_Norm, col_Actions, col_Intervals, col_Minimum, col_Maximum, col_Contract;
                ArrayList col_Keys, col_Values, col_Codes, col_UspdIds, col_PropNames;
                ArrayList col_RangeParams, col_RangeValues, col_Changed;

                // Typed views of the current item. Each case assigns only the views it needs, by
                // cast or by as, and reads none of the others, so a value left in one of them by
                // an earlier case has no effect.
                BDConfigTepl.Dictionary.TypePlaceNode typePlaceNode;
                BDConfigTepl.Dictionary.TypePlaceAdditionProperty typeProperty;
                BDConfigTepl.Dictionary.TypeDevice typeDevice;
                BDConfigTepl.Dictionary.TypeDeviceParameter typeDeviceParameter;
                BDConfigTepl.Dictionary.TypeSensor typeSensor;
                BDConfigTepl.Dictionary.PatternContingency pattern;
                BDConfigTepl.Dictionary.DevicePatternContingency devPattern;
                BDConfigTepl.Dictionary.TypeDeviceContingencyCode devCode;
                BDConfigTepl.Dictionary.TypeResourceParameter typeParametr;
                BDConfigTepl.Dictionary.TypeResource typeResource;
                BDConfigTepl.Assessment.Node place;
                BDConfigTepl.Assessment.AdditionProperty additional_property;
                BDConfigTepl.Assessment.ResourceParameter resParam;
                BDConfigTepl.Assessment.ResourceGroup resGroup;
                BDConfigTepl.Assessment.Resource resource;
                BDConfigTepl.Assessment.Node resNode;
                BDConfigTepl.PropertysDevices.FirstSensor sensor;
                BDConfigTepl.PropertysDevices.ProppertyFirstSensor propFirst;
                BDConfigTepl.PropertysDevices.ProppertySecondDevice propSecond;
                // The config wrapper of an addition property. The AssessmentAdditionProperty cases
                // read and send only what its GetAdditionProperty result holds.
                AdditionPropertyConfig additionConfig;
                // File-type addition properties of one update run. They need a second step after
                // the values are written, which stores or deletes their file data.
                List<BDConfigTepl.Assessment.AdditionProperty> list_addit;
                // Places of the current update or delete run, kept for the readiness check that
                // follows the storage call of that run.
                List<BDConfigTepl.Assessment.Node> col_PlaceNodes;
                List<ContingencyNode> col_Contingencies;
                // CanWrite flags aligned by position with the property type names of one run. The
                // list is recreated per run, so no flag from an earlier run is sent with a later
                // one.
                List<bool> canWrite;
                ConnectNode connectNode;
                ConnectConfigNode connectConfig;
                DeviceNode device;
                USPDNode uspd;
                USPDNode2 uspd2;
                BaseAnalyticsNode analytics;
                ContingencyNode contingency;
                UserNode userNode;
                UserGroupNode userGroup;
                // The UserIASKUE insert run as a typed array, so SaveUsers and the following group
                // step walk the same users in the same order.
                UserNode[] users;
                UserGroupNode[] userGroups;
                BDConfigTepl.Dictionary.TypeDeviceContingencyCode[] devCodes;
                TaskItem taskItem;
                PointNode point;
                StarterNode starter;
                ArhivSettingsNode arhivSettings;
                LogSettingsNode settingLoging;
                // A new format object is built each time a date is written, so no separator or
                // pattern change carries over from one task or user to the next.
                DateTimeFormatInfo dt;
                // Builds the comma-joined pattern id text for a single place; a new builder is
                // created for each item.
                StringBuilder patternIds;
                // str is scratch text, reused for converted default values and task value text;
                // groupName holds the resource group name of the parameter being checked.
                string str, groupName;
                // Typed snapshots of the col_ lists, taken right before a storage call. Clearing
                // or refilling a list afterwards does not change an array already built from it.
                string[] sAry, sComments, sTypes, sValues, sIds, sParents, sMarks, sAccident, sNorm, sNumbers, sGroupNames, sExtra1, sExtra2, sPlaces;
                // id and ids carry either the ids a storage call returned, which are then written
                // back by position, or the ids being sent for an update or delete.
                int[] id, ids, idTypes, idActions, idIntervals, idPatterns, idParents, autostart, logging, idRanges, idValues, idChanged;
                // Used only by the BaseAnalytics cases, one element per analytics node, aligned
                // with the name and type arrays.
                double[] minimum, maximum, contract;
                // Text columns of task runs. Plain tasks and concentrator tasks each get their own
                // set of lists, because each kind goes to a different storage call.
                List<string> taskValues, taskActivs, uspdValues, uspdActivs, uspdScopes;
                // Numeric columns of task runs: taskPeriods and taskMasks for plain tasks,
                // uspdTypes and uspdParamIds for concentrator tasks on insert, and taskIds and
                // uspdIds on update.
                List<int> taskTypes, taskParamIds, taskPeriods, taskMasks, taskEmpty, taskIds, uspdTypes, uspdParamIds, uspdIds;
                List<DateTime> taskDates;
                List<TaskItem> taskColl, uspdTaskColl;
                // Point columns kept aligned by position. pointIds is filled only in the update
                // and delete cases; the insert case sends devices, types and resource parameters
                // and gets the ids back.
                List<int> pointDeviceIds, pointTypeIds, pointResParamIds, pointIds;
                List<PointNode> col_Points;
                // Update columns for sensors, one entry per sensor, with OnKoff stored as 1 or 0.
                List<int> sensorTypeIds, sensorOnKoff, sensorIds;
                List<string> sensorComments;
                List<BDConfigTepl.PropertysDevices.FirstSensor> col_Sensors;
                List<BDConfigTepl.PropertysDevices.ProppertyFirstSensor> col_FirstProps;
                List<BDConfigTepl.PropertysDevices.ProppertySecondDevice> col_SecondProps;
                // Caps one pass of the TaskItem update case. The TaskItem insert case does not use
                // it and sends its whole run in at most two calls whatever its size.
                int batchLimit = 50;
                // Starting at Ok means a save with nothing pending, or one whose items are all
                // stepped over, returns Ok.
                retValue = StorageResponce.Ok;

                // получаем список обьектов для добавления
                count = RefreshInsertList(BD);
                // The insert loop reads InsertList[0] before testing anything, so it must not
                // start when the list is empty.
                if (count > 0)
                {
                    // The cursor starts at the first pending insert. Each case leaves it on the
                    // first item it did not take, which the next pass of the loop dispatches on.
                    i_obj = 0;
                    // This loop has no step of its own, so every case must move i_obj past at
                    // least one item. Each case takes a run of adjacent items of its type and
                    // stops on the first item it did not take. The switch then dispatches on that
                    // item. A case that reads items with "as" only advances when the item really
                    // is of the expected class. An item whose typ disagrees with its class leaves
                    // i_obj where it is, and the loop repeats on it forever.
                    do
                    {
                        // A plain cast, so an element that is not a NodeConfig throws
                        // InvalidCastException, which Save does not catch.
                        obj = (NodeConfig)InsertList[i_obj];
                        // Each case handles a run starting at i_obj, and the next pass of the do
                        // loop dispatches again on wherever that case left the cursor.
                        switch (obj.typ)
                        {
                            // Place types are inserted one call per item, since InsertTypePlace
                            // takes a single name, comment and icon and returns a single id.
                            case NodeConfig.TypeNodeConfig.PlaceType:

                                #region ТипПункта

                                while (true)
                                {
                                    // A plain cast, so an item whose typ is PlaceType but whose
                                    // class differs throws InvalidCastException here.
                                    typePlaceNode = (BDConfigTepl.Dictionary.TypePlaceNode)InsertList[i_obj];
                                    // The returned value is the new row id; a negative value is
                                    // the failure signal this case checks before using it.
                                    newId = InsertTypePlace(typePlaceNode.DisplayName, typePlaceNode.Comment, typePlaceNode.IconData);
                                    if (newId < 0)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // The id is stored right away, so a later PropertyTypePlace
                                    // item in this save reads it as its parent id.
                                    typePlaceNode.id = newId;
                                    i_obj++;
                                    // The look-ahead only reads when another item exists, which
                                    // keeps the index inside the list.
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)InsertList[i_obj];
                                    }
                                    // When i_obj has reached count, obj still holds the item just
                                    // inserted, so the typ test alone would pass; the i_obj <
                                    // count term ends the run. With three place types in a row,
                                    // the third insert moves i_obj to 3, equal to count, and the
                                    // loop breaks.
                                    if (obj.typ == typePlaceNode.typ && i_obj < count)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                                // Leaves the switch. The outer loop then dispatches on the item at
                                // i_obj, or ends when i_obj equals count.
                                break;

                            #endregion ТипПункта
                            // Property types are sent in runs that share one parent place type. A
                            // new parent in the middle of a run does not end the case; it starts
                            // another pass of the while loop below.
                            case NodeConfig.TypeNodeConfig.PropertyTypePlace:

                                #region ТипСвойстваЭлемента

                                while (true)
                                {
                                    // On later passes this re-reads the item the do-while stopped
                                    // on, which is the first property of the next parent place
                                    // type.
                                    typeProperty = (BDConfigTepl.Dictionary.TypePlaceAdditionProperty)InsertList[i_obj];
                                    // The lists are cleared on every pass, so each
                                    // InsertPropertyTypePlc call carries only the rows of one
                                    // parent.
                                    col_Name.Clear();
                                    col_Comment.Clear();
                                    col_Type.Clear();
                                    col_Value.Clear();
                                    canWrite = new List<bool>();
                                    // Where this pass starts in InsertList; the ids returned for
                                    // the pass are written back from this position onward.
                                    firstIndex = i_obj;
                                    // One InsertPropertyTypePlc call may only carry properties of
                                    // a single place type, so the run below stops at the first
                                    // item with another parent. The parent's id is read here. When
                                    // the place type is itself new, its PlaceType item must come
                                    // earlier in InsertList, where that case stores the id it was
                                    // given.
                                    parentId = typeProperty.ParentPropertysType.ParentTepePlaceNode.id;
                                    // Each pass of this do-while adds one property. It always runs
                                    // at least once, so every call below sends at least one row.
                                    do
                                    {
                                        col_Name.Add(typeProperty.DisplayName);
                                        col_Comment.Add(typeProperty.Comment);
                                        // The value type enum goes out as its number in text; a
                                        // TypeValue whose underlying value is 3 is sent as "3".
                                        col_Type.Add(((int)typeProperty.TypeValue).ToString());
                                        canWrite.Add(typeProperty.CanWrite);
                                        // Commas become dots before storing, so a default entered
                                        // as "1,5" is written as "1.5". Every comma is replaced,
                                        // not only a decimal one, so "1,2,3" becomes "1.2.3".
                                        str = typeProperty.DefaultValue.Replace(',', '.');
                                        col_Value.Add(str);
                                        // The look-ahead below replaces typeProperty only when the
                                        // next item has the same typ, so the parent test in the
                                        // loop condition sees the next property's parent and not
                                        // this one's.
                                        i_obj++;
                                        if (i_obj < count)
                                        {
                                            obj = (NodeConfig)InsertList[i_obj];
                                            if (obj.typ == NodeConfig.TypeNodeConfig.PropertyTypePlace)
                                            {
                                                typeProperty = (BDConfigTepl.Dictionary.TypePlaceAdditionProperty)InsertList[i_obj];
                                            }
                                        }
                                    }
                                    while (obj.typ == NodeConfig.TypeNodeConfig.PropertyTypePlace && i_obj < count && typeProperty.ParentPropertysType.ParentTepePlaceNode.id == parentId);
                                    // The four arrays are aligned: element k of each belongs to
                                    // the property at InsertList[firstIndex + k].
                                    sAry = (string[])col_Name.ToArray(typeof(string));
                                    sComments = (string[])col_Comment.ToArray(typeof(string));
                                    sTypes = (string[])col_Type.ToArray(typeof(string));
                                    sValues = (string[])col_Value.ToArray(typeof(string));
                                    // Ids are matched to items by position: id[j] goes to
                                    // InsertList[firstIndex + j]. This works only because the run
                                    // is contiguous and the ids are taken to come back in input
                                    // order. A null result ends the save, and ids already set by
                                    // earlier runs stay set.
                                    id = InsertPropertyTypePlc(sAry, sComments, sTypes, sValues, parentId, canWrite.ToArray());
                                    // A null id array ends the save; properties written by earlier
                                    // passes keep the ids they were given.
                                    if (id == null)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // The loop runs over the number of names sent, so it relies on
                                    // id having at least that many entries.
                                    for (j = 0; j < sAry.Length; j++)
                                    {
                                        ((BDConfigTepl.Dictionary.TypePlaceAdditionProperty)InsertList[firstIndex + j]).id = id[j];
                                    }
                                    // This continues the outer while when the run stopped on a
                                    // property of another parent. With items A and B under place
                                    // type 5 and C under place type 8, the first pass sends A and
                                    // B with 5, and this continue sends C with 8.
                                    if (obj.typ == NodeConfig.TypeNodeConfig.PropertyTypePlace && i_obj < count)
                                    {
                                        continue;
                                    }
                                    // Reached when the next item is of another kind or the list
                                    // has ended.
                                    break;
                                }
                                break;

                            #endregion ТипСвойстваЭлемента
                            // Places are split in two: each place with children goes out at once
                            // through InsertPlaceWithChildren, and the rest are gathered and sent
                            // together in one InsertAssessmentPlace call.
                            case NodeConfig.TypeNodeConfig.Place:

                                #region Пункт

                                // All six lists are cleared together so their entries stay aligned
                                // by position; col_Objects holds the node objects that match the
                                // text columns.
                                col_Objects.Clear();
                                col_Name.Clear();
                                col_Comment.Clear();
                                col_Type.Clear();
                                col_Marks.Clear();
                                col_ParentIds.Clear();
                                // A plain cast of the first place; the look-ahead below casts only
                                // after checking typ.
                                place = (BDConfigTepl.Assessment.Node)InsertList[i_obj];
                                // The run goes on while the next item's typ is Place; the do form
                                // takes the current item first without testing it.
                                do
                                {
                                    // A place that has children is written right away on its own.
                                    // Places without children are collected and inserted together
                                    // after the run ends. Within one run, places with children
                                    // therefore reach the database before childless places listed
                                    // ahead of them.
                                    if (place.ChildNodes.Length > 0)
                                    {
                                        /// пункт с вложенными элементами записывается отдельно
                                        try
                                        {
                                            // Any exception from this call, of any type, ends the
                                            // save with Error. Places with children written
                                            // earlier in the run stay written.
                                            InsertPlaceWithChildren(place);
                                        }
                                        catch
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                    else
                                    {
                                        // Only childless places join the batch, and their node
                                        // object goes in so InsertAssessmentPlace can reach each
                                        // of them.
                                        col_Objects.Add(place);
                                        col_Name.Add(place.NamePlace);
                                        col_Comment.Add(place.Comment);
                                        // The place type id is sent as text; TypePlace must be
                                        // set, or this throws NullReferenceException, which Save
                                        // does not catch.
                                        col_Type.Add(place.TypePlace.id.ToString());
                                        // Every batched place gets the same mark text.
                                        col_Marks.Add("Нет");
                                        // ParentNode must be set. A parent inserted earlier in
                                        // this save already carries the id it was given, so that
                                        // id is what is sent here.
                                        col_ParentIds.Add(place.ParentNode.id.ToString());
                                    }
                                    // The cursor advances for places with and without children, so
                                    // both kinds are consumed by this run.
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)InsertList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.Place)
                                        {
                                            place = (BDConfigTepl.Assessment.Node)InsertList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.Place && i_obj < count);
                                // When every place of the run had children, col_Objects is empty
                                // and the batch call is skipped.
                                if (col_Objects.Count > 0)
                                /// если пункты есть то вставляем их в БД
                                {
                                    // Places with children in this run were already written before
                                    // this batch is sent.
                                    try
                                    {
                                        // Only AssessmentPlaceInsertException is turned into Error
                                        // here. Any other exception leaves Save altogether.
                                        InsertAssessmentPlace(col_Objects, col_Name, col_Comment, col_Type, col_Marks, col_ParentIds);
                                    }
                                    catch (AssessmentPlaceInsertException)
                                    {
                                        // Places with children written earlier in the run stay
                                        // written after this return.
                                        return StorageResponce.Error;
                                    }
                                }
                                // Only batched places are checked. When every place in the run had
                                // children, the array is empty, Any returns false and the save
                                // goes on. If IsNotReadyNode returns true for any batched place
                                // after a successful insert, the whole save still ends with Error.
                                if (col_Objects.ToArray().Any(IsNotReadyNode))
                                {
                                    // The readiness check fails the save after the batch has been
                                    // stored, so the places stay written.
                                    return StorageResponce.Error;
                                }
                                // The switch ends with i_obj on the first item that is not a
                                // Place, or at count.
                                break;

                            #endregion Пункт
                            // Addition properties are inserted only once their owning place has an
                            // id, and InsertAdditionPlaceProperties takes one place id per call.
                            case NodeConfig.TypeNodeConfig.AssessmentAdditionProperty:

                                #region ДополнительноеСвойствоЭлемента

                                // A plain cast, so the item must be an AdditionPropertyConfig even
                                // when its typ already says so.
                                additionConfig = (AdditionPropertyConfig)InsertList[i_obj];
                                // The config wraps the property, and every later read in this case
                                // goes through the returned AdditionProperty.
                                additional_property = additionConfig.GetAdditionProperty();
                                // The owner's id decides both whether this property is written now
                                // and which following properties join the same call.
                                parentId = additional_property.Parent.id;
                                // A property whose owning place has no positive id is not written
                                // in this pass. The else branch steps over that one item alone.
                                // Properties are grouped by owner, so one
                                // InsertAdditionPlaceProperties call always covers a single place.
                                if (parentId > 0)
                                {
                                    // Cleared per run; col_Properties keeps the property objects
                                    // in the same order as the ids and values sent.
                                    col_ID.Clear();
                                    col_Value.Clear();
                                    col_Properties.Clear();
                                    do
                                    {
                                        // Each property sends its type id as text, so TypeProp
                                        // must be set.
                                        col_ID.Add(additional_property.TypeProp.id.ToString());
                                        col_Value.Add(additional_property.ValueString);
                                        col_Properties.Add(additional_property);
                                        // As in the other look-ahead loops, additional_property
                                        // changes only when the next item is also an addition
                                        // property, so the owner test compares the next property's
                                        // parent.
                                        i_obj++;
                                        if (i_obj < count)
                                        {
                                            obj = (NodeConfig)InsertList[i_obj];
                                            if (obj.typ == NodeConfig.TypeNodeConfig.AssessmentAdditionProperty)
                                            {
                                                additionConfig = (AdditionPropertyConfig)InsertList[i_obj];
                                                additional_property = additionConfig.GetAdditionProperty();
                                            }
                                        }
                                    }
                                    while (obj.typ == NodeConfig.TypeNodeConfig.AssessmentAdditionProperty && i_obj < count && parentId == additional_property.Parent.id);
                                    // Ids and values go out as two aligned text arrays.
                                    sIds = (string[])col_ID.ToArray(typeof(string));
                                    sValues = (string[])col_Value.ToArray(typeof(string));
                                    if (col_ID.Count > 0)
                                    {
                                        // Any exception from the insert or from the file writes
                                        // ends the save with Error. Properties handled before the
                                        // failure keep the ids already assigned to them.
                                        try
                                        {
                                            // The call receives one owner id for every row of the
                                            // run.
                                            ids = InsertAdditionPlaceProperties(parentId, sIds, sValues);
                                            if (ids == null)
                                            {
                                                // A null result ends the save before any id is
                                                // written back for this run.
                                                return StorageResponce.Error;
                                            }
                                            // ids[j] is matched to col_Properties[j] by position,
                                            // so the returned ids must follow the order the values
                                            // were sent in.
                                            for (j = 0; j < col_Properties.Count; j++)
                                            {
                                                // Walks the properties in the order they were sent,
                                                // matching the order of ids.
                                                additional_property = (BDConfigTepl.Assessment.AdditionProperty)col_Properties[j];
                                                additional_property.id = ids[j];
                                                // A file chosen for the property is written as
                                                // separate data only after the row has its id. It is
                                                // then removed from LoadFiles so it is not written a
                                                // second time. A file whose property value is empty
                                                // stays in LoadFiles.
                                                if (additional_property.Parent.LoadFiles.ContainsKey(additional_property) && additional_property.ValueString != string.Empty)
                                                {
                                                    // The file content kept in LoadFiles goes out under
                                                    // the property's new id.
                                                    UpdateAdditionPlaceProperties_data(additional_property.id, additional_property.Parent.LoadFiles[additional_property]);
                                                    additional_property.Parent.LoadFiles.Remove(additional_property);
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            // This catch also covers the file writes and the id
                                            // copy, so an exception in either one ends the save
                                            // with Error.
                                            return StorageResponce.Error;
                                        }
                                    }
                                }
                                else
                                {
                                    // Only this one property is stepped over; the next one reaches
                                    // this case again on the outer loop's next pass.
                                    i_obj++;
                                }
                                // i_obj now points at the first item after the run, or after the
                                // skipped property.
                                break;

                            #endregion ДополнительноеСвойствоЭлемента
                            // Resource parameters are batched into one InsertAssessmentParameters
                            // call, and their ranges are linked afterwards in one
                            // InsertRangesForParam call.
                            case NodeConfig.TypeNodeConfig.ParametrRes:

                                #region ПараметрРесурса

                                // Seven lists are cleared together so the batch columns stay
                                // aligned by position.
                                col_ParentIds.Clear();
                                col_GroupNames.Clear();
                                col_Type.Clear();
                                col_Comment.Clear();
                                col_Extra1.Clear();
                                col_Extra2.Clear();
                                col_ResParams.Clear();
                                // The first item is read with a plain cast and the following ones
                                // with as, so only the first must be of this class.
                                resParam = (BDConfigTepl.Assessment.ResourceParameter)InsertList[i_obj];
                                do
                                {
                                    // A parameter is sent only when its full chain is present:
                                    // group, group name, resource and owning node. A parameter
                                    // with a gap is stepped over with no error. It never enters
                                    // col_ResParams, so it gets no ranges either.
                                    if (resParam != null)
                                    {
                                        // The chain is walked one link at a time, and a null at
                                        // any link leaves the lists untouched for this parameter.
                                        resGroup = resParam.ParentResourceGroup;
                                        if (resGroup != null)
                                        {
                                            groupName = resGroup.DisplayName;
                                            if (groupName != null)
                                            {
                                                resource = resGroup.ParentResource;
                                                if (resource != null)
                                                {
                                                    resNode = resource.ParentNod;
                                                    if (resNode != null)
                                                    {
                                                        // The owning node's id goes out as text, one entry
                                                        // per parameter.
                                                        col_ParentIds.Add(resNode.id.ToString());
                                                        col_GroupNames.Add(groupName);
                                                        // The parameter's type id as text; Type must be set.
                                                        col_Type.Add(resParam.Type.id.ToString());
                                                        col_Comment.Add(resParam.Comment);
                                                        // On insert both extra columns come from stub. The
                                                        // update path sends "0" for them instead.
                                                        col_Extra1.Add(stub.ToString());
                                                        col_Extra2.Add(stub.ToString());
                                                        // Only parameters that reach this line are sent and
                                                        // have ranges linked.
                                                        col_ResParams.Add(resParam);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The cursor moves for every parameter, skipped ones included,
                                    // so a parameter with a broken chain never stalls the loop.
                                    i_obj++;
                                    resParam = null;
                                    if (i_obj < count)
                                    {
                                        // The run continues while the next item is a
                                        // ResourceParameter, whatever its typ says, and ends at
                                        // the first item of another class.
                                        resParam = InsertList[i_obj] as BDConfigTepl.Assessment.ResourceParameter;
                                    }
                                }
                                while (resParam != null);
                                // When every parameter of the run was skipped, no insert call is
                                // made.
                                if (col_Type.Count > 0)
                                {
                                    try
                                    {
                                        // The parameter objects travel with the columns, so the
                                        // insert can reach each one.
                                        InsertAssessmentParameters(col_ResParams, col_ParentIds, col_GroupNames, col_Type, col_Comment, col_Extra1, col_Extra2);
                                    }
                                    catch (AssessmentParametersInsertException)
                                    {
                                        // Only AssessmentParametersInsertException is caught here;
                                        // other exceptions leave Save.
                                        return StorageResponce.Error;
                                    }
                                }
                                // Ranges are linked after the insert, so they use whatever id the
                                // insert left on each parameter. Each parameter adds up to three
                                // pairs, one each for its user, metrological and contract value. A
                                // parameter with id 7, user range 3 and contract range 9 adds 7
                                // and 7 to idRanges and 3 and 9 to idValues. The two arrays always
                                // have equal length and stay aligned by position.
                                col_RangeParams = new ArrayList();
                                col_RangeValues = new ArrayList();
                                // Walks only the parameters that were sent, in send order.
                                foreach (BDConfigTepl.Assessment.ResourceParameter insertedParam in col_ResParams)
                                {
                                    if (insertedParam.UserValue != null)
                                    {
                                        // The parameter id here is whatever the insert left on the
                                        // object.
                                        col_RangeParams.Add(insertedParam.id);
                                        col_RangeValues.Add(insertedParam.UserValue.id);
                                    }
                                    if (insertedParam.MetrologicalValue != null)
                                    {
                                        col_RangeParams.Add(insertedParam.id);
                                        col_RangeValues.Add(insertedParam.MetrologicalValue.id);
                                    }
                                    if (insertedParam.ContractValue != null)
                                    {
                                        col_RangeParams.Add(insertedParam.id);
                                        col_RangeValues.Add(insertedParam.ContractValue.id);
                                    }
                                }
                                // Both lists are cast to int arrays, so every parameter and range
                                // id must be boxed as an int.
                                idRanges = (int[])col_RangeParams.ToArray(typeof(int));
                                idValues = (int[])col_RangeValues.ToArray(typeof(int));
                                // Range ids go first and parameter ids second. The call is made
                                // even when no parameter has a range, with two empty arrays. A
                                // false result ends the save.
                                if (InsertRangesForParam(idValues, idRanges) == false)
                                {
                                    return StorageResponce.Error;
                                }
                                // Reached only after the ranges are linked.
                                break;

                            #endregion ПараметрРесурса
                            // Connections are saved one by one through SaveConnectNode, which
                            // takes the whole node.
                            case NodeConfig.TypeNodeConfig.Connect:

                                #region Подключение

                                // The run continues while items are ConnectNode objects, and an
                                // item of another class ends it.
                                connectNode = InsertList[i_obj] as ConnectNode;
                                while (connectNode != null)
                                {
                                    try
                                    {
                                        // Each connection is saved in its own call. Only
                                        // ConnectionInsertException becomes Error here; any other
                                        // exception leaves Save with the lock released.
                                        SaveConnectNode(connectNode);
                                    }
                                    catch (ConnectionInsertException)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // The cursor advances only after a successful save, so a
                                    // failure leaves it on the failing connection.
                                    i_obj++;
                                    connectNode = null;
                                    if (i_obj < count)
                                    {
                                        connectNode = InsertList[i_obj] as ConnectNode;
                                    }
                                }
                                // The cursor rests on the first item that is not a ConnectNode, or
                                // at count.
                                break;

                            #endregion Подключение
                            // Configurations are collected into a single InsertConfigConnect call.
                            case NodeConfig.TypeNodeConfig.ConnectConfig:

                                #region ПодключениеКонфиг

                                // Four lists are cleared together; col_Items holds the
                                // configuration objects handed to the call.
                                col_Items.Clear();
                                col_ParentIds.Clear();
                                col_Name.Clear();
                                col_Comment.Clear();
                                // The first item is cast and the following ones use as, so the
                                // loop ends at the first item of another class.
                                connectConfig = (ConnectConfigNode)InsertList[i_obj];
                                while (connectConfig != null)
                                {
                                    // The object goes in beside its fields, at the same position.
                                    col_Items.Add(connectConfig);
                                    // ParentConnect must be set. The configuration is stored under
                                    // its id, boxed as whatever type id has.
                                    col_ParentIds.Add(connectConfig.ParentConnect.id);
                                    // Name and comment land at the same position as the parent id.
                                    col_Name.Add(connectConfig.Name);
                                    col_Comment.Add(connectConfig.Comment);
                                    i_obj++;
                                    connectConfig = null;
                                    if (i_obj < count)
                                    {
                                        connectConfig = InsertList[i_obj] as ConnectConfigNode;
                                    }
                                }
                                // Holds whenever the first item's cast succeeded, since that item
                                // is always added.
                                if (col_Name.Count > 0)
                                {
                                    try
                                    {
                                        // The call receives the objects and their columns as
                                        // ArrayLists, not as typed arrays.
                                        InsertConfigConnect(col_Items, col_ParentIds, col_Name, col_Comment);
                                    }
                                    catch (ConfigurationInsertException)
                                    {
                                        // Only ConfigurationInsertException becomes Error; other
                                        // exceptions leave Save.
                                        return StorageResponce.Error;
                                    }
                                }
                                break;

                            #endregion ПодключениеКонфиг
                            // Devices are collected into a single InsertDevice call.
                            case NodeConfig.TypeNodeConfig.Device:

                                #region Устройство

                                // Six lists are cleared together so each device's columns sit at
                                // the same index.
                                col_Devices.Clear();
                                col_Type.Clear();
                                col_Items.Clear();
                                col_Numbers.Clear();
                                col_Comment.Clear();
                                col_Objects.Clear();
                                device = InsertList[i_obj] as DeviceNode;
                                while (device != null)
                                {
                                    col_Devices.Add(device);
                                    // TypDev is added boxed as it is; the update case converts it
                                    // to text instead.
                                    col_Type.Add(device.TypDev);
                                    // The configuration's id; a configuration inserted earlier in
                                    // this save already carries its new id.
                                    col_Items.Add(device.ParentConfigNode.id);
                                    // The device number as Numbe returns it.
                                    col_Numbers.Add(device.Numbe);
                                    col_Comment.Add(device.Comment);
                                    // The place id is reached through configuration, connection,
                                    // connection container and place. A null link anywhere throws
                                    // NullReferenceException, which Save does not catch. Each
                                    // device is sent both its configuration id and this place id.
                                    col_Objects.Add(device.ParentConfigNode.ParentConnect.ParentConnects.ParentPlaceNode.id);
                                    i_obj++;
                                    device = null;
                                    if (i_obj < count)
                                    {
                                        device = InsertList[i_obj] as DeviceNode;
                                    }
                                }
                                // No call is made when the first item was not a DeviceNode and
                                // nothing was collected.
                                if (col_Devices.Count > 0)
                                {
                                    try
                                    {
                                        // Only DeviceInsertException becomes Error. Other
                                        // exceptions from the batch insert leave Save.
                                        InsertDevice(col_Devices, col_Type, col_Items, col_Numbers, col_Comment, col_Objects);
                                    }
                                    catch (DeviceInsertException)
                                    {
                                        return StorageResponce.Error;
                                    }
                                }
                                // The cursor rests on the first item that is not a DeviceNode.
                                break;

                            #endregion Устройство
                            // Sensor types are inserted one call per item, each returning its own
                            // id.
                            case NodeConfig.TypeNodeConfig.SensorType:

                                #region ТипСенсора

                                // An item of another class leaves typeSensor null, so the loop
                                // ends without touching it.
                                typeSensor = InsertList[i_obj] as BDConfigTepl.Dictionary.TypeSensor;
                                while (typeSensor != null)
                                {
                                    // A negative id means failure and ends the save. Sensor types
                                    // inserted earlier in the run keep their ids.
                                    newId = InsertTypeSensor(typeSensor.DisplayName, typeSensor.Comment, typeSensor.FirstValue, typeSensor.SecondValue, typeSensor.ThirdValue);
                                    // A negative value is the failure signal InsertTypeSensor
                                    // gives.
                                    if (newId < 0)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // The id is written onto the object before its flag is
                                    // cleared.
                                    typeSensor.id = newId;
                                    // Sensor types are marked unchanged right after their insert.
                                    // Most other kinds inserted in this phase leave IsChanged
                                    // alone.
                                    typeSensor.IsChanged = false;
                                    i_obj++;
                                    typeSensor = null;
                                    if (i_obj < count)
                                    {
                                        typeSensor = InsertList[i_obj] as BDConfigTepl.Dictionary.TypeSensor;
                                    }
                                }
                                // The run ends at the first item that is not a TypeSensor.
                                break;

                            #endregion ТипСенсора
                            // Concentrator nodes are each saved by their own call, through
                            // SaveUspdNode or SaveUspdNode2 depending on their class.
                            case NodeConfig.TypeNodeConfig.USPD:

                                #region УСПД

                                // A run of USPDNode is followed by a run of USPDNode2 in the same
                                // case. If the first item is a USPDNode2, the first loop does
                                // nothing and the second loop handles it. A USPDNode2 run is
                                // handled here only when it starts the run or directly follows the
                                // USPDNode items.
                                uspd = InsertList[i_obj] as USPDNode;
                                while (uspd != null)
                                {
                                    try
                                    {
                                        // SaveUspdNode receives the whole node.
                                        SaveUspdNode(uspd);
                                    }
                                    catch (USPDInsertException)
                                    {
                                        // USPDInsertException is the only exception turned into
                                        // Error, for both node kinds.
                                        return StorageResponce.Error;
                                    }
                                    // The cursor moves on only after the node was saved.
                                    i_obj++;
                                    uspd = null;
                                    if (i_obj < count)
                                    {
                                        uspd = InsertList[i_obj] as USPDNode;
                                    }
                                }
                                // After the first run i_obj may already be at the end of the list.
                                // This test keeps the index below from going out of range.
                                if (i_obj < InsertList.Count)
                                {
                                    // USPDNode2 items are read with as, so if the next item is of
                                    // another class this loop does not run.
                                    uspd2 = InsertList[i_obj] as USPDNode2;
                                    while (uspd2 != null)
                                    {
                                        try
                                        {
                                            // SaveUspdNode2 also takes the whole node.
                                            SaveUspdNode2(uspd2);
                                        }
                                        catch (USPDInsertException)
                                        {
                                            return StorageResponce.Error;
                                        }
                                        i_obj++;
                                        uspd2 = null;
                                        if (i_obj < count)
                                        {
                                            uspd2 = InsertList[i_obj] as USPDNode2;
                                        }
                                    }
                                }
                                // After both runs the cursor rests on the first item that is
                                // neither kind.
                                break;

                            #endregion УСПД
                            // Contingency patterns go out in one call with six aligned columns,
                            // and the returned ids are written back.
                            case NodeConfig.TypeNodeConfig.PatternContingency:

                                #region ШаблонАварии

                                // These lists are recreated rather than cleared. Later cases that
                                // call Clear work on the new lists, with the same effect.
                                col_Nodes = new ArrayList();
                                col_Name = new ArrayList();
                                col_Comment = new ArrayList();
                                col_Actions = new ArrayList();
                                col_Accident = new ArrayList();
                                col_Norm = new ArrayList();
                                col_Intervals = new ArrayList();
                                // The run continues while items are PatternContingency objects.
                                pattern = InsertList[i_obj] as BDConfigTepl.Dictionary.PatternContingency;
                                while (pattern != null)
                                {
                                    // col_Nodes keeps the objects so the returned ids can be
                                    // written back to them.
                                    col_Nodes.Add(pattern);
                                    col_Name.Add(pattern.DisplayName);
                                    col_Comment.Add(pattern.Comment);
                                    // ActionValue is stored as 1 or 0.
                                    col_Actions.Add(pattern.ActionValue ? 1 : 0);
                                    // Accident text, norm text and checking interval each sit at
                                    // the pattern's index.
                                    col_Accident.Add(pattern.AccidentComment);
                                    col_Norm.Add(pattern.NormComment);
                                    col_Intervals.Add(pattern.CheckingInterval);
                                    i_obj++;
                                    pattern = null;
                                    if (i_obj < count)
                                    {
                                        pattern = InsertList[i_obj] as BDConfigTepl.Dictionary.PatternContingency;
                                    }
                                }
                                // No call is made when nothing was collected.
                                if (col_Nodes.Count > 0)
                                {
                                    // Names and comments become string arrays, with null entries
                                    // kept as null.
                                    sAry = (string[])col_Name.ToArray(typeof(string));
                                    sComments = (string[])col_Comment.ToArray(typeof(string));
                                    // ToArray(typeof(int)) throws InvalidCastException unless
                                    // every boxed element is exactly an int, so CheckingInterval
                                    // must stay an int. The same rule applies to every typed
                                    // ToArray in this method.
                                    idActions = (int[])col_Actions.ToArray(typeof(int));
                                    sAccident = (string[])col_Accident.ToArray(typeof(string));
                                    sNorm = (string[])col_Norm.ToArray(typeof(string));
                                    idIntervals = (int[])col_Intervals.ToArray(typeof(int));
                                    // Ids come back in the order the patterns were sent and are
                                    // copied onto them by position. A null result ends the save.
                                    ids = InsertPatternContingencies(sAry, sComments, idActions, sAccident, sNorm, idIntervals);
                                    // Patterns inserted in earlier runs of this save keep their
                                    // ids after this return.
                                    if (ids == null)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // The copy loop runs over col_Nodes, so ids needs at least as
                                    // many entries as patterns sent.
                                    for (j = 0; j < col_Nodes.Count; j++)
                                    {
                                        ((BDConfigTepl.Dictionary.PatternContingency)col_Nodes[j]).id = ids[j];
                                    }
                                }
                                // The cursor now points past the last pattern of the run.
                                break;

                            #endregion ШаблонАварии
                            // Analytics nodes go out in one InsertAnalyticRanges call, and their
                            // new ids are copied back.
                            case NodeConfig.TypeNodeConfig.BaseAnalytics:

                                #region Аналитика

                                col_Nodes = new ArrayList();
                                col_Name = new ArrayList();
                                col_Type = new ArrayList();
                                col_Minimum = new ArrayList();
                                col_Maximum = new ArrayList();
                                col_Contract = new ArrayList();
                                // Read with as, so the run stops at the first item of another
                                // class.
                                analytics = InsertList[i_obj] as BaseAnalyticsNode;
                                while (analytics != null)
                                {
                                    col_Nodes.Add(analytics);
                                    col_Name.Add(analytics.DisplayName);
                                    // The enum goes as its underlying number, boxed as int, which
                                    // the int array cast below needs.
                                    col_Type.Add((int)analytics.TypeAnalyticsParameter);
                                    // Minimum, maximum and contract are added side by side, so
                                    // index k of each belongs to col_Nodes[k].
                                    col_Minimum.Add(analytics.Minimum);
                                    col_Maximum.Add(analytics.Maximum);
                                    col_Contract.Add(analytics.Contract);
                                    i_obj++;
                                    analytics = null;
                                    if (i_obj < count)
                                    {
                                        analytics = InsertList[i_obj] as BaseAnalyticsNode;
                                    }
                                }
                                // Skipped when the first item was not a BaseAnalyticsNode.
                                if (col_Nodes.Count > 0)
                                {
                                    // Names become a string array and types an int array, in the
                                    // order the call takes them.
                                    sAry = (string[])col_Name.ToArray(typeof(string));
                                    idTypes = (int[])col_Type.ToArray(typeof(int));
                                    // Minimum, Maximum and Contract must each be boxed as exactly
                                    // double. A float or decimal value would make this cast throw.
                                    minimum = (double[])col_Minimum.ToArray(typeof(double));
                                    maximum = (double[])col_Maximum.ToArray(typeof(double));
                                    contract = (double[])col_Contract.ToArray(typeof(double));
                                    // Ids are copied back onto the analytics nodes by position. A
                                    // null result ends the save.
                                    ids = InsertAnalyticRanges(sAry, idTypes, minimum, maximum, contract);
                                    // Analytics nodes from earlier runs keep their ids after this
                                    // return.
                                    if (ids == null)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // Each returned id goes to the node at the same index.
                                    for (j = 0; j < col_Nodes.Count; j++)
                                    {
                                        ((BaseAnalyticsNode)col_Nodes[j]).id = ids[j];
                                    }
                                }
                                break;

                            #endregion Аналитика
                            // Device contingency patterns go out in one call with four text
                            // columns.
                            case NodeConfig.TypeNodeConfig.DevicePatternContingency:

                                #region ШаблонаварииУстройства

                                col_Nodes = new ArrayList();
                                col_Name = new ArrayList();
                                col_Comment = new ArrayList();
                                col_Accident = new ArrayList();
                                col_Norm = new ArrayList();
                                // Read with as, like the other batched kinds.
                                devPattern = InsertList[i_obj] as BDConfigTepl.Dictionary.DevicePatternContingency;
                                while (devPattern != null)
                                {
                                    // The object and its four texts are added at the same index.
                                    col_Nodes.Add(devPattern);
                                    col_Name.Add(devPattern.DisplayName);
                                    col_Comment.Add(devPattern.Comment);
                                    col_Accident.Add(devPattern.AccidentComment);
                                    col_Norm.Add(devPattern.NormComment);
                                    i_obj++;
                                    devPattern = null;
                                    if (i_obj < count)
                                    {
                                        devPattern = InsertList[i_obj] as BDConfigTepl.Dictionary.DevicePatternContingency;
                                    }
                                }
                                // No call is made when nothing was collected.
                                if (col_Nodes.Count > 0)
                                {
                                    // The four text columns become arrays in the order the call
                                    // takes them: names, comments, accident texts and norm texts.
                                    sAry = (string[])col_Name.ToArray(typeof(string));
                                    sComments = (string[])col_Comment.ToArray(typeof(string));
                                    sAccident = (string[])col_Accident.ToArray(typeof(string));
                                    sNorm = (string[])col_Norm.ToArray(typeof(string));
                                    // Device patterns are inserted in one call and their ids
                                    // copied back by position. A null result ends the save.
                                    ids = InsertDevicePatternContingencies(sAry, sComments, sAccident, sNorm);
                                    // A null result ends the save before any id is written back.
                                    if (ids == null)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // The loop is bounded by col_Nodes, so ids must cover every
                                    // pattern sent.
                                    for (j = 0; j < col_Nodes.Count; j++)
                                    {
                                        ((BDConfigTepl.Dictionary.DevicePatternContingency)col_Nodes[j]).id = ids[j];
                                    }
                                }
                                break;

                            #endregion ШаблонаварииУстройства
                            // Sensors are collected and passed as one typed array to
                            // SaveFirstSensors.
                            case NodeConfig.TypeNodeConfig.FirstDev:

                                #region Датчик

                                // A fresh list per run holds only sensor objects.
                                col_Nodes = new ArrayList();
                                // Read with as; the run ends at the first item of another class.
                                sensor = InsertList[i_obj] as BDConfigTepl.PropertysDevices.FirstSensor;
                                while (sensor != null)
                                {
                                    // Only the object is stored; SaveFirstSensors reads its fields
                                    // itself.
                                    col_Nodes.Add(sensor);
                                    i_obj++;
                                    sensor = null;
                                    if (i_obj < count)
                                    {
                                        sensor = InsertList[i_obj] as BDConfigTepl.PropertysDevices.FirstSensor;
                                    }
                                }
                                // All sensors of the run are saved in one call, whichever device
                                // they belong to. Any result other than Ok ends the save.
                                if (SaveFirstSensors((BDConfigTepl.PropertysDevices.FirstSensor[])col_Nodes.ToArray(typeof(BDConfigTepl.PropertysDevices.FirstSensor))) != StorageResponce.Ok)
                                {
                                    // The status is compared with Ok, so any other value, not only
                                    // Error, fails the save.
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion Датчик
                            // Contingencies are sent in one InsertContingencies call built from
                            // five arrays.
                            case NodeConfig.TypeNodeConfig.ContingencyNode:

                                #region Нарушение

                                // A typed list, so the later loops read ContingencyNode members
                                // without casts.
                                col_Contingencies = new List<ContingencyNode>();
                                contingency = InsertList[i_obj] as ContingencyNode;
                                while (contingency != null)
                                {
                                    col_Contingencies.Add(contingency);
                                    i_obj++;
                                    contingency = null;
                                    if (i_obj < count)
                                    {
                                        contingency = InsertList[i_obj] as ContingencyNode;
                                    }
                                }
                                if (col_Contingencies.Count > 0)
                                {
                                    // The five arrays are sized to the run, and one value of j
                                    // fills one slot in each.
                                    idPatterns = new int[col_Contingencies.Count];
                                    sAry = new string[col_Contingencies.Count];
                                    idParents = new int[col_Contingencies.Count];
                                    autostart = new int[col_Contingencies.Count];
                                    logging = new int[col_Contingencies.Count];
                                    // j restarts at 0 for the fill loop.
                                    j = 0;
                                    foreach (ContingencyNode newContingency in col_Contingencies)
                                    {
                                        // Pattern.id and ParentParametr.id are read here. When the
                                        // pattern is new in the same save, the PatternContingency
                                        // case must run first so its id is already set on the
                                        // object.
                                        idPatterns[j] = newContingency.Pattern.id;
                                        // Each contingency gets an empty string in this column.
                                        sAry[j] = string.Empty;
                                        // ParentParametr must be set; its id ties the contingency
                                        // to its parameter.
                                        idParents[j] = newContingency.ParentParametr.id;
                                        // Booleans go out as 1 for true and 0 for false.
                                        autostart[j] = newContingency.Autostart ? 1 : 0;
                                        logging[j] = newContingency.Logging ? 1 : 0;
                                        j++;
                                    }
                                    // All contingencies of the run go out in one call, each with
                                    // an empty text slot. The returned ids are written back in the
                                    // order the contingencies were sent.
                                    ids = InsertContingencies(idPatterns, idParents, sAry, autostart, logging);
                                    // On null nothing is written back to this run.
                                    if (ids == null)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // j restarts so the second walk follows the same order as the
                                    // fill loop.
                                    j = 0;
                                    foreach (ContingencyNode savedContingency in col_Contingencies)
                                    {
                                        savedContingency.id = ids[j];
                                        j++;
                                    }
                                }
                                // The cursor now points past the run.
                                break;

                            #endregion Нарушение
                            // Sensor properties are passed as one array to
                            // SaveFirstSensorProperties.
                            case NodeConfig.TypeNodeConfig.PropertyFistSensor:

                                #region ДатчикСвойство

                                // A typed list built per run.
                                col_FirstProps = new List<BDConfigTepl.PropertysDevices.ProppertyFirstSensor>();
                                // Read with as, so only ProppertyFirstSensor objects join the run.
                                propFirst = InsertList[i_obj] as BDConfigTepl.PropertysDevices.ProppertyFirstSensor;
                                while (propFirst != null)
                                {
                                    col_FirstProps.Add(propFirst);
                                    i_obj++;
                                    propFirst = null;
                                    if (i_obj < count)
                                    {
                                        propFirst = InsertList[i_obj] as BDConfigTepl.PropertysDevices.ProppertyFirstSensor;
                                    }
                                }
                                // Sensor properties are saved in one call for the whole run.
                                if (SaveFirstSensorProperties(col_FirstProps.ToArray()) != StorageResponce.Ok)
                                {
                                    // Any status other than Ok ends the save.
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ДатчикСвойство
                            // Device properties are passed as one array to
                            // SaveSecondDeviceProperties.
                            case NodeConfig.TypeNodeConfig.PropertySecodDivace:

                                #region ДатчикСвойствоУзла

                                // A typed list built per run.
                                col_SecondProps = new List<BDConfigTepl.PropertysDevices.ProppertySecondDevice>();
                                propSecond = InsertList[i_obj] as BDConfigTepl.PropertysDevices.ProppertySecondDevice;
                                while (propSecond != null)
                                {
                                    col_SecondProps.Add(propSecond);
                                    i_obj++;
                                    propSecond = null;
                                    if (i_obj < count)
                                    {
                                        propSecond = InsertList[i_obj] as BDConfigTepl.PropertysDevices.ProppertySecondDevice;
                                    }
                                }
                                // Device properties are saved in one call for the whole run.
                                if (SaveSecondDeviceProperties(col_SecondProps.ToArray()) != StorageResponce.Ok)
                                {
                                    // Any status other than Ok ends the save.
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ДатчикСвойствоУзла
                            // Users are saved together first, and each user's group membership
                            // afterwards when flagged.
                            case NodeConfig.TypeNodeConfig.UserIASKUE:

                                #region ПользовательИАСКУЭ

                                // Collected into an ArrayList and turned into a typed array below.
                                col_Nodes = new ArrayList();
                                userNode = InsertList[i_obj] as UserNode;
                                while (userNode != null)
                                {
                                    col_Nodes.Add(userNode);
                                    i_obj++;
                                    userNode = null;
                                    if (i_obj < count)
                                    {
                                        userNode = InsertList[i_obj] as UserNode;
                                    }
                                }
                                // The typed ToArray would throw for an element that is not a
                                // UserNode; the as reads above add only UserNode objects.
                                users = (UserNode[])col_Nodes.ToArray(typeof(UserNode));
                                // SaveUsers handles the whole run, and a non-Ok status ends the
                                // save before any group step.
                                if (SaveUsers(users) != StorageResponce.Ok)
                                {
                                    return StorageResponce.Error;
                                }
                                // Group membership of new users is written only after SaveUsers
                                // succeeded for the whole run. Flags are cleared one user at a
                                // time. After a failure, users handled earlier keep their flag
                                // cleared and the rest keep theirs set.
                                foreach (UserNode newUser in users)
                                {
                                    // Only users flagged with changed groups get the extra call.
                                    if (newUser.IsGroupsChanged)
                                    {
                                        if (StorageResponce.Ok == SaveUserGroupsForUser(newUser))
                                        {
                                            newUser.IsGroupsChanged = false;
                                        }
                                        else
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                }
                                // The cursor rests past the run of users.
                                break;

                            #endregion ПользовательИАСКУЭ
                            // Groups are saved together, then each group's three dependent sets
                            // when flagged.
                            case NodeConfig.TypeNodeConfig.UserGroupIASKUE:

                                #region ГруппаПользователейИАСКУЭ

                                // Collected and converted to a typed array, as for users.
                                col_Nodes = new ArrayList();
                                userGroup = InsertList[i_obj] as UserGroupNode;
                                while (userGroup != null)
                                {
                                    col_Nodes.Add(userGroup);
                                    i_obj++;
                                    userGroup = null;
                                    if (i_obj < count)
                                    {
                                        userGroup = InsertList[i_obj] as UserGroupNode;
                                    }
                                }
                                // Cast to UserGroupNode[], in the order read.
                                userGroups = (UserGroupNode[])col_Nodes.ToArray(typeof(UserGroupNode));
                                // A non-Ok status ends the save before any dependent set is
                                // written.
                                if (SaveUserGroups(userGroups) != StorageResponce.Ok)
                                {
                                    return StorageResponce.Error;
                                }
                                // Each of the three dependent sets of a group is saved only when
                                // its own flag is set. Each flag is cleared only after its save
                                // succeeds. A failure returns at once, leaving the flags of later
                                // sets and later groups as they were.
                                foreach (UserGroupNode newGroup in userGroups)
                                {
                                    // Resource parameter links come first, then places, then
                                    // pattern reports, always in this order.
                                    if (newGroup.IsDependChanged)
                                    {
                                        if (StorageResponce.Ok == SaveUserGroupResourceParams(newGroup))
                                        {
                                            newGroup.IsDependChanged = false;
                                        }
                                        else
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                    if (newGroup.IsPlacesChanged)
                                    {
                                        if (StorageResponce.Ok == SaveUserGroupPlaces(newGroup))
                                        {
                                            newGroup.IsPlacesChanged = false;
                                        }
                                        else
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                    if (newGroup.IsPaternRepChanged)
                                    {
                                        if (StorageResponce.Ok == SaveUserGroupPaternReps(newGroup))
                                        {
                                            newGroup.IsPaternRepChanged = false;
                                        }
                                        else
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                }
                                // The cursor rests past the run of groups.
                                break;

                            #endregion ГруппаПользователейИАСКУЭ
                            // Device contingency codes are saved in one SaveDeviceContingencyCodes
                            // call.
                            case NodeConfig.TypeNodeConfig.DeviceContingencyCode:

                                #region КодыАварийУстройства

                                // Collected into an ArrayList, then turned into a typed array.
                                col_Nodes = new ArrayList();
                                devCode = InsertList[i_obj] as BDConfigTepl.Dictionary.TypeDeviceContingencyCode;
                                while (devCode != null)
                                {
                                    col_Nodes.Add(devCode);
                                    i_obj++;
                                    devCode = null;
                                    if (i_obj < count)
                                    {
                                        devCode = InsertList[i_obj] as BDConfigTepl.Dictionary.TypeDeviceContingencyCode;
                                    }
                                }
                                // The same array is saved and then walked to mark each code.
                                devCodes = (BDConfigTepl.Dictionary.TypeDeviceContingencyCode[])col_Nodes.ToArray(typeof(BDConfigTepl.Dictionary.TypeDeviceContingencyCode));
                                if (SaveDeviceContingencyCodes(devCodes) != StorageResponce.Ok)
                                {
                                    // On failure no code of the run is marked.
                                    return StorageResponce.Error;
                                }
                                // SaveDeviceContingencyCodes returns only a status, so no row id
                                // is known here. int.MaxValue is written to every code of the run
                                // instead.
                                foreach (BDConfigTepl.Dictionary.TypeDeviceContingencyCode savedCode in devCodes)
                                {
                                    /// подтверждаем успешное добавление
                                    savedCode.id = int.MaxValue;
                                }
                                // The cursor rests past the run of codes.
                                break;

                            #endregion КодыАварийУстройства
                            // Tasks are split by owner into plain tasks and concentrator tasks,
                            // and each kind is sent through its own insert call.
                            case NodeConfig.TypeNodeConfig.TaskItem:

                                #region ЗаписьЗадания

                                // Two separate sets of lists are built per run, one for each
                                // insert call.
                                taskValues = new List<string>();
                                taskTypes = new List<int>();
                                taskActivs = new List<string>();
                                taskColl = new List<TaskItem>();
                                taskParamIds = new List<int>();
                                taskDates = new List<DateTime>();
                                taskPeriods = new List<int>();
                                taskEmpty = new List<int>();
                                taskMasks = new List<int>();
                                uspdValues = new List<string>();
                                uspdTypes = new List<int>();
                                uspdActivs = new List<string>();
                                uspdScopes = new List<string>();
                                uspdTaskColl = new List<TaskItem>();
                                uspdParamIds = new List<int>();
                                // Read with as; the run ends at the first item that is not a
                                // TaskItem.
                                taskItem = InsertList[i_obj] as TaskItem;
                                while (taskItem != null)
                                {
                                    // Plain tasks keep this "-", while concentrator tasks replace
                                    // it in the switch below.
                                    str = "-";
                                    // Tasks whose owner is marked as a data concentrator go to a
                                    // separate call, with a value text and a fixed scope. All
                                    // other tasks are sent with "-" as their value, with their
                                    // start date, period and mask beside them.
                                    if (taskItem.OwnerTasks.USPDtasks)
                                    {
                                        // The value text depends on the task type.
                                        switch (taskItem.TaskTyp)
                                        {
                                            // Periodical carries Period as its value, as the
                                            // loader parses it; every other concentrator type
                                            // carries DateStart.
                                            default:
                                                // new DateTimeFormatInfo() holds culture-independent
                                                // patterns, so DateStart is written in the general
                                                // pattern MM/dd/yyyy HH:mm:ss with "/" and ":". The
                                                // result does not depend on the machine's culture.
                                                dt = new DateTimeFormatInfo();
                                                dt.DateSeparator = "/";
                                                dt.TimeSeparator = ":";
                                                str = taskItem.DateStart.ToString(dt);
                                                break;
                                            // A Periodical task with Period 15 is sent with the
                                            // value "15".
                                            case TaskTypes.Periodical:
                                                str = taskItem.Period.ToString();
                                                break;
                                        }
                                        // Each of the five concentrator lists gets one entry per
                                        // task, at the same index.
                                        uspdTaskColl.Add(taskItem);
                                        uspdValues.Add(str);
                                        // The task type goes out as its enum number.
                                        uspdTypes.Add((int)taskItem.TaskTyp);
                                        if (taskItem.Activ)
                                        {
                                            // The active flag is stored as the text "Да" or "Нет",
                                            // not as a number.
                                            uspdActivs.Add("Да");
                                        }
                                        else
                                        {
                                            uspdActivs.Add("Нет");
                                        }
                                        // The owner's parameter id; OwnerTasks and its parameter
                                        // must be set.
                                        uspdParamIds.Add(taskItem.OwnerTasks.ОwnerParametr.id);
                                        // Every concentrator task is sent with the scope "Все".
                                        uspdScopes.Add("Все");
                                    }
                                    else
                                    {
                                        // Plain tasks fill their own columns, with start date,
                                        // period and mask kept as native values rather than text.
                                        taskColl.Add(taskItem);
                                        taskDates.Add(taskItem.DateStart);
                                        taskPeriods.Add(taskItem.Period);
                                        taskMasks.Add(taskItem.MagnetTestMask);
                                        // Always "-" for plain tasks.
                                        taskValues.Add(str);
                                        // The task type as its enum number.
                                        taskTypes.Add((int)taskItem.TaskTyp);
                                        if (taskItem.Activ)
                                        {
                                            taskActivs.Add("Да");
                                        }
                                        else
                                        {
                                            taskActivs.Add("Нет");
                                        }
                                        // The owner parameter id for a plain task.
                                        taskParamIds.Add(taskItem.OwnerTasks.ОwnerParametr.id);
                                    }
                                    // The cursor moves for both task kinds.
                                    i_obj++;
                                    taskItem = null;
                                    if (i_obj < count)
                                    {
                                        taskItem = InsertList[i_obj] as TaskItem;
                                    }
                                }
                                // The plain call is made only when the run held plain tasks.
                                if (taskColl.Count > 0)
                                {
                                    ids = InsertTasks(taskParamIds.ToArray(), taskTypes.ToArray(), taskValues.ToArray(), taskActivs.ToArray(),
                                        taskDates.ToArray(), taskPeriods.ToArray(), taskMasks.ToArray(), taskEmpty.ToArray());
                                    // A null result ends the save before the concentrator tasks
                                    // are sent.
                                    if (ids == null)
                                    {
                                        return StorageResponce.Error;
                                    }
                                    // Returned ids are copied onto tasks by position, up to the
                                    // number of ids returned.
                                    for (j = 0; j < ids.Length; j++)
                                    {
                                        // Id k goes to the k-th plain task.
                                        taskColl[j].id = ids[j];
                                    }
                                }
                                // Concentrator tasks are sent after plain ones, and only when the
                                // run held any.
                                if (uspdTaskColl.Count > 0)
                                {
                                    // Five aligned arrays, with the scope text last.
                                    ids = InsertTasksArhivUSPD(uspdParamIds.ToArray(), uspdTypes.ToArray(), uspdValues.ToArray(), uspdActivs.ToArray(), uspdScopes.ToArray());
                                    if (ids == null)
                                    {
                                        // Plain tasks of this run keep their new ids after this
                                        // return.
                                        return StorageResponce.Error;
                                    }
                                    // Concentrator task ids are matched by position in the same
                                    // way.
                                    for (j = 0; j < ids.Length; j++)
                                    {
                                        // Id k goes to the k-th concentrator task.
                                        uspdTaskColl[j].id = ids[j];
                                    }
                                }
                                // The cursor rests past the whole run, both kinds included.
                                break;

                            #endregion ЗаписьЗадания
                            // Read points are inserted in one InsertPointRead call from three id
                            // arrays.
                            case NodeConfig.TypeNodeConfig.Point:

                                #region Point

                                // The three id lists and col_Points stay aligned by index.
                                pointDeviceIds = new List<int>();
                                pointTypeIds = new List<int>();
                                pointResParamIds = new List<int>();
                                col_Points = new List<PointNode>();
                                // Read with as; the run ends at the first item that is not a
                                // PointNode.
                                point = InsertList[i_obj] as PointNode;
                                while (point != null)
                                {
                                    // A parameter that sits in a group takes its device from that
                                    // group. A parameter without a group must have Device set
                                    // directly. Each read point is stored under that device id,
                                    // the parameter type id and the resource parameter id.
                                    if (point.Deviceparametr.ParentGroup != null)
                                    {
                                        // The group's ParentDevice must be set in this branch.
                                        pointDeviceIds.Add(point.Deviceparametr.ParentGroup.ParentDevice.id);
                                    }
                                    else
                                    {
                                        // Device must be set when there is no group.
                                        pointDeviceIds.Add(point.Deviceparametr.Device.id);
                                    }
                                    // Deviceparametr.Type and ResourceParameter must both be set.
                                    pointTypeIds.Add(point.Deviceparametr.Type.id);
                                    pointResParamIds.Add(point.ResourceParameter.id);
                                    // The point object is kept so its new id can be written back.
                                    col_Points.Add(point);
                                    i_obj++;
                                    point = null;
                                    if (i_obj < count)
                                    {
                                        point = InsertList[i_obj] as PointNode;
                                    }
                                }
                                // One call covers the whole run. Ids are copied back by position,
                                // and a null result ends the save.
                                ids = InsertPointRead(pointDeviceIds.ToArray(), pointTypeIds.ToArray(), pointResParamIds.ToArray());
                                // A null result ends the save before any id is copied.
                                if (ids == null)
                                {
                                    return StorageResponce.Error;
                                }
                                // The loop runs over ids, so ids must not be longer than
                                // col_Points.
                                for (j = 0; j < ids.Length; j++)
                                {
                                    col_Points[j].id = ids[j];
                                }
                                break;

                            #endregion Point
                            // Device types, parameter device types, starters, archive and logging
                            // settings, resource types and place user patterns have no insert case
                            // and reach this branch.
                            default:

                                #region default:

                                // Types with no insert case are stepped over one at a time.
                                // Without this step the loop would never move past them.
                                i_obj++;

                                #endregion default:
                                break;
                        }
                    }
                    while (i_obj < count);
                }

                // Only configurations are moved, each under the id of its current ParentNode.
                // Other kinds in MoveList are passed over.
                foreach (NodeConfig moveNode in MoveList)
                {
                    // The && keeps MoveConfigConnect and the ParentNode read to configurations
                    // only. Each move sends the configuration's own id and the id of its current
                    // parent.
                    if (moveNode.typ == NodeConfig.TypeNodeConfig.ConnectConfig && !MoveConfigConnect(moveNode.id, moveNode.ParentNode.id))
                    {
                        // MoveList keeps every entry, moved or not, after this return.
                        return StorageResponce.Error;
                    }
                    if (retValue != StorageResponce.Ok)
                    {
                        return retValue;
                    }
                }
                // MoveList is emptied only after every move succeeded. A failed move returns with
                // the list intact.
                MoveList.Clear();

                #region получаем список обьектов для обновления

                // From here on count refers to UpdateList, and every index in this phase is
                // bounded by it.
                count = RefreshUpdateList(BD);
                // Skipped when nothing is pending update.
                if (count > 0)
                {
                    // The update cursor starts at the first pending item.
                    i_obj = 0;
                    do
                    {
                        // A plain cast, so every element must be a NodeConfig.
                        obj = (NodeConfig)UpdateList[i_obj];
                        // As in the insert switch, an item whose type has no case below is stepped
                        // over by the default branch. Each item's typ must agree with its class.
                        switch (obj.typ)
                        {
                            // Device types have no case in the insert or delete switches, so they
                            // are handled only here.
                            case NodeConfig.TypeNodeConfig.DeviceType:

                                #region ТипУстройства

                                // One update call per device type, each with its display name,
                                // comment, additional info and id.
                                while (true)
                                {
                                    typeDevice = updateList[i_obj] as BDConfigTepl.Dictionary.TypeDevice;
                                    // A failed device type update is only logged. The save goes
                                    // on, and the item's IsChanged is left as it was.
                                    if (UpdateTypeDevice(typeDevice.DisplayName, typeDevice.Comment, typeDevice.AdditionInfo, typeDevice.id))
                                    {
                                        // Only a successful update marks the type unchanged.
                                        typeDevice.IsChanged = false;
                                    }
                                    else
                                    {
                                        // The failure is logged instead of returned, so the run
                                        // goes on to the next item.
                                        Logger.AddMessage("Не могу обнаовить информацию о типе оборудования");
                                    }
                                    // The cursor advances for both outcomes, so a failing item
                                    // never stalls the run.
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)UpdateList[i_obj];
                                    }
                                    // At the end of the list obj still holds this item, so the
                                    // count test is what ends the run there.
                                    if (obj.typ == typeDevice.typ && i_obj < count)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                                break;

                            #endregion ТипУстройства
                            // Device parameter types, like device types, appear only in the update
                            // switch.
                            case NodeConfig.TypeNodeConfig.ParametrDeviceType:

                                #region ТипПараметраУстройства

                                while (true)
                                {
                                    // Read with as from the same list as the device types.
                                    typeDeviceParameter = updateList[i_obj] as BDConfigTepl.Dictionary.TypeDeviceParameter;
                                    // Device parameter types follow the same rule: a failure is
                                    // logged, the save goes on, and the flag is left as it was.
                                    if (UpdateTypeParametrDevice(typeDeviceParameter.DisplayName, typeDeviceParameter.Comment,
                                        typeDeviceParameter.ParentGroupID, 1, 1, typeDeviceParameter.ReaderId, typeDeviceParameter.ParentDeviceID,
                                        typeDeviceParameter.SupportDataInfo, typeDeviceParameter.id))
                                    {
                                        // The flag is cleared only after success.
                                        typeDeviceParameter.IsChanged = false;
                                    }
                                    else
                                    {
                                        Logger.AddMessage("Не могу обнаовить информацию о типе оборудования");
                                    }
                                    // The cursor advances whether or not the update succeeded.
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)UpdateList[i_obj];
                                    }
                                    if (obj.typ == typeDeviceParameter.typ && i_obj < count)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                                break;

                            #endregion ТипПараметраУстройства
                            // Place types are updated one call per item, unlike property types,
                            // which go together.
                            case NodeConfig.TypeNodeConfig.PlaceType:

                                #region ТипПункта

                                while (true)
                                {
                                    // A plain cast; the id sent is the one the place type already
                                    // has.
                                    typePlaceNode = (BDConfigTepl.Dictionary.TypePlaceNode)UpdateList[i_obj];
                                    // UpdeteTypePlace reports failure by returning false.
                                    if (!UpdeteTypePlace(typePlaceNode.id, typePlaceNode.DisplayName, typePlaceNode.Comment, typePlaceNode.IconData))
                                    {
                                        // On failure the place type is marked changed again before
                                        // returning, so it is still pending after the failed save.
                                        typePlaceNode.IsChanged = true;
                                        return StorageResponce.Error;
                                    }
                                    // The flag is cleared after each successful update, one item
                                    // at a time.
                                    typePlaceNode.IsChanged = false;
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)UpdateList[i_obj];
                                    }
                                    // The run continues while the next item shares this typ.
                                    if (obj.typ == typePlaceNode.typ && i_obj < count)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                                break;

                            #endregion ТипПункта
                            // All places of the run are sent together, including places with
                            // children, unlike the insert case.
                            case NodeConfig.TypeNodeConfig.Place:

                                #region Пункт

                                // A fresh list for the readiness check after the update.
                                col_PlaceNodes = new List<BDConfigTepl.Assessment.Node>();
                                col_ID.Clear();
                                col_Name.Clear();
                                col_Comment.Clear();
                                col_Type.Clear();
                                col_Marks.Clear();
                                col_ParentIds.Clear();
                                // A plain cast of the first place of the run.
                                place = (BDConfigTepl.Assessment.Node)UpdateList[i_obj];
                                // firstIndex marks where the run starts. Flags can then be cleared
                                // over exactly the same range after a successful update.
                                firstIndex = i_obj;
                                do
                                {
                                    col_PlaceNodes.Add(place);
                                    // The place's own id goes as text, so each row is matched to
                                    // the place already stored.
                                    col_ID.Add(place.id.ToString());
                                    col_Name.Add(place.NamePlace);
                                    col_Comment.Add(place.Comment);
                                    col_Type.Add(place.TypePlace.id.ToString());
                                    // The same fixed mark as in the insert case.
                                    col_Marks.Add("Нет");
                                    // ParentNode must be set; its id goes as text.
                                    col_ParentIds.Add(place.ParentNode.id.ToString());
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)UpdateList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.Place)
                                        {
                                            place = (BDConfigTepl.Assessment.Node)UpdateList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.Place && i_obj < count);
                                // Six aligned string arrays; index k of each belongs to
                                // UpdateList[firstIndex + k].
                                sIds = (string[])col_ID.ToArray(typeof(string));
                                sAry = (string[])col_Name.ToArray(typeof(string));
                                sComments = (string[])col_Comment.ToArray(typeof(string));
                                sTypes = (string[])col_Type.ToArray(typeof(string));
                                sMarks = (string[])col_Marks.ToArray(typeof(string));
                                sParents = (string[])col_ParentIds.ToArray(typeof(string));
                                // All places of the run are updated in one call with aligned text
                                // arrays. Each place is sent the fixed mark "Нет", as on insert.
                                if (UpdateAssessmentPlace(sIds, sAry, sComments, sTypes, sMarks, sParents))
                                {
                                    // Flags are cleared only for positions firstIndex up to i_obj
                                    // minus one, which are the items of this run.
                                    for (j = firstIndex; j < i_obj; j++)
                                    {
                                        ((NodeConfig)UpdateList[j]).IsChanged = false;
                                    }
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    // No flag of the run is cleared on failure.
                                    return StorageResponce.Error;
                                }
                                // This check runs after the update. If IsNotReady holds for any
                                // place, the save fails even though its row was written and its
                                // flag cleared.
                                if (col_PlaceNodes.Any(IsNotReady))
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion Пункт
                            // Property types are updated in one call, ids included.
                            case NodeConfig.TypeNodeConfig.PropertyTypePlace:

                                #region ТипСвойстваЭлемента

                                // The first property of the run, cast directly.
                                typeProperty = (BDConfigTepl.Dictionary.TypePlaceAdditionProperty)UpdateList[i_obj];
                                col_ID.Clear();
                                col_Name.Clear();
                                col_Comment.Clear();
                                col_Type.Clear();
                                col_Value.Clear();
                                canWrite = new List<bool>();
                                // The run's start, used for clearing flags afterwards.
                                firstIndex = i_obj;
                                // Unlike the insert, the update sends the whole run in one call
                                // without grouping by place type.
                                do
                                {
                                    // The id is added boxed as it is; the int array cast below
                                    // needs it to be an int.
                                    col_ID.Add(typeProperty.id);
                                    col_Name.Add(typeProperty.DisplayName);
                                    col_Comment.Add(typeProperty.Comment);
                                    col_Type.Add(((int)typeProperty.TypeValue).ToString());
                                    // Commas become dots here just as on insert.
                                    str = typeProperty.DefaultValue.Replace(',', '.');
                                    col_Value.Add(str);
                                    // CanWrite flags stay aligned with the names.
                                    canWrite.Add(typeProperty.CanWrite);
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)UpdateList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.PropertyTypePlace)
                                        {
                                            typeProperty = (BDConfigTepl.Dictionary.TypePlaceAdditionProperty)UpdateList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.PropertyTypePlace && i_obj < count);
                                // Ids go as ints and the other columns as text.
                                id = (int[])col_ID.ToArray(typeof(int));
                                sAry = (string[])col_Name.ToArray(typeof(string));
                                sComments = (string[])col_Comment.ToArray(typeof(string));
                                sTypes = (string[])col_Type.ToArray(typeof(string));
                                sValues = (string[])col_Value.ToArray(typeof(string));
                                // One call updates the whole run.
                                if (UpdatePropertyTypePlc(id, sAry, sComments, sTypes, sValues, canWrite.ToArray()))
                                {
                                    // Flags are cleared only for the run's own positions.
                                    for (j = firstIndex; j < i_obj; j++)
                                    {
                                        ((NodeConfig)UpdateList[j]).IsChanged = false;
                                    }
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    // Nothing in the run is marked on failure.
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ТипСвойстваЭлемента
                            // Addition property values are updated in one call, and file data is
                            // then handled for each file-type property.
                            case NodeConfig.TypeNodeConfig.AssessmentAdditionProperty:

                                #region ДополнительноеСвойствоЭлемента

                                // A plain cast of the first item.
                                additionConfig = (AdditionPropertyConfig)UpdateList[i_obj];
                                additional_property = additionConfig.GetAdditionProperty();
                                col_ID.Clear();
                                col_Value.Clear();
                                // A fresh list of file-type properties for this run.
                                list_addit = new List<BDConfigTepl.Assessment.AdditionProperty>();
                                // The run's start, for clearing flags.
                                firstIndex = i_obj;
                                do
                                {
                                    // Each row is matched by the property's own id, as text.
                                    col_ID.Add(additional_property.id.ToString());
                                    // The current value text of the property.
                                    col_Value.Add(additional_property.ValueString);
                                    // Only file-type properties need the second step below, which
                                    // writes or removes their file data.
                                    if (additional_property.TypeProp.TypeValue == TypeValueBD.FileBinary)
                                    {
                                        // Only file-type properties join this list.
                                        list_addit.Add(additional_property);
                                    }
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)UpdateList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.AssessmentAdditionProperty)
                                        {
                                            additionConfig = (AdditionPropertyConfig)UpdateList[i_obj];
                                            additional_property = additionConfig.GetAdditionProperty();
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.AssessmentAdditionProperty && i_obj < count);
                                // Two aligned text arrays.
                                sIds = (string[])col_ID.ToArray(typeof(string));
                                sValues = (string[])col_Value.ToArray(typeof(string));
                                // Unlike the insert, no owner id is sent; rows are found by
                                // property id, so properties of several places can share one call.
                                if (UpdateAdditionPlaceProperties(sIds, sValues))
                                {
                                    foreach (BDConfigTepl.Assessment.AdditionProperty fileProperty in list_addit)
                                    {
                                        // An emptied file property has its stored data deleted and
                                        // any pending file dropped. A non-empty one with a pending
                                        // file has that file written and then dropped. A file
                                        // property with neither case is left as it is.
                                        if (fileProperty.ValueString == string.Empty)
                                        {
                                            // The stored file data of the emptied property is
                                            // deleted.
                                            DelelteAdditionPlaceProperties_data(fileProperty.id);
                                            if (fileProperty.Parent.LoadFiles.ContainsKey(fileProperty))
                                            {
                                                // The pending file is dropped so it is not written
                                                // by a later save.
                                                fileProperty.Parent.LoadFiles.Remove(fileProperty);
                                            }
                                        }
                                        else if (fileProperty.Parent.LoadFiles.ContainsKey(fileProperty))
                                        {
                                            // The pending file content replaces the stored data.
                                            UpdateAdditionPlaceProperties_data(fileProperty.id, fileProperty.Parent.LoadFiles[fileProperty]);
                                            // Removed so a later save does not write it again.
                                            fileProperty.Parent.LoadFiles.Remove(fileProperty);
                                        }
                                    }
                                    // Flags are cleared only after the values and the file data
                                    // have both been handled.
                                    for (j = firstIndex; j < i_obj; j++)
                                    {
                                        ((NodeConfig)UpdateList[j]).IsChanged = false;
                                    }
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    // Neither file data nor flags are touched when the value
                                    // update fails.
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ДополнительноеСвойствоЭлемента
                            // Parameters are updated in one call, and the ranges of flagged
                            // parameters are then replaced.
                            case NodeConfig.TypeNodeConfig.ParametrRes:

                                #region ПараметрРесурса

                                // Eight lists are cleared together so the columns stay aligned.
                                col_ID.Clear();
                                col_GroupNames.Clear();
                                col_ParamIds.Clear();
                                col_Type.Clear();
                                col_Comment.Clear();
                                col_Extra1.Clear();
                                col_Extra2.Clear();
                                col_ResParams.Clear();
                                // The first item is cast and later ones are read with as, as on
                                // insert.
                                resParam = (BDConfigTepl.Assessment.ResourceParameter)UpdateList[i_obj];
                                do
                                {
                                    // The same chain check as on insert; a parameter that fails it
                                    // is left out of the call and keeps its flag.
                                    if (resParam != null)
                                    {
                                        resGroup = resParam.ParentResourceGroup;
                                        if (resGroup != null)
                                        {
                                            groupName = resGroup.DisplayName;
                                            if (groupName != null)
                                            {
                                                resource = resGroup.ParentResource;
                                                if (resource != null)
                                                {
                                                    resNode = resource.ParentNod;
                                                    if (resNode != null)
                                                    {
                                                        // Here col_ID carries the owning node's id, which
                                                        // goes out as sParents, while col_ParamIds carries
                                                        // the parameter's own id and goes out as sIds.
                                                        col_ID.Add(resNode.id.ToString());
                                                        col_GroupNames.Add(groupName);
                                                        // The parameter's own id as text.
                                                        col_ParamIds.Add(resParam.id.ToString());
                                                        col_Comment.Add(resParam.Comment);
                                                        col_Type.Add(resParam.Type.id.ToString());
                                                        col_Extra1.Add(0.ToString());
                                                        col_Extra2.Add(0.ToString());
                                                        col_ResParams.Add(resParam);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The cursor advances for skipped parameters too.
                                    i_obj++;
                                    resParam = null;
                                    if (i_obj < count)
                                    {
                                        resParam = UpdateList[i_obj] as BDConfigTepl.Assessment.ResourceParameter;
                                    }
                                }
                                while (resParam != null);
                                // Seven aligned text arrays built from the lists.
                                sParents = (string[])col_ID.ToArray(typeof(string));
                                sGroupNames = (string[])col_GroupNames.ToArray(typeof(string));
                                sIds = (string[])col_ParamIds.ToArray(typeof(string));
                                sComments = (string[])col_Comment.ToArray(typeof(string));
                                sTypes = (string[])col_Type.ToArray(typeof(string));
                                sExtra1 = (string[])col_Extra1.ToArray(typeof(string));
                                sExtra2 = (string[])col_Extra2.ToArray(typeof(string));
                                // Parameters skipped for a broken chain give no row. When none is
                                // left, the update call is skipped, but the range step below still
                                // runs.
                                if (col_ParamIds.Count > 0)
                                {
                                    // The call takes ids first, then parents, group names, types,
                                    // comments and the two extra columns; the insert takes its
                                    // columns in a different order.
                                    if (UpdateAssessmentParameters(sIds, sParents, sGroupNames, sTypes, sComments, sExtra1, sExtra2))
                                    {
                                        foreach (BDConfigTepl.Assessment.ResourceParameter updatedParam in col_ResParams)
                                        {
                                            // Only parameters actually sent are marked unchanged.
                                            updatedParam.IsChanged = false;
                                        }
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        // No range work happens after a failed update.
                                        return StorageResponce.Error;
                                    }
                                }
                                // Fresh lists for this run's range step.
                                col_RangeParams = new ArrayList();
                                col_Changed = new ArrayList();
                                col_RangeValues = new ArrayList();
                                foreach (BDConfigTepl.Assessment.ResourceParameter rangeParam in col_ResParams)
                                {
                                    // Only parameters flagged with changed ranges are touched. All
                                    // others keep their stored ranges.
                                    if (rangeParam.IsRangesChanged)
                                    {
                                        // Every flagged parameter is listed for deletion, even
                                        // when it has no value to link afterwards. This case does
                                        // not reset IsRangesChanged.
                                        col_Changed.Add(rangeParam.id);
                                        if (rangeParam.UserValue != null)
                                        {
                                            // Up to three pairs per parameter, added in user,
                                            // metrological and contract order.
                                            col_RangeParams.Add(rangeParam.id);
                                            col_RangeValues.Add(rangeParam.UserValue.id);
                                        }
                                        if (rangeParam.MetrologicalValue != null)
                                        {
                                            col_RangeParams.Add(rangeParam.id);
                                            col_RangeValues.Add(rangeParam.MetrologicalValue.id);
                                        }
                                        if (rangeParam.ContractValue != null)
                                        {
                                            col_RangeParams.Add(rangeParam.id);
                                            col_RangeValues.Add(rangeParam.ContractValue.id);
                                        }
                                    }
                                }
                                // Three int arrays; each element must be boxed as an int.
                                idRanges = (int[])col_RangeParams.ToArray(typeof(int));
                                idChanged = (int[])col_Changed.ToArray(typeof(int));
                                idValues = (int[])col_RangeValues.ToArray(typeof(int));
                                // For every parameter whose ranges changed, the old ranges are
                                // deleted before the current ones are inserted. Swapping these two
                                // calls would delete the rows just written. A parameter flagged as
                                // changed that has no user, metrological or contract value ends up
                                // with no ranges. The delete is called even when no parameter
                                // changed, with an empty array.
                                if (DeleteRangesForParam(idChanged) == false)
                                {
                                    // Ranges are not re-inserted when the delete fails.
                                    return StorageResponce.Error;
                                }
                                if (InsertRangesForParam(idValues, idRanges) == false)
                                {
                                    // The old ranges are already gone when this fails.
                                    return StorageResponce.Error;
                                }
                                // The cursor rests past the parameters of the run.
                                break;

                            #endregion ПараметрРесурса
                            // Connections are updated one call each, through one of two update
                            // helpers.
                            case NodeConfig.TypeNodeConfig.Connect:

                                #region Подключение

                                // Read with as; the run ends at the first item that is not a
                                // ConnectNode.
                                connectNode = UpdateList[i_obj] as ConnectNode;
                                while (connectNode != null)
                                {
                                    // Holds the result of whichever update ran.
                                    bool _isChanged = false;
                                    // A connection that belongs to a data concentrator, either
                                    // through USPD or through a USPDNode2 parent, is written with
                                    // its parent's id. Any other connection is written with its
                                    // mobile usage setting instead.
                                    if (connectNode.USPD != null || (object)connectNode.ParentNode is USPDNode2)
                                    {
                                        // ParentNode, ParentConnects and its ParentPlaceNode must
                                        // be set. Both branches send the place id and Starter_id.
                                        _isChanged = UpdateUSPDConnect(connectNode.id, connectNode.Name, connectNode.Comment, connectNode.Type.id, connectNode.ParentNode.id, connectNode.ParentConnects.ParentPlaceNode.id, connectNode.Starter_id);
                                    }
                                    else
                                    {
                                        // Type, ParentConnects and ParentPlaceNode must be set
                                        // here.
                                        _isChanged = UpdateConnect(connectNode.id, connectNode.Name, connectNode.Comment, connectNode.Type.id, connectNode.ParentConnects.ParentPlaceNode.id, connectNode.MobileUsage, connectNode.Starter_id);
                                    }
                                    if (_isChanged)
                                    {
                                        // Marked unchanged only after its own update succeeded.
                                        connectNode.IsChanged = false;
                                    }
                                    else
                                    {
                                        // Connections updated earlier in the run stay marked
                                        // unchanged.
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    connectNode = null;
                                    if (i_obj < count)
                                    {
                                        connectNode = UpdateList[i_obj] as ConnectNode;
                                    }
                                }
                                break;

                            #endregion Подключение
                            // Configurations are updated together, and then each one's properties
                            // are deleted and written anew.
                            case NodeConfig.TypeNodeConfig.ConnectConfig:

                                #region ПодключениеКонфиг

                                // Four lists are cleared together.
                                col_Items.Clear();
                                col_ID.Clear();
                                col_Name.Clear();
                                col_Comment.Clear();
                                // Read with as; the run ends at the first item that is not a
                                // ConnectConfigNode.
                                connectConfig = UpdateList[i_obj] as ConnectConfigNode;
                                while (connectConfig != null)
                                {
                                    col_Items.Add(connectConfig);
                                    // The id is added boxed; the int cast below needs an int.
                                    col_ID.Add(connectConfig.id);
                                    col_Name.Add(connectConfig.Name);
                                    col_Comment.Add(connectConfig.Comment);
                                    i_obj++;
                                    connectConfig = null;
                                    if (i_obj < count)
                                    {
                                        connectConfig = UpdateList[i_obj] as ConnectConfigNode;
                                    }
                                }
                                if (col_ID.Count > 0)
                                {
                                    // Ids go as ints, names and comments as text.
                                    id = (int[])col_ID.ToArray(typeof(int));
                                    sAry = (string[])col_Name.ToArray(typeof(string));
                                    sComments = (string[])col_Comment.ToArray(typeof(string));
                                    // One call updates every configuration of the run.
                                    if (UpdateConfigConnect(id, sAry, sComments))
                                    {
                                        foreach (ConnectConfigNode updConfConnect in col_Items)
                                        {
                                            // All configurations of the run are marked unchanged
                                            // before their properties are rewritten.
                                            updConfConnect.IsChanged = false;
                                        }
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        // Property rewriting is skipped when the update fails.
                                        return StorageResponce.Error;
                                    }
                                }
                                col_ID.Clear();
                                col_Value.Clear();
                                // The properties of each updated configuration are replaced as a
                                // whole. All stored properties are deleted first, then
                                // InsertPropertyConfConn writes the current set from the objects.
                                // A failed delete returns before anything is re-inserted, so
                                // configurations already cleared in this loop are left without
                                // properties.
                                foreach (ConnectConfigNode configWithProperties in col_Items)
                                {
                                    // Each configuration's stored properties are deleted by its
                                    // id.
                                    if (DeleteConfigConnectProperties(configWithProperties.id))
                                    {
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        return StorageResponce.Error;
                                    }
                                }
                                // One call writes the properties of every configuration in the
                                // run, taking the objects themselves.
                                InsertPropertyConfConn(col_Items);
                                break;

                            #endregion ПодключениеКонфиг
                            // Devices are updated in one call with an int id array and five text
                            // columns.
                            case NodeConfig.TypeNodeConfig.Device:

                                #region Устройство

                                // Seven lists are cleared together.
                                col_Devices.Clear();
                                col_ID.Clear();
                                col_Type.Clear();
                                col_Items.Clear();
                                col_Numbers.Clear();
                                col_Comment.Clear();
                                col_Objects.Clear();
                                // Read with as; the run ends at the first item that is not a
                                // DeviceNode.
                                device = UpdateList[i_obj] as DeviceNode;
                                while (device != null)
                                {
                                    col_Devices.Add(device);
                                    // The device id, boxed as it is.
                                    col_ID.Add(device.id);
                                    // The type goes as text here, unlike the insert case.
                                    col_Type.Add(device.TypDev.ToString());
                                    // The configuration id as text; ParentConfigNode must be set.
                                    col_Items.Add(device.ParentConfigNode.id.ToString());
                                    col_Numbers.Add(device.Numbe);
                                    col_Comment.Add(device.Comment);
                                    // The place id as text, reached through the same chain as on
                                    // insert.
                                    col_Objects.Add(device.ParentConfigNode.ParentConnect.ParentConnects.ParentPlaceNode.id.ToString());
                                    i_obj++;
                                    device = null;
                                    if (i_obj < count)
                                    {
                                        device = UpdateList[i_obj] as DeviceNode;
                                    }
                                }
                                // Skipped when the first item was not a DeviceNode.
                                if (col_ID.Count > 0)
                                {
                                    // The columns go out as ids, types, configurations, numbers,
                                    // comments and places.
                                    id = (int[])col_ID.ToArray(typeof(int));
                                    sTypes = (string[])col_Type.ToArray(typeof(string));
                                    sParents = (string[])col_Items.ToArray(typeof(string));
                                    sNumbers = (string[])col_Numbers.ToArray(typeof(string));
                                    sComments = (string[])col_Comment.ToArray(typeof(string));
                                    sPlaces = (string[])col_Objects.ToArray(typeof(string));
                                    // Ids go as ints and every other column as text. Every col_ID
                                    // entry must therefore be boxed as an int for the cast above.
                                    if (UpdateDevice(id, sTypes, sParents, sNumbers, sComments, sPlaces))
                                    {
                                        foreach (DeviceNode upDevice in col_Devices)
                                        {
                                            // Every device of the run is marked unchanged once the
                                            // single call succeeds.
                                            upDevice.IsChanged = false;
                                        }
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        return StorageResponce.Error;
                                    }
                                }
                                break;

                            #endregion Устройство
                            // Sensor types are updated one call each.
                            case NodeConfig.TypeNodeConfig.SensorType:

                                #region ТипСенсора

                                // Read with as.
                                typeSensor = UpdateList[i_obj] as BDConfigTepl.Dictionary.TypeSensor;
                                while (typeSensor != null)
                                {
                                    // Each sensor type is updated in its own call. A failure ends
                                    // the save, and earlier types of the run stay marked
                                    // unchanged.
                                    if (UpdateSensorType(typeSensor.id, typeSensor.DisplayName, typeSensor.Comment,
                                        typeSensor.FirstValue, typeSensor.SecondValue, typeSensor.ThirdValue))
                                    {
                                        // Marked unchanged right after its own update.
                                        typeSensor.IsChanged = false;
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    typeSensor = null;
                                    if (i_obj < count)
                                    {
                                        typeSensor = UpdateList[i_obj] as BDConfigTepl.Dictionary.TypeSensor;
                                    }
                                }
                                // The cursor rests past the run.
                                break;

                            #endregion ТипСенсора
                            // Each concentrator gets two calls: its row, then its full property
                            // set.
                            case NodeConfig.TypeNodeConfig.USPD:

                                #region УСПД

                                // Read with as; when the first item is a USPDNode2, this loop does
                                // not run and the second loop takes it.
                                uspd = UpdateList[i_obj] as USPDNode;
                                while (uspd != null)
                                {
                                    // The concentrator row is updated first. Its properties then
                                    // follow as one call.
                                    if (!UpdateUspd(uspd.id, uspd.ParentPlaceNode.id, uspd.Name))
                                    {
                                        // Properties are not written when the row update fails.
                                        return StorageResponce.Error;
                                    }
                                    // The lists are recreated per node, so each property call
                                    // carries one node's rows only.
                                    col_PropNames = new ArrayList();
                                    col_Keys = new ArrayList();
                                    col_Values = new ArrayList();
                                    col_Codes = new ArrayList();
                                    col_UspdIds = new ArrayList();
                                    // A fresh local is declared on each pass, so the lambda
                                    // records the id of the node handled in this pass.
                                    USPDNode currentUspd = uspd;
                                    // One call adds one entry to each of the five lists, which
                                    // keeps them aligned by position. Every property is rewritten
                                    // on each update, not only the changed ones. Each property
                                    // keeps the fixed code written next to it.
                                    Action<USPDNode.PropertyUSPD, string, int> addUspdProperty = (uspdProperty, propertyValue, propertyCode) =>
                                    {
                                        // For a defined enum value, Enum.GetName and ToString give
                                        // the same text, so the name and key columns match: APN
                                        // gives "APN" in both.
                                        col_PropNames.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), uspdProperty));
                                        col_Keys.Add(uspdProperty.ToString());
                                        // Values arrive as text; the calls below convert non-text
                                        // settings with ToString.
                                        col_Values.Add(propertyValue);
                                        // The code is boxed as int for the int array cast.
                                        col_Codes.Add(propertyCode);
                                        // Reads the id of the node captured for this pass.
                                        col_UspdIds.Add(currentUspd.id);
                                    };
                                    // 34 calls, one per setting, fix the order of the rows in the
                                    // arrays; the code beside each travels with it.
                                    addUspdProperty(USPDNode.PropertyUSPD.APN, uspd.APN, 11);
                                    addUspdProperty(USPDNode.PropertyUSPD.APNLogin, uspd.APNLogin, 12);
                                    addUspdProperty(USPDNode.PropertyUSPD.APNPassword, uspd.APNPassword, 13);
                                    addUspdProperty(USPDNode.PropertyUSPD.AutoLoad, uspd.AutoLoad.ToString(), 29);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH1_Gate, uspd.ETH1_Gate, 20);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH1_IPAddress, uspd.ETH1_IPAddress, 18);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH1_IPServer, uspd.ETH1_IPServer, 22);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH1_Mask, uspd.ETH1_Mask, 19);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH1_Priority, uspd.ETH1_Priority.ToString(), 21);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH2_Gate, uspd.ETH2_Gate, 25);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH2_IPAddress, uspd.ETH2_IPAddress, 23);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH2_IPServer, uspd.ETH2_IPServer, 27);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH2_Mask, uspd.ETH2_Mask, 24);
                                    addUspdProperty(USPDNode.PropertyUSPD.ETH2_Priority, uspd.ETH2_Priority.ToString(), 26);
                                    addUspdProperty(USPDNode.PropertyUSPD.IdentUspd, uspd.IdentUspd, 10);
                                    addUspdProperty(USPDNode.PropertyUSPD.idStructure, uspd.idStructure.ToString(), 5);
                                    addUspdProperty(USPDNode.PropertyUSPD.IPAddress, uspd.ipAdress, 1);
                                    addUspdProperty(USPDNode.PropertyUSPD.LogOn, uspd.LogOn.ToString(), 28);
                                    addUspdProperty(USPDNode.PropertyUSPD.MaxRepeat, uspd.MaxRepeat.ToString(), 8);
                                    addUspdProperty(USPDNode.PropertyUSPD.PeriodPing, uspd.PeriodPing.ToString(), 9);
                                    addUspdProperty(USPDNode.PropertyUSPD.PeriodTest, uspd.PeriodTest.ToString(), 6);
                                    addUspdProperty(USPDNode.PropertyUSPD.Port, uspd.Port.ToString(), 2);
                                    addUspdProperty(USPDNode.PropertyUSPD.PPP_IPServer, uspd.PPP_IPServer, 15);
                                    addUspdProperty(USPDNode.PropertyUSPD.PPP_Priority, uspd.PPP_Priority.ToString(), 16);
                                    addUspdProperty(USPDNode.PropertyUSPD.ReadPeriod, uspd.ReadPeriod, 30);
                                    addUspdProperty(USPDNode.PropertyUSPD.ReadTimes, uspd.ReadTimes, 31);
                                    addUspdProperty(USPDNode.PropertyUSPD.ReconnectTimeout, uspd.ReconnectTimeout.ToString(), 17);
                                    addUspdProperty(USPDNode.PropertyUSPD.RepeatErrorRead, uspd.RepeatErrorRead.ToString(), 32);
                                    addUspdProperty(USPDNode.PropertyUSPD.SlaveOn, uspd.SlaveOn.ToString(), 4);
                                    addUspdProperty(USPDNode.PropertyUSPD.TelNumber, uspd.TelNumber, 14);
                                    addUspdProperty(USPDNode.PropertyUSPD.PinCode, uspd.PinCode, 33);
                                    addUspdProperty(USPDNode.PropertyUSPD.TimeOutSend, uspd.TimeOutSend.ToString(), 7);
                                    addUspdProperty(USPDNode.PropertyUSPD.SysLogOn, uspd.SysLogOn.ToString(), 34);
                                    addUspdProperty(USPDNode.PropertyUSPD.SysLogServer_IPAddress, uspd.SysLogServer_IPAddress.ToString(), 35);
                                    // Five aligned arrays: names, keys and values as text, codes
                                    // and node ids as ints.
                                    if (UpdateUspdProperty((string[])col_PropNames.ToArray(typeof(string)), (string[])col_Keys.ToArray(typeof(string)),
                                        (string[])col_Values.ToArray(typeof(string)), (int[])col_Codes.ToArray(typeof(int)), (int[])col_UspdIds.ToArray(typeof(int))))
                                    {
                                        // The node is marked unchanged only after both calls
                                        // succeed.
                                        uspd.IsChanged = false;
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        // A failed property update leaves the node row already
                                        // updated and the node still marked changed.
                                        return StorageResponce.Error;
                                    }
                                    // The cursor advances only after both calls succeed.
                                    i_obj++;
                                    uspd = null;
                                    if (i_obj < count)
                                    {
                                        uspd = UpdateList[i_obj] as USPDNode;
                                    }
                                }
                                // Guards the index when the first loop ended at the end of the
                                // list.
                                if (i_obj < UpdateList.Count)
                                {
                                    // Read with as, so only USPDNode2 items join this loop.
                                    uspd2 = UpdateList[i_obj] as USPDNode2;
                                    while (uspd2 != null)
                                    {
                                        // The row update helper is the same one used for the first
                                        // kind.
                                        if (!UpdateUspd(uspd2.id, uspd2.ParentPlaceNode.id, uspd2.Name))
                                        {
                                            return StorageResponce.Error;
                                        }
                                        // Recreated per node, as in the first loop.
                                        col_PropNames = new ArrayList();
                                        col_Keys = new ArrayList();
                                        col_Values = new ArrayList();
                                        col_Codes = new ArrayList();
                                        col_UspdIds = new ArrayList();
                                        // Captured by the lambda, so each row carries this node's
                                        // id.
                                        USPDNode2 currentUspd2 = uspd2;
                                        Action<USPDNode2.PropertyUSPD, string, int> addUspd2Property = (uspd2Property, property2Value, property2Code) =>
                                        {
                                            // The name and key columns match for defined enum
                                            // values.
                                            col_PropNames.Add(Enum.GetName(typeof(USPDNode2.PropertyUSPD), uspd2Property));
                                            col_Keys.Add(uspd2Property.ToString());
                                            col_Values.Add(property2Value);
                                            col_Codes.Add(property2Code);
                                            col_UspdIds.Add(currentUspd2.id);
                                        };
                                        // A USPDNode2 sends its five properties the same way. Its
                                        // name goes both to the node row above and to the property
                                        // with code 0.
                                        addUspd2Property(USPDNode2.PropertyUSPD.IPAddress, uspd2.API_IPAddress, 1);
                                        // Five calls in all, with codes 0 to 4 in the order
                                        // written here.
                                        addUspd2Property(USPDNode2.PropertyUSPD.Login, uspd2.Login, 3);
                                        addUspd2Property(USPDNode2.PropertyUSPD.Name, uspd2.Name, 0);
                                        // Paswprd is converted with ToString before it is stored
                                        // as text.
                                        addUspd2Property(USPDNode2.PropertyUSPD.Pasword, uspd2.Paswprd.ToString(), 4);
                                        addUspd2Property(USPDNode2.PropertyUSPD.Port, uspd2.Port.ToString(), 2);
                                        if (UpdateUspdProperty((string[])col_PropNames.ToArray(typeof(string)), (string[])col_Keys.ToArray(typeof(string)),
                                            (string[])col_Values.ToArray(typeof(string)), (int[])col_Codes.ToArray(typeof(int)), (int[])col_UspdIds.ToArray(typeof(int))))
                                        {
                                            // Marked unchanged after both calls succeed.
                                            uspd2.IsChanged = false;
                                            retValue = StorageResponce.Ok;
                                        }
                                        else
                                        {
                                            // The row update already made for this node stays.
                                            return StorageResponce.Error;
                                        }
                                        i_obj++;
                                        uspd2 = null;
                                        if (i_obj < count)
                                        {
                                            uspd2 = UpdateList[i_obj] as USPDNode2;
                                        }
                                    }
                                }
                                // The cursor rests past both concentrator runs.
                                break;

                            #endregion УСПД
                            // Patterns are updated in one call with an int id array and six other
                            // columns.
                            case NodeConfig.TypeNodeConfig.PatternContingency:

                                #region ШаблонАварии

                                // Lists are recreated for this run.
                                col_Nodes = new ArrayList();
                                col_ID = new ArrayList();
                                col_Name = new ArrayList();
                                col_Comment = new ArrayList();
                                col_Actions = new ArrayList();
                                col_Accident = new ArrayList();
                                col_Norm = new ArrayList();
                                col_Intervals = new ArrayList();
                                // Read with as.
                                pattern = UpdateList[i_obj] as BDConfigTepl.Dictionary.PatternContingency;
                                while (pattern != null)
                                {
                                    col_Nodes.Add(pattern);
                                    // The id is boxed as it is, for the int array cast.
                                    col_ID.Add(pattern.id);
                                    col_Name.Add(pattern.DisplayName);
                                    col_Comment.Add(pattern.Comment);
                                    // ActionValue goes as 1 or 0 here too.
                                    col_Actions.Add(pattern.ActionValue ? 1 : 0);
                                    col_Accident.Add(pattern.AccidentComment);
                                    col_Norm.Add(pattern.NormComment);
                                    // CheckingInterval must be an int here as well.
                                    col_Intervals.Add(pattern.CheckingInterval);
                                    i_obj++;
                                    pattern = null;
                                    if (i_obj < count)
                                    {
                                        pattern = UpdateList[i_obj] as BDConfigTepl.Dictionary.PatternContingency;
                                    }
                                }
                                if (col_Nodes.Count > 0)
                                {
                                    // Ids, actions and intervals as ints; the texts as strings.
                                    id = (int[])col_ID.ToArray(typeof(int));
                                    sAry = (string[])col_Name.ToArray(typeof(string));
                                    sComments = (string[])col_Comment.ToArray(typeof(string));
                                    idActions = (int[])col_Actions.ToArray(typeof(int));
                                    sAccident = (string[])col_Accident.ToArray(typeof(string));
                                    sNorm = (string[])col_Norm.ToArray(typeof(string));
                                    idIntervals = (int[])col_Intervals.ToArray(typeof(int));
                                    // One call for the whole run.
                                    if (UpdatePatternContingencies(id, sAry, sComments, idActions, sAccident, sNorm, idIntervals))
                                    {
                                        // All patterns of the run are marked unchanged together.
                                        for (j = 0; j < col_Nodes.Count; j++)
                                        {
                                            ((BDConfigTepl.Dictionary.PatternContingency)col_Nodes[j]).IsChanged = false;
                                        }
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        // No pattern of the run is marked on failure.
                                        return StorageResponce.Error;
                                    }
                                }
                                break;

                            #endregion ШаблонАварии
                            // Analytics nodes are updated in one call with their ids.
                            case NodeConfig.TypeNodeConfig.BaseAnalytics:

                                #region Аналитика

                                col_Nodes = new ArrayList();
                                col_Name = new ArrayList();
                                col_Type = new ArrayList();
                                col_Minimum = new ArrayList();
                                col_Maximum = new ArrayList();
                                col_Contract = new ArrayList();
                                // col_ID is recreated here along with the other lists.
                                col_ID = new ArrayList();
                                analytics = UpdateList[i_obj] as BaseAnalyticsNode;
                                while (analytics != null)
                                {
                                    col_Nodes.Add(analytics);
                                    // The id is boxed for the int cast.
                                    col_ID.Add(analytics.id);
                                    col_Name.Add(analytics.DisplayName);
                                    // The enum as an int.
                                    col_Type.Add((int)analytics.TypeAnalyticsParameter);
                                    col_Minimum.Add(analytics.Minimum);
                                    col_Maximum.Add(analytics.Maximum);
                                    col_Contract.Add(analytics.Contract);
                                    i_obj++;
                                    analytics = null;
                                    if (i_obj < count)
                                    {
                                        analytics = UpdateList[i_obj] as BaseAnalyticsNode;
                                    }
                                }
                                if (col_Nodes.Count > 0)
                                {
                                    // Ids and types as ints, bounds as doubles.
                                    id = (int[])col_ID.ToArray(typeof(int));
                                    sAry = (string[])col_Name.ToArray(typeof(string));
                                    idTypes = (int[])col_Type.ToArray(typeof(int));
                                    minimum = (double[])col_Minimum.ToArray(typeof(double));
                                    maximum = (double[])col_Maximum.ToArray(typeof(double));
                                    contract = (double[])col_Contract.ToArray(typeof(double));
                                    // One call for the whole run.
                                    if (UpdateAnalyticRanges(id, sAry, idTypes, minimum, maximum, contract))
                                    {
                                        // All nodes of the run are marked unchanged together.
                                        for (j = 0; j < col_Nodes.Count; j++)
                                        {
                                            ((BaseAnalyticsNode)col_Nodes[j]).IsChanged = false;
                                        }
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        // Nothing is marked on failure.
                                        return StorageResponce.Error;
                                    }
                                }
                                break;

                            #endregion Аналитика
                            // Device patterns are updated in one call.
                            case NodeConfig.TypeNodeConfig.DevicePatternContingency:

                                #region ШаблонаварииУстройства

                                col_Nodes = new ArrayList();
                                col_ID = new ArrayList();
                                col_Name = new ArrayList();
                                col_Comment = new ArrayList();
                                col_Accident = new ArrayList();
                                col_Norm = new ArrayList();
                                // Read with as.
                                devPattern = UpdateList[i_obj] as BDConfigTepl.Dictionary.DevicePatternContingency;
                                while (devPattern != null)
                                {
                                    col_Nodes.Add(devPattern);
                                    // The id is boxed for the int cast.
                                    col_ID.Add(devPattern.id);
                                    col_Name.Add(devPattern.DisplayName);
                                    col_Comment.Add(devPattern.Comment);
                                    col_Accident.Add(devPattern.AccidentComment);
                                    col_Norm.Add(devPattern.NormComment);
                                    i_obj++;
                                    devPattern = null;
                                    if (i_obj < count)
                                    {
                                        devPattern = UpdateList[i_obj] as BDConfigTepl.Dictionary.DevicePatternContingency;
                                    }
                                }
                                if (col_Nodes.Count > 0)
                                {
                                    // Ids as ints, plus four text columns.
                                    id = (int[])col_ID.ToArray(typeof(int));
                                    sAry = (string[])col_Name.ToArray(typeof(string));
                                    sComments = (string[])col_Comment.ToArray(typeof(string));
                                    sAccident = (string[])col_Accident.ToArray(typeof(string));
                                    sNorm = (string[])col_Norm.ToArray(typeof(string));
                                    if (UpdateDevicePatternContingencies(id, sAry, sComments, sAccident, sNorm))
                                    {
                                        // Marked unchanged together.
                                        for (j = 0; j < col_Nodes.Count; j++)
                                        {
                                            ((BDConfigTepl.Dictionary.DevicePatternContingency)col_Nodes[j]).IsChanged = false;
                                        }
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        return StorageResponce.Error;
                                    }
                                }
                                break;

                            #endregion ШаблонаварииУстройства
                            // Contingencies are updated in one call built from five arrays.
                            case NodeConfig.TypeNodeConfig.ContingencyNode:

                                #region Нарушение

                                // A typed list per run.
                                col_Contingencies = new List<ContingencyNode>();
                                contingency = UpdateList[i_obj] as ContingencyNode;
                                while (contingency != null)
                                {
                                    col_Contingencies.Add(contingency);
                                    i_obj++;
                                    contingency = null;
                                    if (i_obj < count)
                                    {
                                        contingency = UpdateList[i_obj] as ContingencyNode;
                                    }
                                }
                                if (col_Contingencies.Count > 0)
                                {
                                    // Arrays sized to the run.
                                    idPatterns = new int[col_Contingencies.Count];
                                    sAry = new string[col_Contingencies.Count];
                                    id = new int[col_Contingencies.Count];
                                    autostart = new int[col_Contingencies.Count];
                                    logging = new int[col_Contingencies.Count];
                                    j = 0;
                                    foreach (ContingencyNode changedContingency in col_Contingencies)
                                    {
                                        // Pattern must be set; its id is sent.
                                        idPatterns[j] = changedContingency.Pattern.id;
                                        // An empty text slot, as on insert.
                                        sAry[j] = string.Empty;
                                        // Unlike the insert, the contingency's own id is sent, and
                                        // its parent parameter is not.
                                        id[j] = changedContingency.id;
                                        // Booleans as 1 or 0.
                                        autostart[j] = changedContingency.Autostart ? 1 : 0;
                                        logging[j] = changedContingency.Logging ? 1 : 0;
                                        j++;
                                    }
                                    // The arguments go id first, then pattern, text, autostart and
                                    // logging.
                                    if (UpdateContingencies(id, idPatterns, sAry, autostart, logging))
                                    {
                                        foreach (ContingencyNode updatedContingency in col_Contingencies)
                                        {
                                            // All contingencies of the run are marked together.
                                            updatedContingency.IsChanged = false;
                                        }
                                    }
                                    else
                                    {
                                        // Nothing is marked on failure.
                                        return StorageResponce.Error;
                                    }
                                }
                                break;

                            #endregion Нарушение
                            // Starter settings are written as key and value pairs through
                            // RefreshBDProperties.
                            case NodeConfig.TypeNodeConfig.Starter:

                                #region Стартёр

                                // Read with as; each StarterNode in the run gets its own call.
                                starter = UpdateList[i_obj] as StarterNode;
                                while (starter != null)
                                {
                                    // Fresh pair lists per starter.
                                    col_Keys = new ArrayList();
                                    col_Values = new ArrayList();
                                    // ToArray(typeof(string)) below works only because these
                                    // TypeParameter keys are strings. A key of any other type
                                    // would make that cast throw. Settings are stored as pairs of
                                    // key and value text.
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.Host);
                                    // Host first, then port, autostart, API port and API use, each
                                    // value as text.
                                    col_Values.Add(starter.remotingHost);
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.Port);
                                    col_Values.Add(starter.remotingPort.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.AutoStart);
                                    col_Values.Add(starter.remotingAutoStart.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.APIPort);
                                    col_Values.Add(starter.APIPort.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.APIUSE);
                                    col_Values.Add(starter.APIUSE.ToString());
                                    // Five keys and five values, aligned.
                                    sAry = (string[])col_Keys.ToArray(typeof(string));
                                    sValues = (string[])col_Values.ToArray(typeof(string));
                                    // One call writes all five pairs.
                                    if (RefreshBDProperties(sAry, sValues))
                                    {
                                        // Marked unchanged only after the call succeeds.
                                        starter.IsChanged = false;
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    starter = null;
                                    if (i_obj < count)
                                    {
                                        starter = UpdateList[i_obj] as StarterNode;
                                    }
                                }
                                break;

                            #endregion Стартёр
                            // Archive depths are written as six key and value pairs per node.
                            case NodeConfig.TypeNodeConfig.ArhivSettings:

                                #region НастройкиАрхивации

                                // Read with as.
                                arhivSettings = UpdateList[i_obj] as ArhivSettingsNode;
                                while (arhivSettings != null)
                                {
                                    // Fresh pair lists per node.
                                    col_Keys = new ArrayList();
                                    col_Values = new ArrayList();
                                    // The six archive depth settings are written together. A
                                    // failure ends the save and leaves the node marked changed.
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.PeriodicalDepth);
                                    col_Values.Add(arhivSettings.PeriodicalDepth.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.HourlyDepth);
                                    col_Values.Add(arhivSettings.HourlyDepth.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.DailyDepth);
                                    col_Values.Add(arhivSettings.DailyDepth.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.MonthlyDepth);
                                    col_Values.Add(arhivSettings.MonthlyDepth.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.HalfHourlyDepth);
                                    col_Values.Add(arhivSettings.HalfHourlyDepth.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.CustomDepth);
                                    col_Values.Add(arhivSettings.CustomDepth.ToString());
                                    // Six aligned pairs.
                                    sAry = (string[])col_Keys.ToArray(typeof(string));
                                    sValues = (string[])col_Values.ToArray(typeof(string));
                                    // One call per node.
                                    if (RefreshBDProperties(sAry, sValues))
                                    {
                                        arhivSettings.IsChanged = false;
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    arhivSettings = null;
                                    if (i_obj < count)
                                    {
                                        arhivSettings = UpdateList[i_obj] as ArhivSettingsNode;
                                    }
                                }
                                break;

                            #endregion НастройкиАрхивации
                            // Logging settings are written as seven key and value pairs per node.
                            case NodeConfig.TypeNodeConfig.LogSettings:

                                #region НастройкиВедения

                                // Read with as.
                                settingLoging = UpdateList[i_obj] as LogSettingsNode;
                                while (settingLoging != null)
                                {
                                    // Fresh pair lists per node.
                                    col_Keys = new ArrayList();
                                    col_Values = new ArrayList();
                                    // The seven logging settings are written together in the same
                                    // key and value form.
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.PeriodicalLog);
                                    col_Values.Add(settingLoging.PeriodicalLog.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.HourlyLog);
                                    col_Values.Add(settingLoging.HourlyLog.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.DailyLog);
                                    col_Values.Add(settingLoging.DailyLog.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.MonthlyLog);
                                    col_Values.Add(settingLoging.MonthlyLog.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.HalfHourlyLog);
                                    col_Values.Add(settingLoging.HalfHourlyLog.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.CustomLog);
                                    col_Values.Add(settingLoging.CustomLog.ToString());
                                    col_Keys.Add(BDConfigTepl.Dictionary.TypeParameter.DepthLog);
                                    col_Values.Add(settingLoging.DepthLog.ToString());
                                    // Seven aligned pairs.
                                    sAry = (string[])col_Keys.ToArray(typeof(string));
                                    sValues = (string[])col_Values.ToArray(typeof(string));
                                    if (RefreshBDProperties(sAry, sValues))
                                    {
                                        // Marked unchanged after success.
                                        settingLoging.IsChanged = false;
                                        retValue = StorageResponce.Ok;
                                    }
                                    else
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    settingLoging = null;
                                    if (i_obj < count)
                                    {
                                        settingLoging = UpdateList[i_obj] as LogSettingsNode;
                                    }
                                }
                                break;

                            #endregion НастройкиВедения
                            // Sensor properties are updated by id and value text in one call.
                            case NodeConfig.TypeNodeConfig.PropertyFistSensor:

                                #region ДатчикСвойство

                                // Read with as; later items of the run are read with a cast.
                                propFirst = UpdateList[i_obj] as BDConfigTepl.PropertysDevices.ProppertyFirstSensor;
                                // Three lists are cleared; col_Marks keeps the objects.
                                col_ID.Clear();
                                col_Value.Clear();
                                col_Marks.Clear();
                                do
                                {
                                    // The id is boxed for the int cast.
                                    col_ID.Add(propFirst.id);
                                    // The value goes as the text StringValue gives; Propert must
                                    // be set.
                                    col_Value.Add(propFirst.Propert.StringValue);
                                    // Property objects go here so their flags can be cleared.
                                    col_Marks.Add(propFirst);
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)UpdateList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.PropertyFistSensor)
                                        {
                                            propFirst = (BDConfigTepl.PropertysDevices.ProppertyFirstSensor)UpdateList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.PropertyFistSensor && i_obj < count);
                                // Ids as ints, values as text.
                                id = (int[])col_ID.ToArray(typeof(int));
                                sValues = (string[])col_Value.ToArray(typeof(string));
                                // One call per run.
                                if (!UpdateSensorProp(id, sValues))
                                {
                                    return StorageResponce.Error;
                                }
                                foreach (BDConfigTepl.PropertysDevices.ProppertyFirstSensor updatedFirstProp in col_Marks)
                                {
                                    // All properties of the run are marked together.
                                    updatedFirstProp.IsChanged = false;
                                }
                                break;

                            #endregion ДатчикСвойство
                            // Device properties follow the same pattern, in one call per run.
                            case NodeConfig.TypeNodeConfig.PropertySecodDivace:

                                #region ДатчикСвойствоУзла

                                // Read with as, then with a cast in the look-ahead.
                                propSecond = UpdateList[i_obj] as BDConfigTepl.PropertysDevices.ProppertySecondDevice;
                                col_ID.Clear();
                                col_Value.Clear();
                                col_Marks.Clear();
                                do
                                {
                                    col_ID.Add(propSecond.id);
                                    // Property must be set; StringValue supplies the text.
                                    col_Value.Add(propSecond.Property.StringValue);
                                    col_Marks.Add(propSecond);
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)UpdateList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.PropertySecodDivace)
                                        {
                                            propSecond = (BDConfigTepl.PropertysDevices.ProppertySecondDevice)UpdateList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.PropertySecodDivace && i_obj < count);
                                id = (int[])col_ID.ToArray(typeof(int));
                                sValues = (string[])col_Value.ToArray(typeof(string));
                                // One call per run.
                                if (!UpdateDeviceProp(id, sValues))
                                {
                                    return StorageResponce.Error;
                                }
                                foreach (BDConfigTepl.PropertysDevices.ProppertySecondDevice updatedSecondProp in col_Marks)
                                {
                                    // Marked together after success.
                                    updatedSecondProp.IsChanged = false;
                                }
                                break;

                            #endregion ДатчикСвойствоУзла
                            // Users are updated one at a time, each with up to three calls.
                            case NodeConfig.TypeNodeConfig.UserIASKUE:

                                #region ПользовательИАСКУЭ

                                // Read with as.
                                userNode = UpdateList[i_obj] as UserNode;
                                while (userNode != null)
                                {
                                    // The password is sent along with the other user fields on
                                    // every update.
                                    if (!UpdateUser(userNode.Login, userNode.Password, userNode.Name, userNode.Famali,
                                        userNode.Comment, userNode.ProfID, userNode.Privileges, userNode.id))
                                    {
                                        // The group and property steps are skipped when the user
                                        // row fails.
                                        return StorageResponce.Error;
                                    }
                                    // Group membership is written only when flagged.
                                    if (userNode.IsGroupsChanged)
                                    {
                                        if (StorageResponce.Ok == SaveUserGroupsForUser(userNode))
                                        {
                                            userNode.IsGroupsChanged = false;
                                        }
                                        else
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                    // Visibility dates are written only when flagged.
                                    if (userNode.IsAdditionalPropertiesChanged)
                                    {
                                        // Three fresh lists: values, codes and the user id.
                                        col_Values = new ArrayList();
                                        col_Codes = new ArrayList();
                                        col_UspdIds = new ArrayList();
                                        // One format object serves both dates.
                                        dt = new DateTimeFormatInfo();
                                        dt.DateSeparator = "/";
                                        dt.TimeSeparator = ":";
                                        // Visibility dates use the culture-independent short
                                        // pattern MM/dd/yyyy with "/". Code 0 holds the start date
                                        // and code 1 the end date, both stored under the user's
                                        // id.
                                        col_Values.Add(userNode.StartVisibleDate.ToString(dt.ShortDatePattern, dt));
                                        // The code is boxed as an int.
                                        col_Codes.Add(0);
                                        col_UspdIds.Add(userNode.id);
                                        col_Values.Add(userNode.EndVisibleDate.ToString(dt.ShortDatePattern, dt));
                                        col_Codes.Add(1);
                                        col_UspdIds.Add(userNode.id);
                                        // Two values, two codes, two ids.
                                        sValues = (string[])col_Values.ToArray(typeof(string));
                                        idTypes = (int[])col_Codes.ToArray(typeof(int));
                                        id = (int[])col_UspdIds.ToArray(typeof(int));
                                        // The arguments go codes, values, then user ids.
                                        if (UpdateUserProperty(idTypes, sValues, id))
                                        {
                                            // The flag is cleared only after success.
                                            userNode.IsAdditionalPropertiesChanged = false;
                                            retValue = StorageResponce.Ok;
                                        }
                                        else
                                        {
                                            // The user row and groups already written stay
                                            // written.
                                            return StorageResponce.Error;
                                        }
                                    }
                                    // The cursor advances after all of the user's steps.
                                    i_obj++;
                                    userNode = null;
                                    if (i_obj < count)
                                    {
                                        userNode = UpdateList[i_obj] as UserNode;
                                    }
                                }
                                break;

                            #endregion ПользовательИАСКУЭ
                            // Groups are updated one at a time, each followed by its flagged sets.
                            case NodeConfig.TypeNodeConfig.UserGroupIASKUE:

                                #region ГруппаПользователейИАСКУЭ

                                // Read with as.
                                userGroup = UpdateList[i_obj] as UserGroupNode;
                                while (userGroup != null)
                                {
                                    // A user group's dependent sets follow the same rule as on
                                    // insert: saved only when flagged, and the flag cleared only
                                    // after success.
                                    if (!UpdateUserGroup(userGroup.Name, userGroup.Comment, userGroup.id))
                                    {
                                        // The sets are not written when the group row fails.
                                        return StorageResponce.Error;
                                    }
                                    // The first set, as on insert.
                                    if (userGroup.IsDependChanged)
                                    {
                                        if (StorageResponce.Ok == SaveUserGroupResourceParams(userGroup))
                                        {
                                            userGroup.IsDependChanged = false;
                                        }
                                        else
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                    // The second set.
                                    if (userGroup.IsPlacesChanged)
                                    {
                                        if (StorageResponce.Ok == SaveUserGroupPlaces(userGroup))
                                        {
                                            userGroup.IsPlacesChanged = false;
                                        }
                                        else
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                    // The third set.
                                    if (userGroup.IsPaternRepChanged)
                                    {
                                        if (StorageResponce.Ok == SaveUserGroupPaternReps(userGroup))
                                        {
                                            userGroup.IsPaternRepChanged = false;
                                        }
                                        else
                                        {
                                            return StorageResponce.Error;
                                        }
                                    }
                                    // The cursor advances after the group's steps.
                                    i_obj++;
                                    userGroup = null;
                                    if (i_obj < count)
                                    {
                                        userGroup = UpdateList[i_obj] as UserGroupNode;
                                    }
                                }
                                break;

                            #endregion ГруппаПользователейИАСКУЭ
                            // Tasks are updated in batches of at most batchLimit items, split by
                            // owner kind.
                            case NodeConfig.TypeNodeConfig.TaskItem:

                                #region ЗаписьЗадания

                                // Lists are recreated per batch.
                                taskColl = new List<TaskItem>();
                                taskIds = new List<int>();
                                taskValues = new List<string>();
                                taskActivs = new List<string>();
                                taskDates = new List<DateTime>();
                                taskPeriods = new List<int>();
                                taskEmpty = new List<int>();
                                taskMasks = new List<int>();
                                uspdTaskColl = new List<TaskItem>();
                                uspdIds = new List<int>();
                                uspdValues = new List<string>();
                                uspdActivs = new List<string>();
                                // Read with as.
                                taskItem = UpdateList[i_obj] as TaskItem;
                                // batch counts the tasks taken in this pass and starts at zero
                                // each time the case is entered.
                                batch = 0;
                                while (taskItem != null)
                                {
                                    // The default value text, replaced for concentrator tasks.
                                    str = "-";
                                    // The same owner test as on insert.
                                    if (taskItem.OwnerTasks.USPDtasks)
                                    {
                                        switch (taskItem.TaskTyp)
                                        {
                                            default:
                                                // This is the same culture-independent formatting as
                                                // on insert.
                                                dt = new DateTimeFormatInfo();
                                                dt.DateSeparator = "/";
                                                dt.TimeSeparator = ":";
                                                str = taskItem.DateStart.ToString(dt);
                                                break;
                                            case TaskTypes.Periodical:
                                                str = taskItem.Period.ToString();
                                                break;
                                        }
                                        uspdTaskColl.Add(taskItem);
                                        // The task's own id, which matches its row.
                                        uspdIds.Add(taskItem.id);
                                        uspdValues.Add(str);
                                        if (taskItem.Activ)
                                        {
                                            uspdActivs.Add("Да");
                                        }
                                        else
                                        {
                                            uspdActivs.Add("Нет");
                                        }
                                    }
                                    else
                                    {
                                        taskColl.Add(taskItem);
                                        // The plain task's id.
                                        taskIds.Add(taskItem.id);
                                        // Start date, period and mask go as native values.
                                        taskDates.Add(taskItem.DateStart);
                                        taskPeriods.Add(taskItem.Period);
                                        taskMasks.Add(taskItem.MagnetTestMask);
                                        // Always "-" for plain tasks.
                                        taskValues.Add(str);
                                        // The active flag as text, as on insert.
                                        if (taskItem.Activ)
                                        {
                                            taskActivs.Add("Да");
                                        }
                                        else
                                        {
                                            taskActivs.Add("Нет");
                                        }
                                    }
                                    i_obj++;
                                    taskItem = null;
                                    // Both kinds count toward the limit.
                                    batch++;
                                    // Limits one pass to batchLimit tasks. When the limit stops
                                    // the run, the next item is still a TaskItem, so the outer
                                    // loop comes back into this case and starts a new batch. For
                                    // 120 tasks in a row the calls go out in three passes of 50,
                                    // 50 and 20. Flags are cleared after each successful pass, so
                                    // if the third pass fails, the first 100 tasks stay marked
                                    // saved.
                                    if (batch < batchLimit && i_obj < count)
                                    {
                                        // Read only when the batch is not full; a full batch
                                        // leaves taskItem null and ends the loop.
                                        taskItem = UpdateList[i_obj] as TaskItem;
                                    }
                                }
                                // The plain call is made only when plain tasks were taken.
                                if (taskColl.Count > 0)
                                {
                                    // Unlike the insert, no task type or owner id is sent; tasks
                                    // are matched by id.
                                    if (UpdateTasks(taskIds.ToArray(), taskValues.ToArray(), taskActivs.ToArray(), taskDates.ToArray(),
                                        taskPeriods.ToArray(), taskMasks.ToArray(), taskEmpty.ToArray()))
                                    {
                                        foreach (TaskItem updatedTask in taskColl)
                                        {
                                            // Plain tasks of the batch are marked together.
                                            updatedTask.IsChanged = false;
                                        }
                                    }
                                    else
                                    {
                                        // Concentrator tasks of this batch are not sent after a
                                        // plain failure.
                                        return StorageResponce.Error;
                                    }
                                }
                                // The concentrator call is made only when such tasks were taken.
                                if (uspdTaskColl.Count > 0)
                                {
                                    // Three arrays: ids, value texts and active texts.
                                    if (UpdateTasksArhivUSPD(uspdIds.ToArray(), uspdValues.ToArray(), uspdActivs.ToArray()))
                                    {
                                        foreach (TaskItem updatedUspdTask in uspdTaskColl)
                                        {
                                            // Marked together.
                                            updatedUspdTask.IsChanged = false;
                                        }
                                    }
                                    else
                                    {
                                        return StorageResponce.Error;
                                    }
                                }
                                // If the batch was full, the next pass of the outer loop re-enters
                                // this case.
                                break;

                            #endregion ЗаписьЗадания
                            // Points are updated in one call from four id arrays.
                            case NodeConfig.TypeNodeConfig.Point:

                                #region Point

                                // Lists are recreated per run.
                                pointDeviceIds = new List<int>();
                                pointTypeIds = new List<int>();
                                pointResParamIds = new List<int>();
                                pointIds = new List<int>();
                                col_Points = new List<PointNode>();
                                // Read with as.
                                point = UpdateList[i_obj] as PointNode;
                                while (point != null)
                                {
                                    // The same device lookup as on insert.
                                    if (point.Deviceparametr.ParentGroup != null)
                                    {
                                        pointDeviceIds.Add(point.Deviceparametr.ParentGroup.ParentDevice.id);
                                    }
                                    else
                                    {
                                        pointDeviceIds.Add(point.Deviceparametr.Device.id);
                                    }
                                    pointTypeIds.Add(point.Deviceparametr.Type.id);
                                    pointResParamIds.Add(point.ResourceParameter.id);
                                    // The point's own id, the first of the four columns sent.
                                    pointIds.Add(point.id);
                                    col_Points.Add(point);
                                    i_obj++;
                                    point = null;
                                    if (i_obj < count)
                                    {
                                        point = UpdateList[i_obj] as PointNode;
                                    }
                                }
                                // Each list is joined with ", " and the lists are separated by
                                // ","; points 3 and 4 on devices 7 and 8 start the message with
                                // "3, 4,7, 8,".
                                Logger.AddMessage("Индексы в UpdatePointRead " + string.Join(", ", pointIds) + "," + string.Join(", ", pointDeviceIds) + "," + string.Join(", ", pointTypeIds) + "," + string.Join(", ", pointResParamIds));
                                // Ids, devices, parameter types and resource parameters go out as
                                // four aligned arrays, in the order the log line above records
                                // them.
                                if (!UpdatePointRead(pointIds.ToArray(), pointDeviceIds.ToArray(), pointTypeIds.ToArray(), pointResParamIds.ToArray()))
                                {
                                    // Nothing is marked on failure.
                                    return StorageResponce.Error;
                                }
                                foreach (PointNode updatedPoint in col_Points)
                                {
                                    // Marked together after success.
                                    updatedPoint.IsChanged = false;
                                }
                                break;

                            #endregion Point
                            // Sensors are updated in one call from four arrays.
                            case NodeConfig.TypeNodeConfig.FirstDev:

                                #region Датчик

                                // Lists are recreated per run.
                                sensorTypeIds = new List<int>();
                                sensorOnKoff = new List<int>();
                                sensorComments = new List<string>();
                                sensorIds = new List<int>();
                                col_Sensors = new List<BDConfigTepl.PropertysDevices.FirstSensor>();
                                // Read with as.
                                sensor = UpdateList[i_obj] as BDConfigTepl.PropertysDevices.FirstSensor;
                                while (sensor != null)
                                {
                                    col_Sensors.Add(sensor);
                                    // Type must be set; its id is sent.
                                    sensorTypeIds.Add(sensor.Type.id);
                                    if (sensor.OnKoff)
                                    {
                                        sensorOnKoff.Add(1);
                                    }
                                    else
                                    {
                                        sensorOnKoff.Add(0);
                                    }
                                    sensorComments.Add(sensor.Comment);
                                    // The sensor's own id, the last column.
                                    sensorIds.Add(sensor.id);
                                    i_obj++;
                                    sensor = null;
                                    if (i_obj < count)
                                    {
                                        sensor = UpdateList[i_obj] as BDConfigTepl.PropertysDevices.FirstSensor;
                                    }
                                }
                                // OnKoff goes as 1 or 0. The four arrays stay aligned by position.
                                if (!UpdateSensor(sensorTypeIds.ToArray(), sensorOnKoff.ToArray(), sensorComments.ToArray(), sensorIds.ToArray()))
                                {
                                    // Nothing is marked on failure.
                                    return StorageResponce.Error;
                                }
                                foreach (BDConfigTepl.PropertysDevices.FirstSensor updatedSensor in col_Sensors)
                                {
                                    // Marked together.
                                    updatedSensor.IsChanged = false;
                                }
                                break;

                            #endregion Датчик
                            // One item per pass; a failed update leaves the flag set and does not
                            // stop the save.
                            case NodeConfig.TypeNodeConfig.TypeParametrRes:

                                #region ТипПараметраРесурса

                                // Each pass takes exactly one item. A failed update is not
                                // reported as Error; the item simply keeps its changed flag.
                                typeParametr = (object)obj as BDConfigTepl.Dictionary.TypeResourceParameter;
                                // Sends name, comment, the parent group's display name and id;
                                // ParentTypeResourceGroup must be set.
                                if (UpdateParametrResourse(typeParametr.DisplayName, typeParametr.Comment,
                                    typeParametr.ParentTypeResourceGroup.DisplayName, typeParametr.id))
                                {
                                    // The flag is cleared through obj, which is the same item.
                                    obj.IsChanged = false;
                                }
                                // Advanced whether or not the update worked.
                                i_obj++;
                                break;

                            #endregion ТипПараметраРесурса
                            // One item per pass.
                            case NodeConfig.TypeNodeConfig.ResourseType:

                                #region ТипРесурса

                                // This case also takes one item per pass, and a failure only
                                // leaves the flag set.
                                typeResource = (object)obj as BDConfigTepl.Dictionary.TypeResource;
                                // Name, comment, id and icon data.
                                if (UpdateResourse(typeResource.DisplayName, typeResource.Comment, typeResource.id, typeResource.IconData))
                                {
                                    // The flag is cleared only on success.
                                    obj.IsChanged = false;
                                }
                                // Advanced either way.
                                i_obj++;
                                break;

                            #endregion ТипРесурса
                            // Device codes are updated one call each, keyed by device type and
                            // code.
                            case NodeConfig.TypeNodeConfig.DeviceContingencyCode:

                                #region КодыАварийУстройства

                                // Read with as.
                                devCode = UpdateList[i_obj] as BDConfigTepl.Dictionary.TypeDeviceContingencyCode;
                                while (devCode != null)
                                {
                                    // Codes with no pattern, or with a pattern that has no
                                    // positive id, are stepped over and stay marked changed.
                                    if (devCode.PatternContingency != null && devCode.PatternContingency.id > 0)
                                    {
                                        // Sends the device type, the code and the pattern id.
                                        if (!UpdateDeviceContingencyCode(devCode.DeviceTypeId, devCode.DeviceContingencyCode, devCode.PatternContingency.id))
                                        {
                                            return StorageResponce.Error;
                                        }
                                        // Marked only after its own update.
                                        devCode.IsChanged = false;
                                    }
                                    // The cursor advances for skipped codes too.
                                    i_obj++;
                                    devCode = null;
                                    if (i_obj < count)
                                    {
                                        devCode = UpdateList[i_obj] as BDConfigTepl.Dictionary.TypeDeviceContingencyCode;
                                    }
                                }
                                break;

                            #endregion КодыАварийУстройства
                            // Each place's pattern list is written as one comma-joined text.
                            case NodeConfig.TypeNodeConfig.PlaceUserPatterns:

                                #region ШаблоныПользователяВПункте

                                // A fresh builder for this item.
                                patternIds = new StringBuilder();
                                // i_obj is advanced inside the index expression, so this case
                                // takes exactly one item.
                                place = ((PlaceUserPatternsConfig)UpdateList[i_obj++]).node;
                                // Pattern ids are joined with commas and no spaces: ids 4, 9 and
                                // 12 give "4,9,12".
                                for (j = 0; j < place.PlaceUserPatterns.items.Count; j++)
                                {
                                    // Appends each id's text.
                                    patternIds.Append(place.PlaceUserPatterns.items[j].id);
                                    // No comma follows the last id; an empty list sends the empty
                                    // string.
                                    if (j != place.PlaceUserPatterns.items.Count - 1)
                                    {
                                        patternIds.Append(',');
                                    }
                                }
                                // Sends the place id and the joined text.
                                if (UpdatePlaceUserPatterns(place.id, patternIds.ToString()))
                                {
                                    // The flag lives on the pattern list, not on the config item.
                                    place.PlaceUserPatterns.is_changed = false;
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    // The flag stays set on failure.
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ШаблоныПользователяВПункте
                            default:
                                // A kind with no update is stepped over.
                                i_obj++;
                                break;
                        }
                    }
                    while (i_obj < count);
                }

                #endregion получаем список обьектов для обновления

                #region удаление

                // From here on count is the size of DeleteList.
                count = DeleteList.Count;
                // Skipped when nothing is pending delete.
                if (count > 0)
                {
                    // Sorting with sortComparer sets the order in which the kinds are deleted.
                    // Items of one kind are batched only while they stay adjacent after the sort.
                    DeleteList.Sort(sortComparer);
                    // The delete cursor starts after sorting.
                    i_obj = 0;
                    do
                    {
                        // A plain cast, as in the other phases.
                        obj = (NodeConfig)DeleteList[i_obj];
                        // An item of a kind not handled below is stepped over by the default
                        // branch.
                        switch (obj.typ)
                        {
                            // Adjacent place types go out in one call.
                            case NodeConfig.TypeNodeConfig.PlaceType:

                                #region ТипПункта

                                // A plain cast of the first.
                                typePlaceNode = (BDConfigTepl.Dictionary.TypePlaceNode)DeleteList[i_obj];
                                col_ID.Clear();
                                // Ids of adjacent place types go out in one DeleteTypePlace call.
                                do
                                {
                                    // The id is boxed for the int cast.
                                    col_ID.Add(typePlaceNode.id);
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)DeleteList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.PlaceType)
                                        {
                                            typePlaceNode = (BDConfigTepl.Dictionary.TypePlaceNode)DeleteList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.PlaceType && i_obj < count);
                                // Ids as ints.
                                id = (int[])col_ID.ToArray(typeof(int));
                                if (DeleteTypePlace(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    // DeleteList keeps every entry after this return.
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ТипПункта
                            // Adjacent sensors are deleted in one call.
                            case NodeConfig.TypeNodeConfig.FirstDev:

                                #region Датчик

                                // A plain cast of the first.
                                sensor = (BDConfigTepl.PropertysDevices.FirstSensor)DeleteList[i_obj];
                                col_ID.Clear();
                                do
                                {
                                    // The id is boxed.
                                    col_ID.Add(sensor.id);
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)DeleteList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.FirstDev)
                                        {
                                            sensor = (BDConfigTepl.PropertysDevices.FirstSensor)DeleteList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.FirstDev && i_obj < count);
                                id = (int[])col_ID.ToArray(typeof(int));
                                // One call for the run.
                                if (DeleteSensor(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion Датчик
                            // Adjacent contingencies are deleted in one call.
                            case NodeConfig.TypeNodeConfig.ContingencyNode:

                                #region Нарушение

                                col_ID.Clear();
                                // A plain cast.
                                contingency = (ContingencyNode)DeleteList[i_obj];
                                do
                                {
                                    col_ID.Add(contingency.id);
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)DeleteList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.ContingencyNode)
                                        {
                                            contingency = (ContingencyNode)DeleteList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.ContingencyNode && i_obj < count);
                                id = (int[])col_ID.ToArray(typeof(int));
                                if (DeleteContingencies(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion Нарушение
                            // Adjacent places are deleted in one call.
                            case NodeConfig.TypeNodeConfig.Place:

                                #region Пункт

                                // Kept for the check after the delete.
                                col_PlaceNodes = new List<BDConfigTepl.Assessment.Node>();
                                place = (BDConfigTepl.Assessment.Node)DeleteList[i_obj];
                                col_ID.Clear();
                                do
                                {
                                    // The id and the object go in at the same index.
                                    col_ID.Add(place.id);
                                    col_PlaceNodes.Add(place);
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)DeleteList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.Place)
                                        {
                                            place = (BDConfigTepl.Assessment.Node)DeleteList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.Place && i_obj < count);
                                id = (int[])col_ID.ToArray(typeof(int));
                                // One call for the run.
                                if (DeleteAssessmentPlace(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    // On failure the readiness check does not run.
                                    return StorageResponce.Error;
                                }
                                // This check runs after the delete. If IsNodeNotReady holds for
                                // any place, the save ends with Error even though its rows are
                                // already gone.
                                if (col_PlaceNodes.Any(IsNodeNotReady))
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion Пункт
                            // Adjacent property types are deleted in one call.
                            case NodeConfig.TypeNodeConfig.PropertyTypePlace:

                                #region ТипСвойстваЭлемента

                                // A plain cast.
                                typeProperty = (BDConfigTepl.Dictionary.TypePlaceAdditionProperty)DeleteList[i_obj];
                                col_ID.Clear();
                                do
                                {
                                    col_ID.Add(typeProperty.id);
                                    i_obj++;
                                    if (i_obj < count)
                                    {
                                        obj = (NodeConfig)DeleteList[i_obj];
                                        if (obj.typ == NodeConfig.TypeNodeConfig.PropertyTypePlace)
                                        {
                                            typeProperty = (BDConfigTepl.Dictionary.TypePlaceAdditionProperty)DeleteList[i_obj];
                                        }
                                    }
                                }
                                while (obj.typ == NodeConfig.TypeNodeConfig.PropertyTypePlace && i_obj < count);
                                id = (int[])col_ID.ToArray(typeof(int));
                                // One call for the run.
                                if (DeleltePropertyTypePlc(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ТипСвойстваЭлемента
                            // Adjacent parameters are deleted in one call.
                            case NodeConfig.TypeNodeConfig.ParametrRes:

                                #region ПараметрРесурса

                                // The first item is cast, later ones read with as.
                                resParam = (BDConfigTepl.Assessment.ResourceParameter)DeleteList[i_obj];
                                col_ID.Clear();
                                do
                                {
                                    // The id is boxed.
                                    col_ID.Add(resParam.id);
                                    i_obj++;
                                    resParam = null;
                                    if (i_obj < count)
                                    {
                                        // The run continues while the next item is a
                                        // ResourceParameter, whatever its typ says.
                                        resParam = DeleteList[i_obj] as BDConfigTepl.Assessment.ResourceParameter;
                                    }
                                }
                                while (resParam != null);
                                id = (int[])col_ID.ToArray(typeof(int));
                                // One call for the run.
                                if (DeleteAssessmentParameters(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ПараметрРесурса
                            // Connections are deleted one per call.
                            case NodeConfig.TypeNodeConfig.Connect:

                                #region Подключение

                                // Read with as.
                                connectNode = DeleteList[i_obj] as ConnectNode;
                                while (connectNode != null)
                                {
                                    // Connections are deleted one call at a time. The first
                                    // failure stops the save, and earlier deletes stay done.
                                    if (!DeleteConnect(connectNode.id))
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    connectNode = null;
                                    if (i_obj < count)
                                    {
                                        connectNode = DeleteList[i_obj] as ConnectNode;
                                    }
                                }
                                break;

                            #endregion Подключение
                            // Configurations are deleted one per call.
                            case NodeConfig.TypeNodeConfig.ConnectConfig:

                                #region ПодключениеКонфиг

                                connectConfig = DeleteList[i_obj] as ConnectConfigNode;
                                while (connectConfig != null)
                                {
                                    // Configurations are deleted one call at a time, with the same
                                    // stop on the first failure.
                                    if (!DeleteConfigConnect(connectConfig.id))
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    connectConfig = null;
                                    if (i_obj < count)
                                    {
                                        connectConfig = DeleteList[i_obj] as ConnectConfigNode;
                                    }
                                }
                                break;

                            #endregion ПодключениеКонфиг
                            // Devices are deleted in one call.
                            case NodeConfig.TypeNodeConfig.Device:

                                #region Устройство

                                // Cleared before the run.
                                col_ID.Clear();
                                device = DeleteList[i_obj] as DeviceNode;
                                while (device != null)
                                {
                                    // The id is boxed.
                                    col_ID.Add(device.id);
                                    i_obj++;
                                    device = null;
                                    if (i_obj < count)
                                    {
                                        device = DeleteList[i_obj] as DeviceNode;
                                    }
                                }
                                id = (int[])col_ID.ToArray(typeof(int));
                                // One call for the run.
                                if (DeleteDevice(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion Устройство
                            // Sensor types are deleted in one call.
                            case NodeConfig.TypeNodeConfig.SensorType:

                                #region ТипСенсора

                                col_ID.Clear();
                                // Read with as.
                                typeSensor = DeleteList[i_obj] as BDConfigTepl.Dictionary.TypeSensor;
                                while (typeSensor != null)
                                {
                                    col_ID.Add(typeSensor.id);
                                    i_obj++;
                                    typeSensor = null;
                                    if (i_obj < count)
                                    {
                                        typeSensor = DeleteList[i_obj] as BDConfigTepl.Dictionary.TypeSensor;
                                    }
                                }
                                id = (int[])col_ID.ToArray(typeof(int));
                                // One call for the run.
                                if (DeleteTypeSensor(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ТипСенсора
                            // Concentrators are deleted one per call.
                            case NodeConfig.TypeNodeConfig.USPD:

                                #region УСПД

                                uspd = DeleteList[i_obj] as USPDNode;
                                while (uspd != null)
                                {
                                    // The first failure stops the save.
                                    if (!DeleteUspd(uspd.id))
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    uspd = null;
                                    if (i_obj < count)
                                    {
                                        uspd = DeleteList[i_obj] as USPDNode;
                                    }
                                }
                                // USPDNode2 items are deleted here too, by the same call, when
                                // they directly follow the USPDNode run.
                                if (i_obj < DeleteList.Count)
                                {
                                    // Read with as.
                                    uspd2 = DeleteList[i_obj] as USPDNode2;
                                    while (uspd2 != null)
                                    {
                                        // The same delete call as for the first kind.
                                        if (!DeleteUspd(uspd2.id))
                                        {
                                            return StorageResponce.Error;
                                        }
                                        i_obj++;
                                        uspd2 = null;
                                        if (i_obj < count)
                                        {
                                            uspd2 = DeleteList[i_obj] as USPDNode2;
                                        }
                                    }
                                }
                                break;

                            #endregion УСПД
                            // Patterns are deleted in one call.
                            case NodeConfig.TypeNodeConfig.PatternContingency:

                                #region ШаблонАварии

                                col_ID.Clear();
                                pattern = DeleteList[i_obj] as BDConfigTepl.Dictionary.PatternContingency;
                                while (pattern != null)
                                {
                                    col_ID.Add(pattern.id);
                                    i_obj++;
                                    pattern = null;
                                    if (i_obj < count)
                                    {
                                        pattern = DeleteList[i_obj] as BDConfigTepl.Dictionary.PatternContingency;
                                    }
                                }
                                // Ids as ints.
                                id = (int[])col_ID.ToArray(typeof(int));
                                if (DeletePatternContingencies(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ШаблонАварии
                            // Analytics nodes are deleted in one call.
                            case NodeConfig.TypeNodeConfig.BaseAnalytics:

                                #region Аналитика

                                col_ID.Clear();
                                analytics = DeleteList[i_obj] as BaseAnalyticsNode;
                                while (analytics != null)
                                {
                                    col_ID.Add(analytics.id);
                                    i_obj++;
                                    analytics = null;
                                    if (i_obj < count)
                                    {
                                        analytics = DeleteList[i_obj] as BaseAnalyticsNode;
                                    }
                                }
                                id = (int[])col_ID.ToArray(typeof(int));
                                if (DeleteAnalyticRanges(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion Аналитика
                            // Device patterns are deleted in one call.
                            case NodeConfig.TypeNodeConfig.DevicePatternContingency:

                                #region ШаблонаварииУстройства

                                col_ID.Clear();
                                devPattern = DeleteList[i_obj] as BDConfigTepl.Dictionary.DevicePatternContingency;
                                while (devPattern != null)
                                {
                                    col_ID.Add(devPattern.id);
                                    i_obj++;
                                    devPattern = null;
                                    if (i_obj < count)
                                    {
                                        devPattern = DeleteList[i_obj] as BDConfigTepl.Dictionary.DevicePatternContingency;
                                    }
                                }
                                id = (int[])col_ID.ToArray(typeof(int));
                                if (DeleteDevicePatternContingencies(id))
                                {
                                    retValue = StorageResponce.Ok;
                                }
                                else
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion ШаблонаварииУстройства
                            // Users are deleted one per call.
                            case NodeConfig.TypeNodeConfig.UserIASKUE:

                                #region ПользовательИАСКУЭ

                                userNode = DeleteList[i_obj] as UserNode;
                                while (userNode != null)
                                {
                                    // The first failure stops the save; earlier users stay
                                    // deleted.
                                    if (!DeleteUser(userNode.id))
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    userNode = null;
                                    if (i_obj < count)
                                    {
                                        userNode = DeleteList[i_obj] as UserNode;
                                    }
                                }
                                break;

                            #endregion ПользовательИАСКУЭ
                            // Groups are deleted one per call.
                            case NodeConfig.TypeNodeConfig.UserGroupIASKUE:

                                #region ГруппаПользователейИАСКУЭ

                                userGroup = DeleteList[i_obj] as UserGroupNode;
                                while (userGroup != null)
                                {
                                    if (!DeleteUserGroup(userGroup.id))
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    userGroup = null;
                                    if (i_obj < count)
                                    {
                                        userGroup = DeleteList[i_obj] as UserGroupNode;
                                    }
                                }
                                break;

                            #endregion ГруппаПользователейИАСКУЭ
                            // Points are deleted in one call by id.
                            case NodeConfig.TypeNodeConfig.Point:

                                #region Point

                                pointIds = new List<int>();
                                point = DeleteList[i_obj] as PointNode;
                                pointResParamIds = new List<int>();
                                while (point != null)
                                {
                                    pointIds.Add(point.id);
                                    // Resource parameter ids are gathered only for the log line.
                                    // The delete itself takes point ids alone.
                                    pointResParamIds.Add(point.ResourceParameter.id);
                                    i_obj++;
                                    point = null;
                                    if (i_obj < count)
                                    {
                                        point = DeleteList[i_obj] as PointNode;
                                    }
                                }
                                // Logs point ids, then resource parameter ids, each list joined by
                                // ", ".
                                Logger.AddMessage("Индексы в DeletePointRead " + string.Join(", ", pointIds) + "," + string.Join(", ", pointResParamIds));
                                // One call for the run.
                                if (!DeletePointRead(pointIds.ToArray()))
                                {
                                    return StorageResponce.Error;
                                }
                                break;

                            #endregion Point
                            // Codes are deleted one per call.
                            case NodeConfig.TypeNodeConfig.DeviceContingencyCode:

                                #region КодыАварийУстройства

                                devCode = DeleteList[i_obj] as BDConfigTepl.Dictionary.TypeDeviceContingencyCode;
                                while (devCode != null)
                                {
                                    // Codes are deleted by device type and code, not by row id.
                                    if (!DeleteDeviceContingencyCode(devCode.DeviceTypeId, devCode.DeviceContingencyCode))
                                    {
                                        return StorageResponce.Error;
                                    }
                                    i_obj++;
                                    devCode = null;
                                    if (i_obj < count)
                                    {
                                        devCode = DeleteList[i_obj] as BDConfigTepl.Dictionary.TypeDeviceContingencyCode;
                                    }
                                }
                                break;

                            #endregion КодыАварийУстройства
                            default:
                                // A kind with no delete of its own (its rows go with its parent's)
                                // is stepped over.
                                i_obj++;
                                break;
                        }
                    }
                    while (i_obj < count);
                    // This is reached only when every delete succeeded. An early return keeps
                    // DeleteList for the next save.
                    if (retValue == StorageResponce.Ok)
                    {
                        // Only DeleteList and MoveList are emptied by this method.
                        DeleteList.Clear();
                    }
                }

                #endregion удаление
            }
            // Returned outside the lock. The value is Ok whenever no step returned early.
            return retValue;
        }
    }
}
