/*
 * Declares typed DataSets over the configuration database, each holding exactly one DataTable that
 * its constructor adds to Tables. Every table class hands TypedTable<TRow> a name, a factory that
 * turns a DataRowBuilder into its row class, and a column spec of space-separated name:type pairs.
 * Row classes expose each column as a property backed by TypedRow's Get<T>() and Set(value), and
 * offer IsXNull checks by column name for some columns. A caller creates a DataSet, lets the
 * adapter fill its single table, then reads typed rows from the table property. The last seven
 * DataSets pass a null factory and an empty spec, so their rows are plain DataRow objects.
 */
using System;
using System.Data;

// The typed DataSets of the configuration database. Each table is filled by NpgsqlDataAdapter
// from a database function whose result columns carry the names below (matched without regard
// to case); the comment above each DataSet lists them with their PostgreSQL types.
namespace Storgs
{
    // PropPlc: id integer, ValueProp text, TypeProp text, id_owner bigint
    public class DSPropPlc : DataSet
    {
        /// <summary>
        /// The table already exists when this body runs, because property initializers run before
        /// the constructor body. The property has only a getter, so the table added to Tables here
        /// is the same object callers reach through PropPlc for the whole life of the DataSet.
        /// </summary>
        public DSPropPlc() { Tables.Add(PropPlc); }
        public PropPlcDataTable PropPlc { get; } = new PropPlcDataTable();

        public class PropPlcDataTable : TypedTable<PropPlcRow>
        {
            /// <summary>
            /// The spec maps the header's PostgreSQL types onto CLR types: integer to int and
            /// bigint to long, so id is int while id_owner is long. Text columns become string.
            /// </summary>
            public PropPlcDataTable() : base("PropPlc", b => new PropPlcRow(b), "id:int ValueProp:string TypeProp:string id_owner:long") { }
            /// <summary>
            /// The cast relies on the factory given to the base constructor building a PropPlcRow.
            /// If NewRow returned any other row type, the cast would throw InvalidCastException.
            /// </summary>
            public PropPlcRow NewPropPlcRow() => (PropPlcRow)NewRow();
            /// <summary>
            /// DataRowCollection.Add throws ArgumentException when the row already belongs to this
            /// table or to another one. Pass a row obtained from NewPropPlcRow on this same table
            /// that has not been added yet.
            /// </summary>
            public void AddPropPlcRow(PropPlcRow row) => Rows.Add(row);
        }

        public class PropPlcRow : TypedRow
        {
            /// <summary>
            /// DataRowBuilder has no public constructor, so only a DataTable can supply one.
            /// Together with the internal constructor, this means rows reach callers only through
            /// the table's factory.
            /// </summary>
            internal PropPlcRow(DataRowBuilder b) : base(b) { }
            public int id { get => Get<int>(); set => Set(value); }
            public string ValueProp { get => Get<string>(); set => Set(value); }
            public string TypeProp { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// id_owner is bigint, hence long, while id is int. Comparing the two widens id to
            /// long, so a value such as 5 compares equal to 5L.
            /// </summary>
            public long id_owner { get => Get<long>(); set => Set(value); }
        }
    }

    // ResPlc: res_id integer, prp_id integer, NameParametr text, CommentResParPlc text, NameResourse text, NameGroup text, typ_parm_id integer, plc_id integer
    public class DSResPlc : DataSet
    {
        public DSResPlc() { Tables.Add(ResPlc); }
        public ResPlcDataTable ResPlc { get; } = new ResPlcDataTable();

