-- Schema of the configuration database (PostgreSQL 15), loaded into an empty database:
--   psql -v ON_ERROR_STOP=1 -d TeplUchetTest -f db/schema.sql
-- The C# calls every procedure by a hidden name; with the StringDecryptor stand-in each name
-- (function, argument, result column read by a hidden name) is the token "s" + (uint)id.
-- Functions take their arguments by name (Npgsql: SELECT * FROM f("arg" := $1, ...)).
-- Lists travel as one text argument holding a PostgreSQL array literal ({1,2}, {"a","b"}) or a
-- bare comma list; arr() reads both, and an item with the text NULL as SQL NULL. Inserts of
-- several rows return the new ids, in input order, as array text ({5,6,7}).

-- ---------------------------------------------------------------------------------------------
-- Tables
-- ---------------------------------------------------------------------------------------------

-- Dictionaries: place types and their extra-property types
create table typ_plc (idtyp serial primary key, nam text, can text, ikon text);
create table typ_plc_prop (id serial primary key, idtyp integer references typ_plc on delete cascade,
    nam text, can text, val text, val_2 text, val_4 boolean);

-- Device types, their parameter groups and parameters (only updated by the configurator)
create table typ_device (id integer primary key, nam text, can text, dev_add integer);
create table typ_group (id integer primary key, typ_dev integer, parent integer, nam text, can text);
create table typ_property (id integer primary key, typ_dev integer, grp integer, nam text, can text,
    fiz text, typc integer, typa integer, val_3 integer, sort integer);
create table dev_cont_code (dev_typ_id integer, dev_event_code integer, dev_ev_pat_id integer,
    primary key (dev_typ_id, dev_event_code));

-- Sensor types; resource types and their parameters (only updated by the configurator)
create table typ_sensor (sen_id serial primary key, nam text, can text, a real, b real, c real);
create table res_typ (res_id integer primary key, nam text, can text, ikon text);
create table res_param (id integer primary key, res_id integer, nres text, nam text, can text, dis text);

-- Contingency patterns, analytic ranges, report and import patterns, archive types
create table pat_contingency (id serial primary key, nam text, can text, act boolean, acc_com text,
    norm_com text, chk_int integer);
create table dev_pat_contingency (id serial primary key, nam text, can text, acc_com text, norm_com text);
create table analytic_range (range_id serial primary key, range_typ integer, nam text,
    minimum double precision, maximum double precision, contract double precision);
create table rep_pattern (id integer primary key, nam text, can text, typ_plc integer);
create table imp_pattern (id serial primary key, nam text, can text);
create table arhtask (id integer primary key, type integer, dir text, name text);

-- Places (SearchPlace reads name_techml; places and tab_assessments are the names other given SQL uses)
create table name_techml (techmlid_place serial primary key, name_place text, address_place text,
    comments_place text, dateinstall_place timestamp default now(), typ_id integer, code_place text,
    parent_id integer not null default 0);
create view places as select techmlid_place as id, name_place as name from name_techml;
create view tab_assessments as select techmlid_place as plc_id, typ_id, name_place, parent_id from name_techml;
create table plc_prop (id serial primary key, plc_id integer references name_techml on delete cascade,
    typ_prop integer, val text);
create table tab_device_tab (dt_id integer primary key references plc_prop on delete cascade, data text);
create table plc_pattern (plc_id integer references name_techml on delete cascade, pat_id integer);

-- Resource parameters of places, their relations, ranges, sensors and contingencies
create table res_plc (prp_id serial primary key, plc_id integer references name_techml on delete cascade,
    nres text, typ_parm_id integer, can text, extra1 text, extra2 text);
create table prp_relation (depend integer primary key references res_plc on delete cascade,
    master integer references res_plc on delete cascade);
create table prp_range (prp_id integer references res_plc on delete cascade,
    range_id integer references analytic_range on delete cascade);
create table sensor (sensorid serial primary key, typesensor_sensor integer, numberphysicalsensor text,
    prp_id integer references res_plc on delete cascade, onkoff boolean, comment text);
create table property_sensor (id serial primary key, sensorid integer references sensor on delete cascade,
    id_propertytypesensor integer, value_propertysensor text);
create table contingency (id serial primary key, pat_id integer, prp_id integer references res_plc on delete cascade,
    can text, autostart boolean, logging boolean);

-- Data concentrators, connections, configurations, devices and read points
create table uspd (usp_id serial primary key, plc_id integer references name_techml on delete cascade, discript text);
create table uspd_prop (id serial primary key, usp_id integer references uspd on delete cascade,
    nam text, can text, val text, typ integer);
create table connect (id serial primary key, plc_id integer references name_techml on delete cascade,
    uspd_id integer references uspd on delete cascade, nam text, can text, typ integer, mobile boolean,
    starter_id integer);
create table conf (pconf_id serial primary key, pcon_id integer references connect on delete cascade, nam text, can text);
create table conf_prop (id serial primary key, pconf_id integer references conf on delete cascade, typ integer, val text);
create table device (deviceid serial primary key, typedevice_device integer, fullnumber_device text,
    numberphysicaldevice text, pconf_id integer references conf on delete cascade, plc_id integer, comment text);
create table property_device (id serial primary key, deviceid integer references device on delete cascade,
    id_propertytypedevice integer, value_propertydevice text);
create table read_point (point_id serial primary key, dev_id integer references device on delete cascade,
    pr_typ_id integer, prp_id integer references res_plc on delete cascade);

-- Tables and views of the all-sensors query (GetSensor(-1)); the device, link, PLC-variable and
-- TR-code tables have no writer in the configurator. The query's columns are not the sensor
-- columns Prepea_CachSensorTab reads, so any row it returned would stop the load: it returns none.
create table tab_device (td_id integer, dev_code text, td_plc_plc_id integer, td_type integer,
    td_configuration integer, td_net_address text, td_comment text, td_link_device_id integer);
create view tab_device_type as select id as td_code, nam as td_name from typ_device;
create table tab_device_link (id_device integer);
create table tab_oivk_systems_link_pa (plc_id integer, link_device_id integer);
create table tab_sensorplc (plc_id integer, plc_code text, sp_name text, sp_address integer, sp_precision integer,
    sp_data_size integer, param_type integer, arhive boolean, sp_comment text);
create table tab_trcode (plc_id integer, tr_code text, tr_name text, tr_address integer, tr_precision integer,
    tr_data_size integer, param_type integer, arhive boolean, tr_comment text);

-- Tasks: polling tasks (placetask; s2583631096 is the resource parameter, the column the task
-- cache reads), auto-report tasks and concentrator archive tasks
create table placetask (tsk_id serial primary key, s2583631096 integer references res_plc on delete cascade,
    placeid integer, arh_typ integer, tsk_typ integer, tsk_value text, "tsk_Parametr" timestamp,
    "Aktiv_tsk" boolean not null default true, tsk_period integer, "tsk_SabotagMask" integer, tsk_oneday integer);
create table arhautoreport (tsk_id serial primary key, placeid integer references name_techml on delete cascade,
    arhid integer, type_arhiv integer, directory text, "Emails" text, "Aktiv_tsk" boolean not null default true,
    "DateStart_tsk" timestamp not null default now(), "FirstDate_tsk" timestamp, "LastDate_tsk" timestamp,
    do_date timestamp, "Sending_period" text);
create table task_properties_arhiv_uspd (tsk_id serial primary key, pr_id integer references res_plc on delete cascade,
    tsk_typ integer, "tsk_Parametr" text, "Aktiv_tsk" boolean not null default true, owner text);

-- Archives, journals and logs written by the polling side
create table prop_id_typ (pr_id integer, typ_arh integer, dt timestamp, val double precision,
    primary key (pr_id, typ_arh, dt));
create table jrn (id serial primary key, typ_jrn integer, name_jrn text, pr_id integer, time_start timestamp,
    time_end timestamp, string_desc text, double_desc double precision);
create table dev_time_diff (dev_id integer, dev_time timestamp, server_time timestamp);
create table dev_contingency_arh (typ_arh integer, pr_id integer, time_start timestamp, time_end timestamp,
    code_ns integer, string_ns text, double_param double precision, string_param text);
create table arh_contingency (prp_id integer, pat_id integer, remote_time timestamp, local_time timestamp,
    qualit integer, description text, comment text, accident boolean);
create table contingency_comment (prp_id integer, write_time timestamp, remote_time timestamp, operator text,
    comment text, description text);
create table arh_err (id serial primary key, task_id integer, time timestamp, qualit integer);
create table exp80020 (date timestamp primary key, number integer);
create table iot_cache (id serial primary key, transiv integer, reciv integer, time timestamp, message text);

-- Users and user groups
create table users (us_id serial primary key, login text, passw text, sname text, pname text, comment text,
    prof_id integer, privileges integer);
create table user_prop (id serial primary key, us_id integer references users on delete cascade, typ integer, val text);
create table user_grp (grp_id serial primary key, nam text, can text);
create table user_in_grp (us_id integer references users on delete cascade,
    grp_id integer references user_grp on delete cascade);
create table grp_prp (grp_id integer references user_grp on delete cascade, prp_id integer references res_plc on delete cascade);
create table grp_plc (grp_id integer references user_grp on delete cascade, plc_id integer references name_techml on delete cascade);
create table grp_pat (grp_id integer references user_grp on delete cascade, pat_id integer);

-- Database properties and the starter/pid registration tables
create table prop_bd (id serial primary key, name text unique, value text);
create table pid_unit (m_starter_id integer, m_pid_name integer, m_ip text default host(inet_client_addr()));
create table pid_table (m_starter_id integer, m_pid_name integer, m_ip text, stat_online boolean default false,
    datasync_pid_table timestamp, start_contr_pid_table timestamp);

-- ---------------------------------------------------------------------------------------------
-- Helpers
-- ---------------------------------------------------------------------------------------------

-- A list argument as text[]: {1,2}, {"a","b"} or 1,2; an item with the text NULL becomes NULL
create function arr(a text) returns text[] language sql immutable as $$
    select array_agg(nullif(e, 'NULL') order by n)
    from unnest((case when left(a, 1) = '{' then a else '{' || a || '}' end)::text[]) with ordinality u(e, n) $$;

-- An active flag sent as text ("Да", "True", "1")
create function yes(a text) returns boolean language sql immutable as $$
    select coalesce(a in ('Да', 'True', 'true', '1', 't'), false) $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.3: device, sensor, resource and place types; sensors
-- ---------------------------------------------------------------------------------------------

-- cmGetTypesDevice
create function s2583626847() returns table (ind integer, "DislayN" text, "Comment" text) language sql as $$
    select id, nam, can from typ_device order by id $$;

