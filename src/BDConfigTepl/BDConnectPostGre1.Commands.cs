/*
 * Builds the stored-procedure commands and data adapters that the PostgreSQL side of this
 * configuration store uses, and keeps each one in a member for later code to execute or fill.
 * InitCommand creates two new NpgsqlConnection objects. Most commands go on the first one, while a
 * group of archive, journal, contingency-archive, time-difference and error-read commands goes on
 * the second. Every procedure and parameter name comes from StringDecryptor.GetString with an
 * integer key, so no name is written out in this file. Only parameter names, types and timeouts
 * are set here; values, connection strings and opening the connections happen elsewhere, and any
 * exception during setup makes InitCommand return false.
 */
using System.Data;
using Npgsql;
using NpgsqlTypes;

namespace BDConfigTepl
{
    public partial class BDConnectPostGre1 : ConnectBDConfig
    {
        /// <summary>
        /// Factory used for every command in InitCommand. The procedure name comes from
        /// StringDecryptor.GetString(nameId). CommandType.StoredProcedure makes Npgsql treat
        /// CommandText as the name of a routine to call, not as SQL text. The command is only bound
        /// to the connection passed in and does not open it, so the connection may still have no
        /// connection string when this runs. The method is static and uses no instance state; the
        /// caller stores the returned command.
        /// </summary>
        private static NpgsqlCommand CreateProcedure(int nameId, NpgsqlConnection connection)
        {
            // If StringDecryptor.GetString throws for a key, the exception passes up into
            // InitCommand's catch, and the whole setup reports false instead of stopping at this
            // helper.
            NpgsqlCommand procedure = new NpgsqlCommand(StringDecryptor.GetString(nameId), connection);
            // Without this setting the looked-up name would be sent as plain SQL text rather than
            // as a procedure call. Every member assigned in InitCommand depends on it, because all
            // of them are created here.
            procedure.CommandType = CommandType.StoredProcedure;
            return procedure;
        }