        public class ResPlcDataTable : TypedTable<ResPlcRow>
        {
            /// <summary>
            /// The header lists eight columns, and all eight appear here with the same names and
            /// order: four integer columns as int and four text columns as string.
            /// </summary>
            public ResPlcDataTable() : base("ResPlc", b => new ResPlcRow(b),
                "res_id:int prp_id:int NameParametr:string CommentResParPlc:string NameResourse:string NameGroup:string typ_parm_id:int plc_id:int") { }
            /// <summary>
            /// Rows.Add(params object[]) fills values by column position, not by name. The
            /// arguments must therefore follow the table's column order, res_id first through
            /// plc_id last; swapping prp_id and typ_parm_id would silently store each in the
            /// other's column. The returned DataRow is cast to ResPlcRow.
            /// </summary>
            public ResPlcRow AddResPlcRow(int res_id, int prp_id, string NameParametr, string CommentResParPlc, string NameResourse, string NameGroup, int typ_parm_id, int plc_id)
                => (ResPlcRow)Rows.Add(res_id, prp_id, NameParametr, CommentResParPlc, NameResourse, NameGroup, typ_parm_id, plc_id);
        }

        public class ResPlcRow : TypedRow
        {
            internal ResPlcRow(DataRowBuilder b) : base(b) { }
            public int res_id { get => Get<int>(); set => Set(value); }
            public int prp_id { get => Get<int>(); set => Set(value); }
            public string NameParametr { get => Get<string>(); set => Set(value); }
            public string CommentResParPlc { get => Get<string>(); set => Set(value); }
            public string NameResourse { get => Get<string>(); set => Set(value); }
            public string NameGroup { get => Get<string>(); set => Set(value); }
            public int typ_parm_id { get => Get<int>(); set => Set(value); }
            public int plc_id { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Five of the eight columns have null checks: res_id and the four text columns.
            /// prp_id, typ_parm_id and plc_id have none, so their typed getters are the only way to
            /// read them here.
            /// </summary>
            public bool Isres_idNull() => IsNull("res_id");
            public bool IsNameParametrNull() => IsNull("NameParametr");
            public bool IsCommentResParPlcNull() => IsNull("CommentResParPlc");
            public bool IsNameResourseNull() => IsNull("NameResourse");
            public bool IsNameGroupNull() => IsNull("NameGroup");
        }
    }

    // TypeArhiv: ind integer, DislayN text, Comment text
    public class DsTypeArh : DataSet
    {
        public DsTypeArh() { Tables.Add(TypeArhiv); }
        public TypeArhivDataTable TypeArhiv { get; } = new TypeArhivDataTable();

        public class TypeArhivDataTable : TypedTable<TypeArhivRow>
        {
            /// <summary>
            /// Unlike PropPlc and ResPlc, this table class defines no typed creation or add
            /// helpers. Rows come in through the adapter's Fill or through the members the table
            /// inherits.
            /// </summary>
            public TypeArhivDataTable() : base("TypeArhiv", b => new TypeArhivRow(b), "ind:int DislayN:string Comment:string") { }
        }

        public class TypeArhivRow : TypedRow
        {
            internal TypeArhivRow(DataRowBuilder b) : base(b) { }
            public int ind { get => Get<int>(); set => Set(value); }
            public string DislayN { get => Get<string>(); set => Set(value); }
            public string Comment { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// DislayN is used as it stands; the spec and this check must spell it the same way, or
            /// the lookup by name fails.
            /// </summary>
            public bool IsDislayNNull() => IsNull("DislayN");
            public bool IsCommentNull() => IsNull("Comment");
        }
    }

    // ToToInfo: id1 integer, id2 integer
    public class DSToTo : DataSet
    {
        public DSToTo() { Tables.Add(ToToInfo); }
        public ToToInfoDataTable ToToInfo { get; } = new ToToInfoDataTable();

        public class ToToInfoDataTable : TypedTable<ToToInfoRow>
        {
            /// <summary>
            /// Both columns are integer in the database and int here.
            /// </summary>
            public ToToInfoDataTable() : base("ToToInfo", b => new ToToInfoRow(b), "id1:int id2:int") { }
        }

        public class ToToInfoRow : TypedRow
        {
            internal ToToInfoRow(DataRowBuilder b) : base(b) { }
            public int id1 { get => Get<int>(); set => Set(value); }
            public int id2 { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Only id2 has a null check; id1 has none.
            /// </summary>
            public bool Isid2Null() => IsNull("id2");
        }
    }

