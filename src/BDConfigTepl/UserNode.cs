/*
 * Loads one IASKUE user from a GetUsers row and exposes it to the property editor. The row
 * constructor copies the text columns, turning nulls into empty strings, and reads prof_id and
 * privileges as 0 when null. It then takes the access dates from GetUserProperties and finally
 * clears isChanged. The four right properties each read or write one bit of Privileges. Groups are
 * fetched lazily and need a connection, a stored id, and a GlobalSettingsNode two levels up whose
 * groups are already loaded.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Пользователь ИАСКУЭ. Права хранятся битами в Privileges, даты доступа - свойствами
    /// пользователя с кодами 0 (начало) и 1 (окончание).
    /// </summary>
    [TypeConverter(typeof(UserNodeConverter))]
    public class UserNode : NodeConfig
    {
        #region Биты прав
        /// <summary>
        /// The masks are distinct powers of two, so rights combine freely. Example: Privileges 5
        /// grants only edit (1) and read-error view (4).
        /// </summary>
        private const int EditBit = 1;
        private const int ContingencyViewBit = 2;
        private const int ViewReadErrorBit = 4;
        private const int CurrentValuesViewBit = 8;
        #endregion

        private string login = "новый";
        private string password = string.Empty;
        private string name = string.Empty;
        private string famali = string.Empty;
        private string comment = string.Empty;
        private DateTime startVisibleDate = DateTime.Today;
        private DateTime endVisibleDate = DateTime.Today.AddYears(1);
        /// <summary>
        /// Null until Groups is first read. The table built then is cached, so later database
        /// changes are not picked up.
        /// </summary>
        private Hashtable groups;

        /// <summary>
        /// A new user has id -1 until SaveUsers assigns the stored one.
        /// </summary>
        public UserNode()
            : base(TypeNodeConfig.UserIASKUE)
        {
            id = -1;
        }

        public UserNode(ConnectBDConfig bdconnect)
            : this()
        {
            _BDConnect = bdconnect;
        }

        /// <summary>
        /// Пользователь из строки GetUsers; даты доступа читаются из GetUserProperties.
        /// </summary>
        public UserNode(ConnectBDConfig bdconnect, DataRow row)
            : this(bdconnect)
        {
            login = row["login"] as string ?? string.Empty;
            password = row["passw"] as string ?? string.Empty;
            name = row["sname"] as string ?? string.Empty;
            famali = row["pname"] as string ?? string.Empty;
            comment = row["comment"] as string ?? string.Empty;
            // A null prof_id or privileges becomes 0. A non-null value must be a boxed int, or the
            // cast throws.
            ProfID = row.IsNull("prof_id") ? 0 : (int)row["prof_id"];
            Privileges = row.IsNull("privileges") ? 0 : (int)row["privileges"];
            id = (int)row["us_id"];

            DataTable props = bdconnect.GetUserProperties(id);
            if (props != null)
            {
                // Same culture-independent pattern (MM/dd/yyyy) as SaveUsers writes.
                DateTimeFormatInfo dfi = new DateTimeFormatInfo { DateSeparator = "/", TimeSeparator = ":" };
                foreach (DataRow prop in props.Rows)
                {
                    DateTime date;
                    // A null or unparsable val is skipped, which leaves that date at its default
                    // of today or a year from today.
                    if (prop.IsNull("val") || !DateTime.TryParseExact((string)prop["val"], dfi.ShortDatePattern, dfi, DateTimeStyles.None, out date))
                        continue;
                    // typ 0 sets the start and typ 1 the end; other codes are ignored. A later row
                    // of the same typ overwrites an earlier one.
                    if ((int)prop["typ"] == 0) startVisibleDate = date;
                    else if ((int)prop["typ"] == 1) endVisibleDate = date;
                }
            }
            // Reset after loading, so a freshly read user does not start out marked as modified.
            isChanged = false;
        }

        #region Свойства
        public int ProfID { get; set; }

        public int Privileges { get; set; }

        /// <summary>
        /// Raised only by the Groups setter, separately from IsChanged, so group edits can be told
        /// apart from other edits.
        /// </summary>
        public bool IsGroupsChanged { get; set; }

        /// <summary>
        /// Raised only by the start and end date setters.
        /// </summary>
        public bool IsAdditionalPropertiesChanged { get; set; }

        /// <summary>
        /// Группы пользователя (ключи - UserGroupNode). Читаются из БД при первом обращении, после
        /// того как группы настроек загружены.
        /// </summary>
        public Hashtable Groups
        {
            get
            {
                if (groups == null)
                {
                    groups = new Hashtable();
                    // An unsaved user (id -1 or 0) or a missing connection yields an empty table,
                    // which is still cached.
                    int[] ids = (id > 0 && _BDConnect != null) ? _BDConnect.GetGroupsForUser(id) : null;
                    // If the node is not yet two levels below a GlobalSettingsNode that has a
                    // groups node, the cached table stays empty until the setter replaces it.
                    GlobalSettingsNode settings = ParentNode == null ? null : ParentNode.ParentNode as GlobalSettingsNode;
                    if (ids != null && settings != null && settings.GroupsNode != null)
                    {
                        // A group is added when its id appears in the database list, and it serves
                        // as both key and value. Example: ids {2, 5} with configured groups 2 and
                        // 3 give a table holding only group 2.
                        foreach (UserGroupNode group in settings.GroupsNode.Groups)
                            if (Array.IndexOf(ids, group.id) >= 0) groups.Add(group, group);
                    }
                }
                return groups;
            }
            set { groups = value; IsChanged = true; IsGroupsChanged = true; }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.UserName)]
        public string Name
        {
            get { return name; }
            set { name = value; IsChanged = true; }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.UserFamili)]
        public string Famali
        {
            get { return famali; }
            set { famali = value; IsChanged = true; }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.UserLogin)]
        public string Login
        {
            get { return login; }
            set
            {
                login = value;
                IsChanged = true;
                // Login is the only text property that raises a change event; DisplayName shows
                // the login.
                OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.UserLogin, value, true));
            }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.UserPassword)]
        [PasswordPropertyText(true)]
        public string Password
        {
            get { return password; }
            set { password = value; IsChanged = true; }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.StartVisibleDate)]
        public DateTime StartVisibleDate
        {
            get { return startVisibleDate; }
            set { startVisibleDate = value; IsChanged = true; IsAdditionalPropertiesChanged = true; }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.EndVisibleDate)]
        public DateTime EndVisibleDate
        {
            get { return endVisibleDate; }
            set { endVisibleDate = value; IsChanged = true; IsAdditionalPropertiesChanged = true; }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.UserComment)]
        public string Comment
        {
            get { return comment; }
            set { comment = value; IsChanged = true; }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.EditRight)]
        public bool EditRight
        {
            get { return GetRight(EditBit); }
            set { SetRight(EditBit, value); }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.ContingencyViewRight)]
        public bool ContingencyViewRight
        {
            get { return GetRight(ContingencyViewBit); }
            set { SetRight(ContingencyViewBit, value); }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.ViewReadErrorRight)]
        public bool ViewReadErrorRight
        {
            get { return GetRight(ViewReadErrorBit); }
            set { SetRight(ViewReadErrorBit, value); }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.CurrentValuesViewRight)]
        public bool CurrentValuesViewRight
        {
            get { return GetRight(CurrentValuesViewBit); }
            set { SetRight(CurrentValuesViewBit, value); }
        }

        public override string DisplayName
        {
            get { return login; }
        }
        #endregion

        private bool GetRight(int bit)
        {
            // Example: Privileges 6 with bit 4 gives 6 & 4 = 4, so the right is granted.
            return (Privileges & bit) != 0;
        }

        private void SetRight(int bit, bool value)
        {
            // OR sets the bit and AND with its complement clears it, leaving the other bits
            // untouched. Example: clearing bit 2 from 6 gives 6 & ~2 = 4.
            Privileges = value ? Privileges | bit : Privileges & ~bit;
            IsChanged = true;
        }
    }
}