-- cmGetPropertyTypeDevice: parameters of all device types with their groups
create function s2583626873()
returns table (dev_tip_id integer, pr_typ_id integer, gr_typ_id integer, "Parent_gr_typ_id" integer, "NameGroup" text,
    "CommentGroup" text, "NameParametr" text, "CommentParametr" text, "NameP2" text, "typ_dat_Arh" integer,
    "SortInd" integer) language sql as $$
    select p.typ_dev, p.id, g.id, g.parent, g.nam, g.can, p.nam, p.can, p.fiz, p.typa, coalesce(p.sort, p.id)
    from typ_property p left join typ_group g on g.id = p.grp order by p.typ_dev, p.sort, p.id $$;

-- cmUpdateTypeDevice: name, comment, addition info, id
create function s2583626780(s2583626812 text, s2583628094 text, s2583626792 integer, s2583627228 integer)
returns boolean language sql as $$
    update typ_device set nam = s2583626812, can = s2583628094, dev_add = s2583626792 where id = s2583627228;
    select true $$;

-- cmUpdateTypeParametrDevice: name, comment, group, current data type, archive data type, reader id,
-- device type, support data, id
create function s2583627202(s2583626812 text, s2583628094 text, s2583627162 integer, s2583627145 integer,
    s2583627197 integer, s2583627170 text, s2583627228 integer, s2583627100 integer, s2583627073 integer)
returns boolean language sql as $$
    update typ_property set nam = s2583626812, can = s2583628094, grp = nullif(s2583627162, 0), typc = s2583627145,
        typa = s2583627197, fiz = s2583627170, typ_dev = s2583627228, val_3 = s2583627100 where id = s2583627073;
    select true $$;

-- cmGetAdditInfoTypeDev: device type, addition info
create function s2583627120() returns table (id1 integer, id2 integer) language sql as $$
    select id, dev_add from typ_device $$;

-- cmGetInfoTypeParametr: parameter, support data
create function s2583627029() returns table (id1 integer, id2 integer) language sql as $$
    select id, val_3 from typ_property $$;

-- cmGetTypesSensor
create function s2583627050()
returns table (sen_id bigint, "Name" text, "Comment" text, "A" real, "B" real, "C" real) language sql as $$
    select sen_id, coalesce(nam, ''), can, a, b, c from typ_sensor order by sen_id $$;

-- cmUpdateTypeSensor: name, comment, A, B, C, id
create function s2583626453(s2583626812 text, s2583628094 text, s2583626485 real, s2583626476 real,
    s2583626395 real, s2583626386 integer) returns boolean language sql as $$
    update typ_sensor set nam = s2583626812, can = s2583628094, a = s2583626485, b = s2583626476, c = s2583626395
    where sen_id = s2583626386;
    select true $$;

-- cmInsertTypeSensor: name, comment, A, B, C
create function s2583626380(s2583626812 text, s2583628094 text, s2583626485 real, s2583626476 real,
    s2583626395 real) returns integer language sql as $$
    insert into typ_sensor (nam, can, a, b, c) values (s2583626812, s2583628094, s2583626485, s2583626476, s2583626395)
    returning sen_id $$;

-- cmDeleteTypeSensor
create function s2583626412(s2583626316 text) returns boolean language sql as $$
    delete from typ_sensor where sen_id = any (arr(s2583626316)::integer[]);
    select true $$;

-- cmInsertSensor: sensor types, on-flags (1/0), comments, resource parameters
create function s2583626365(s2583626386 text, s2583626265 text, s2583628094 text, s2583627566 text)
returns text language sql as $$
    with i as (insert into sensor (typesensor_sensor, onkoff, comment, prp_id)
        select a::integer, b::integer <> 0, c, d::integer
        from unnest(arr(s2583626386), arr(s2583626265), arr(s2583628094), arr(s2583627566))
            with ordinality t(a, b, c, d, n) order by n
        returning sensorid)
    select coalesce(array_agg(sensorid order by sensorid)::text, '{}') from i $$;

-- cmUpdateSensor: sensor types, on-flags, comments, ids
create function s2583626260(s2583626386 text, s2583626265 text, s2583628094 text, s2583626292 text)
returns boolean language sql as $$
    update sensor s set typesensor_sensor = t.a::integer, onkoff = t.b::integer <> 0, comment = t.c
    from unnest(arr(s2583626386), arr(s2583626265), arr(s2583628094), arr(s2583626292)) t(a, b, c, d)
    where s.sensorid = t.d::integer;
    select true $$;

-- cmDeleteSensor
create function s2583626272(s2583626292 text) returns boolean language sql as $$
    delete from sensor where sensorid = any (arr(s2583626292)::integer[]);
    select true $$;

-- cmGetTypesResource: resource parameters with group (nres) and resource (idres, resnam, ikon, rescan);
-- filters: resource id (-1: all), group name ('': all)
create function s2583626700(s2583626725 integer, s2583626647 text)
returns table (id integer, nam text, can text, dis text, nres text, idres integer, resnam text, ikon text, rescan text) language sql as $$
    select p.id, p.nam, p.can, p.dis, p.nres, p.res_id, r.nam, r.ikon, r.can from res_param p join res_typ r on r.res_id = p.res_id
    where (s2583626725 < 0 or p.res_id = s2583626725) and (coalesce(s2583626647, '') = '' or p.nres = s2583626647)
    order by p.res_id, p.nres, p.id $$;

-- cmUpdateResourse: name, comment, id, icon
create function s2583626630(s2583626812 text, s2583628094 text, s2583626725 integer, s2583626656 text)
returns boolean language sql as $$
    update res_typ set nam = s2583626812, can = s2583628094, ikon = s2583626656 where res_id = s2583626725;
    select true $$;

-- cmUpdateParmetrResourse: name, comment, group name, id
create function s2583626589(s2583626812 text, s2583628094 text, s2583628047 text, s2583628058 integer)
returns boolean language sql as $$
    update res_param set nam = s2583626812, can = s2583628094, nres = s2583628047 where id = s2583628058;
    select true $$;

-- cmGetTypesPlace
create function s2583626608() returns table (idtyp integer, nam text, can text, ikon text) language sql as $$
    select idtyp, nam, can, ikon from typ_plc order by idtyp $$;

-- cmUpdateTypesPlace: id, name, comment, icon
create function s2583626526(s2583626559 integer, s2583626537 text, s2583626533 text, s2583626656 text)
returns boolean language sql as $$
    update typ_plc set nam = s2583626537, can = s2583626533, ikon = s2583626656 where idtyp = s2583626559;
    select true $$;

-- cmInsertTypePlace: name, comment, icon
create function s2583625942(s2583626537 text, s2583626533 text, s2583626656 text) returns integer language sql as $$
    insert into typ_plc (nam, can, ikon) values (s2583626537, s2583626533, s2583626656) returning idtyp $$;

-- cmDeleteTypePlace
create function s2583625969(s2583625874 text) returns boolean language sql as $$
    delete from typ_plc where idtyp = any (arr(s2583625874)::integer[]);
    select true $$;

-- cmGetPropertyTypePlace: extra-property types of a place type (-1: all)
-- (val: default value, val_2: value type, val_4: can write)
create function s2583625870(s2583626559 integer)
returns table (id integer, idtyp integer, nam text, can text, val text, val_2 text, val_4 boolean) language sql as $$
    select id, idtyp, nam, can, val, val_2, val_4 from typ_plc_prop
    where s2583626559 < 0 or idtyp = s2583626559 order by idtyp, id $$;

-- cmUpdatePropertyTypePlace: ids, names, comments, value types, defaults, can-write flags (1/0)
create function s2583625897(s2583626897 text, s2583627873 text, s2583627804 text, s2583625804 text,
    s2583625842 text, s2583625831 text) returns boolean language sql as $$
    update typ_plc_prop p set nam = t.b, can = t.c, val_2 = t.d, val = t.e, val_4 = t.f::integer <> 0
    from unnest(arr(s2583626897), arr(s2583627873), arr(s2583627804), arr(s2583625804), arr(s2583625842),
        arr(s2583625831)) t(a, b, c, d, e, f)
    where p.id = t.a::integer;
    select true $$;