    // USPD: usp_id bigint, Discript text, NameProperty text, NameParemetr text, ValueProperty text
    public class DSUSPDcnt : DataSet
    {
        public DSUSPDcnt() { Tables.Add(USPD); }
        public USPDDataTable USPD { get; } = new USPDDataTable();

        public class USPDDataTable : TypedTable<USPDRow>
        {
            /// <summary>
            /// usp_id is bigint and so long. NameParemetr must keep this spelling in the spec, the
            /// property and any lookup by name.
            /// </summary>
            public USPDDataTable() : base("USPD", b => new USPDRow(b), "usp_id:long Discript:string NameProperty:string NameParemetr:string ValueProperty:string") { }
        }

        public class USPDRow : TypedRow
        {
            internal USPDRow(DataRowBuilder b) : base(b) { }
            public long usp_id { get => Get<long>(); set => Set(value); }
            public string Discript { get => Get<string>(); set => Set(value); }
            public string NameProperty { get => Get<string>(); set => Set(value); }
            public string NameParemetr { get => Get<string>(); set => Set(value); }
            public string ValueProperty { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Only Discript and ValueProperty can be checked for NULL here; NameProperty and
            /// NameParemetr have no checks.
            /// </summary>
            public bool IsDiscriptNull() => IsNull("Discript");
            public bool IsValuePropertyNull() => IsNull("ValueProperty");
        }
    }

    // Tasks: pr_id bigint, tsk_typ bigint, tsk_id bigint, tsk_Parametr text, Aktiv_tsk boolean
    public class DSTask : DataSet
    {
        public DSTask() { Tables.Add(Tasks); }
        public TasksDataTable Tasks { get; } = new TasksDataTable();

        public class TasksDataTable : TypedTable<TasksRow>
        {
            /// <summary>
            /// Three bigint ids become long, and the boolean column Aktiv_tsk becomes bool.
            /// </summary>
            public TasksDataTable() : base("Tasks", b => new TasksRow(b), "pr_id:long tsk_typ:long tsk_id:long tsk_Parametr:string Aktiv_tsk:bool") { }
        }

        public class TasksRow : TypedRow
        {
            internal TasksRow(DataRowBuilder b) : base(b) { }
            public long pr_id { get => Get<long>(); set => Set(value); }
            public long tsk_typ { get => Get<long>(); set => Set(value); }
            public long tsk_id { get => Get<long>(); set => Set(value); }
            public string tsk_Parametr { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// No null check exists for Aktiv_tsk or any other column of this row.
            /// </summary>
            public bool Aktiv_tsk { get => Get<bool>(); set => Set(value); }
        }
    }

    // PlaceInfo: plc_id integer, typ_id integer, NameObject text, CommentObject text
    public class DSPlacePostGr : DataSet
    {
        public DSPlacePostGr() { Tables.Add(PlaceInfo); }
        public PlaceInfoDataTable PlaceInfo { get; } = new PlaceInfoDataTable();

        public class PlaceInfoDataTable : TypedTable<PlaceInfoRow>
        {
            /// <summary>
            /// plc_id and typ_id are integer, hence int, unlike the bigint ids of Tasks and USPD.
            /// </summary>
            public PlaceInfoDataTable() : base("PlaceInfo", b => new PlaceInfoRow(b), "plc_id:int typ_id:int NameObject:string CommentObject:string") { }
        }

        public class PlaceInfoRow : TypedRow
        {
            internal PlaceInfoRow(DataRowBuilder b) : base(b) { }
            public int plc_id { get => Get<int>(); set => Set(value); }
            public int typ_id { get => Get<int>(); set => Set(value); }
            public string NameObject { get => Get<string>(); set => Set(value); }
            public string CommentObject { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Only the two text columns have null checks; plc_id and typ_id have none.
            /// </summary>
            public bool IsNameObjectNull() => IsNull("NameObject");
            public bool IsCommentObjectNull() => IsNull("CommentObject");
        }
    }