        /// <summary>
        /// Overrides the base setup hook. It builds everything in one pass inside a single try
        /// block and returns true only after the last adapter at the bottom has been created. The
        /// statements run strictly top to bottom. If a statement fails partway, the members
        /// assigned above it keep their new objects and the ones below keep whatever they held
        /// before, and the caller sees only false. Each block first points the shared command or
        /// cmd member at a new command and then adds parameters, so those parameters always land on
        /// the command assigned just before them.
        /// </summary>
        public override bool InitCommand()
        {
            try
            {
                // Both connections are created with no connection string. Code that later opens
                // them, or fills an adapter bound to them, must supply one first. Calling
                // InitCommand again replaces both connection objects and rebinds every command to
                // the new pair.
                dbConnection = new NpgsqlConnection();
                // A second, independent connection. Commands bound to it do not wait on the first
                // connection, which matters because one Npgsql connection runs only one command at
                // a time.
                dbInsertConnection = new NpgsqlConnection();
                // Typed local aliases for the two new connections, because CreateProcedure takes
                // NpgsqlConnection. These casts cannot fail, since the members were assigned
                // NpgsqlConnection instances on the lines just above.
                NpgsqlConnection connection = (NpgsqlConnection)dbConnection;
                NpgsqlConnection insertConnection = (NpgsqlConnection)dbInsertConnection;

                // Assessment places and patterns
                cmGetAssesmentPlaces = CreateProcedure(-1711338703, connection);
                // command is a member, not a local, and each block reuses it as a working
                // reference. After InitCommand returns it still refers to the last command
                // assigned to it in the IoT section. The cast gives the Npgsql-specific
                // Parameters.Add(name, NpgsqlDbType) overload used below.
                command = (NpgsqlCommand)cmGetAssesmentPlaces;
                // Parameters are declared with only a name and an NpgsqlDbType and get no value,
                // so a value must be assigned before the command runs or before the adapter fills.
                // The order of Add calls fixes each parameter's position in the Parameters
                // collection, and any caller that indexes by position depends on that order.
                command.Parameters.Add(StringDecryptor.GetString(-1711339303), NpgsqlDbType.Integer);
                // 1024 seconds is about 17 minutes (1024 / 60 ≈ 17.1). Every main-connection
                // command that sets a timeout uses this value. Most commands on the insert
                // connection use 60 or 120 seconds instead.
                command.CommandTimeout = 1024;
                // The adapter uses this command as its SelectCommand. A later Fill runs the
                // procedure with whatever parameter value is set at that moment. As with any
                // DbDataAdapter, Fill opens a closed connection and closes it again afterwards.
                adAssesmentPlaces = new NpgsqlDataAdapter(command);

                // Same shape as the list query above: one Integer parameter, here under a
                // different name, and its own adapter. Because the adapter shares the command
                // object, setting the parameter on cmGetAssesmentPlace is what a Fill on
                // adAssesmentPlace uses.
                cmGetAssesmentPlace = CreateProcedure(-1711339314, connection);
                command = (NpgsqlCommand)cmGetAssesmentPlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711339287), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adAssesmentPlace = new NpgsqlDataAdapter(command);

                // Its single Integer parameter has the same name as the first parameter of
                // cmUpdatePlaceUserPatterns below, so both read and write identify the target by
                // the same argument.
                cmGetPlaceUserPatterns = CreateProcedure(-1711339292, connection);
                command = (NpgsqlCommand)cmGetPlaceUserPatterns;
                command.Parameters.Add(StringDecryptor.GetString(-1711339336), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adPlaceUserPatterns = new NpgsqlDataAdapter(command);

                // No parameters, so the adapter can be filled right after setup with no values
                // assigned first.
                cmGetDbPatterns = CreateProcedure(-1711339351, connection);
                command = (NpgsqlCommand)cmGetDbPatterns;
                command.CommandTimeout = 1024;
                adGetDbPatterns = new NpgsqlDataAdapter(command);

                // No adapter is built, so this command is run directly and not through Fill. It
                // takes six Text parameters. The first one's name is shared with
                // cmDeleteAssessmentPlace and cmUpdateUserGroupPlaces. The other five have the
                // same names, in the same order, as the five parameters of cmInsertPlace. All six
                // are Text, so every value is sent as text.
                cmUpdateAssesmentPlaces = CreateProcedure(-1711339436, connection);
                command = (NpgsqlCommand)cmUpdateAssesmentPlaces;
                command.Parameters.Add(StringDecryptor.GetString(-1711339408), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339423), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339492), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339508), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339459), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339475), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Two parameters: the Integer whose name matches cmGetPlaceUserPatterns, then one
                // Text value.
                cmUpdatePlaceUserPatterns = CreateProcedure(-1711339044, connection);
                command = (NpgsqlCommand)cmUpdatePlaceUserPatterns;
                command.Parameters.Add(StringDecryptor.GetString(-1711339336), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339019), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Takes five Text parameters. These are the update list above minus its leading
                // parameter, so insert and update differ only by that first argument.
                cmInsertPlace = CreateProcedure(-1711339033, connection);
                command = (NpgsqlCommand)cmInsertPlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711339423), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339492), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339508), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339459), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339475), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter, with the same name that leads cmUpdateAssesmentPlaces.
                cmDeleteAssessmentPlace = CreateProcedure(-1711339133, connection);
                command = (NpgsqlCommand)cmDeleteAssessmentPlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711339408), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Assessment parameters and their relations
                cmGetAssessmentParameters = CreateProcedure(-1711339089, connection);
                // Its single Integer parameter uses a name that recurs across many sections below
                // (connections, devices, tasks, concentrators), sometimes declared Integer and
                // sometimes Text. The adapter for this command is stored in adAssessmentResources.
                command = (NpgsqlCommand)cmGetAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adAssessmentResources = new NpgsqlDataAdapter(command);

                // Six Text parameters. The first has the name this section's select declares as
                // Integer; here it is Text. cmUpdateAssessmentParameters repeats all six in the
                // same order and then adds one more.
                cmInsertAssessmentParameters = CreateProcedure(-1711339141, connection);
                command = (NpgsqlCommand)cmInsertAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339238), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339249), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339217), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339811), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter. The same name is the extra last parameter of
                // cmUpdateAssessmentParameters and appears in many later sections (point reads,
                // archives, contingencies, ranges).
                cmDeleteAssessmentParameters = CreateProcedure(-1711339825, connection);
                command = (NpgsqlCommand)cmDeleteAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The six insert parameters in the same order, plus a seventh at the end: the same
                // name that cmDeleteAssessmentParameters takes alone.
                cmUpdateAssessmentParameters = CreateProcedure(-1711339880, connection);
                command = (NpgsqlCommand)cmUpdateAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339238), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339249), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339217), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339811), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // No parameters and no adapter. It is meant to be executed directly, for example
                // with a reader, and not filled.
                cmGetMasterRelationAssessmentParameters = CreateProcedure(-1711339841, connection);
                command = (NpgsqlCommand)cmGetMasterRelationAssessmentParameters;
                command.CommandTimeout = 1024;

                // Two Integer parameters. cmUpdateRelationAssessmentParameters declares exactly
                // the same names, types and order. The second name is also the only parameter of
                // cmDeleteDependRelationAssessmentParameters.
                cmInsertRelationAssessmentParameters = CreateProcedure(-1711339941, connection);
                command = (NpgsqlCommand)cmInsertRelationAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339963), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339927), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Parameter list identical to the insert above, so one routine can fill either
                // command the same way.
                cmUpdateRelationAssessmentParameters = CreateProcedure(-1711340003, connection);
                command = (NpgsqlCommand)cmUpdateRelationAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339963), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339927), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // One Integer parameter, under a name no other command here uses.
                cmDeleteMasterRelationAssessmentParameters = CreateProcedure(-1711339969, connection);
                command = (NpgsqlCommand)cmDeleteMasterRelationAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339565), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // One Text parameter. This differs from the Integer taken by the single-relation
                // delete just above.
                cmDeleteMasterRelationsAssessmentParameters = CreateProcedure(-1711339577, connection);
                command = (NpgsqlCommand)cmDeleteMasterRelationsAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339622), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Takes the second parameter name of the relation insert/update, as Integer, so
                // the value used there can be passed here unchanged.
                cmDeleteDependRelationAssessmentParameters = CreateProcedure(-1711339635, connection);
                command = (NpgsqlCommand)cmDeleteDependRelationAssessmentParameters;
                command.Parameters.Add(StringDecryptor.GetString(-1711339927), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Additional place properties
                cmGetAdditionPlaceProperties = CreateProcedure(-1711339615, connection);
                // Same Integer parameter name as cmGetAssessmentParameters, with its own adapter.
                command = (NpgsqlCommand)cmGetAdditionPlaceProperties;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adAdditionPlaceProperties = new NpgsqlDataAdapter(command);

                // Two Text parameters. The second name also appears in
                // cmInsertAdditionPlaceProperties.
                cmUpdateAdditionPlaceProperties = CreateProcedure(-1711339712, connection);
                command = (NpgsqlCommand)cmUpdateAdditionPlaceProperties;
                command.Parameters.Add(StringDecryptor.GetString(-1711339677), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339747), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter. This name recurs widely below, including sensors, point
                // reads, archives and journals, with both Text and Integer types.
                cmDeleteAdditionPlaceProperties = CreateProcedure(-1711339773, connection);
                command = (NpgsqlCommand)cmDeleteAdditionPlaceProperties;
                command.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Integer parameter, with the same name that leads cmUpdate_data_tab.
                cmDelete_data_tab = CreateProcedure(-1711340327, connection);
                command = (NpgsqlCommand)cmDelete_data_tab;
                command.Parameters.Add(StringDecryptor.GetString(-1711340294), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Three parameters: the common Integer one shared with this section's select, the
                // Text name shared with the update above, and a Text name that
                // cmUpdatePropertyTypePlace also uses first.
                cmInsertAdditionPlaceProperties = CreateProcedure(-1711340298, connection);
                command = (NpgsqlCommand)cmInsertAdditionPlaceProperties;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339747), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340399), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The Integer from cmDelete_data_tab followed by one Text value.
                cmUpdate_data_tab = CreateProcedure(-1711340415, connection);
                command = (NpgsqlCommand)cmUpdate_data_tab;
                command.Parameters.Add(StringDecryptor.GetString(-1711340294), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340382), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Device types
                cmGetTypesDevice = CreateProcedure(-1711340449, connection);
                // CommandTimeout is set on the member directly. The cast on the next line is there
                // only because the NpgsqlDataAdapter constructor takes an NpgsqlCommand.
                cmGetTypesDevice.CommandTimeout = 1024;
                adTypesDevice = new NpgsqlDataAdapter((NpgsqlCommand)cmGetTypesDevice);

                // No parameters, so a Fill returns the full result of the procedure.
                cmGetPropertyTypeDevice = CreateProcedure(-1711340423, connection);
                command = (NpgsqlCommand)cmGetPropertyTypeDevice;
                command.CommandTimeout = 1024;
                adPropertysTypeDevice = new NpgsqlDataAdapter(command);

                cmUpdateTypeDevice = CreateProcedure(-1711340516, connection);
                // Here the timeout is set before the parameters. The order does not matter,
                // because the two settings are independent.
                command = (NpgsqlCommand)cmUpdateTypeDevice;
                command.CommandTimeout = 1024;
                // This Text pair opens the parameter lists of many insert and update commands
                // below (sensor types, resources, pattern contingencies, user groups).
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340504), NpgsqlDbType.Integer);
                // This last Integer name also appears in cmUpdateTypeParametrDevice and in the
                // device and contingency-code commands, where its type varies.
                command.Parameters.Add(StringDecryptor.GetString(-1711340068), NpgsqlDbType.Integer);

                // Nine parameters: the shared leading Text pair, then Integer, Integer, Integer,
                // Text, Integer, Integer, Integer. The last name is reused by the point-read
                // insert and update.
                cmUpdateTypeParametrDevice = CreateProcedure(-1711340094, connection);
                command = (NpgsqlCommand)cmUpdateTypeParametrDevice;
                command.CommandTimeout = 1024;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340134), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340151), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340099), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340126), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340068), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340196), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340223), NpgsqlDbType.Integer);

                // No parameters; the adapter fills from the procedure as is.
                cmGetAdditInfoTypeDev = CreateProcedure(-1711340176, connection);
                command = (NpgsqlCommand)cmGetAdditInfoTypeDev;
                command.CommandTimeout = 1024;
                adGetAdditInfoTypeDev = new NpgsqlDataAdapter(command);

                // Also parameterless with its own adapter. Nothing here ties the two adapters
                // together, so they can be filled in either order.
                cmGetInfoTypeParametr = CreateProcedure(-1711340267, connection);
                command = (NpgsqlCommand)cmGetInfoTypeParametr;
                command.CommandTimeout = 1024;
                adGetInfoTypeParametr = new NpgsqlDataAdapter(command);

                // Sensor types and sensors
                cmGetTypesSensor = CreateProcedure(-1711340246, connection);
                // Built like the device-type list: timeout on the member, cast only for the
                // adapter constructor.
                cmGetTypesSensor.CommandTimeout = 1024;
                adTypesSensor = new NpgsqlDataAdapter((NpgsqlCommand)cmGetTypesSensor);

                // Six parameters: the common Text pair, three Real values (single precision), then
                // an Integer. The Integer's name also leads cmInsertSensor, cmUpdateSensor and
                // cmGetSensorProperty, declared Text there.
                cmUpdateTypeSensor = CreateProcedure(-1711340843, connection);
                command = (NpgsqlCommand)cmUpdateTypeSensor;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340811), NpgsqlDbType.Real);
                command.Parameters.Add(StringDecryptor.GetString(-1711340820), NpgsqlDbType.Real);
                command.Parameters.Add(StringDecryptor.GetString(-1711340901), NpgsqlDbType.Real);
                command.Parameters.Add(StringDecryptor.GetString(-1711340910), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The first five parameters of cmUpdateTypeSensor in the same order, without the
                // trailing Integer.
                cmInsertTypeSensor = CreateProcedure(-1711340916, connection);
                command = (NpgsqlCommand)cmInsertTypeSensor;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340811), NpgsqlDbType.Real);
                command.Parameters.Add(StringDecryptor.GetString(-1711340820), NpgsqlDbType.Real);
                command.Parameters.Add(StringDecryptor.GetString(-1711340901), NpgsqlDbType.Real);
                command.CommandTimeout = 1024;

                // One Text parameter, under a name no other command here uses.
                cmDeleteTypeSensor = CreateProcedure(-1711340884, connection);
                command = (NpgsqlCommand)cmDeleteTypeSensor;
                command.Parameters.Add(StringDecryptor.GetString(-1711340980), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Four Text parameters. The first three match the first three of cmUpdateSensor.
                // The fourth is the widely shared name also used by point reads and journals.
                cmInsertSensor = CreateProcedure(-1711340931, connection);
                command = (NpgsqlCommand)cmInsertSensor;
                command.Parameters.Add(StringDecryptor.GetString(-1711340910), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341031), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Same first three Text parameters as the insert. The fourth name is the one
                // cmDeleteSensor and cmInsertPropSensor take to pick the target.
                cmUpdateSensor = CreateProcedure(-1711341036, connection);
                command = (NpgsqlCommand)cmUpdateSensor;
                command.Parameters.Add(StringDecryptor.GetString(-1711340910), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341031), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341004), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter, the name cmUpdateSensor ends with.
                cmDeleteSensor = CreateProcedure(-1711341024, connection);
                command = (NpgsqlCommand)cmDeleteSensor;
                command.Parameters.Add(StringDecryptor.GetString(-1711341004), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Resource types
                cmGetTypesResource = CreateProcedure(-1711340596, connection);
                // Two parameters, an Integer and a Text, and both must have values before the
                // adapter fills. The Integer name also appears in cmUpdateResourse.
                command = (NpgsqlCommand)cmGetTypesResource;
                command.Parameters.Add(StringDecryptor.GetString(-1711340571), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340649), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;
                adGetTypesResource = new NpgsqlDataAdapter(command);

                // No CommandTimeout is set here, so this command keeps Npgsql's default of 30
                // seconds instead of the 1024 used around it. Four parameters: the common Text
                // pair, the Integer name from the resource select, and a Text name also used by
                // the place-type commands.
                cmUpdateResourse = CreateProcedure(-1711340666, connection);
                command = (NpgsqlCommand)cmUpdateResourse;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340571), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340640), NpgsqlDbType.Text);

                // Also keeps the 30-second default timeout. It reuses the common Text pair, then
                // two names from the assessment-parameter insert, declared here as Text and
                // Integer.
                cmUpdateParmetrResourse = CreateProcedure(-1711340707, connection);
                command = (NpgsqlCommand)cmUpdateParmetrResourse;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339249), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339238), NpgsqlDbType.Integer);

                // Place types and their properties
                cmGetTypesPlace = CreateProcedure(-1711340688, connection);
                // Parameterless list with its own adapter, built like the other type lists.
                cmGetTypesPlace.CommandTimeout = 1024;
                adTypesPlace = new NpgsqlDataAdapter((NpgsqlCommand)cmGetTypesPlace);

                // Four parameters: an Integer, then three Text. The three Text ones are exactly
                // the parameters of cmInsertTypePlace, in the same order. The Integer name also
                // keys cmGetPropertyTypePlace.
                cmUpdateTypesPlace = CreateProcedure(-1711340770, connection);
                command = (NpgsqlCommand)cmUpdateTypesPlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711340737), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711340759), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340640), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The update list without its leading Integer.
                cmInsertTypePlace = CreateProcedure(-1711341354, connection);
                command = (NpgsqlCommand)cmInsertTypePlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711340759), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340640), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter, under a name no other command here uses.
                cmDeleteTypePlace = CreateProcedure(-1711341327, connection);
                command = (NpgsqlCommand)cmDeleteTypePlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711341422), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Its Integer parameter has the same name as the first parameter of
                // cmUpdateTypesPlace. The adapter is stored as adPropertysTypePlc.
                cmGetPropertyTypePlace = CreateProcedure(-1711341426, connection);
                command = (NpgsqlCommand)cmGetPropertyTypePlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711340737), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adPropertysTypePlc = new NpgsqlDataAdapter(command);

                // Six Text parameters. The second and third names also appear in the place insert
                // and update at the top. The fourth and sixth are shared with
                // cmInsertPropertyTypePlace.
                cmUpdatePropertyTypePlace = CreateProcedure(-1711341399, connection);
                command = (NpgsqlCommand)cmUpdatePropertyTypePlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711340399), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339423), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339492), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341492), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341454), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341465), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Six parameters: five Text and one Integer in fifth place. Compared with the
                // update, it drops the leading name and has two different names in the fourth and
                // fifth places.
                cmInsertPropertyTypePlace = CreateProcedure(-1711341546, connection);
                command = (NpgsqlCommand)cmInsertPropertyTypePlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711339423), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339492), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341492), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341525), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341090), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711341465), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter. The same name leads cmUpdateDeviceProp and
                // cmUpdateSensorProp.
                cmDeleteProperyTypePlace = CreateProcedure(-1711341112, connection);
                command = (NpgsqlCommand)cmDeleteProperyTypePlace;
                command.Parameters.Add(StringDecryptor.GetString(-1711341080), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Connections
                cmGetProperTypeConnect = CreateProcedure(-1711341159, connection);
                // Parameterless list; timeout set on the member, cast only for the adapter.
                cmGetProperTypeConnect.CommandTimeout = 1024;
                adProperTypeConnect = new NpgsqlDataAdapter((NpgsqlCommand)cmGetProperTypeConnect);

                cmGetTypeConnect = CreateProcedure(-1711341123, connection);
                // A second parameterless list with its own adapter.
                cmGetTypeConnect.CommandTimeout = 1024;
                adTypeConnect = new NpgsqlDataAdapter((NpgsqlCommand)cmGetTypeConnect);

                // Two Integer parameters, and both need values before a Fill. The second name is
                // also the second parameter of cmGetUSPDConnect.
                cmGetConnect = CreateProcedure(-1711341217, connection);
                command = (NpgsqlCommand)cmGetConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711341191), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adConnect = new NpgsqlDataAdapter(command);

                // Six parameters: Text, Text, Integer, Integer, Boolean, Integer. The Text pair
                // recurs in the config-connect, place-type and concentrator-connect commands.
                cmInsertConnect = CreateProcedure(-1711341201, connection);
                command = (NpgsqlCommand)cmInsertConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711340759), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341302), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711341305), NpgsqlDbType.Boolean);
                command.Parameters.Add(StringDecryptor.GetString(-1711341262), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // One Integer parameter. The same name keys cmGetConfigConnect and is inserted
                // into cmUpdateConnect.
                cmDeleteConnect = CreateProcedure(-1711341278, connection);
                command = (NpgsqlCommand)cmDeleteConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711325491), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The insert's six parameters, with one Integer added in fifth position: the name
                // cmDeleteConnect takes. Its position is after the common Integer and before the
                // Boolean.
                cmUpdateConnect = CreateProcedure(-1711325441, connection);
                command = (NpgsqlCommand)cmUpdateConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711340759), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341302), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711325491), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711341305), NpgsqlDbType.Boolean);
                command.Parameters.Add(StringDecryptor.GetString(-1711341262), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Integer parameter with the same name as the connection delete, and an adapter
                // for filling.
                cmGetConfigConnect = CreateProcedure(-1711325538, connection);
                command = (NpgsqlCommand)cmGetConfigConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711325491), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adConfigConnect = new NpgsqlDataAdapter(command);

                // Three Text parameters. The first has the same name that cmGetConfigConnect
                // declares as Integer.
                cmInsertConfigConnect = CreateProcedure(-1711325506, connection);
                command = (NpgsqlCommand)cmInsertConfigConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711325491), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340759), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // No CommandTimeout is set, so the 30-second Npgsql default applies. Its one
                // Integer name is reused by the config-connect update, the proper-connect insert,
                // the device commands and the point-read selects.
                cmDeleteConfigConnect = CreateProcedure(-1711325613, connection);
                command = (NpgsqlCommand)cmDeleteConfigConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711325584), NpgsqlDbType.Integer);

                // One Integer parameter. The same name opens cmMoveConfigConnect.
                cmDeletePropConfConnect = CreateProcedure(-1711325599, connection);
                command = (NpgsqlCommand)cmDeletePropConfConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711325692), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Three Text parameters: the name the delete above takes as Integer, then the
                // common Text pair.
                cmUpdateConfigConnect = CreateProcedure(-1711325643, connection);
                command = (NpgsqlCommand)cmUpdateConfigConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711325584), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340759), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Three Text parameters. The last has the same name cmGetPropertyTypePlace
                // declares as Integer.
                cmInsertProperConnect = CreateProcedure(-1711325239, connection);
                command = (NpgsqlCommand)cmInsertProperConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711325584), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711325202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340737), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Two Text parameters. The second is shared with the proper-connect insert just
                // above.
                cmUpdateProperConnect = CreateProcedure(-1711325283, connection);
                command = (NpgsqlCommand)cmUpdateProperConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711325202), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Two Integer parameters: the name from cmDeletePropConfConnect and the name from
                // cmDeleteConnect.
                cmMoveConfigConnect = CreateProcedure(-1711325262, connection);
                command = (NpgsqlCommand)cmMoveConfigConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711325692), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711325491), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Devices
                cmGetDevice = CreateProcedure(-1711325359, connection);
                // Two Integer parameters: the common one and the name from cmDeleteConfigConnect.
                // Both need values before the adapter fills.
                command = (NpgsqlCommand)cmGetDevice;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711325584), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adDevice = new NpgsqlDataAdapter(command);

                // Five Text parameters. cmUpdateDevice repeats them in the same order after its
                // own leading parameter.
                cmInsertDevice = CreateProcedure(-1711325320, connection);
                command = (NpgsqlCommand)cmInsertDevice;
                command.Parameters.Add(StringDecryptor.GetString(-1711340068), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711325584), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711325340), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter. This name also leads cmUpdateDevice, cmInsertDeviceTimeDiff,
                // the point-read insert and update, and cmInsertPropDevice.
                cmDeleteDevice = CreateProcedure(-1711325417, connection);
                command = (NpgsqlCommand)cmDeleteDevice;
                command.Parameters.Add(StringDecryptor.GetString(-1711325389), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The delete's parameter first, then the insert's five in the same order.
                cmUpdateDevice = CreateProcedure(-1711325395, connection);
                command = (NpgsqlCommand)cmUpdateDevice;
                command.Parameters.Add(StringDecryptor.GetString(-1711325389), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340068), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711325584), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711325340), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                cmGetSensorPlc = CreateProcedure(-1711326007, connection);
                // One Integer parameter with the common name, and its own adapter.
                command = (NpgsqlCommand)cmGetSensorPlc;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adSensorPlc = new NpgsqlDataAdapter(command);

                // Time differences, contingency archives and journals
                cmInsertDeviceTimeDiff = CreateProcedure(-1711325963, insertConnection);
                cmd = (NpgsqlCommand)cmInsertDeviceTimeDiff;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325389), NpgsqlDbType.Integer);
                // Two Timestamp parameters follow the Integer. Timestamp maps to PostgreSQL
                // timestamp without time zone.
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326071), NpgsqlDbType.Timestamp);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326023), NpgsqlDbType.Timestamp);
                // 60 seconds, a much shorter limit than the 1024 used on the main connection. A
                // call that runs longer fails with a timeout instead of holding the insert
                // connection.
                cmd.CommandTimeout = 60;

                // One Timestamp parameter and the same 60-second limit.
                cmDeleteDeviceTimeDiff = CreateProcedure(-1711326034, insertConnection);
                cmd = (NpgsqlCommand)cmDeleteDeviceTimeDiff;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326142), NpgsqlDbType.Timestamp);
                cmd.CommandTimeout = 60;

                // Eight parameters: Integer, Integer, Timestamp, Timestamp, Integer, Text, Double,
                // Text. The two Timestamp names are the same ones cmInsertJournal and cmGetJournal
                // use.
                cmInsertDeviceContingencyArhiv = CreateProcedure(-1711326093, insertConnection);
                cmd = (NpgsqlCommand)cmInsertDeviceContingencyArhiv;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326193), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326152), NpgsqlDbType.Timestamp);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326162), NpgsqlDbType.Timestamp);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325730), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325752), NpgsqlDbType.Text);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325704), NpgsqlDbType.Double);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325716), NpgsqlDbType.Text);
                cmd.CommandTimeout = 60;

                // Seven parameters: Integer, Text, Integer, the shared pair of Timestamps, Text,
                // Double. The first Integer name also opens cmGetLastDataJrn.
                cmInsertJournal = CreateProcedure(-1711325808, insertConnection);
                cmd = (NpgsqlCommand)cmInsertJournal;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325773), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325780), NpgsqlDbType.Text);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326152), NpgsqlDbType.Timestamp);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326162), NpgsqlDbType.Timestamp);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325860), NpgsqlDbType.Text);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325885), NpgsqlDbType.Double);
                cmd.CommandTimeout = 60;

                // A read bound to the second connection. It takes one Text value and the same two
                // Timestamps as the journal insert. No adapter is built, so it is executed
                // directly.
                cmGetJournal = CreateProcedure(-1711325839, insertConnection);
                cmd = (NpgsqlCommand)cmGetJournal;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Text);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326152), NpgsqlDbType.Timestamp);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326162), NpgsqlDbType.Timestamp);
                cmd.CommandTimeout = 60;

                // Also on the second connection. Unlike the other commands there, it keeps the
                // 1024-second timeout. It takes two Integers: the first matches cmInsertJournal's
                // first parameter, the second is the widely shared name.
                cmGetLastDataJrn = CreateProcedure(-1711325921, insertConnection);
                cmd = (NpgsqlCommand)cmGetLastDataJrn;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711325773), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Integer);
                cmd.CommandTimeout = 1024;

                // Read points
                cmGetPointRead = CreateProcedure(-1711325895, connection);
                // Back on the main connection with command. One Integer parameter, the same name
                // used by cmGetDevice and the config-connect commands.
                command = (NpgsqlCommand)cmGetPointRead;
                command.Parameters.Add(StringDecryptor.GetString(-1711325584), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adPointRead = new NpgsqlDataAdapter(command);

                // Same parameter name and type as cmGetPointRead, but a different procedure and
                // its own adapter, adPointRead2.
                cmGetPointRead2 = CreateProcedure(-1711326504, connection);
                command = (NpgsqlCommand)cmGetPointRead2;
                command.Parameters.Add(StringDecryptor.GetString(-1711325584), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adPointRead2 = new NpgsqlDataAdapter(command);

                // No parameters, so its adapter can be filled without setting anything first.
                cmGetPointReadAll = CreateProcedure(-1711326477, connection);
                command = (NpgsqlCommand)cmGetPointReadAll;
                command.CommandTimeout = 1024;
                adPointReadAll = new NpgsqlDataAdapter(command);

                // One Text parameter with the widely shared name. cmUpdatePointRead leads with
                // this same name.
                cmDeletePointRead = CreateProcedure(-1711326561, connection);
                command = (NpgsqlCommand)cmDeletePointRead;
                command.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter: the name that ends cmInsertPointRead and cmUpdatePointRead.
                cmDeletePointReadByParamRes = CreateProcedure(-1711326536, connection);
                command = (NpgsqlCommand)cmDeletePointReadByParamRes;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Three Text parameters. cmUpdatePointRead repeats them in order after its own
                // leading parameter.
                cmInsertPointRead = CreateProcedure(-1711326633, connection);
                command = (NpgsqlCommand)cmInsertPointRead;
                command.Parameters.Add(StringDecryptor.GetString(-1711325389), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340223), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The delete's Text parameter first, then the insert's three in the same order.
                cmUpdatePointRead = CreateProcedure(-1711326608, connection);
                command = (NpgsqlCommand)cmUpdatePointRead;
                command.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711325389), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340223), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Tasks
                cmGetTask = CreateProcedure(-1711326703, connection);
                // Two parameters, a Text and a Boolean. The same two names appear as Text in
                // cmInsertTasks and cmInsertTaskArhivUSPD.
                command = (NpgsqlCommand)cmGetTask;
                command.Parameters.Add(StringDecryptor.GetString(-1711326662), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326677), NpgsqlDbType.Boolean);
                command.CommandTimeout = 1024;
                adTask = new NpgsqlDataAdapter(command);

                cmGetTaskViaPlaceId = CreateProcedure(-1711326246, connection);
                // One Text parameter with the common name that other selects usually declare as
                // Integer. It has its own adapter.
                command = (NpgsqlCommand)cmGetTaskViaPlaceId;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;
                adTaskViaPlaceId = new NpgsqlDataAdapter(command);

                cmGetAutoReportTaskViaPlaceId = CreateProcedure(-1711326272, connection);
                // Same single Text parameter as cmGetTaskViaPlaceId, but a different procedure and
                // the adapter adAutoReportTaskViaPlaceId.
                command = (NpgsqlCommand)cmGetAutoReportTaskViaPlaceId;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;
                adAutoReportTaskViaPlaceId = new NpgsqlDataAdapter(command);

                // Eight Text parameters. The second and fourth match the two names of cmGetTask.
                // The last four also end cmUpdateTasks in the same order.
                cmInsertTasks = CreateProcedure(-1711326236, connection);
                command = (NpgsqlCommand)cmInsertTasks;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326662), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326334), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326677), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326282), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326299), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326377), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326395), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Ten Text parameters. Its last name is the same one that ends cmInsertTasks's
                // second group and the pattern-contingency lists.
                cmInsertAutoReportTasks = CreateProcedure(-1711326345, connection);
                command = (NpgsqlCommand)cmInsertAutoReportTasks;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326453), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326193), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326459), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326422), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326428), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327030), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326984), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326993), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326299), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter. No CommandTimeout is set here, so the 30-second Npgsql
                // default applies.
                cmDeleteAutoReportTask = CreateProcedure(-1711327080, connection);
                command = (NpgsqlCommand)cmDeleteAutoReportTask;
                command.Parameters.Add(StringDecryptor.GetString(-1711327053), NpgsqlDbType.Text);

                // Seven Text parameters. The first three are also the only parameters of
                // cmUpdateTaskArhivUSPD. The last four match the tail of cmInsertTasks.
                cmUpdateTasks = CreateProcedure(-1711327060, connection);
                command = (NpgsqlCommand)cmUpdateTasks;
                command.Parameters.Add(StringDecryptor.GetString(-1711327158), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326334), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327164), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326282), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326299), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326377), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326395), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Archives
                cmInsertArh = CreateProcedure(-1711327125, insertConnection);
                cmd = (NpgsqlCommand)cmInsertArh;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711327214), NpgsqlDbType.Timestamp);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711327231), NpgsqlDbType.Double);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326193), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Integer);
                cmd.CommandTimeout = 60;

                // Keeps the same two trailing Integers as cmInsertArh. In place of the Timestamp
                // and Double it takes two Text values.
                cmInsertArhs = CreateProcedure(-1711327184, insertConnection);
                cmd = (NpgsqlCommand)cmInsertArhs;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326756), NpgsqlDbType.Text);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326769), NpgsqlDbType.Text);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326193), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Integer);
                cmd.CommandTimeout = 60;

                // A read on the main connection with no adapter. It takes an Integer, a Text and
                // two Timestamps, all of which need values before it is executed.
                cmGetArhivMany = CreateProcedure(-1711326727, connection);
                command = (NpgsqlCommand)cmGetArhivMany;
                command.Parameters.Add(StringDecryptor.GetString(-1711336441), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326820), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711326840), NpgsqlDbType.Timestamp);
                command.CommandTimeout = 1024;

                // On the second connection with a 120-second limit, twice the 60 seconds of the
                // other writers there. It takes two Text and then two Integer parameters.
                cmUpdateArchives = CreateProcedure(-1711326844, insertConnection);
                cmd = (NpgsqlCommand)cmUpdateArchives;
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326810), NpgsqlDbType.Text);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326892), NpgsqlDbType.Text);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326855), NpgsqlDbType.Integer);
                cmd.Parameters.Add(StringDecryptor.GetString(-1711326866), NpgsqlDbType.Integer);
                cmd.CommandTimeout = 120;

                // On the main connection: two Text, then two Timestamp parameters.
                cmDeleteArhivs = CreateProcedure(-1711326945, connection);
                command = (NpgsqlCommand)cmDeleteArhivs;
                command.Parameters.Add(StringDecryptor.GetString(-1711326915), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326941), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327529), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711327546), NpgsqlDbType.Timestamp);
                command.CommandTimeout = 1024;

                // Three parameters: Integer, Timestamp, Double.
                cmCorrectArhivs = CreateProcedure(-1711327497, connection);
                command = (NpgsqlCommand)cmCorrectArhivs;
                command.Parameters.Add(StringDecryptor.GetString(-1711336200), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711327598), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711327614), NpgsqlDbType.Double);
                command.CommandTimeout = 1024;

                // Configured through its own member with no cast, because Parameters.Add with an
                // NpgsqlDbType and the NpgsqlDataAdapter constructor both need the Npgsql command
                // type. It takes two Integer parameters, and its adapter is adDates.
                cmGetLastDate = CreateProcedure(-1711327554, connection);
                cmGetLastDate.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Integer);
                cmGetLastDate.Parameters.Add(StringDecryptor.GetString(-1711326193), NpgsqlDbType.Integer);
                cmGetLastDate.CommandTimeout = 1024;
                adDates = new NpgsqlDataAdapter(cmGetLastDate);

                // On the second connection but configured through command instead of cmd. After
                // this block, command refers to a command on the second connection until the next
                // reassignment. It takes eight parameters (Integer, Integer, Timestamp, Timestamp,
                // Integer, Text, Text, Boolean) with a 60-second limit.
                cmInsertArhContingency = CreateProcedure(-1711327653, insertConnection);
                command = (NpgsqlCommand)cmInsertArhContingency;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711327617), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711327634), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711327714), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711327730), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711327688), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327692), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327711), NpgsqlDbType.Boolean);
                command.CommandTimeout = 60;

                // On the main connection. It shares three names with cmInsertArhContingency: one
                // Timestamp and two Text. The two Text names come in the opposite order here, so
                // positional callers must not reuse one list for the other.
                cmInsertContingencyComment = CreateProcedure(-1711327279, connection);
                command = (NpgsqlCommand)cmInsertContingencyComment;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711327255), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711327634), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711327329), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327692), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327688), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter whose name is Integer in the two contingency inserts above.
                // It has its own adapter.
                cmGetContingencyComments = CreateProcedure(-1711327349, connection);
                command = (NpgsqlCommand)cmGetContingencyComments;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;
                adContingencyComments = new NpgsqlDataAdapter(command);

                // Also on the second connection through command, with a 60-second limit: Integer,
                // Timestamp, Integer. The first name matches the first parameter of cmUpdateTasks.
                cmInsertArhivErrorRead = CreateProcedure(-1711327315, insertConnection);
                command = (NpgsqlCommand)cmInsertArhivErrorRead;
                command.Parameters.Add(StringDecryptor.GetString(-1711327158), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711327411), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711327730), NpgsqlDbType.Integer);
                command.CommandTimeout = 60;

                // The matching clean-up runs on the main connection. It takes one Timestamp and
                // has the long 1024-second limit.
                cmDeleteOldArhivErrorRead = CreateProcedure(-1711327367, connection);
                command = (NpgsqlCommand)cmDeleteOldArhivErrorRead;
                command.Parameters.Add(StringDecryptor.GetString(-1711327458), NpgsqlDbType.Timestamp);
                command.CommandTimeout = 1024;

                // Data concentrators
                cmGetUSPD = CreateProcedure(-1711327480, connection);
                // One Integer parameter with the common name. Its adapter is stored as
                // uspdAdapter, not under the ad prefix.
                command = (NpgsqlCommand)cmGetUSPD;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                uspdAdapter = new NpgsqlDataAdapter(command);

                // Two parameters, Text then Integer. cmUpdateUSPD repeats both after its own
                // leading Integer.
                cmInsertUSPD = CreateProcedure(-1711327439, connection);
                command = (NpgsqlCommand)cmInsertUSPD;
                command.Parameters.Add(StringDecryptor.GetString(-1711328033), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // One Integer parameter. The same name ends both concentrator-property commands.
                cmDeleteUSPD = CreateProcedure(-1711328049, connection);
                command = (NpgsqlCommand)cmDeleteUSPD;
                command.Parameters.Add(StringDecryptor.GetString(-1711328011), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // A leading Integer, shared with the concentrator connect commands, followed by
                // the insert's two parameters.
                cmUpdateUSPD = CreateProcedure(-1711328025, connection);
                command = (NpgsqlCommand)cmUpdateUSPD;
                command.Parameters.Add(StringDecryptor.GetString(-1711328115), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711328033), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Four Text parameters and a final Integer. The update below has the same five
                // names, but the last one is Text there.
                cmInsertUSPDProperty = CreateProcedure(-1711328066, connection);
                command = (NpgsqlCommand)cmInsertUSPDProperty;
                command.Parameters.Add(StringDecryptor.GetString(-1711328164), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328192), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328152), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328237), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328011), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Same names and order as the property insert above. The final parameter is
                // declared Text here and Integer there.
                cmUpdateUSPDProperty = CreateProcedure(-1711328198, connection);
                command = (NpgsqlCommand)cmUpdateUSPDProperty;
                command.Parameters.Add(StringDecryptor.GetString(-1711328164), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328192), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328152), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328237), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328011), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Two Integer parameters: the concentrator key from cmUpdateUSPD and the second
                // name from cmGetConnect.
                cmGetUSPDConnect = CreateProcedure(-1711327777, connection);
                command = (NpgsqlCommand)cmGetUSPDConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711328115), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711341191), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adUspdConnect = new NpgsqlDataAdapter(command);

                // Six parameters: the common Text pair, then four Integers. The last two are the
                // concentrator key and a name only these connect commands use.
                cmInsertUSPDConnect = CreateProcedure(-1711327747, connection);
                command = (NpgsqlCommand)cmInsertUSPDConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711340759), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341302), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711328115), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711327853), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The insert's list with one Integer added after the common Integer: the name from
                // cmDeleteConnect, in the same place as in cmUpdateConnect.
                cmUpdateUSPDConnect = CreateProcedure(-1711327870, connection);
                command = (NpgsqlCommand)cmUpdateUSPDConnect;
                command.Parameters.Add(StringDecryptor.GetString(-1711340759), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340763), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711341302), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711325491), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711328115), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711327853), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Contingency patterns and contingencies
                cmGetPatternContingencies = CreateProcedure(-1711327836, connection);
                // Parameterless list with its own adapter.
                command = (NpgsqlCommand)cmGetPatternContingencies;
                command.CommandTimeout = 1024;
                adPatternContingencies = new NpgsqlDataAdapter(command);

                // Six Text parameters. cmUpdatePatternContingencies repeats them and adds one at
                // the end: the name cmDeletePatternContingencies takes.
                cmInsertPatternContingencies = CreateProcedure(-1711327930, connection);
                command = (NpgsqlCommand)cmInsertPatternContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327899), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327978), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327942), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326299), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter. The same name leads the contingency insert and update and
                // appears as Integer in cmInsertArhContingency.
                cmDeletePatternContingencies = CreateProcedure(-1711327955, connection);
                command = (NpgsqlCommand)cmDeletePatternContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711327617), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The insert's six parameters plus the delete's parameter at the end.
                cmUpdatePatternContingencies = CreateProcedure(-1711328564, connection);
                command = (NpgsqlCommand)cmUpdatePatternContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327899), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327978), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327942), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326299), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327617), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Parameterless list with its own adapter.
                cmGetDevicePatternContingencies = CreateProcedure(-1711328541, connection);
                command = (NpgsqlCommand)cmGetDevicePatternContingencies;
                command.CommandTimeout = 1024;
                adDevicePatternContingencies = new NpgsqlDataAdapter(command);

                // Four Text parameters: the common pair and two names shared with the
                // pattern-contingency lists.
                cmInsertDevicePatternContingencies = CreateProcedure(-1711328633, connection);
                command = (NpgsqlCommand)cmInsertDevicePatternContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327978), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327942), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter. The same name is the last Integer of the device contingency
                // code commands.
                cmDeleteDevicePatternContingencies = CreateProcedure(-1711328680, connection);
                command = (NpgsqlCommand)cmDeleteDevicePatternContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711328655), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The insert's four parameters plus the delete's parameter at the end.
                cmUpdateDevicePatternContingencies = CreateProcedure(-1711328668, connection);
                command = (NpgsqlCommand)cmUpdateDevicePatternContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327978), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327942), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328655), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                cmGetContingencies = CreateProcedure(-1711328707, connection);
                // One Text parameter with the widely shared name, and its own adapter.
                command = (NpgsqlCommand)cmGetContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711339730), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;
                adContingencies = new NpgsqlDataAdapter(command);

                // Five Text parameters. cmUpdateContingencies keeps the first, third, fourth and
                // fifth, drops the second, and adds the name cmDeleteContingencies takes at the
                // end.
                cmInsertContingencies = CreateProcedure(-1711328731, connection);
                command = (NpgsqlCommand)cmInsertContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711327617), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328318), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328271), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The key name shared with the pattern delete comes first; the delete parameter
                // comes last.
                cmUpdateContingencies = CreateProcedure(-1711328287, connection);
                command = (NpgsqlCommand)cmUpdateContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711327617), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328318), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328271), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328370), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter: the name that ends cmUpdateContingencies.
                cmDeleteContingencies = CreateProcedure(-1711328327, connection);
                command = (NpgsqlCommand)cmDeleteContingencies;
                command.Parameters.Add(StringDecryptor.GetString(-1711328370), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Database, device and sensor properties
                cmGetPropertiesBD = CreateProcedure(-1711328346, connection);
                // Parameterless command with an adapter on the main connection.
                command = (NpgsqlCommand)cmGetPropertiesBD;
                command.CommandTimeout = 1024;
                adPropertiesBD = new NpgsqlDataAdapter(command);

                // The same procedure key as cmGetPropertiesBD, bound to the second connection.
                // That same data can be read while the main connection is busy. No adapter is
                // built for this one.
                cmGetPropertiesBDforInsertConnect = CreateProcedure(-1711328346, insertConnection);
                cmGetPropertiesBDforInsertConnect.CommandTimeout = 1024;

                // Two Text parameters. Both names also appear in the concentrator-property
                // commands.
                cmRefreshPropertyBD = CreateProcedure(-1711328441, connection);
                command = (NpgsqlCommand)cmRefreshPropertyBD;
                command.Parameters.Add(StringDecryptor.GetString(-1711328164), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328152), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                cmGetDeviceProperty = CreateProcedure(-1711328412, connection);
                // The timeout is set before the single Text parameter here; the adapter is created
                // last, after both.
                command = (NpgsqlCommand)cmGetDeviceProperty;
                command.CommandTimeout = 1024;
                command.Parameters.Add(StringDecryptor.GetString(-1711328453), NpgsqlDbType.Text);
                adGetDeviceProperty = new NpgsqlDataAdapter(command);

                // Three Text parameters, with the timeout set first. The second and third names
                // are shared with cmInsertPropSensor.
                cmInsertPropDevice = CreateProcedure(-1711328459, connection);
                command = (NpgsqlCommand)cmInsertPropDevice;
                command.CommandTimeout = 1024;
                command.Parameters.Add(StringDecryptor.GetString(-1711325389), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329067), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329088), NpgsqlDbType.Text);

                // Two Text parameters: the name cmDeleteProperyTypePlace uses, then the shared
                // second name.
                cmUpdateDeviceProp = CreateProcedure(-1711329038, connection);
                command = (NpgsqlCommand)cmUpdateDeviceProp;
                command.CommandTimeout = 1024;
                command.Parameters.Add(StringDecryptor.GetString(-1711341080), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329067), NpgsqlDbType.Text);

                cmGetSensorProperty = CreateProcedure(-1711329134, connection);
                // No CommandTimeout is set on this or the next two sensor-property commands, so
                // all three keep the 30-second Npgsql default. One Text parameter and an adapter.
                command = (NpgsqlCommand)cmGetSensorProperty;
                command.Parameters.Add(StringDecryptor.GetString(-1711340910), NpgsqlDbType.Text);
                adGetSensorProperty = new NpgsqlDataAdapter(command);

                // Three Text parameters. The first is the name cmDeleteSensor takes; the other two
                // match cmInsertPropDevice.
                cmInsertPropSensor = CreateProcedure(-1711329103, connection);
                command = (NpgsqlCommand)cmInsertPropSensor;
                command.Parameters.Add(StringDecryptor.GetString(-1711341004), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329067), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329088), NpgsqlDbType.Text);

                // Same two Text names as cmUpdateDeviceProp.
                cmUpdateSensorProp = CreateProcedure(-1711329199, connection);
                command = (NpgsqlCommand)cmUpdateSensorProp;
                command.Parameters.Add(StringDecryptor.GetString(-1711341080), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329067), NpgsqlDbType.Text);

                // Concentrator archive tasks
                cmGetTaskArhivUSPD = CreateProcedure(-1711329167, connection);
                // One Integer parameter, under a name no other command here uses, and an adapter.
                command = (NpgsqlCommand)cmGetTaskArhivUSPD;
                command.CommandTimeout = 1024;
                command.Parameters.Add(StringDecryptor.GetString(-1711329263), NpgsqlDbType.Integer);
                adGetTaskArhivUSPD = new NpgsqlDataAdapter(command);

                cmGetTaskArhivUSPDViaPlaceId = CreateProcedure(-1711329268, connection);
                // One Text parameter with the common name, and its own adapter.
                command = (NpgsqlCommand)cmGetTaskArhivUSPDViaPlaceId;
                command.Parameters.Add(StringDecryptor.GetString(-1711339191), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;
                adTaskArhivUSPDViaPlaceId = new NpgsqlDataAdapter(command);

                // One Integer parameter with the widely shared name.
                cmDeleteTaskArhivUSPD = CreateProcedure(-1711329234, connection);
                command = (NpgsqlCommand)cmDeleteTaskArhivUSPD;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Five Text parameters. The second to fourth names also appear in cmInsertTasks;
                // the fifth is unique to this command.
                cmInsertTaskArhivUSPD = CreateProcedure(-1711328829, connection);
                command = (NpgsqlCommand)cmInsertTaskArhivUSPD;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326662), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326334), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326677), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328800), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Three Text parameters, the same three that begin cmUpdateTasks.
                cmUpdateTaskArhivUSPD = CreateProcedure(-1711328878, connection);
                command = (NpgsqlCommand)cmUpdateTaskArhivUSPD;
                command.Parameters.Add(StringDecryptor.GetString(-1711327158), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711326334), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711327164), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Users and user groups
                cmGetUsers = CreateProcedure(-1711328841, connection);
                // Parameterless list. Its adapter is stored as adGetUser_cnt.
                command = (NpgsqlCommand)cmGetUsers;
                command.CommandTimeout = 1024;
                adGetUser_cnt = new NpgsqlDataAdapter(command);

                // Seven parameters: five Text, then two Integers.
                cmInsertUser = CreateProcedure(-1711328929, connection);
                command = (NpgsqlCommand)cmInsertUser;
                command.Parameters.Add(StringDecryptor.GetString(-1711328903), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328908), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328924), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329003), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328965), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711328972), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The same five Text names and the first Integer as the insert. The insert's last
                // Integer is replaced by two other Integers; the last is the key that cmDeleteUser
                // and the user-group commands take.
                cmUpdateUser = CreateProcedure(-1711329575, connection);
                command = (NpgsqlCommand)cmUpdateUser;
                command.Parameters.Add(StringDecryptor.GetString(-1711328903), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328908), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328924), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329003), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328965), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711329541), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711329559), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // One Integer parameter: the last parameter of cmUpdateUser.
                cmDeleteUser = CreateProcedure(-1711329637, connection);
                command = (NpgsqlCommand)cmDeleteUser;
                command.Parameters.Add(StringDecryptor.GetString(-1711329559), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Same Integer parameter as cmDeleteUser. No adapter, so it is executed directly.
                cmGetGroupsForUser = CreateProcedure(-1711329659, connection);
                command = (NpgsqlCommand)cmGetGroupsForUser;
                command.Parameters.Add(StringDecryptor.GetString(-1711329559), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The user Integer followed by one Text value.
                cmUpdateGroupsForUser = CreateProcedure(-1711329627, connection);
                command = (NpgsqlCommand)cmUpdateGroupsForUser;
                command.Parameters.Add(StringDecryptor.GetString(-1711329559), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711329670), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Two Text parameters and the user Integer. cmUpdateUserProperty uses the same
                // three names, but declares the last one as Text.
                cmInsertUserProperty = CreateProcedure(-1711329685, connection);
                command = (NpgsqlCommand)cmInsertUserProperty;
                command.Parameters.Add(StringDecryptor.GetString(-1711329783), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328152), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329559), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Same names and order as the insert above, with the final user parameter declared
                // Text.
                cmUpdateUserProperty = CreateProcedure(-1711329731, connection);
                command = (NpgsqlCommand)cmUpdateUserProperty;
                command.Parameters.Add(StringDecryptor.GetString(-1711329783), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711328152), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329559), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The user Integer plus an adapter for filling.
                cmGetUserProperties = CreateProcedure(-1711329326, connection);
                command = (NpgsqlCommand)cmGetUserProperties;
                command.Parameters.Add(StringDecryptor.GetString(-1711329559), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adGetUserProperties = new NpgsqlDataAdapter(command);

                // Parameterless list with its own adapter.
                cmGetUserGroups = CreateProcedure(-1711329295, connection);
                command = (NpgsqlCommand)cmGetUserGroups;
                command.CommandTimeout = 1024;
                adGetUserGroups = new NpgsqlDataAdapter(command);

                // The common Text pair only.
                cmInsertUserGroup = CreateProcedure(-1711329380, connection);
                command = (NpgsqlCommand)cmInsertUserGroup;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The common Text pair followed by the group Integer that the following group
                // commands take.
                cmUpdateUserGroup = CreateProcedure(-1711329347, connection);
                command = (NpgsqlCommand)cmUpdateUserGroup;
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339202), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711329442), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // One Integer: the group key added at the end of cmUpdateUserGroup.
                cmDeleteUserGroup = CreateProcedure(-1711329464, connection);
                command = (NpgsqlCommand)cmDeleteUserGroup;
                command.Parameters.Add(StringDecryptor.GetString(-1711329442), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The group Integer and no adapter, so it is executed directly.
                cmGetParamResForUserGroup = CreateProcedure(-1711329431, connection);
                command = (NpgsqlCommand)cmGetParamResForUserGroup;
                command.Parameters.Add(StringDecryptor.GetString(-1711329442), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The group Integer and then a Text parameter, under a name no other command here
                // uses.
                cmUpdateUserGroupParamRes = CreateProcedure(-1711329534, connection);
                command = (NpgsqlCommand)cmUpdateUserGroupParamRes;
                command.Parameters.Add(StringDecryptor.GetString(-1711329442), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711330088), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The group Integer and no adapter.
                cmGetPlacesForUserGroup = CreateProcedure(-1711330103, connection);
                command = (NpgsqlCommand)cmGetPlacesForUserGroup;
                command.Parameters.Add(StringDecryptor.GetString(-1711329442), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The group Integer and then a Text parameter with the same name that leads
                // cmUpdateAssesmentPlaces.
                cmUpdateUserGroupPlaces = CreateProcedure(-1711330068, connection);
                command = (NpgsqlCommand)cmUpdateUserGroupPlaces;
                command.Parameters.Add(StringDecryptor.GetString(-1711329442), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711339408), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The group Integer and no adapter.
                cmGetPaternRepForUserGroup = CreateProcedure(-1711330172, connection);
                command = (NpgsqlCommand)cmGetPaternRepForUserGroup;
                command.Parameters.Add(StringDecryptor.GetString(-1711329442), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // The group Integer and then a Text parameter that only this command uses.
                cmUpdateUserGroupPaternRep = CreateProcedure(-1711330212, connection);
                command = (NpgsqlCommand)cmUpdateUserGroupPaternRep;
                command.Parameters.Add(StringDecryptor.GetString(-1711329442), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711330199), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter and no adapter.
                cmGetPaterns = CreateProcedure(-1711330278, connection);
                command = (NpgsqlCommand)cmGetPaterns;
                command.Parameters.Add(StringDecryptor.GetString(-1711330304), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Device contingency codes
                cmGetDeviceContingencyCodes = CreateProcedure(-1711330253, connection);
                // One Integer parameter, whose name is Text in the device insert and update. It
                // has its own adapter.
                command = (NpgsqlCommand)cmGetDeviceContingencyCodes;
                command.Parameters.Add(StringDecryptor.GetString(-1711340068), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adDeviceContingencyCode = new NpgsqlDataAdapter(command);

                // Three Integer parameters. cmUpdateDeviceContingencyCode declares exactly the
                // same list, and cmDeleteDeviceContingencyCode takes only the first two.
                cmInsertDeviceContingencyCode = CreateProcedure(-1711329846, connection);
                command = (NpgsqlCommand)cmInsertDeviceContingencyCode;
                command.Parameters.Add(StringDecryptor.GetString(-1711340068), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711329817), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711328655), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Parameter list identical to the insert above.
                cmUpdateDeviceContingencyCode = CreateProcedure(-1711329911, connection);
                command = (NpgsqlCommand)cmUpdateDeviceContingencyCode;
                command.Parameters.Add(StringDecryptor.GetString(-1711340068), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711329817), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711328655), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Only the first two Integers of the insert/update list.
                cmDeleteDeviceContingencyCode = CreateProcedure(-1711329882, connection);
                command = (NpgsqlCommand)cmDeleteDeviceContingencyCode;
                command.Parameters.Add(StringDecryptor.GetString(-1711340068), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711329817), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // Import
                cmGetPaternImport = CreateProcedure(-1711329933, connection);
                // The timeout is set on the member before the cast. The cast is only needed for
                // the adapter constructor.
                cmGetPaternImport.CommandTimeout = 1024;
                command = (NpgsqlCommand)cmGetPaternImport;
                adGetPaternImport = new NpgsqlDataAdapter(command);

                cmGetRealitDataInport = CreateProcedure(-1711330026, connection);
                // Same pattern, plus one Integer parameter that must be set before its adapter
                // fills.
                cmGetRealitDataInport.CommandTimeout = 1024;
                command = (NpgsqlCommand)cmGetRealitDataInport;
                command.Parameters.Add(StringDecryptor.GetString(-1711330003), NpgsqlDbType.Integer);
                adGetRealitDataInport = new NpgsqlDataAdapter(command);

                // Analytic ranges
                cmGetAnalyticRanges = CreateProcedure(-1711330605, connection);
                // Parameterless list with its own adapter.
                command = (NpgsqlCommand)cmGetAnalyticRanges;
                command.CommandTimeout = 1024;
                adAnalyticRanges = new NpgsqlDataAdapter(command);

                // Five Text parameters. cmUpdateAnalyticRanges repeats them and adds the name
                // cmDeleteAnalyticRanges takes at the end.
                cmInsertAnalyticRanges = CreateProcedure(-1711330574, connection);
                command = (NpgsqlCommand)cmInsertAnalyticRanges;
                command.Parameters.Add(StringDecryptor.GetString(-1711330666), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711330683), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711330634), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711330649), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // One Text parameter. The same name ends the range update and leads
                // cmInsertRangesForParam.
                cmDeleteAnalyticRanges = CreateProcedure(-1711330729, connection);
                command = (NpgsqlCommand)cmDeleteAnalyticRanges;
                command.Parameters.Add(StringDecryptor.GetString(-1711330709), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The insert's five parameters plus the delete's parameter at the end.
                cmUpdateAnalyticRanges = CreateProcedure(-1711330789, connection);
                command = (NpgsqlCommand)cmUpdateAnalyticRanges;
                command.Parameters.Add(StringDecryptor.GetString(-1711330666), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711340484), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711330683), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711330634), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711330649), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711330709), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The widely shared parameter as Integer, with no adapter. cmDeleteRangesForParam
                // declares the same name as Text.
                cmGetRangesForParam = CreateProcedure(-1711330753, connection);
                command = (NpgsqlCommand)cmGetRangesForParam;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // One Text parameter, with the same name as the select above.
                cmDeleteRangesForParam = CreateProcedure(-1711330338, connection);
                command = (NpgsqlCommand)cmDeleteRangesForParam;
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Two Text parameters: the range key from cmDeleteAnalyticRanges, then the shared
                // name used by the two commands above.
                cmInsertRangesForParam = CreateProcedure(-1711330308, connection);
                command = (NpgsqlCommand)cmInsertRangesForParam;
                command.Parameters.Add(StringDecryptor.GetString(-1711330709), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711339794), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // 80020 export numbering
                cmGetLastExportedDate80020 = CreateProcedure(-1711330414, connection);
                // No parameters and no adapter, so it is executed directly.
                command = (NpgsqlCommand)cmGetLastExportedDate80020;
                command.CommandTimeout = 1024;

                // A Timestamp, with the same name cmInsertArh uses, followed by an Integer.
                cmInsertOrUpdateNumberForDate80020 = CreateProcedure(-1711330390, connection);
                command = (NpgsqlCommand)cmInsertOrUpdateNumberForDate80020;
                command.Parameters.Add(StringDecryptor.GetString(-1711327214), NpgsqlDbType.Timestamp);
                command.Parameters.Add(StringDecryptor.GetString(-1711330438), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // One Integer parameter, under a name only this command uses.
                cmGetNumberForDate80020 = CreateProcedure(-1711330444, connection);
                command = (NpgsqlCommand)cmGetNumberForDate80020;
                command.Parameters.Add(StringDecryptor.GetString(-1711330545), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;

                // IoT receiver cache
                cmInsert_Iot_cache = CreateProcedure(-1711330501, connection);
                // Four parameters: two Integers, then two Text. cmInsert_Iot_cache_message
                // declares the same list but points at a different procedure.
                command = (NpgsqlCommand)cmInsert_Iot_cache;
                command.Parameters.Add(StringDecryptor.GetString(-1711331109), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711331115), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711331135), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711331088), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Same names, types and order as cmInsert_Iot_cache.
                cmInsert_Iot_cache_message = CreateProcedure(-1711331090, connection);
                command = (NpgsqlCommand)cmInsert_Iot_cache_message;
                command.Parameters.Add(StringDecryptor.GetString(-1711331109), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711331115), NpgsqlDbType.Integer);
                command.Parameters.Add(StringDecryptor.GetString(-1711331135), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711331088), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // Takes the first three IoT cache names, all declared Text here, including the two
                // that the inserts declare Integer.
                cmClear_Iot_cache = CreateProcedure(-1711331194, connection);
                command = (NpgsqlCommand)cmClear_Iot_cache;
                command.Parameters.Add(StringDecryptor.GetString(-1711331109), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711331115), NpgsqlDbType.Text);
                command.Parameters.Add(StringDecryptor.GetString(-1711331135), NpgsqlDbType.Text);
                command.CommandTimeout = 1024;

                // The first IoT cache name as Integer, plus an adapter. After this block the
                // command member refers to this command.
                cmGet_IoT_reciver_cache = CreateProcedure(-1711331161, connection);
                command = (NpgsqlCommand)cmGet_IoT_reciver_cache;
                command.Parameters.Add(StringDecryptor.GetString(-1711331109), NpgsqlDbType.Integer);
                command.CommandTimeout = 1024;
                adIoT_reciver_cache = new NpgsqlDataAdapter(command);

                // Reached only if every statement above succeeded. All the members are then
                // assigned, though neither connection has been opened or given a connection string
                // here.
                return true;
            }
            catch
            {
                // Any exception from anywhere in the try block ends up here, and its type and
                // message are discarded. Members assigned before the failing statement keep their
                // new values, so false can mean a partly built set rather than an untouched one.
                return false;
            }
        }
    }
}