-- cmInsertPropertyTypePlace: names, comments, value types, defaults, place type, can-write flags
create function s2583625750(s2583627873 text, s2583627804 text, s2583625804 text, s2583625771 text,
    s2583626206 integer, s2583625831 text) returns text language sql as $$
    with i as (insert into typ_plc_prop (nam, can, val_2, val, idtyp, val_4)
        select a, b, c, d, s2583626206, e::integer <> 0
        from unnest(arr(s2583627873), arr(s2583627804), arr(s2583625804), arr(s2583625771), arr(s2583625831))
            with ordinality t(a, b, c, d, e, n) order by n
        returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmDeleteProperyTypePlace
create function s2583626184(s2583626216 text) returns boolean language sql as $$
    delete from typ_plc_prop where id = any (arr(s2583626216)::integer[]);
    select true $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.4: assessment places, patterns, resource parameters and their relations,
-- configuration properties, archive types
-- ---------------------------------------------------------------------------------------------

-- cmGetAssesmentPlaces: child places of a place (0: the top level)
create function s2583628593(s2583627993 integer)
returns table (plc_id integer, typ_id integer, "NameObject" text, "CommentObject" text) language sql as $$
    select techmlid_place, typ_id, name_place, comments_place from name_techml
    where parent_id = s2583627993 order by techmlid_place $$;

-- cmGetAssesmentPlace
create function s2583627982(s2583628009 integer)
returns table (plc_id integer, typ_id integer, "NameObject" text, "CommentObject" text) language sql as $$
    select techmlid_place, typ_id, name_place, comments_place from name_techml where techmlid_place = s2583628009 $$;

-- cmGetPlaceUserPatterns: report patterns of a place (usp_id NULL when the pattern is gone)
create function s2583628004(s2583627960 integer)
returns table (usp_id integer, "NAME_BLOCK_REPORT" text) language sql as $$
    select r.id, r.nam from plc_pattern p left join rep_pattern r on r.id = p.pat_id
    where p.plc_id = s2583627960 $$;

-- cmGetDbPatterns: parameters of every device type (columns: GlobalTegBD.cs*)
create function s2583627945()
returns table (dev_typ_id integer, pr_typ_id integer, pr_name text) language sql as $$
    select typ_dev, id, nam from typ_property order by typ_dev, sort, id $$;

-- cmUpdateAssesmentPlaces: ids, names, comments, types, codes, parents
create function s2583627860(s2583627888 text, s2583627873 text, s2583627804 text, s2583627788 text,
    s2583627837 text, s2583627821 text) returns boolean language sql as $$
    update name_techml p set name_place = t.b, comments_place = t.c, typ_id = t.d::integer, code_place = t.e,
        parent_id = coalesce(t.f::integer, 0)
    from unnest(arr(s2583627888), arr(s2583627873), arr(s2583627804), arr(s2583627788), arr(s2583627837),
        arr(s2583627821)) t(a, b, c, d, e, f)
    where p.techmlid_place = t.a::integer;
    select true $$;

-- cmUpdatePlaceUserPatterns: place id, pattern ids ("4,9,12")
create function s2583628252(s2583627960 integer, s2583628277 text) returns boolean language sql as $$
    delete from plc_pattern where plc_id = s2583627960;
    insert into plc_pattern select s2583627960, e::integer from unnest(arr(s2583628277)) e;
    select true $$;

-- cmInsertPlace: names, comments, types, codes, parents
create function s2583628263(s2583627873 text, s2583627804 text, s2583627788 text, s2583627837 text,
    s2583627821 text) returns text language sql as $$
    with i as (insert into name_techml (name_place, comments_place, typ_id, code_place, parent_id)
        select a, b, c::integer, d, coalesce(e::integer, 0)
        from unnest(arr(s2583627873), arr(s2583627804), arr(s2583627788), arr(s2583627837), arr(s2583627821))
            with ordinality t(a, b, c, d, e, n) order by n
        returning techmlid_place)
    select coalesce(array_agg(techmlid_place order by techmlid_place)::text, '{}') from i $$;

-- cmDeleteAssessmentPlace: the places with every place below them
create function s2583628163(s2583627888 text) returns boolean language sql as $$
    with recursive t(id) as (select unnest(arr(s2583627888)::integer[])
        union select p.techmlid_place from name_techml p join t on p.parent_id = t.id)
    delete from name_techml where techmlid_place in (select id from t);
    select true $$;

-- cmGetAssessmentParameters: resource parameters of a place, or of all places (-1) ordered by place
create function s2583628207(s2583628105 integer)
returns table (res_id integer, prp_id integer, "NameParametr" text, "CommentResParPlc" text, "NameResourse" text,
    "NameGroup" text, typ_parm_id integer, plc_id integer) language sql as $$
    select p.res_id, r.prp_id, coalesce(p.nam, ''), coalesce(r.can, ''), coalesce(t.nam, ''), coalesce(r.nres, ''),
        r.typ_parm_id, r.plc_id
    from res_plc r left join res_param p on p.id = r.typ_parm_id left join res_typ t on t.res_id = p.res_id
    where s2583628105 < 0 or r.plc_id = s2583628105 order by r.plc_id, r.prp_id $$;

-- cmInsertAssessmentParameters: places, parameter types, group names, comments, measures, ranges
create function s2583628155(s2583628105 text, s2583628058 text, s2583628047 text, s2583628094 text,
    s2583628079 text, s2583627485 text) returns text language sql as $$
    with i as (insert into res_plc (plc_id, typ_parm_id, nres, can, extra1, extra2)
        select a::integer, b::integer, c, d, e, f
        from unnest(arr(s2583628105), arr(s2583628058), arr(s2583628047), arr(s2583628094), arr(s2583628079),
            arr(s2583627485)) with ordinality t(a, b, c, d, e, f, n) order by n
        returning prp_id)
    select coalesce(array_agg(prp_id order by prp_id)::text, '{}') from i $$;

-- cmDeleteAssessmentParameters
create function s2583627471(s2583627502 text) returns boolean language sql as $$
    delete from res_plc where prp_id = any (arr(s2583627502)::integer[]);
    select true $$;

-- cmUpdateAssessmentParameters: as the insert, plus the ids last
create function s2583627416(s2583628105 text, s2583628058 text, s2583628047 text, s2583628094 text,
    s2583628079 text, s2583627485 text, s2583627502 text) returns boolean language sql as $$
    update res_plc r set plc_id = t.a::integer, typ_parm_id = t.b::integer, nres = t.c, can = t.d, extra1 = t.e,
        extra2 = t.f
    from unnest(arr(s2583628105), arr(s2583628058), arr(s2583628047), arr(s2583628094), arr(s2583628079),
        arr(s2583627485), arr(s2583627502)) t(a, b, c, d, e, f, g)
    where r.prp_id = t.g::integer;
    select true $$;

-- cmGetMasterRelationAssessmentParameters: ids of the parameters that are masters
create function s2583627455() returns text language sql as $$
    select coalesce(array_agg(distinct master)::text, '{}') from prp_relation $$;

-- cmInsertRelationAssessmentParameters: master, dependent
create function s2583627355(s2583627333 integer, s2583627369 integer) returns boolean language sql as $$
    insert into prp_relation (master, depend) values (s2583627333, s2583627369)
    on conflict (depend) do update set master = excluded.master;
    select true $$;

-- cmUpdateRelationAssessmentParameters: master, dependent
create function s2583627293(s2583627333 integer, s2583627369 integer) returns boolean language sql as $$
    update prp_relation set master = s2583627333 where depend = s2583627369;
    select true $$;

-- cmDeleteMasterRelationAssessmentParameters
create function s2583627327(s2583627731 integer) returns boolean language sql as $$
    delete from prp_relation where master = s2583627731;
    select true $$;

-- cmDeleteMasterRelationsAssessmentParameters
create function s2583627719(s2583627674 text) returns boolean language sql as $$
    delete from prp_relation where master = any (arr(s2583627674)::integer[]);
    select true $$;

-- cmDeleteDependRelationAssessmentParameters
create function s2583627661(s2583627369 integer) returns boolean language sql as $$
    delete from prp_relation where depend = s2583627369;
    select true $$;

-- GetRelationsAssessmentParameters (built in BDConnectPostGre1.4.cs): column 0 master, column 1 dependent
create function s2583636008() returns table (master integer, depend integer) language sql as $$
    select master, depend from prp_relation order by depend $$;

-- cmGetProperTypeConnect: properties of all configurations (id: configuration, id_owner: property type)
create function s2583626137()
returns table (id integer, "ValueProp" text, "TypeProp" text, id_owner bigint) language sql as $$
    select pconf_id, val, typ::text, typ from conf_prop order by pconf_id, id $$;

-- cmGetTypeConnect: archive types
create function s2583626173() returns table (ind integer, "DislayN" text, "Comment" text) language sql as $$
    select id, name, dir from arhtask order by id $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.5: extra place properties, connections, configurations, devices, sensors,
-- device time differences
-- ---------------------------------------------------------------------------------------------

-- cmGetAdditionPlaceProperties: extra properties of the children of a place
-- (res_id: property row, prp_id: property type, NameGroup: value, plc_id: owner)
create function s2583627681(s2583628105 integer)
returns table (res_id integer, prp_id integer, "NameGroup" text, plc_id integer) language sql as $$
    select v.id, v.typ_prop, v.val, v.plc_id from plc_prop v join name_techml p on p.techmlid_place = v.plc_id
    where p.parent_id = s2583628105 order by v.plc_id, v.id $$;

-- cmUpdateAdditionPlaceProperties: ids, values
create function s2583627584(s2583627619 text, s2583627549 text) returns boolean language sql as $$
    update plc_prop v set val = t.b from unnest(arr(s2583627619), arr(s2583627549)) t(a, b) where v.id = t.a::integer;
    select true $$;

-- cmDeleteAdditionPlaceProperties
create function s2583627523(s2583627566 text) returns boolean language sql as $$
    delete from plc_prop where id = any (arr(s2583627566)::integer[]);
    select true $$;

-- cmDelete_data_tab: the file stored for one extra property
create function s2583626969(s2583627002 integer) returns boolean language sql as $$
    delete from tab_device_tab where dt_id = s2583627002;
    select true $$;

-- cmInsertAdditionPlaceProperties: place, values, property type ids
create function s2583626998(s2583628105 integer, s2583627549 text, s2583626897 text) returns text language sql as $$
    with i as (insert into plc_prop (plc_id, typ_prop, val)
        select s2583628105, b::integer, a from unnest(arr(s2583627549), arr(s2583626897)) with ordinality t(a, b, n)
        order by n returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmUpdate_data_tab: property id, file as Base64 text
create function s2583626881(s2583627002 integer, s2583626914 text) returns boolean language sql as $$
    insert into tab_device_tab (dt_id, data) values (s2583627002, s2583626914)
    on conflict (dt_id) do update set data = excluded.data;
    select true $$;

-- cmGetConnect: connections of a place (not under a concentrator) for a starter (0: any);
-- columns: id, name, comment, type, place, mobile, starter (read by ConnectNode by these names)
create function s2583626079(s2583628105 integer, s2583626105 integer)
returns table (s2583631508 integer, s2583631528 text, s2583646949 text, s2583649837 integer, s2583646871 integer,
    s2583625991 boolean, s2583639443 integer) language sql as $$
    select id, nam, can, typ, plc_id, coalesce(mobile, false), coalesce(starter_id, 0) from connect
    where plc_id = s2583628105 and uspd_id is null and (s2583626105 <= 0 or starter_id = s2583626105) order by id $$;

-- cmInsertConnect: name, comment, type, place, mobile, starter
create function s2583626095(s2583626537 text, s2583626533 text, s2583625994 integer, s2583628105 integer,
    s2583625991 boolean, s2583626034 integer) returns integer language sql as $$
    insert into connect (nam, can, typ, plc_id, mobile, starter_id)
    values (s2583626537, s2583626533, s2583625994, s2583628105, s2583625991, s2583626034) returning id $$;

-- cmDeleteConnect
create function s2583626018(s2583641805 integer) returns boolean language sql as $$
    delete from connect where id = s2583641805;
    select true $$;

-- cmUpdateConnect: name, comment, type, place, id, mobile, starter
create function s2583641855(s2583626537 text, s2583626533 text, s2583625994 integer, s2583628105 integer,
    s2583641805 integer, s2583625991 boolean, s2583626034 integer) returns boolean language sql as $$
    update connect set nam = s2583626537, can = s2583626533, typ = s2583625994, plc_id = s2583628105,
        mobile = s2583625991, starter_id = s2583626034 where id = s2583641805;
    select true $$;

-- cmGetConfigConnect: configurations of a connection with their properties
-- (res_id: configuration, NameResourse/CommentResParPlc: its name/comment, prp_id: property row,
-- NameParametr: value, typ_parm_id: property type)
create function s2583641758(s2583641805 integer)
returns table (res_id integer, prp_id integer, "NameParametr" text, "CommentResParPlc" text, "NameResourse" text,
    "NameGroup" text, typ_parm_id integer, plc_id integer) language sql as $$
    select c.pconf_id, p.id, p.val, c.can, c.nam, p.typ::text, p.typ, null::integer
    from conf c join conf_prop p on p.pconf_id = c.pconf_id where c.pcon_id = s2583641805 order by c.pconf_id, p.id $$;

-- cmInsertConfigConnect: connections, names, comments
create function s2583641790(s2583641805 text, s2583626537 text, s2583626533 text) returns text language sql as $$
    with i as (insert into conf (pcon_id, nam, can)
        select a::integer, b, c from unnest(arr(s2583641805), arr(s2583626537), arr(s2583626533))
            with ordinality t(a, b, c, n) order by n
        returning pconf_id)
    select coalesce(array_agg(pconf_id order by pconf_id)::text, '{}') from i $$;

-- cmDeleteConfigConnect
create function s2583641683(s2583641712 integer) returns boolean language sql as $$
    delete from conf where pconf_id = s2583641712;
    select true $$;

-- cmDeletePropConfConnect: all properties of a configuration (before they are written again)
create function s2583641697(s2583641604 integer) returns boolean language sql as $$
    delete from conf_prop where pconf_id = s2583641604;
    select true $$;

-- cmUpdateConfigConnect: ids, names, comments
create function s2583641653(s2583641712 text, s2583626537 text, s2583626533 text) returns boolean language sql as $$
    update conf c set nam = t.b, can = t.c from unnest(arr(s2583641712), arr(s2583626537), arr(s2583626533)) t(a, b, c)
    where c.pconf_id = t.a::integer;
    select true $$;

-- cmInsertProperConnect: configurations, values, property types
create function s2583642057(s2583641712 text, s2583642094 text, s2583626559 text) returns text language sql as $$
    with i as (insert into conf_prop (pconf_id, val, typ)
        select a::integer, b, c::integer from unnest(arr(s2583641712), arr(s2583642094), arr(s2583626559))
            with ordinality t(a, b, c, n) order by n
        returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmUpdateProperConnect: ids, values
create function s2583642013(s2583627566 text, s2583642094 text) returns boolean language sql as $$
    update conf_prop p set val = t.b from unnest(arr(s2583627566), arr(s2583642094)) t(a, b) where p.id = t.a::integer;
    select true $$;

-- cmMoveConfigConnect: configuration, new connection
create function s2583642034(s2583641604 integer, s2583641805 integer) returns boolean language sql as $$
    update conf set pcon_id = s2583641805 where pconf_id = s2583641604;
    select true $$;

-- cmGetDevice: devices of a configuration (-1: any place / any configuration)
create function s2583641937(s2583628105 integer, s2583641712 integer)
returns table (dev_id bigint, dev_typ_id bigint, "Numbe" text, "Comment" text, "Name" text) language sql as $$
    select d.deviceid, d.typedevice_device, d.fullnumber_device, d.comment, t.nam
    from device d left join typ_device t on t.id = d.typedevice_device
    where (s2583628105 < 0 or d.plc_id = s2583628105) and (s2583641712 < 0 or d.pconf_id = s2583641712)
    order by d.deviceid $$;

-- cmInsertDevice: types, configurations, net addresses, comments, places
create function s2583641976(s2583627228 text, s2583641712 text, s2583641956 text, s2583626533 text,
    s2583628105 text) returns text language sql as $$
    with i as (insert into device (typedevice_device, pconf_id, fullnumber_device, comment, plc_id)
        select a::integer, b::integer, c, d, e::integer
        from unnest(arr(s2583627228), arr(s2583641712), arr(s2583641956), arr(s2583626533), arr(s2583628105))
            with ordinality t(a, b, c, d, e, n) order by n
        returning deviceid)
    select coalesce(array_agg(deviceid order by deviceid)::text, '{}') from i $$;

-- cmDeleteDevice
create function s2583641879(s2583641907 text) returns boolean language sql as $$
    delete from device where deviceid = any (arr(s2583641907)::integer[]);
    select true $$;

-- cmUpdateDevice: ids, then the insert's lists
create function s2583641901(s2583641907 text, s2583627228 text, s2583641712 text, s2583641956 text,
    s2583626533 text, s2583628105 text) returns boolean language sql as $$
    update device d set typedevice_device = t.b::integer, pconf_id = t.c::integer, fullnumber_device = t.d,
        comment = t.e, plc_id = t.f::integer
    from unnest(arr(s2583641907), arr(s2583627228), arr(s2583641712), arr(s2583641956), arr(s2583626533),
        arr(s2583628105)) t(a, b, c, d, e, f)
    where d.deviceid = t.a::integer;
    select true $$;

-- cmGetSensorPlc: first sensors of the resource parameters of a place
create function s2583641289(s2583628105 integer)
returns table (pr_id integer, typ_sens_id integer, res_id integer, comment_sen text, is_block boolean) language sql as $$
    select s.sensorid, s.typesensor_sensor, s.prp_id, s.comment, coalesce(s.onkoff, false)
    from sensor s join res_plc r on r.prp_id = s.prp_id where r.plc_id = s2583628105 order by s.sensorid $$;

-- cmInsertDeviceTimeDiff: device, device time, server time
create function s2583641333(s2583641907 integer, s2583641225 timestamp, s2583641273 timestamp)
returns boolean language sql as $$
    insert into dev_time_diff values (s2583641907, s2583641225, s2583641273);
    select true $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.6: journals, device archives, read points, tasks
-- ---------------------------------------------------------------------------------------------

-- cmDeleteDeviceTimeDiff: rows older than the given time
create function s2583641262(s2583641154 timestamp) returns boolean language sql as $$
    delete from dev_time_diff where server_time < s2583641154;
    select true $$;

-- cmInsertDeviceContingencyArhiv: archive type, parameter, start, end, code, text, number, text
create function s2583641203(s2583641103 integer, s2583627566 integer, s2583641144 timestamp, s2583641134 timestamp,
    s2583641566 integer, s2583641544 text, s2583641592 double precision, s2583641580 text)
returns boolean language sql as $$
    insert into dev_contingency_arh values (s2583641103, s2583627566, s2583641144, s2583641134, s2583641566,
        s2583641544, s2583641592, s2583641580);
    select true $$;

-- cmInsertJournal: journal type, name, parameter, start, end, text, number
create function s2583641488(s2583641523 integer, s2583641516 text, s2583627566 integer, s2583641144 timestamp,
    s2583641134 timestamp, s2583641436 text, s2583641411 double precision) returns boolean language sql as $$
    insert into jrn (typ_jrn, name_jrn, pr_id, time_start, time_end, string_desc, double_desc)
    values (s2583641523, s2583641516, s2583627566, s2583641144, s2583641134, s2583641436, s2583641411);
    select true $$;

-- cmGetJournal: journal of parameters between two times
create function s2583641457(s2583627566 text, s2583641144 timestamp, s2583641134 timestamp)
returns setof jrn language sql as $$
    select * from jrn where pr_id = any (arr(s2583627566)::integer[])
        and time_start >= s2583641144 and time_start <= s2583641134 order by pr_id, time_start $$;

-- cmGetLastDataJrn: journal type, parameter
create function s2583641375(s2583641523 integer, s2583627566 integer) returns timestamp language sql as $$
    select max(time_start) from jrn where typ_jrn = s2583641523 and pr_id = s2583627566 $$;

-- cmGetPointRead: read points of the devices of a configuration
create function s2583641401(s2583641712 integer) returns setof read_point language sql as $$
    select p.* from read_point p join device d on d.deviceid = p.dev_id where d.pconf_id = s2583641712 order by p.point_id $$;

-- cmGetPointRead2: the same with device, parameter and resource parameter names
create function s2583640792(s2583641712 integer)
returns table (point_id integer, dev_id integer, pr_typ_id integer, prp_id integer, dev_name text, pr_name text,
    prp_name text) language sql as $$
    select p.point_id, p.dev_id, p.pr_typ_id, p.prp_id, td.nam, tp.nam, rp.nam
    from read_point p join device d on d.deviceid = p.dev_id left join typ_device td on td.id = d.typedevice_device
        left join typ_property tp on tp.id = p.pr_typ_id left join res_plc r on r.prp_id = p.prp_id
        left join res_param rp on rp.id = r.typ_parm_id
    where d.pconf_id = s2583641712 order by p.point_id $$;

-- cmGetPointReadAll (columns: GlobalTegBD.cs*)
create function s2583640819()
returns table (point_id integer, dev_id integer, number_par integer, res_par_id integer) language sql as $$
    select point_id, dev_id, pr_typ_id, prp_id from read_point order by point_id $$;

-- cmDeletePointRead
create function s2583640735(s2583627566 text) returns boolean language sql as $$
    delete from read_point where point_id = any (arr(s2583627566)::integer[]);
    select true $$;

-- cmDeletePointReadByParamRes: the points of resource parameters
create function s2583640760(s2583627502 text) returns boolean language sql as $$
    delete from read_point where prp_id = any (arr(s2583627502)::integer[]);
    select true $$;

-- cmInsertPointRead: devices, device parameter types, resource parameters
create function s2583640663(s2583641907 text, s2583627073 text, s2583627502 text) returns text language sql as $$
    with i as (insert into read_point (dev_id, pr_typ_id, prp_id)
        select a::integer, b::integer, c::integer from unnest(arr(s2583641907), arr(s2583627073), arr(s2583627502))
            with ordinality t(a, b, c, n) order by n
        returning point_id)
    select coalesce(array_agg(point_id order by point_id)::text, '{}') from i $$;

-- cmUpdatePointRead: ids, devices, device parameter types, resource parameters
create function s2583640688(s2583627566 text, s2583641907 text, s2583627073 text, s2583627502 text)
returns boolean language sql as $$
    update read_point p set dev_id = t.b::integer, pr_typ_id = t.c::integer, prp_id = t.d::integer
    from unnest(arr(s2583627566), arr(s2583641907), arr(s2583627073), arr(s2583627502)) t(a, b, c, d)
    where p.point_id = t.a::integer;
    select true $$;

-- cmGetTask: polling tasks of one type and active state
create function s2583640593(s2583640634 text, s2583640619 boolean) returns setof placetask language sql as $$
    select * from placetask where tsk_typ = s2583640634::integer and "Aktiv_tsk" = s2583640619 order by tsk_id $$;

-- cmGetTaskViaPlaceId: polling tasks of places (res_id: resource parameter; tsk_Parametr: start date)
create function s2583641050(s2583628105 text)
returns table (tsk_id integer, res_id integer, placeid integer, tsk_typ integer, "tsk_Parametr" timestamp,
    "Aktiv_tsk" boolean, tsk_period integer, "tsk_SabotagMask" integer) language sql as $$
    select tsk_id, s2583631096, placeid, tsk_typ, "tsk_Parametr", "Aktiv_tsk", tsk_period, coalesce("tsk_SabotagMask", 0)
    from placetask where placeid = any (arr(s2583628105)::integer[]) order by s2583631096, tsk_id $$;

-- cmGetAutoReportTaskViaPlaceId: auto-report tasks of places (usp_id: report pattern)
create function s2583641024(s2583628105 text)
returns table (tsk_id integer, placeid integer, usp_id integer, type_arhiv integer, directory text, "Emails" text,
    "Aktiv_tsk" boolean, "DateStart_tsk" timestamp, "FirstDate_tsk" timestamp, "LastDate_tsk" timestamp,
    do_date timestamp, "Sending_period" text) language sql as $$
    select tsk_id, placeid, arhid, type_arhiv, directory, "Emails", "Aktiv_tsk", "DateStart_tsk", "FirstDate_tsk",
        "LastDate_tsk", do_date, "Sending_period"
    from arhautoreport where placeid = any (arr(s2583628105)::integer[]) order by tsk_id $$;

-- cmInsertTasks: resource parameters, task types, values, active ("Да"/"Нет"), start dates, periods,
-- magnet-test masks, one-day flags
create function s2583641060(s2583627502 text, s2583640634 text, s2583640962 text, s2583640619 text,
    s2583641014 text, s2583640997 text, s2583640919 text, s2583640901 text) returns text language sql as $$
    with i as (insert into placetask (s2583631096, placeid, tsk_typ, arh_typ, tsk_value, "Aktiv_tsk", "tsk_Parametr",
            tsk_period, "tsk_SabotagMask", tsk_oneday)
        select a::integer, (select plc_id from res_plc where prp_id = a::integer), b::integer, b::integer, c, yes(d),
            e::timestamp, f::integer, g::integer, h::integer
        from unnest(arr(s2583627502), arr(s2583640634), arr(s2583640962), arr(s2583640619), arr(s2583641014),
            arr(s2583640997), arr(s2583640919), arr(s2583640901)) with ordinality t(a, b, c, d, e, f, g, h, n)
        order by n
        returning tsk_id)
    select coalesce(array_agg(tsk_id order by tsk_id)::text, '{}') from i $$;

-- cmInsertAutoReportTasks: places, report patterns, archive types, directories, e-mails, start,
-- first, last and do dates, sending periods
create function s2583640951(s2583628105 text, s2583640843 text, s2583641103 text, s2583640837 text,
    s2583640874 text, s2583640868 text, s2583640266 text, s2583640312 text, s2583640303 text, s2583640997 text)
returns text language sql as $$
    with i as (insert into arhautoreport (placeid, arhid, type_arhiv, directory, "Emails", "DateStart_tsk",
            "FirstDate_tsk", "LastDate_tsk", do_date, "Sending_period")
        select a::integer, b::integer, c::integer, d, e, coalesce(f::timestamp, now()), g::timestamp, h::timestamp,
            k::timestamp, m
        from unnest(arr(s2583628105), arr(s2583640843), arr(s2583641103), arr(s2583640837), arr(s2583640874),
            arr(s2583640868), arr(s2583640266), arr(s2583640312), arr(s2583640303), arr(s2583640997))
            with ordinality t(a, b, c, d, e, f, g, h, k, m, n) order by n
        returning tsk_id)
    select coalesce(array_agg(tsk_id order by tsk_id)::text, '{}') from i $$;

-- cmDeleteAutoReportTask
create function s2583640216(s2583640243 text) returns boolean language sql as $$
    delete from arhautoreport where tsk_id = any (arr(s2583640243)::integer[]);
    select true $$;

-- cmUpdateTasks: ids, values, active, start dates, periods, masks, one-day flags
create function s2583640236(s2583640138 text, s2583640962 text, s2583640132 text, s2583641014 text,
    s2583640997 text, s2583640919 text, s2583640901 text) returns boolean language sql as $$
    update placetask p set tsk_value = t.b, "Aktiv_tsk" = yes(t.c), "tsk_Parametr" = t.d::timestamp,
        tsk_period = t.e::integer, "tsk_SabotagMask" = t.f::integer, tsk_oneday = t.g::integer
    from unnest(arr(s2583640138), arr(s2583640962), arr(s2583640132), arr(s2583641014), arr(s2583640997),
        arr(s2583640919), arr(s2583640901)) t(a, b, c, d, e, f, g)
    where p.tsk_id = t.a::integer;
    select true $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.7: archives, contingency archive and comments, read errors, concentrators
-- ---------------------------------------------------------------------------------------------

-- cmInsertArh: time, value, archive type, parameter
create function s2583640171(s2583640082 timestamp, s2583640065 double precision, s2583641103 integer,
    s2583627566 integer) returns boolean language sql as $$
    insert into prop_id_typ values (s2583627566, s2583641103, s2583640082, s2583640065)
    on conflict (pr_id, typ_arh, dt) do update set val = excluded.val;
    select true $$;

-- cmInsertArhs: times, values, archive type, parameter
create function s2583640112(s2583640540 text, s2583640527 text, s2583641103 integer, s2583627566 integer)
returns boolean language sql as $$
    insert into prop_id_typ select distinct on (a::timestamp) s2583627566, s2583641103, a::timestamp, b::double precision
    from unnest(arr(s2583640540), arr(s2583640527)) with ordinality t(a, b, n) where a is not null
    order by a::timestamp, n desc
    on conflict (pr_id, typ_arh, dt) do update set val = excluded.val;
    select true $$;

-- cmGetArhivMany: archive type, parameters, from, to
create function s2583640569(s2583630855 integer, s2583627566 text, s2583640476 timestamp, s2583640456 timestamp)
returns setof prop_id_typ language sql as $$
    select * from prop_id_typ where typ_arh = s2583630855 and pr_id = any (arr(s2583627566)::integer[])
        and dt >= s2583640476 and dt <= s2583640456 order by pr_id, dt $$;

-- cmUpdateArchives: times, values, archive type, parameter
create function s2583640452(s2583640486 text, s2583640404 text, s2583640441 integer, s2583640430 integer)
returns boolean language sql as $$
    insert into prop_id_typ select distinct on (a::timestamp) s2583640430, s2583640441, a::timestamp, b::double precision
    from unnest(arr(s2583640486), arr(s2583640404)) with ordinality t(a, b, n) where a is not null
    order by a::timestamp, n desc
    on conflict (pr_id, typ_arh, dt) do update set val = excluded.val;
    select true $$;

-- cmDeleteArhivs: parameters, archive types, from, to
create function s2583640351(s2583640381 text, s2583640355 text, s2583639767 timestamp, s2583639750 timestamp)
returns boolean language sql as $$
    delete from prop_id_typ where pr_id = any (arr(s2583640381)::integer[]) and typ_arh = any (arr(s2583640355)::integer[])
        and dt >= s2583639767 and dt <= s2583639750;
    select true $$;

-- cmCorrectArhivs: parameter, from, delta added to every later value
create function s2583639799(s2583631096 integer, s2583639698 timestamp, s2583639682 double precision)
returns boolean language sql as $$
    update prop_id_typ set val = val + s2583639682 where pr_id = s2583631096 and dt >= s2583639698;
    select true $$;

-- cmGetLastDate: parameter, archive type
create function s2583639742(s2583627502 integer, s2583641103 integer) returns timestamp language sql as $$
    select max(dt) from prop_id_typ where pr_id = s2583627502 and typ_arh = s2583641103 $$;

-- cmInsertArhContingency: point, pattern, remote time, local time, quality, description, comment, accident
create function s2583639643(s2583627502 integer, s2583639679 integer, s2583639662 timestamp, s2583639582 timestamp,
    s2583639566 integer, s2583639608 text, s2583639604 text, s2583639585 boolean) returns boolean language sql as $$
    insert into arh_contingency values (s2583627502, s2583639679, s2583639662, s2583639582, s2583639566, s2583639608,
        s2583639604, s2583639585);
    select true $$;

-- cmInsertContingencyComment: point, write time, remote time, operator, comment, description
create function s2583640017(s2583627502 integer, s2583640041 timestamp, s2583639662 timestamp, s2583639967 text,
    s2583639604 text, s2583639608 text) returns boolean language sql as $$
    insert into contingency_comment values (s2583627502, s2583640041, s2583639662, s2583639967, s2583639604, s2583639608);
    select true $$;

-- cmGetContingencyComments: comments of points
create function s2583639947(s2583627502 text)
returns table (prp_id integer, remote_time timestamp, write_time timestamp, "Operator" text, "Comment" text,
    "Description" text) language sql as $$
    select prp_id, remote_time, write_time, operator, comment, description from contingency_comment
    where prp_id = any (arr(s2583627502)::integer[]) order by prp_id, remote_time $$;

-- cmInsertArhivErrorRead: task, time, quality
create function s2583639981(s2583640138 integer, s2583639885 timestamp, s2583639566 integer) returns boolean language sql as $$
    insert into arh_err (task_id, time, qualit) values (s2583640138, s2583639885, s2583639566);
    select true $$;

-- cmDeleteOldArhivErrorRead: rows older than the given time
create function s2583639929(s2583639838 timestamp) returns boolean language sql as $$
    delete from arh_err where time < s2583639838;
    select true $$;

-- GetArhivErrors (built in BDConnectPostGre1.7.cs): the last error of each task; column 1 task, column 3 quality
create function s2583634786() returns table (id integer, task_id integer, "time" timestamp, qualit integer) language sql as $$
    select distinct on (task_id) id, task_id, time, qualit from arh_err order by task_id, time desc, id desc $$;

-- cmGetUSPD: concentrators of a place, one row per property, grouped by concentrator; a concentrator
-- of type 2 (only SaveUspdNode2 writes the model, property type 36) gets the row "Тип УСПД" = 2
create function s2583639816(s2583628105 integer)
returns table (usp_id bigint, "Discript" text, "NameProperty" text, "NameParemetr" text, "ValueProperty" text)
language sql as $$
    select u.usp_id, u.discript, coalesce(p.nam, ''), coalesce(p.can, ''), p.val from uspd u left join uspd_prop p on p.usp_id = u.usp_id
    where u.plc_id = s2583628105
    union all
    select u.usp_id, u.discript, '', 'Тип УСПД', '2' from uspd u join uspd_prop p on p.usp_id = u.usp_id and p.typ = 36
    where u.plc_id = s2583628105 order by 1 $$;

-- cmInsertUSPD: description, place
create function s2583639857(s2583639263 text, s2583628105 integer) returns integer language sql as $$
    insert into uspd (discript, plc_id) values (s2583639263, s2583628105) returning usp_id $$;

-- cmDeleteUSPD
create function s2583639247(s2583639285 integer) returns boolean language sql as $$
    delete from uspd where usp_id = s2583639285;
    select true $$;

-- cmUpdateUSPD: id, description, place
create function s2583639271(s2583639181 integer, s2583639263 text, s2583628105 integer) returns boolean language sql as $$
    update uspd set discript = s2583639263, plc_id = s2583628105 where usp_id = s2583639181;
    select true $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.8: concentrator properties and connections, contingency patterns,
-- contingencies, database properties
-- ---------------------------------------------------------------------------------------------

-- cmInsertUSPDProperty: names, comments, values, type codes, concentrator
create function s2583639230(s2583639132 text, s2583639104 text, s2583639144 text, s2583639059 text,
    s2583639285 integer) returns text language sql as $$
    with i as (insert into uspd_prop (usp_id, nam, can, val, typ)
        select s2583639285, a, b, c, d::integer
        from unnest(arr(s2583639132), arr(s2583639104), arr(s2583639144), arr(s2583639059))
            with ordinality t(a, b, c, d, n) order by n
        returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmUpdateUSPDProperty: names, comments, values, type codes, concentrator of each; a property
-- missing so far is added
create function s2583639098(s2583639132 text, s2583639104 text, s2583639144 text, s2583639059 text,
    s2583639285 text) returns boolean language sql as $$
    update uspd_prop p set can = t.b, val = t.c, typ = t.d::integer
    from unnest(arr(s2583639132), arr(s2583639104), arr(s2583639144), arr(s2583639059), arr(s2583639285)) t(a, b, c, d, e)
    where p.usp_id = t.e::integer and p.nam = t.a;
    insert into uspd_prop (usp_id, nam, can, val, typ)
    select e::integer, a, b, c, d::integer
    from unnest(arr(s2583639132), arr(s2583639104), arr(s2583639144), arr(s2583639059), arr(s2583639285)) t(a, b, c, d, e)
    where not exists (select 1 from uspd_prop p where p.usp_id = t.e::integer and p.nam = t.a);
    select true $$;

-- cmGetUSPDConnect: connections of a concentrator for a starter (0: any); columns as cmGetConnect
create function s2583639519(s2583639181 integer, s2583626105 integer)
returns table (s2583631508 integer, s2583631528 text, s2583646949 text, s2583649837 integer, s2583646871 integer,
    s2583625991 boolean, s2583639443 integer) language sql as $$
    select id, nam, can, typ, plc_id, coalesce(mobile, false), coalesce(starter_id, 0) from connect
    where uspd_id = s2583639181 and (s2583626105 <= 0 or starter_id = s2583626105) order by id $$;

-- cmInsertUSPDConnect: name, comment, type, place, concentrator, starter
create function s2583639549(s2583626537 text, s2583626533 text, s2583625994 integer, s2583628105 integer,
    s2583639181 integer, s2583639443 integer) returns integer language sql as $$
    insert into connect (nam, can, typ, plc_id, uspd_id, mobile, starter_id)
    values (s2583626537, s2583626533, s2583625994, s2583628105, s2583639181, false, s2583639443) returning id $$;

-- cmUpdateUSPDConnect: name, comment, type, place, id, concentrator, starter
create function s2583639426(s2583626537 text, s2583626533 text, s2583625994 integer, s2583628105 integer,
    s2583641805 integer, s2583639181 integer, s2583639443 integer) returns boolean language sql as $$
    update connect set nam = s2583626537, can = s2583626533, typ = s2583625994, plc_id = s2583628105,
        uspd_id = s2583639181, starter_id = s2583639443 where id = s2583641805;
    select true $$;

-- cmGetPatternContingencies
create function s2583639460()
returns table ("ID" integer, "Name" text, "Comment" text, "ActionValue" boolean, "AccidentComment" text,
    "NormComment" text, "CheckingInterval" integer) language sql as $$
    select id, nam, can, coalesce(act, false), acc_com, norm_com, coalesce(chk_int, 0) from pat_contingency order by id $$;

-- cmInsertPatternContingencies: names, comments, actions (1/0), accident comments, norm comments, intervals
create function s2583639366(s2583626812 text, s2583628094 text, s2583639397 text, s2583639318 text,
    s2583639354 text, s2583640997 text) returns text language sql as $$
    with i as (insert into pat_contingency (nam, can, act, acc_com, norm_com, chk_int)
        select a, b, c::integer <> 0, d, e, f::integer
        from unnest(arr(s2583626812), arr(s2583628094), arr(s2583639397), arr(s2583639318), arr(s2583639354),
            arr(s2583640997)) with ordinality t(a, b, c, d, e, f, n) order by n
        returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmDeletePatternContingencies
create function s2583639341(s2583639679 text) returns boolean language sql as $$
    delete from pat_contingency where id = any (arr(s2583639679)::integer[]);
    select true $$;

-- cmUpdatePatternContingencies: as the insert, plus the ids last
create function s2583638732(s2583626812 text, s2583628094 text, s2583639397 text, s2583639318 text,
    s2583639354 text, s2583640997 text, s2583639679 text) returns boolean language sql as $$
    update pat_contingency p set nam = t.a, can = t.b, act = t.c::integer <> 0, acc_com = t.d, norm_com = t.e,
        chk_int = t.f::integer
    from unnest(arr(s2583626812), arr(s2583628094), arr(s2583639397), arr(s2583639318), arr(s2583639354),
        arr(s2583640997), arr(s2583639679)) t(a, b, c, d, e, f, g)
    where p.id = t.g::integer;
    select true $$;

-- cmGetDevicePatternContingencies
create function s2583638755()
returns table ("ID" integer, "Name" text, "Comment" text, "AccidentComment" text, "NormComment" text) language sql as $$
    select id, nam, can, acc_com, norm_com from dev_pat_contingency order by id $$;

-- cmInsertDevicePatternContingencies: names, comments, accident comments, norm comments
create function s2583638663(s2583626812 text, s2583628094 text, s2583639318 text, s2583639354 text)
returns text language sql as $$
    with i as (insert into dev_pat_contingency (nam, can, acc_com, norm_com)
        select a, b, c, d from unnest(arr(s2583626812), arr(s2583628094), arr(s2583639318), arr(s2583639354))
            with ordinality t(a, b, c, d, n) order by n
        returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmDeleteDevicePatternContingencies
create function s2583638616(s2583638641 text) returns boolean language sql as $$
    delete from dev_pat_contingency where id = any (arr(s2583638641)::integer[]);
    select true $$;

-- cmUpdateDevicePatternContingencies: as the insert, plus the ids last
create function s2583638628(s2583626812 text, s2583628094 text, s2583639318 text, s2583639354 text,
    s2583638641 text) returns boolean language sql as $$
    update dev_pat_contingency p set nam = t.a, can = t.b, acc_com = t.c, norm_com = t.d
    from unnest(arr(s2583626812), arr(s2583628094), arr(s2583639318), arr(s2583639354), arr(s2583638641)) t(a, b, c, d, e)
    where p.id = t.e::integer;
    select true $$;

-- cmGetContingencies: contingencies of resource parameters, or of the parameters of places
-- (column names as the adapter's table mapping expects)
create function s2583638589(s2583627566 text)
returns table ("ContingenciesView_Id" integer, "PatternContingencies_Id" integer, x_assessmentids integer,
    "Comment" text, "Contingencies_IsAutostart" boolean, "Contingencies_IsLogging" boolean) language sql as $$
    select c.id, c.pat_id, c.prp_id, c.can, c.autostart, c.logging from contingency c join res_plc r on r.prp_id = c.prp_id
    where c.prp_id = any (arr(s2583627566)::integer[]) or r.plc_id = any (arr(s2583627566)::integer[]) order by c.id $$;

-- cmInsertContingencies: patterns, resource parameters, comments, autostart (1/0), logging (1/0)
create function s2583638565(s2583639679 text, s2583627502 text, s2583628094 text, s2583638978 text,
    s2583639025 text) returns text language sql as $$
    with i as (insert into contingency (pat_id, prp_id, can, autostart, logging)
        select a::integer, b::integer, c, d::integer <> 0, e::integer <> 0
        from unnest(arr(s2583639679), arr(s2583627502), arr(s2583628094), arr(s2583638978), arr(s2583639025))
            with ordinality t(a, b, c, d, e, n) order by n
        returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmUpdateContingencies: patterns, comments, autostart, logging, ids
create function s2583639009(s2583639679 text, s2583628094 text, s2583638978 text, s2583639025 text,
    s2583638926 text) returns boolean language sql as $$
    update contingency c set pat_id = t.a::integer, can = t.b, autostart = t.c::integer <> 0, logging = t.d::integer <> 0
    from unnest(arr(s2583639679), arr(s2583628094), arr(s2583638978), arr(s2583639025), arr(s2583638926)) t(a, b, c, d, e)
    where c.id = t.e::integer;
    select true $$;

-- cmDeleteContingencies
create function s2583638969(s2583638926 text) returns boolean language sql as $$
    delete from contingency where id = any (arr(s2583638926)::integer[]);
    select true $$;

-- cmGetPropertiesBD, cmGetPropertiesBDforInsertConnect: column 1 name, column 2 value
create function s2583638950() returns table (id integer, name text, value text) language sql as $$
    select id, name, value from prop_bd order by id $$;

-- cmRefreshPropertyBD: names, values (a missing name is added)
create function s2583638855(s2583639132 text, s2583639144 text) returns boolean language sql as $$
    insert into prop_bd (name, value) select a, b from unnest(arr(s2583639132), arr(s2583639144)) t(a, b) where a is not null
    on conflict (name) do update set value = excluded.value;
    select true $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.9: device and sensor properties, concentrator archive tasks, users
-- ---------------------------------------------------------------------------------------------

-- cmGetDeviceProperty: properties of devices
create function s2583638884(s2583638843 text)
returns table (dev_id bigint, id_type_property bigint, prop_id bigint, "Propert_Value" text) language sql as $$
    select deviceid, id_propertytypedevice, id, value_propertydevice from property_device
    where deviceid = any (arr(s2583638843)::integer[]) order by deviceid, id $$;

-- cmInsertPropDevice: devices, values, property types
create function s2583638837(s2583641907 text, s2583638229 text, s2583638208 text) returns text language sql as $$
    with i as (insert into property_device (deviceid, value_propertydevice, id_propertytypedevice)
        select a::integer, b, c::integer from unnest(arr(s2583641907), arr(s2583638229), arr(s2583638208))
            with ordinality t(a, b, c, n) order by n
        returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmUpdateDeviceProp: ids, values
create function s2583638258(s2583626216 text, s2583638229 text) returns boolean language sql as $$
    update property_device p set value_propertydevice = t.b from unnest(arr(s2583626216), arr(s2583638229)) t(a, b)
    where p.id = t.a::integer;
    select true $$;

-- cmGetSensorProperty: properties of sensors
create function s2583638162(s2583626386 text)
returns table (s_id bigint, id_type_property bigint, prop_id bigint, "Propert_Value" text) language sql as $$
    select sensorid, id_propertytypesensor, id, value_propertysensor from property_sensor
    where sensorid = any (arr(s2583626386)::integer[]) order by sensorid, id $$;

-- cmInsertPropSensor: sensors, values, property types
create function s2583638193(s2583626292 text, s2583638229 text, s2583638208 text) returns text language sql as $$
    with i as (insert into property_sensor (sensorid, value_propertysensor, id_propertytypesensor)
        select a::integer, b, c::integer from unnest(arr(s2583626292), arr(s2583638229), arr(s2583638208))
            with ordinality t(a, b, c, n) order by n
        returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmUpdateSensorProp: ids, values
create function s2583638097(s2583626216 text, s2583638229 text) returns boolean language sql as $$
    update property_sensor p set value_propertysensor = t.b from unnest(arr(s2583626216), arr(s2583638229)) t(a, b)
    where p.id = t.a::integer;
    select true $$;

-- cmGetTaskArhivUSPD: archive tasks of the parameters of the place of a concentrator
create function s2583638129(s2583638033 integer) returns setof task_properties_arhiv_uspd language sql as $$
    select t.* from task_properties_arhiv_uspd t join res_plc r on r.prp_id = t.pr_id join uspd u on u.plc_id = r.plc_id
    where u.usp_id = s2583638033 order by t.pr_id, t.tsk_id $$;

-- cmGetTaskArhivUSPDViaPlaceId: concentrator archive tasks of places (-1: all), grouped by parameter
create function s2583638028(s2583628105 text)
returns table (pr_id bigint, tsk_typ bigint, tsk_id bigint, "tsk_Parametr" text, "Aktiv_tsk" boolean) language sql as $$
    select t.pr_id, t.tsk_typ, t.tsk_id, t."tsk_Parametr", t."Aktiv_tsk"
    from task_properties_arhiv_uspd t join res_plc r on r.prp_id = t.pr_id
    where -1 = any (arr(s2583628105)::integer[]) or r.plc_id = any (arr(s2583628105)::integer[])
    order by t.pr_id, t.tsk_id $$;

-- cmDeleteTaskArhivUSPD: the archive tasks of a resource parameter
create function s2583638062(s2583627502 integer) returns boolean language sql as $$
    delete from task_properties_arhiv_uspd where pr_id = s2583627502;
    select true $$;

-- cmInsertTaskArhivUSPD: resource parameters, task types, values, active ("Да"/"Нет"), owners
create function s2583638467(s2583627502 text, s2583640634 text, s2583640962 text, s2583640619 text,
    s2583638496 text) returns text language sql as $$
    with i as (insert into task_properties_arhiv_uspd (pr_id, tsk_typ, "tsk_Parametr", "Aktiv_tsk", owner)
        select a::integer, b::integer, c, yes(d), e
        from unnest(arr(s2583627502), arr(s2583640634), arr(s2583640962), arr(s2583640619), arr(s2583638496))
            with ordinality t(a, b, c, d, e, n) order by n
        returning tsk_id)
    select coalesce(array_agg(tsk_id order by tsk_id)::text, '{}') from i $$;

-- cmUpdateTaskArhivUSPD: ids, values, active
create function s2583638418(s2583640138 text, s2583640962 text, s2583640132 text) returns boolean language sql as $$
    update task_properties_arhiv_uspd p set "tsk_Parametr" = t.b, "Aktiv_tsk" = yes(t.c)
    from unnest(arr(s2583640138), arr(s2583640962), arr(s2583640132)) t(a, b, c) where p.tsk_id = t.a::integer;
    select true $$;

-- cmGetUsers
create function s2583638455() returns setof users language sql as $$ select * from users order by us_id $$;

-- cmInsertUser: login, password, surname, patronymic, comment, profile, privileges
create function s2583638367(s2583638393 text, s2583638388 text, s2583638372 text, s2583638293 text,
    s2583628094 text, s2583638331 integer, s2583638324 integer) returns integer language sql as $$
    insert into users (login, passw, sname, pname, comment, prof_id, privileges)
    values (s2583638393, s2583638388, s2583638372, s2583638293, s2583628094, s2583638331, s2583638324) returning us_id $$;

-- cmUpdateUser: as the insert, plus the id last
create function s2583637721(s2583638393 text, s2583638388 text, s2583638372 text, s2583638293 text,
    s2583628094 text, s2583638331 integer, s2583637755 integer, s2583637737 integer) returns boolean language sql as $$
    update users set login = s2583638393, passw = s2583638388, sname = s2583638372, pname = s2583638293,
        comment = s2583628094, prof_id = s2583638331, privileges = s2583637755 where us_id = s2583637737;
    select true $$;

-- cmDeleteUser
create function s2583637659(s2583637737 integer) returns boolean language sql as $$
    delete from users where us_id = s2583637737;
    select true $$;

-- cmGetGroupsForUser
create function s2583637637(s2583637737 integer) returns text language sql as $$
    select coalesce(array_agg(grp_id order by grp_id)::text, '{}') from user_in_grp where us_id = s2583637737 $$;

-- cmUpdateGroupsForUser: user, group ids
create function s2583637669(s2583637737 integer, s2583637626 text) returns boolean language sql as $$
    delete from user_in_grp where us_id = s2583637737;
    insert into user_in_grp select s2583637737, e::integer from unnest(arr(s2583637626)) e;
    select true $$;

-- cmInsertUserProperty: property types, values, user
create function s2583637611(s2583637513 text, s2583639144 text, s2583637737 integer) returns text language sql as $$
    with i as (insert into user_prop (us_id, typ, val)
        select s2583637737, a::integer, b from unnest(arr(s2583637513), arr(s2583639144)) with ordinality t(a, b, n)
        order by n returning id)
    select coalesce(array_agg(id order by id)::text, '{}') from i $$;

-- cmUpdateUserProperty: property types, values, user of each (a missing property is added)
create function s2583637565(s2583637513 text, s2583639144 text, s2583637737 text) returns boolean language sql as $$
    update user_prop p set val = t.b from unnest(arr(s2583637513), arr(s2583639144), arr(s2583637737)) t(a, b, c)
    where p.us_id = t.c::integer and p.typ = t.a::integer;
    insert into user_prop (us_id, typ, val) select c::integer, a::integer, b
    from unnest(arr(s2583637513), arr(s2583639144), arr(s2583637737)) t(a, b, c)
    where not exists (select 1 from user_prop p where p.us_id = t.c::integer and p.typ = t.a::integer);
    select true $$;

-- cmGetUserProperties
create function s2583637970(s2583637737 integer) returns setof user_prop language sql as $$
    select * from user_prop where us_id = s2583637737 order by typ $$;

-- cmGetUserGroups
create function s2583638001() returns table (grp_id integer, "Name" text, "Comment" text) language sql as $$
    select grp_id, nam, can from user_grp order by grp_id $$;

-- cmInsertUserGroup: name, comment
create function s2583637916(s2583626812 text, s2583628094 text) returns integer language sql as $$
    insert into user_grp (nam, can) values (s2583626812, s2583628094) returning grp_id $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.10: user groups, report patterns, device contingency codes, import, analytic
-- ranges, 80020 export numbers, IoT cache (one message)
-- ---------------------------------------------------------------------------------------------

-- cmUpdateUserGroup: name, comment, id
create function s2583637949(s2583626812 text, s2583628094 text, s2583637854 integer) returns boolean language sql as $$
    update user_grp set nam = s2583626812, can = s2583628094 where grp_id = s2583637854;
    select true $$;

-- cmDeleteUserGroup
create function s2583637832(s2583637854 integer) returns boolean language sql as $$
    delete from user_grp where grp_id = s2583637854;
    select true $$;

-- cmGetParamResForUserGroup
create function s2583637865(s2583637854 integer) returns text language sql as $$
    select coalesce(array_agg(prp_id order by prp_id)::text, '{}') from grp_prp where grp_id = s2583637854 $$;

-- cmUpdateUserGroupParamRes: group, resource parameter ids
create function s2583637762(s2583637854 integer, s2583637208 text) returns boolean language sql as $$
    delete from grp_prp where grp_id = s2583637854;
    insert into grp_prp select s2583637854, e::integer from unnest(arr(s2583637208)) e;
    select true $$;

-- cmGetPlacesForUserGroup
create function s2583637193(s2583637854 integer) returns text language sql as $$
    select coalesce(array_agg(plc_id order by plc_id)::text, '{}') from grp_plc where grp_id = s2583637854 $$;

-- cmUpdateUserGroupPlaces: group, place ids
create function s2583637228(s2583637854 integer, s2583627888 text) returns boolean language sql as $$
    delete from grp_plc where grp_id = s2583637854;
    insert into grp_plc select s2583637854, e::integer from unnest(arr(s2583627888)) e;
    select true $$;

-- cmGetPaternRepForUserGroup
create function s2583637124(s2583637854 integer) returns text language sql as $$
    select coalesce(array_agg(pat_id order by pat_id)::text, '{}') from grp_pat where grp_id = s2583637854 $$;

-- cmUpdateUserGroupPaternRep: group, report pattern ids
create function s2583637084(s2583637854 integer, s2583637097 text) returns boolean language sql as $$
    delete from grp_pat where grp_id = s2583637854;
    insert into grp_pat select s2583637854, e::integer from unnest(arr(s2583637097)) e;
    select true $$;

-- cmGetPaterns: report patterns of a place type (patterns without a type belong to every type)
create function s2583637018(s2583636992 text) returns table (ind integer, "DislayN" text, "Comment" text) language sql as $$
    select id, nam, can from rep_pattern where typ_plc is null or typ_plc = s2583636992::integer order by id $$;

-- cmGetDeviceContingencyCodes: codes of a device type
create function s2583637043(s2583627228 integer)
returns table (dev_typ_id integer, dev_event_code integer, dev_ev_pat_id integer) language sql as $$
    select dev_typ_id, dev_event_code, dev_ev_pat_id from dev_cont_code where dev_typ_id = s2583627228
    order by dev_event_code $$;

-- cmInsertDeviceContingencyCode: device type, code, pattern
create function s2583637450(s2583627228 integer, s2583637479 integer, s2583638641 integer) returns boolean language sql as $$
    insert into dev_cont_code values (s2583627228, s2583637479, s2583638641);
    select true $$;

-- cmUpdateDeviceContingencyCode: device type, code, pattern
create function s2583637385(s2583627228 integer, s2583637479 integer, s2583638641 integer) returns boolean language sql as $$
    update dev_cont_code set dev_ev_pat_id = s2583638641 where dev_typ_id = s2583627228 and dev_event_code = s2583637479;
    select true $$;

-- cmDeleteDeviceContingencyCode: device type, code
create function s2583637414(s2583627228 integer, s2583637479 integer) returns boolean language sql as $$
    delete from dev_cont_code where dev_typ_id = s2583627228 and dev_event_code = s2583637479;
    select true $$;

-- cmGetPaternImport: import patterns
create function s2583637363() returns setof imp_pattern language sql as $$ select * from imp_pattern order by id $$;

-- cmGetRealitDataInport: one import pattern
create function s2583637270(s2583637293 integer) returns setof imp_pattern language sql as $$
    select * from imp_pattern where id = s2583637293 $$;

-- cmGetAnalyticRanges
create function s2583636691()
returns table (range_id integer, range_typ integer, "Name" text, "Minimum" double precision, "Maximum" double precision)
language sql as $$
    select range_id, range_typ, nam, minimum, maximum from analytic_range order by range_id $$;

-- cmInsertAnalyticRanges: types, names, minimums, maximums, contract values
create function s2583636722(s2583636630 text, s2583626812 text, s2583636613 text, s2583636662 text,
    s2583636647 text) returns text language sql as $$
    with i as (insert into analytic_range (range_typ, nam, minimum, maximum, contract)
        select a::integer, b, c::double precision, d::double precision, e::double precision
        from unnest(arr(s2583636630), arr(s2583626812), arr(s2583636613), arr(s2583636662), arr(s2583636647))
            with ordinality t(a, b, c, d, e, n) order by n
        returning range_id)
    select coalesce(array_agg(range_id order by range_id)::text, '{}') from i $$;

-- cmDeleteAnalyticRanges
create function s2583636567(s2583636587 text) returns boolean language sql as $$
    delete from analytic_range where range_id = any (arr(s2583636587)::integer[]);
    select true $$;

-- cmUpdateAnalyticRanges: as the insert, plus the ids last
create function s2583636507(s2583636630 text, s2583626812 text, s2583636613 text, s2583636662 text,
    s2583636647 text, s2583636587 text) returns boolean language sql as $$
    update analytic_range r set range_typ = t.a::integer, nam = t.b, minimum = t.c::double precision,
        maximum = t.d::double precision, contract = t.e::double precision
    from unnest(arr(s2583636630), arr(s2583626812), arr(s2583636613), arr(s2583636662), arr(s2583636647),
        arr(s2583636587)) t(a, b, c, d, e, f)
    where r.range_id = t.f::integer;
    select true $$;

-- cmGetRangesForParam
create function s2583636543(s2583627502 integer) returns text language sql as $$
    select coalesce(array_agg(range_id order by range_id)::text, '{}') from prp_range where prp_id = s2583627502 $$;

-- cmDeleteRangesForParam: the ranges of resource parameters
create function s2583636958(s2583627502 text) returns boolean language sql as $$
    delete from prp_range where prp_id = any (arr(s2583627502)::integer[]);
    select true $$;

-- cmInsertRangesForParam: range ids, resource parameter ids (pairs)
create function s2583636988(s2583636587 text, s2583627502 text) returns boolean language sql as $$
    insert into prp_range (range_id, prp_id) select a::integer, b::integer from unnest(arr(s2583636587), arr(s2583627502)) t(a, b);
    select true $$;

-- cmGetLastExportedDate80020
create function s2583636882() returns timestamp language sql as $$ select max(date) from exp80020 $$;

-- cmInsertOrUpdateNumberForDate80020: date, number
create function s2583636906(s2583640082 timestamp, s2583636858 integer) returns boolean language sql as $$
    insert into exp80020 values (s2583640082, s2583636858) on conflict (date) do update set number = excluded.number;
    select true $$;

-- cmGetNumberForDate80020: the number stored for a day given as yyyymmdd
create function s2583636852(s2583636751 integer) returns integer language sql as $$
    select number from exp80020 where to_char(date, 'YYYYMMDD')::integer = s2583636751 order by date desc limit 1 $$;

-- cmInsert_Iot_cache: gateway, receiver, time, message
create function s2583636795(s2583636187 integer, s2583636181 integer, s2583636161 text, s2583636208 text)
returns boolean language sql as $$
    insert into iot_cache (transiv, reciv, time, message) values (s2583636187, s2583636181, s2583636161::timestamp, s2583636208);
    select true $$;

-- ---------------------------------------------------------------------------------------------
-- BDConnectPostGre1.11: IoT cache
-- ---------------------------------------------------------------------------------------------

-- cmInsert_Iot_cache_message: gateway, receiver, times, messages (each an array literal, joined by
-- a separator); one row per message
create function s2583636206(s2583636187 integer, s2583636181 integer, s2583636161 text, s2583636208 text)
returns boolean language sql as $$
    insert into iot_cache (transiv, reciv, time, message)
    select s2583636187, s2583636181, t.d::timestamp, m.x
    from unnest(arr(s2583636161)) with ordinality t(d, n)
        join (select x[1] as x, n from regexp_matches(s2583636208, '(\{[^}]*\})', 'g') with ordinality r(x, n)) m on m.n = t.n;
    select true $$;

-- cmClear_Iot_cache: gateways, receivers, times (triples)
create function s2583636102(s2583636187 text, s2583636181 text, s2583636161 text) returns boolean language sql as $$
    delete from iot_cache c using unnest(arr(s2583636187), arr(s2583636181), arr(s2583636161)) t(a, b, d)
    where c.transiv::bigint & 4294967295 = t.a::bigint and c.reciv::bigint & 4294967295 = t.b::bigint
        and c.time = t.d::timestamp;
    select true $$;

-- cmGet_IoT_reciver_cache: cached messages of a gateway
create function s2583636135(s2583636187 integer) returns setof iot_cache language sql as $$
    select * from iot_cache where transiv = s2583636187 order by reciv, time, id $$;

-- ---------------------------------------------------------------------------------------------
-- Seed: what the configurator reads but never inserts
-- ---------------------------------------------------------------------------------------------

-- Device types (12: the USPD04 of the RG constructor; 512: shown), parameter groups and parameters
-- (val_3 512 shown, plus 1 current value, 8 day and 16 month archive)
insert into typ_device (id, nam, can, dev_add) values
    (1, 'Теплосчётчик', 'Тепловычислитель', 512),
    (2, 'Электросчётчик', 'Счётчик электроэнергии', 512),
    (12, 'УСПД-04', 'Устройство сбора и передачи данных', 512);
insert into typ_group (id, typ_dev, parent, nam, can) values
    (1, 1, 0, 'Текущие', 'Текущие значения'),
    (2, 1, 0, 'Архивные', 'Архивные значения'),
    (3, 2, 0, 'Энергия', 'Показания энергии'),
    (4, 12, 0, 'Входы', 'Дискретные и аналоговые входы');
insert into typ_property (id, typ_dev, grp, nam, can, fiz, typc, typa, val_3, sort) values
    (1, 1, 1, 'Температура подачи', 'T1, °C', 'T1', 1, 1, 513, 1),
    (2, 1, 1, 'Температура обратки', 'T2, °C', 'T2', 1, 1, 513, 2),
    (3, 1, 2, 'Тепловая энергия', 'Q, Гкал', 'Q', 1, 2, 536, 3),
    (4, 2, 3, 'Активная энергия', 'A+, кВт·ч', 'A+', 1, 2, 536, 1),
    (5, 2, 3, 'Реактивная энергия', 'R+, квар·ч', 'R+', 1, 2, 536, 2),
    (6, 12, 4, 'Импульсный вход 1', 'Счётный вход', 'D1', 1, 2, 536, 1),
    (7, 12, 4, 'Импульсный вход 2', 'Счётный вход', 'D2', 1, 2, 536, 2),
    (8, 12, 4, 'Аналоговый вход 1', 'Давление', 'A1', 1, 1, 513, 3),
    (9, 12, 4, 'Состояние', 'Канал без имени чтения: его берёт новый объект RG', '', 1, 1, 513, 4);

-- Resource types and their parameters (288/370: the two gas parameters of the RG constructor, one group)
insert into res_typ (res_id, nam, can, ikon) values
    (1, 'Тепло', 'Тепловая энергия', null),
    (2, 'Газ', 'Природный газ', null),
    (3, 'Электроэнергия', 'Электрическая энергия', null);
insert into res_param (id, res_id, nres, nam, can, dis) values
    (1, 1, 'Теплоноситель', 'Температура подачи', null, '°C'),
    (2, 1, 'Теплоноситель', 'Температура обратки', null, '°C'),
    (3, 1, 'Энергия', 'Тепловая энергия', null, 'Гкал'),
    (288, 2, 'Газ', 'Объём газа', 'Накопленный объём', 'м3'),
    (370, 2, 'Газ', 'Авария', 'Аварийный сигнал', null),
    (4, 3, 'Энергия', 'Активная энергия', null, 'кВт·ч');

-- The controller template of ConnectNode.CreatePlCConfig_Util: place type 14, device type 223 with the
-- parameters of releation_PLC's first column, resource type 13 with those of its second column
insert into typ_plc (idtyp, nam, can, ikon) values (14, 'Контроллер', 'Объект контроллера', null);
select setval('typ_plc_idtyp_seq', 14);
insert into typ_device (id, nam, can, dev_add) values (223, 'Контроллер', 'Контроллер ПЛК', 512);
insert into typ_group (id, typ_dev, parent, nam, can) values (5, 223, 0, 'Каналы ПЛК', 'Каналы контроллера');
insert into typ_property (id, typ_dev, grp, nam, can, fiz, typc, typa, val_3, sort)
    select id, 223, 5, 'Канал ' || id, null, 'K' || id, 1, 1, 513, id from unnest(array[5078, 5079, 5080, 5081, 5082,
        5083, 5084, 5085, 5086, 5087, 5088, 5089, 5090, 5091, 5092, 5093, 5094, 5095, 5096, 5097, 5098, 5099, 5100, 5101,
        5102, 5103, 5104, 5105, 5106, 5107, 5114, 5125, 5370]) id;
insert into res_typ (res_id, nam, can, ikon) values (13, 'Контроллер', 'Параметры контроллера', null);
insert into res_param (id, res_id, nres, nam, can, dis)
    select id, 13, 'Контроллер', 'Параметр ' || id, null, null from unnest(array[813, 814, 815, 816, 817, 818, 819, 820,
        821, 822, 823, 824, 825, 826, 827, 828, 829, 830, 831, 832, 834, 835, 836, 837, 838, 839, 840, 841, 842, 843, 844,
        845, 846]) id;

-- Report patterns (no insert exists) and the settings the starter node reads
insert into rep_pattern (id, nam, can, typ_plc) values
    (1, 'Суточный отчёт', 'Суточная ведомость', null),
    (2, 'Месячный отчёт', 'Месячная ведомость', null);
insert into prop_bd (name, value) values
    ('remotingHost', 'localhost'), ('remotingPort', '9090'), ('remotingAutoStart', 'False'),
    ('APIPORT', '9000'), ('APIUSE', 'False');