    // DeviceProperty: dev_tip_id integer, pr_typ_id integer, gr_typ_id integer, Parent_gr_typ_id integer, NameGroup text, CommentGroup text,
    //   NameParametr text, CommentParametr text, NameP2 text, typ_dat_Arh integer, SortInd integer
    public class DSDeviceProperty : DataSet
    {
        public DSDeviceProperty() { Tables.Add(DeviceProperty); }
        public DevicePropertyDataTable DeviceProperty { get; } = new DevicePropertyDataTable();

        public class DevicePropertyDataTable : TypedTable<DevicePropertyRow>
        {
            /// <summary>
            /// The trailing space before the + is needed. Without it the two literals would join
            /// into one token, "Parent_gr_typ_id:intNameGroup:string", and the spec would no longer
            /// split into separate columns.
            /// </summary>
            public DevicePropertyDataTable() : base("DeviceProperty", b => new DevicePropertyRow(b), "dev_tip_id:int pr_typ_id:int gr_typ_id:int Parent_gr_typ_id:int " +
                "NameGroup:string CommentGroup:string NameParametr:string CommentParametr:string NameP2:string typ_dat_Arh:int SortInd:int") { }
        }

        /// <summary>
        /// The spec declares eleven columns, but the row exposes properties for ten of them;
        /// dev_tip_id has no property in this class.
        /// </summary>
        public class DevicePropertyRow : TypedRow
        {
            internal DevicePropertyRow(DataRowBuilder b) : base(b) { }
            public int pr_typ_id { get => Get<int>(); set => Set(value); }
            public int gr_typ_id { get => Get<int>(); set => Set(value); }
            public int Parent_gr_typ_id { get => Get<int>(); set => Set(value); }
            public string NameGroup { get => Get<string>(); set => Set(value); }
            public string CommentGroup { get => Get<string>(); set => Set(value); }
            public string NameParametr { get => Get<string>(); set => Set(value); }
            public string CommentParametr { get => Get<string>(); set => Set(value); }
            public string NameP2 { get => Get<string>(); set => Set(value); }
            public int typ_dat_Arh { get => Get<int>(); set => Set(value); }
            public int SortInd { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Seven columns have null checks. pr_typ_id, gr_typ_id and SortInd have none.
            /// </summary>
            public bool IsParent_gr_typ_idNull() => IsNull("Parent_gr_typ_id");
            public bool IsNameGroupNull() => IsNull("NameGroup");
            public bool IsCommentGroupNull() => IsNull("CommentGroup");
            public bool IsNameParametrNull() => IsNull("NameParametr");
            public bool IsCommentParametrNull() => IsNull("CommentParametr");
            public bool IsNameP2Null() => IsNull("NameP2");
            public bool Istyp_dat_ArhNull() => IsNull("typ_dat_Arh");
        }
    }

    // UserGroups: grp_id integer, Name text, Comment text
    public class DSUserGroups : DataSet
    {
        public DSUserGroups() { Tables.Add(UserGroups); }
        public UserGroupsDataTable UserGroups { get; } = new UserGroupsDataTable();

        public class UserGroupsDataTable : TypedTable<UserGroupsRow>
        {
            /// <summary>
            /// grp_id is int. Name and Comment are text, and both have null checks below.
            /// </summary>
            public UserGroupsDataTable() : base("UserGroups", b => new UserGroupsRow(b), "grp_id:int Name:string Comment:string") { }
        }

        public class UserGroupsRow : TypedRow
        {
            internal UserGroupsRow(DataRowBuilder b) : base(b) { }
            public int grp_id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Comment { get => Get<string>(); set => Set(value); }
            public bool IsNameNull() => IsNull("Name");
            public bool IsCommentNull() => IsNull("Comment");
        }
    }

    // PatternContingencies: ID integer, Name text, Comment text, ActionValue boolean, AccidentComment text, NormComment text, CheckingInterval integer
    public class DSPatternContingencies : DataSet
    {
        public DSPatternContingencies() { Tables.Add(PatternContingencies); }
        public PatternContingenciesDataTable PatternContingencies { get; } = new PatternContingenciesDataTable();

        public class PatternContingenciesDataTable : TypedTable<PatternContingenciesRow>
        {
            /// <summary>
            /// Here boolean maps to bool (ActionValue) and integer maps to int (ID,
            /// CheckingInterval); the other four columns are text.
            /// </summary>
            public PatternContingenciesDataTable() : base("PatternContingencies", b => new PatternContingenciesRow(b),
                "ID:int Name:string Comment:string ActionValue:bool AccidentComment:string NormComment:string CheckingInterval:int") { }
        }

        public class PatternContingenciesRow : TypedRow
        {
            internal PatternContingenciesRow(DataRowBuilder b) : base(b) { }
            public int ID { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Comment { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// ActionValue and CheckingInterval have no null checks. Only the four text columns
            /// after ID can be checked.
            /// </summary>
            public bool ActionValue { get => Get<bool>(); set => Set(value); }
            public string AccidentComment { get => Get<string>(); set => Set(value); }
            public string NormComment { get => Get<string>(); set => Set(value); }
            public int CheckingInterval { get => Get<int>(); set => Set(value); }
            public bool IsNameNull() => IsNull("Name");
            public bool IsCommentNull() => IsNull("Comment");
            public bool IsAccidentCommentNull() => IsNull("AccidentComment");
            public bool IsNormCommentNull() => IsNull("NormComment");
        }
    }

    // DevicePatternContingencies: ID integer, Name text, Comment text, AccidentComment text, NormComment text
    public class DSDevicePatternContingencies : DataSet
    {
        public DSDevicePatternContingencies() { Tables.Add(DevicePatternContingencies); }
        public DevicePatternContingenciesDataTable DevicePatternContingencies { get; } = new DevicePatternContingenciesDataTable();

        public class DevicePatternContingenciesDataTable : TypedTable<DevicePatternContingenciesRow>
        {
            /// <summary>
            /// These are the columns of PatternContingencies without ActionValue and
            /// CheckingInterval, and with the same names, so shared code can read both kinds of row
            /// by name for these five columns.
            /// </summary>
            public DevicePatternContingenciesDataTable() : base("DevicePatternContingencies", b => new DevicePatternContingenciesRow(b),
                "ID:int Name:string Comment:string AccidentComment:string NormComment:string") { }
        }

        public class DevicePatternContingenciesRow : TypedRow
        {
            internal DevicePatternContingenciesRow(DataRowBuilder b) : base(b) { }
            public int ID { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Comment { get => Get<string>(); set => Set(value); }
            public string AccidentComment { get => Get<string>(); set => Set(value); }
            public string NormComment { get => Get<string>(); set => Set(value); }
            public bool IsNameNull() => IsNull("Name");
            public bool IsCommentNull() => IsNull("Comment");
            public bool IsAccidentCommentNull() => IsNull("AccidentComment");
            public bool IsNormCommentNull() => IsNull("NormComment");
        }
    }

    // TypeSensor: sen_id bigint, Name text, Comment text, A real, B real, C real
    public class DSSensorTypes : DataSet
    {
        public DSSensorTypes() { Tables.Add(TypeSensor); }
        public TypeSensorDataTable TypeSensor { get; } = new TypeSensorDataTable();

        public class TypeSensorDataTable : TypedTable<TypeSensorRow>
        {
            /// <summary>
            /// real is a 4-byte float, so A, B and C keep about seven significant digits. For
            /// example, 0.1f widened to double reads 0.100000001490116, not 0.1.
            /// </summary>
            public TypeSensorDataTable() : base("TypeSensor", b => new TypeSensorRow(b), "sen_id:long Name:string Comment:string A:float B:float C:float") { }
        }

        public class TypeSensorRow : TypedRow
        {
            internal TypeSensorRow(DataRowBuilder b) : base(b) { }
            public long sen_id { get => Get<long>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Comment { get => Get<string>(); set => Set(value); }
            public float A { get => Get<float>(); set => Set(value); }
            public float B { get => Get<float>(); set => Set(value); }
            public float C { get => Get<float>(); set => Set(value); }
            public bool IsCommentNull() => IsNull("Comment");
            /// <summary>
            /// A, B and C each have a null check, and so does Comment. sen_id and Name have none.
            /// </summary>
            public bool IsANull() => IsNull("A");
            public bool IsBNull() => IsNull("B");
            public bool IsCNull() => IsNull("C");
        }
    }

    // DEVPROP: dev_id bigint, id_type_property bigint, prop_id bigint, Propert_Value text
    public class DSDeviceProp : DataSet
    {
        public DSDeviceProp() { Tables.Add(DEVPROP); }
        public DEVPROPDataTable DEVPROP { get; } = new DEVPROPDataTable();

        public class DEVPROPDataTable : TypedTable<DEVPROPRow>
        {
            /// <summary>
            /// The layout matches PropSens except for the first id column, dev_id here and s_id
            /// there. All three ids are bigint, hence long.
            /// </summary>
            public DEVPROPDataTable() : base("DEVPROP", b => new DEVPROPRow(b), "dev_id:long id_type_property:long prop_id:long Propert_Value:string") { }
        }

        public class DEVPROPRow : TypedRow
        {
            internal DEVPROPRow(DataRowBuilder b) : base(b) { }
            public long dev_id { get => Get<long>(); set => Set(value); }
            public long id_type_property { get => Get<long>(); set => Set(value); }
            public long prop_id { get => Get<long>(); set => Set(value); }
            public string Propert_Value { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Only Propert_Value can be checked for NULL; the three long ids have no checks.
            /// </summary>
            public bool IsPropert_ValueNull() => IsNull("Propert_Value");
        }
    }

    // Device: dev_id bigint, dev_typ_id bigint, Numbe text, Comment text, Name text
    public class DSDevice : DataSet
    {
        public DSDevice() { Tables.Add(Device); }
        public DeviceDataTable Device { get; } = new DeviceDataTable();

        public class DeviceDataTable : TypedTable<DeviceRow>
        {
            /// <summary>
            /// Numbe is text and is kept as string without parsing. dev_id and dev_typ_id are
            /// bigint, hence long.
            /// </summary>
            public DeviceDataTable() : base("Device", b => new DeviceRow(b), "dev_id:long dev_typ_id:long Numbe:string Comment:string Name:string") { }
        }

        public class DeviceRow : TypedRow
        {
            internal DeviceRow(DataRowBuilder b) : base(b) { }
            public long dev_id { get => Get<long>(); set => Set(value); }
            public long dev_typ_id { get => Get<long>(); set => Set(value); }
            public string Numbe { get => Get<string>(); set => Set(value); }
            public string Comment { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public bool IsNumbeNull() => IsNull("Numbe");
            public bool IsCommentNull() => IsNull("Comment");
            public bool IsNameNull() => IsNull("Name");
        }
    }

    // ContingencyComments: prp_id integer, remote_time timestamp, write_time timestamp, Operator text, Comment text, Description text
    public class DSContingencyComments : DataSet
    {
        public DSContingencyComments() { Tables.Add(ContingencyComments); }
        public ContingencyCommentsDataTable ContingencyComments { get; } = new ContingencyCommentsDataTable();

        public class ContingencyCommentsDataTable : TypedTable<ContingencyCommentsRow>
        {
            /// <summary>
            /// timestamp columns map to DateTime. prp_id is integer and so int, unlike the long ids
            /// of the device tables.
            /// </summary>
            public ContingencyCommentsDataTable() : base("ContingencyComments", b => new ContingencyCommentsRow(b),
                "prp_id:int remote_time:DateTime write_time:DateTime Operator:string Comment:string Description:string") { }
        }

        public class ContingencyCommentsRow : TypedRow
        {
            internal ContingencyCommentsRow(DataRowBuilder b) : base(b) { }
            public int prp_id { get => Get<int>(); set => Set(value); }
            public DateTime remote_time { get => Get<DateTime>(); set => Set(value); }
            public DateTime write_time { get => Get<DateTime>(); set => Set(value); }
            public string Operator { get => Get<string>(); set => Set(value); }
            public string Comment { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Only prp_id has a null check. remote_time, write_time and the three text columns
            /// have none.
            /// </summary>
            public bool Isprp_idNull() => IsNull("prp_id");
        }
    }

    // AnalyticRanges: range_id integer, range_typ integer, Name text, Minimum double precision, Maximum double precision
    public class DSAnalytics : DataSet
    {
        public DSAnalytics() { Tables.Add(AnalyticRanges); }
        public AnalyticRangesDataTable AnalyticRanges { get; } = new AnalyticRangesDataTable();

        public class AnalyticRangesDataTable : TypedTable<AnalyticRangesRow>
        {
            /// <summary>
            /// double precision maps to an 8-byte double, so Minimum and Maximum carry the stored
            /// values in full. The real columns of TypeSensor, by contrast, are narrowed to float.
            /// </summary>
            public AnalyticRangesDataTable() : base("AnalyticRanges", b => new AnalyticRangesRow(b), "range_id:int range_typ:int Name:string Minimum:double Maximum:double") { }
        }

        public class AnalyticRangesRow : TypedRow
        {
            internal AnalyticRangesRow(DataRowBuilder b) : base(b) { }
            public int range_id { get => Get<int>(); set => Set(value); }
            public int range_typ { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public double Minimum { get => Get<double>(); set => Set(value); }
            public double Maximum { get => Get<double>(); set => Set(value); }
        }
    }

    // PropSens: s_id bigint, id_type_property bigint, prop_id bigint, Propert_Value text
    public class DSSensor_Property : DataSet
    {
        public DSSensor_Property() { Tables.Add(PropSens); }
        public PropSensDataTable PropSens { get; } = new PropSensDataTable();

        public class PropSensDataTable : TypedTable<PropSensRow>
        {
            /// <summary>
            /// Same shape as DEVPROP, with s_id in place of dev_id; all three ids are long.
            /// </summary>
            public PropSensDataTable() : base("PropSens", b => new PropSensRow(b), "s_id:long id_type_property:long prop_id:long Propert_Value:string") { }
        }

        public class PropSensRow : TypedRow
        {
            internal PropSensRow(DataRowBuilder b) : base(b) { }
            public long s_id { get => Get<long>(); set => Set(value); }
            public long id_type_property { get => Get<long>(); set => Set(value); }
            public long prop_id { get => Get<long>(); set => Set(value); }
            public string Propert_Value { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// As in DEVPROP, only Propert_Value has a null check.
            /// </summary>
            public bool IsPropert_ValueNull() => IsNull("Propert_Value");
        }
    }

    // DeviceContingencyCode: dev_typ_id integer, dev_event_code integer, dev_ev_pat_id integer
    public class DSDeviceContingencyCode : DataSet
    {
        public DSDeviceContingencyCode() { Tables.Add(DeviceContingencyCode); }
        public DeviceContingencyCodeDataTable DeviceContingencyCode { get; } = new DeviceContingencyCodeDataTable();

        public class DeviceContingencyCodeDataTable : TypedTable<DeviceContingencyCodeRow>
        {
            /// <summary>
            /// All three columns are integer and int, and none of them has a null check.
            /// </summary>
            public DeviceContingencyCodeDataTable() : base("DeviceContingencyCode", b => new DeviceContingencyCodeRow(b), "dev_typ_id:int dev_event_code:int dev_ev_pat_id:int") { }
        }

        public class DeviceContingencyCodeRow : TypedRow
        {
            internal DeviceContingencyCodeRow(DataRowBuilder b) : base(b) { }
            public int dev_typ_id { get => Get<int>(); set => Set(value); }
            public int dev_event_code { get => Get<int>(); set => Set(value); }
            public int dev_ev_pat_id { get => Get<int>(); set => Set(value); }
        }
    }

    // The tables below are filled and handed on, but no column of theirs is read here: Fill adds
    // whatever columns the function returns.

    // PoitRead: columns of the function's result
    public class DSPointRead : DataSet
    {
        public DSPointRead() { Tables.Add(PoitRead); }
        public PoitReadDataTable PoitRead { get; } = new PoitReadDataTable();

        public class PoitReadDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// With a null factory and an empty spec, the table declares no columns and no row
            /// class. Its rows are plain DataRow objects, read by column name through the row
            /// indexer.
            /// </summary>
            public PoitReadDataTable() : base("PoitRead", null, "") { }
        }
    }

    // PoitRead: columns of the function's result
    public class DSPointRead2 : DataSet
    {
        /// <summary>
        /// Both this DataSet and DSPointRead name their table PoitRead. There is no clash, because
        /// table names need to be unique only within one DataSet, and each DataSet has its own
        /// table.
        /// </summary>
        public DSPointRead2() { Tables.Add(PoitRead); }
        public PoitReadDataTable PoitRead { get; } = new PoitReadDataTable();

        public class PoitReadDataTable : TypedTable<DataRow>
        {
            public PoitReadDataTable() : base("PoitRead", null, "") { }
        }
    }

    // Tabb: columns of the function's result
    public class DSParamValMany : DataSet
    {
        public DSParamValMany() { Tables.Add(Tabb); }
        public TabbDataTable Tabb { get; } = new TabbDataTable();

        public class TabbDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// As with PoitRead, Tabb starts with no columns, and its rows are plain DataRow
            /// objects.
            /// </summary>
            public TabbDataTable() : base("Tabb", null, "") { }
        }
    }

    // Contingencies: columns of the function's result
    public class DSContingencies : DataSet
    {
        public DSContingencies() { Tables.Add(Contingencies); }
        public ContingenciesDataTable Contingencies { get; } = new ContingenciesDataTable();

        public class ContingenciesDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// Contingencies starts with no columns; it is not related to the typed
            /// PatternContingencies tables above.
            /// </summary>
            public ContingenciesDataTable() : base("Contingencies", null, "") { }
        }
    }

    // TaskArhUSPD: columns of the function's result
    public class DSTaskArhivUSPD : DataSet
    {
        public DSTaskArhivUSPD() { Tables.Add(TaskArhUSPD); }
        public TaskArhUSPDDataTable TaskArhUSPD { get; } = new TaskArhUSPDDataTable();

        public class TaskArhUSPDDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// TaskArhUSPD starts empty of columns, like the other untyped tables.
            /// </summary>
            public TaskArhUSPDDataTable() : base("TaskArhUSPD", null, "") { }
        }
    }

    // User_cnt: columns of the function's result
    public class DSUser : DataSet
    {
        public DSUser() { Tables.Add(User_cnt); }
        public User_cntDataTable User_cnt { get; } = new User_cntDataTable();

        public class User_cntDataTable : TypedTable<DataRow>
        {
            /// <summary>
            /// User_cnt starts with no columns; its rows are plain DataRow objects read by column
            /// name.
            /// </summary>
            public User_cntDataTable() : base("User_cnt", null, "") { }
        }
    }

    // DSUserProp: columns of the function's result (the property is _DSUserProp, as the designer
    // names a table that shares its DataSet's name)
    public class DSUserProp : DataSet
    {
        public DSUserProp() { Tables.Add(_DSUserProp); }
        /// <summary>
        /// The property is _DSUserProp, but the table's own name, set in the constructor below, is
        /// DSUserProp. A lookup through Tables by name must use DSUserProp.
        /// </summary>
        public DSUserPropDataTable _DSUserProp { get; } = new DSUserPropDataTable();

        public class DSUserPropDataTable : TypedTable<DataRow>
        {
            public DSUserPropDataTable() : base("DSUserProp", null, "") { }
        }
    }
}
