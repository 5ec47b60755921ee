using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using BDConfigTepl.Assessment;
using BDConfigTepl.PropertysDevices;
using Logging;
using Npgsql;
using NpgsqlTypes;
using Storgs;
using System.Data;
using System.Linq;

namespace BDConfigTepl
{
    public partial class ConnectBDConfig
    {
        #region Методы для схем измерения

        #region Методы для работы с оценочными параметрами

        /// <summary>
        /// Запись ОП в базу
        /// для каждой оценки заисывается один оценочный параметр и его группа
        /// </summary>
        /// <param name="assessmentsIds">Код оценки</param>
        /// <param name="groupsNames">Наименование группы</param>
        /// <param name="typesIds">Тип ОП(измерение, вычисление, динамика)</param>
        /// <param name="comments">Примечание</param>
        /// <param name="measures">Единица измерения</param>
        /// <param name="ranges">Условия по зоне</param>
        /// <returns>Код новой записи или -1 при неудачной записи</returns>
        public virtual int[] InsertAssessmentParameters(string[] assessmentsIds, string[] groupsNames, string[] typesIds, string[] comments, string[] measures, string[] ranges)
        {
            // Like the other virtual data methods in this class, this returns a fixed default
            // (null, an empty array, true, false, -1 or 0) and touches no database. An override
            // supplies the real work.
            return null;
        }

        /// <summary>
        /// Удаление ОП
        /// </summary>
        /// <param name="ids">код оценочного параметра</param>
        public virtual bool DeleteAssessmentParameters(int[] ids)
        {
            return true;
        }

        /// <summary>
        /// Редактирование ОП
        /// для каждой оценки заисывается один оценочный параметр и его группа
        /// </summary>
        /// <param name="ids">Код ОП</param>
        /// <param name="assessmentsIds">Код оценки</param>
        /// <param name="groupsNames">Наименование группы</param>
        /// <param name="typesIds">Тип ОП(измерение, вычисление)</param>
        /// <param name="comments">Примечание</param>
        /// <param name="measures">Единица измерения</param>
        /// <param name="ranges">Условия по зоне</param>
        public virtual bool UpdateAssessmentParameters(string[] ids, string[] assessmentsIds, string[] groupsNames, string[] typesIds, string[] comments, string[] measures, string[] ranges)
        {
            return true;
        }

        /// <summary>
        /// Список master параметров связей оценочных параметров
        /// </summary>
        public virtual int[] GetMasterRelationAssessmentParameters()
        {
            return null;
        }

        /// <summary>
        /// Список связей оценочных параметров
        /// </summary>
        /// <returns>Ключ - код master параметра связи оценочных параметров, значение - код зависимого параметра связи</returns>
        public virtual Hashtable GetRelationsAssessmentParameters()
        {
            return null;
        }

        /// <summary>
        /// Добавить связь оценочного параметра
        /// </summary>
        /// <param name="master_id">Код основного</param>
        /// <param name="depend_id">Код зависимого</param>
        public virtual bool InsertRelationAssessmentParameters(int master_id, int depend_id)
        {
            return true;
        }
        /// <summary>
        /// Обновить связь оценочного параметра
        /// </summary>
        /// <param name="master_id">Код основного</param>
        /// <param name="depend_id">Код зависимого</param>
        public virtual bool UpdateRelationAssessmentParameters(int master_id, int depend_id)
        {
            return true;
        }

        /// <summary>
        /// Удалить связи оценочного параметра
        /// </summary>
        /// <param name="ids">Список кодов основных параметров</param>
        public virtual bool DeleteMasterRelationsAssessmentParameters(int[] ids)
        {
            return true;
        }
        /// <summary>
        /// Удалить связь оценочного параметра
        /// </summary>
        /// <param name="id">Код основного параметра</param>
        public virtual bool DeleteMasterRelationAssessmentParameters(int id)
        {
            return true;
        }

        /// <summary>
        /// Удалить связь оценочного параметра
        /// </summary>
        /// <param name="id">Код зависимого параметра</param>
        public virtual bool DeleteDependRelationAssessmentParameters(int id)
        {
            return true;
        }
        #endregion

        #region Методы для работы с дополнительными свойствами узлов

        /// <summary>
        /// Возвращает список дополнительных свойств
        /// </summary>
        /// <param name="parentId">код родительского объекта</param>
        public virtual DSResPlc.ResPlcDataTable GetAdditionPlaceProperties(int parentId)
        {
            return null;
        }

        /// <summary>
        /// Обновить список дополнительных свойств
        /// </summary>
        /// <param name="ids">код свойства</param>
        /// <param name="values">значения</param>
        public virtual bool UpdateAdditionPlaceProperties(string[] ids, string[] values)
        {
            return true;
        }

        /// <summary>
        /// Возвращает данные в виде массива байт
        /// </summary>
        /// <param name="pr_id">Код свойства</param>
        public virtual byte[] GetAdditionPlaceProperties_data(int pr_id)
        {
            // Returns an empty array rather than null, so a caller can read Length without a null
            // check.
            return new byte[] {};
        }

        /// <summary>
        /// Обновить данные, которые хранятся в свойстве в виде массива байт
        /// </summary>
        /// <param name="pr_id">код свойства</param>
        /// <param name="data">значение свойства</param>
        public virtual bool UpdateAdditionPlaceProperties_data(int pr_id, byte[] data)
        {
            return true;
        }

        /// <summary>
        /// Удалить список дополнительных свойств
        /// </summary>
        /// <param name="ids">коды свойства</param>
        public virtual bool DelelteAdditionPlaceProperties(string[] ids)
        {
            return true;
        }

        /// <summary>
        /// Удалить данные, которые хранятся в свойстве в виде массива байт
        /// </summary>
        /// <param name="pr_id">код свойства</param>
        public virtual bool DelelteAdditionPlaceProperties_data(int pr_id)
        {
            return true;
        }
        /// <summary>
        /// Добавление списка дополнительных свойств узлу
        /// </summary>
        /// <param name="parentId">код родительского объекта</param>
        /// <param name="propertyIds">коды типов свойств</param>
        /// <param name="propertyValues">наименование свойств</param>
        public virtual int[] InsertAdditionPlaceProperties(int parentId, string[] propertyIds, string[] propertyValues)
        {
            return null;
        }


        #endregion

        #region Методы для работы с типами устройств

        /// <summary>
        /// Получение справочника по типам устройств
        /// </summary>
        public virtual DsTypeArh.TypeArhivDataTable GetTypesDevice()
        {
            return null;
        }



        /// <summary>
        /// Обновление информации о типе устройства
        /// </summary>
        public virtual bool UpdateTypeDevice(string pName, string pComment, int pAdditionInfo, int pdev_typ_id)
        {
            return false;

        }


        /// <summary>
        /// Обновление информации о сопровождающих параметрах типа устройства
        /// </summary>
        public virtual bool UpdateTypeParametrDevice(string pName, string pComment, int pgr_typ_id, int ptyp_dat_Curr, int ptyp_dat_Arh, string pNameP2, int pdev_typ_id, int pSupportData, int ppr_typ_id)
        {
            return false;

        }

        /// <summary>
        /// Получение списка типов свойств первых датчиков
        /// </summary>
        public virtual DSDeviceProperty.DevicePropertyDataTable GetPropertiesDevice()
        {
            return null;
        }

        /// <summary>
        /// Получение информации о типе параметра
        /// </summary>
        public virtual DSToTo.ToToInfoDataTable GetInfoTypeParametr()
        {
            return null;
        }

        /// <summary>
        /// Получение информации о типе устройства
        /// </summary>
        public virtual DSToTo.ToToInfoDataTable GetAdditInfoTypeDev()
        {
            return null;
        }

        #endregion
        #region Методы для работы с типами датчиков

        /// <summary>
        /// Получение информации о типе датчика
        /// </summary>
        public virtual DSSensorTypes.TypeSensorDataTable GetTypesSensor()
        {
            return null;
        }

        /// <summary>
        /// Обновление информации о типе датчика
        /// </summary>
        public virtual bool UpdateSensorType(int id, string name, string comment, float a, float b, float c)
        {
            return true;

        }

        /// <summary>
        /// Добавление нового датчика
        /// </summary>
        public virtual int InsertTypeSensor(string name, string comment, float a, float b, float c)
        {
            return -1;

        }

        /// <summary>
        /// Удаление типа датчика
        /// </summary>
        public virtual bool DeleteTypeSensor(int[] ids)
        {
            return true;
        }


        #endregion

        #region Методы установленных первых датчиков

        /// <summary>
        /// Добавление датчика
        /// </summary>
        public virtual int[] InsertSensor(int[] sen_ids, int[] OnKofs, string[] comments, int[] prp_ids)
        {
            return null;
        }


        /// <summary>
        /// Обновление информации о установленном датчике
        /// </summary>
        public virtual bool UpdateSensor(int[] sen_ids, int[] OnKofs, string[] comments,
  int[] ps_ids)
        {
            return false;
        }

        /// <summary>
        /// Удаление датчика
        /// </summary>
        public virtual bool DeleteSensor(int[] ps_ids)
        {
            return false;
        }
        #endregion

        #region Методы для работы с типом измеряемой величины

        /// <summary>
        /// Возвращает типы измеряемых параметров
        /// </summary>
        public virtual DataTable GetTypesResource()
        {
            return null;
        }

        /// <summary>
        /// Обновляет тип измеряемого параметра
        /// </summary>
        public virtual bool UpdateResourse(string name, string comment, int res_id, string icon_data)
        {
            return false;

        }


        /// <summary>
        /// Обновляет параметры измеряемого параметра
        /// </summary>
        public virtual bool UpdateParametrResourse(string name, string comment, string NameGroup,
  int ParamRes_id)
        {
            return false;
        }
        #endregion
        #region Методы для работы с типом узла оценки(место, участок, ...)

        /// <summary>
        /// Получает информацию о типах узлов
        /// </summary>
        public virtual DataTable GetTypesPlace()
        {
            return null;
        }

        /// <summary>
        /// Обновить информанцио о типе
        /// </summary>
        public virtual bool UpdeteTypePlace(int id, string name, string comment, string icon_data)
        {
            return true;
        }

        /// <summary>
        /// Добавить тип узла
        /// </summary>
        public virtual int InsertTypePlace(string name, string comment, string icon_data)
        {
            return -1;
        }

        /// <summary>
        /// Удалить типы узлов
        /// </summary>
        public virtual bool DeleteTypePlace(int[] ids_typ)
        {
            return true;

        }
        #endregion

        #region Методы для работы со свойствами

        /// <summary>
        /// Получить список свойств типа узла оценки
        /// </summary>
        public virtual DataTable GetPropertyTypePlc(int typ)
        {
            return null;
        }

        /// <summary>
        /// Обновить список свойств типа узла оценки
        /// </summary>
        public virtual bool UpdatePropertyTypePlc(int[] pprop_ids, string[] pNames, string[] pComments, string[] pTypeValues, string[] pdefaultVals, bool[] canwrites)
        {
            return true;
        }

        /// <summary>
        /// Вставить в список свойств типа узла оценки
        /// </summary>
        public virtual int[] InsertPropertyTypePlc(string[] pNameProp, string[] pCommentProp, string[] pTypeValue, string[] pDefaultProp, int typplc, bool[] canwrites)
        {
            return null;
        }

        /// <summary>
        /// Удалить список свойств типа узла оценки
        /// </summary>
        public virtual bool DeleltePropertyTypePlc(int[] ids_prop)
        {

            return true;
        }

        /// <summary>
        /// Получить доступные типы свойств
        /// </summary>
        public virtual DSPropPlc.PropPlcDataTable GetProperTypeConnect()
        {
            return null;
        }

        /// <summary>
        /// Получить доступные типы свойств
        /// </summary>
        /// <param name="id">код типа узла</param>
        public virtual DSPropPlc.PropPlcDataTable GetProperTypeConnect(int id)
        {
            return null;
        }
        #endregion


        #region Методы для работы с Типом подключения

        /// <summary>
        /// Получить доступные типы подключений
        /// </summary>
        public virtual DsTypeArh.TypeArhivDataTable GetTypeConnect()
        {
            return null;
        }

        /// <summary>
        /// Получить перечень конфигураций
        /// </summary>
        public virtual DataTable GetConnect(int pplc_id)
        {
            return null;
        }

        /// <summary>
        /// Добавить подключение
        /// </summary>
        public virtual int InsertConnect(string name, string comment, int type, int assessmentId, bool mobile, int starter_id)
        {
            return -1;
        }

        /// <summary>
        /// Удалить подключение
        /// </summary>
        public virtual bool DeleteConnect(int id)
        {
            return true;
        }

        /// <summary>
        /// Обновить информацию о подключении
        /// </summary>
        public virtual bool UpdateConnect(int id, string name, string comment, int type, int assessmentId, bool mobile, int starter_id)
        {
            return true;
        }

        #endregion

        #region Методы для работы с узлами подключений

        /// <summary>
        /// Получить список узлов для подключений
        /// </summary>
        public virtual DSResPlc.ResPlcDataTable GetConfigConnect(int pcon_id)
        {
            return null;
        }

        /// <summary>
        /// Добавить узел для подключения
        /// </summary>
        public virtual int[] InsertConfigConnect(int[] parents, string[] names, string[] comments)
        {
            return null;
        }

        /// <summary>
        /// Удалить узел подключения
        /// </summary>
        /// <param name="id">код удаляемого узла</param>
        public virtual bool DeleteConfigConnect(int id)
        {
            return true;
        }

        /// <summary>
        /// Удалить свойства узла подключения
        /// </summary>
        public virtual bool DeleteConfigConnectProperties(int id)
        {
            return true;
        }

        /// <summary>
        /// Обновить информацию об узле подключения
        /// </summary>

        public virtual bool UpdateConfigConnect(int[] ids, string[] names, string[] comments)
        {
            return true;
        }
        /// <summary>
        /// Переместить узел подключения к другому родителю
        /// </summary>
        public virtual bool MoveConfigConnect(int pConf_id, int pcon_id)
        {
            return true;
        }
        #endregion

        #region Методы для работы со свойствами узла

        /// <summary>
        /// Добавить свойства узла подключения
        /// </summary>
        public virtual int[] InsertConfigConnectProperties(int[] parentIds, string[] values, int[] types)
        {
            return null;
        }

        /// <summary>
        /// Обновить информацию о свойствах узла подключения
        /// </summary>
        public virtual bool UpdateConfigConnectProperties(int[] ids, string[] values)
        {
            return true;
        }


        #endregion


        #region Методы для устройств
        /// <summary>
        /// Перечень котроллеров
        /// </summary>
        public virtual DSDevice.DeviceDataTable GetDevice(int pplc_id, int pConf_id)
        {
            return null;
        }


        /// <summary>
        /// Добавить устройства
        /// </summary>
        /// <param name="configurations">код места</param>
        public virtual int[] InsertDevice(int[] types, int[] configurations, string[] netAddresses, string[] commnets, int[] assessments)
        {
            return null;
        }

        public virtual void InsertDeviceTimeDiff(int dev_id, DateTime dev_time, DateTime server_time)
        {
        }

        public virtual bool InsertDeviceContingencyArhiv(int typ_arh, int pr_id, DateTime time_start, DateTime time_end, int codeNS, string stringNS, double double_param, string string_param)
        {
            return false;
        }

        /// <summary>
        /// Удалить устройства
        /// </summary>
        public virtual bool DeleteDevice(int[] ids)
        {
            return true;
        }
        /// <summary>
        /// Удалить записи о расхождении времени
        /// </summary>
        public virtual bool DeleteDeviceTimeDiff(DateTime max_time)
        {
            return false;
        }


        /// <summary>
        /// Обновить информацию об устройствах
        /// </summary>
        /// <param name="ids">Коды устройств</param>
        /// <param name="types">Типы устройств</param>
        /// <param name="configurations">Месторасположение</param>
        /// <param name="netAddress">Сетевой адрес</param>
        public virtual bool UpdateDevice(int[] ids, string[] types, string[] configurations, string[] netAddress, string[] commnets, string[] assessments)
        {
            return true;
        }



        #endregion

        #region Методы для соответсвий сигнала и параметра измерителя

        /// <summary>
        /// Получить соответствия параметров для узла подключения
        /// </summary>
        public virtual DSPointRead.PoitReadDataTable GetPointRead(int pConf_id)
        {
            return null;
        }

        /// <summary>
        /// Получить соответствия параметров для узла подключения
        /// </summary>
        public virtual DSPointRead2.PoitReadDataTable GetPointRead2(int pConf_id)
        {
            return null;
        }

        /// <summary>
        /// Получить все соответствия параметров
        /// </summary>
        public virtual DataTable GetPointReadAll()
        {
            return null;
        }

        /// <summary>
        /// Удалить соответствия параметров
        /// </summary>
        public virtual bool DeletePointRead(int[] ids)
        {
            return true;
        }

        /// <summary>
        /// Удалить соответствия по кодам ресурсных параметров
        /// </summary>
        public virtual bool DeletePointReadByParamRes(int[] ids)
        {
            return true;
        }

        /// <summary>
        /// Добавить соответствия параметров
        /// </summary>
        public virtual int[] InsertPointRead(int[] devices, int[] parameterTypes, int[] resourceParameters)
        {
            return null;
        }

        /// <summary>
        /// Обновить соответствия параметров
        /// </summary>
        public virtual bool UpdatePointRead(int[] ids, int[] devices, int[] parameterTypes, int[] resourceParameters)
        {
            return true;
        }

        /// <summary>
        /// Получить задачи заданного типа
        /// </summary>
        public virtual DataTable GetTask(string ptsk_typ, bool pAktiv_tsk)
        {
            return null;
        }

        /// <summary>
        /// Получить задачи для параметров
        /// </summary>
        public virtual DataTable GetPlaceTasks(int[] ids)
        {
            return null;
        }

        /// <summary>
        /// Получить задачи автоотчетов для узлов
        /// </summary>
        public virtual DataTable GetPlaceAutoReportTasks(int[] ids)
        {
            return null;
        }

        /// <summary>
        /// Записать новые задачи сбора данных
        /// </summary>
        public virtual int[] InsertTasks(int[] parameterIds, int[] taskTypes, string[] taskParameters, string[] taskActiveStates, DateTime[] DateStarts, int[] Periods, int[] MagnetTests, int[] OneDays)
        {
            return null;
        }

        /// <summary>
        /// Записать новые задачи автоотчетов
        /// </summary>
        public virtual int[] InsertAutoReportTasks(int[] plcIds, int[] repIds, int[] typeArhs, string[] directories, string[] emails, DateTime[] DateStarts, DateTime[] FirstDates, DateTime[] LastDates, DateTime[] DoDates, string[] period)
        {
            // SaveAutoReportTasks relies on this contract: null means failure, and on success one
            // id per input row comes back in input order. In this class the method returns null.
            return null;
        }

        /// <summary>
        /// Обновить информацию о задачах сбора данных
        /// </summary>
        public virtual bool UpdateTasks(int[] ids, string[] taskParameters, string[] taskActiveStates, DateTime[] DateStarts, int[] Periods, int[] MagnetTests, int[] OneDays)
        {
            return true;
        }

        /// <summary>
        /// Удалить задачи автоотчетов
        /// </summary>
        public virtual bool DeleteAutoReportTask(int[] ids)
        {
            // SaveAutoReportTasks forgets the given ids only when this returns true.
            return true;
        }

        /// <summary>
        /// Saves the auto-report tasks of one node in two phases: it inserts tasks marked
        /// InsertTask, then deletes stored tasks that are no longer in the node's list. It returns
        /// Error on the first failure and OK otherwise. Tasks in any other state are not written
        /// here.
        /// </summary>
        private StorageResponce SaveAutoReportTasks(Node task)
        {
            // Ids of stored tasks that have disappeared from task.AutoReportTasks; they are
            // collected here and deleted in one call further down.
            List<int> AutoReportTaskIdSaveData = new List<int>();
            int counter=0;
            int[] res;
            // Only tasks whose stateWrite is InsertTask are sent to the database. The list is kept
            // so the new ids can be given back to the same objects by position.
            var newTasksQuery = from b in task.AutoReportTasks where b.stateWrite == AutoReports.DataStateSave.InsertTask select b;
            List<AutoReports.AutoReportTask> insetData = newTasksQuery.ToList();

            // With no new tasks the insert call is skipped altogether, so an empty batch never
            // reaches the database.
            if (insetData.Count > 0)
            {

                List<int> plc_ids = new List<int>();
                List<int> rep_ids = new List<int>();
                List<int> typearhs = new List<int>();
                List<string> directories = new List<string>();
                List<string> emails = new List<string>();
                List<DateTime> date_starts= new List<DateTime>();
                List<DateTime> first_dates= new List<DateTime>();
                List<DateTime> last_dates= new List<DateTime>();
                List<DateTime> do_dates= new List<DateTime>();
                List<string> yeps = new List<string>();

                foreach (AutoReports.AutoReportTask tsk in insetData)
                {
                    // Every row gets the owning node's id, not a value from the task itself, so
                    // all inserted tasks belong to this node.
                    plc_ids.Add(task.id);
                    rep_ids.Add(tsk.report.id);
                    typearhs.Add(tsk.type_arhiv);
                    directories.Add(tsk.directory);
                    emails.Add(tsk.emails);
                    date_starts.Add(tsk.date_start);
                    first_dates.Add(tsk.first_date);
                    last_dates.Add(tsk.last_date);
                    do_dates.Add(tsk.do_date);
                    yeps.Add(tsk.Sending_period);
                }
                // The ten arrays are parallel: element i of each describes the same task. The
                // result must hold one id per task in the same order, because the ids are matched
                // back to insetData by index.
                res = InsertAutoReportTasks(plc_ids.ToArray(), rep_ids.ToArray(), typearhs.ToArray(), directories.ToArray(), emails.ToArray(), date_starts.ToArray(), first_dates.ToArray(), last_dates.ToArray(),do_dates.ToArray(), yeps.ToArray());
            }
            else
            {
                // An empty array, not null, so the "no new tasks" case passes the null check below
                // and goes on to the deletion phase.
                res= new int[] { };
            }
            // A null result means the insert failed. The method returns before the deletion phase,
            // so no stored task is removed after a failed insert.
            if (null != res)
            {
                //Присваиваем полученные id (может 0 инетеров)
                for (counter = 0; counter < res.Length; counter++)
                {
                    // Ids are assigned by position. For example, two new tasks and a result of
                    // {41, 42} give insetData[0].id = 41 and insetData[1].id = 42.
                    insetData[counter].id = res[counter];
                    // Recording the new id as an original marks the task as stored. Later saves
                    // then see it as existing and can delete it if it is removed from the list.
                    task.originalAutoReportIds.Add(res[counter]);
                }
            }
            else
            {
                //Ошибка записи в базу
                return StorageResponce.Error;
            }

            //Удаление данных
            foreach (int originalId in task.originalAutoReportIds)
            {
                // A stored id is kept only while some task in the node still carries it. With
                // originals {7, 9, 41} and tasks with ids {9, 41}, only 7 is queued for deletion.
                bool found = false;
                foreach (AutoReports.AutoReportTask tsk in task.AutoReportTasks)
                {
                    // New tasks were given their database ids above, before this check. Because of
                    // that order they match their own ids here and are not queued for deletion.
                    if (tsk.id == originalId)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    AutoReportTaskIdSaveData.Add(originalId);
            }

            // When nothing was removed from the list, the delete call is skipped.
            if (AutoReportTaskIdSaveData.Count > 0)
            {
                // If the delete fails, the ids stay in originalAutoReportIds, so the next save
                // finds them missing again and retries the delete.
                if (DeleteAutoReportTask(AutoReportTaskIdSaveData.ToArray()))
                {
                    // The ids are removed only after the whole loop over originalAutoReportIds has
                    // finished, so that collection is not changed while it is being enumerated.
                    foreach (int removedId in AutoReportTaskIdSaveData)
                        task.originalAutoReportIds.Remove(removedId);
                }
                else
                {
                    //Ошибка удаления из базы
                    return StorageResponce.Error;
                }
            }

            // Reached only when both the insert and the delete phase succeeded or had nothing to
            // do.
            return StorageResponce.OK;


        }
        #endregion

        #region Методы для архива
        public virtual bool InsertArhiv(DateTime pdatevalue, double pdatavalue, int ptyp_arh, int ppr_id)
        {
            return false;
        }
        public virtual bool InsertArhiv(DateTime pdatevalue, double pdatavalue, int ptyp_arh, int ppr_id, int tp_dat)
        {
            return false;
        }
        public virtual bool InsertArhivs(string[] pdatevalues, string[] pdatavalues, int ptyp_arh, int ppr_id)
        {
            return false;
        }
        public virtual bool UpdateArhivs(string[] pdatevalues, string[] pdatavalues, int ptyp_arh, int ppr_id)
        {
            return false;
        }
        public virtual DSParamValMany GetArhivMany(int[] prp_ids, int typ_arh, DateTime dateBegin, DateTime dateEnd)
        {
            return null;

        }

        public virtual bool InsertJournal(int typ_jrn, string name_jrn, int pr_id, DateTime time_start, DateTime time_end, string stringDesc, double? doubledesc)
        {
            return false;
        }

        public virtual DataTable GetJournalMany(int[] prp_ids, DateTime dateBegin, DateTime dateEnd)
        {
            return null;

        }


        public virtual DataTable GetArhiv(int prp_id, int typ_arh, DateTime dateBegin, DateTime dateEnd)
        {
            return null;
        }

        public virtual bool DeleteArhivs(int[] prp_ids, int[] typ_arh, DateTime dateBegin, DateTime dateEnd)
        {
            return false;
        }

        public virtual void CorrectArhiv(int prp_id, DateTime dateStart, double delta)
        {

        }

        public virtual DateTime[] GetLastDates(int[] pr_ids, int typ_arh)
        {
            return null;
        }

        public virtual DateTime? GetLastDataJrn(int pr_id, int typ_jrn)
        {
            return null;
        }
        #endregion

        #region Методы для аварийных событий
        public virtual bool InsertArhivContingency(int pointId, int patternId, DateTime remote_time, DateTime local_time,
            int qualit, string description, string comment, bool accident)
        {
            return false;
        }

        public virtual bool InsertContingencyComment(int pointId, DateTime remote_time, string oper, string comment, string description)
        {
            return false;
        }
        public virtual DSContingencyComments.ContingencyCommentsDataTable GetContingencyComments(string[] pointIds)
        {
            // Its only caller here passes string forms of int ids and reads Count on the result
            // without a null check. In this class the method returns null.
            return null;
        }
        /// <summary>
        /// Builds an XML document with one element per comment row for the given ids. It returns
        /// null when ids or bdconnect is null, when ids is empty, when the connection is down, or
        /// when no rows come back. Each of these cases is logged.
        /// </summary>
        public static XmlDocument GetContingencyCommentsXML(int[] ids, ConnectBDConfig bdconnect)
        {
            XmlDocument document = null;
            XmlAttribute attribute;
            XmlNode ContingencyCommentNode;
            try
            {
                // A null argument leads to the log line in the outer else, not to an exception.
                if ((ids != null) && (bdconnect != null))
                {
                    // An empty id list and a closed connection share one branch, so both produce
                    // the same log message.
                    if ((ids.Length > 0) && bdconnect.Connected)
                    {
                        // GetContingencyComments takes string ids, so each int is converted with
                        // ToString. For example, {5, 12} becomes {"5", "12"}.
                        ArrayList idstr = new ArrayList();
                        foreach (int i in ids)
                        {
                            idstr.Add(i.ToString());
                        }
                        DSContingencyComments.ContingencyCommentsDataTable dt = bdconnect.GetContingencyComments((string[])idstr.ToArray(typeof(string)));
                        // If GetContingencyComments returns null, dt.Count throws. The catch below
                        // logs the exception, and the method returns null.
                        if (dt.Count > 0)
                        {
                            // The document is created only once at least one row exists, so a
                            // result with no rows returns null rather than an empty root.
                            document = new XmlDocument();
                            XmlNode RootNode = document.CreateNode(XmlNodeType.Element, StringDecryptor.GetString(-1711318088), string.Empty);
                            document.AppendChild(RootNode);
                            foreach (DSContingencyComments.ContingencyCommentsRow row in dt.Rows)
                            {
                                // Rows with a null prp_id are skipped. The root can therefore end
                                // up with fewer children than dt has rows, even none.
                                if (row != null && !row.Isprp_idNull())
                                {
                                    ContingencyCommentNode = RootNode.OwnerDocument.CreateNode(XmlNodeType.Element, StringDecryptor.GetString(-1711318121), string.Empty);
                                    attribute = ContingencyCommentNode.OwnerDocument.CreateAttribute(StringDecryptor.GetString(-1711335788));
                                    attribute.Value = row.prp_id.ToString();
                                    ContingencyCommentNode.Attributes.Append(attribute);
                                    attribute = ContingencyCommentNode.OwnerDocument.CreateAttribute(StringDecryptor.GetString(-1711318091));
                                    // DateTime.ToString without a format uses the current culture,
                                    // so the text of this attribute depends on the machine's
                                    // regional settings. The same applies to write_time below.
                                    attribute.Value = row.remote_time.ToString();
                                    ContingencyCommentNode.Attributes.Append(attribute);
                                    attribute = ContingencyCommentNode.OwnerDocument.CreateAttribute(StringDecryptor.GetString(-1711318181));
                                    attribute.Value = row.write_time.ToString();
                                    ContingencyCommentNode.Attributes.Append(attribute);
                                    attribute = ContingencyCommentNode.OwnerDocument.CreateAttribute(StringDecryptor.GetString(-1711318198));
                                    attribute.Value = row.Operator;
                                    ContingencyCommentNode.Attributes.Append(attribute);
                                    attribute = ContingencyCommentNode.OwnerDocument.CreateAttribute(StringDecryptor.GetString(-1711336213));
                                    attribute.Value = row.Comment;
                                    ContingencyCommentNode.Attributes.Append(attribute);
                                    attribute = ContingencyCommentNode.OwnerDocument.CreateAttribute(StringDecryptor.GetString(-1711318149));
                                    attribute.Value = row.Description;
                                    ContingencyCommentNode.Attributes.Append(attribute);
                                    // A child is attached to the root only after all six
                                    // attributes are set, so each appended element is complete.
                                    RootNode.AppendChild(ContingencyCommentNode);
                                }
                            }
                        }
                        else
                        {
                            Logger.AddMessage(StringDecryptor.GetString(-1711318167));
                        }
                    }
                    else
                    {
                        Logger.AddMessage(StringDecryptor.GetString(-1711318227));
                    }
                }
                else
                {
                    Logger.AddMessage(StringDecryptor.GetString(-1711318892));
                }
            }
            catch (Exception e)
            {
                // Any exception while building is logged and not rethrown. The method then returns
                // whatever document existed at that point: null, or a root with the rows appended
                // before the failure.
                Logger.AddMessage(e);
            }


            return document;
        }
        public virtual bool InsertArhivError(int taskId, DateTime time, int Qualit)
        {
            return false;
        }

        public virtual bool RemoveOldLogsErrorRead(DateTime minDate)
        {
            return false;
        }

        public virtual Hashtable GetArhivErrors()
        {
            return null;
        }

        #endregion

        #region методы УСПД

        /// <summary>
        /// Перечень котроллеров
        /// </summary>
        public virtual DSUSPDcnt.USPDDataTable GetUspd(int pplc_id)
        {
            return null;
        }


        /// <summary>
        /// Добавить устройства
        /// </summary>
        public virtual int InsertUspd(int assessmentId, string discription)
        {
            return -1;
        }

        /// <summary>
        /// Удалить устройства
        /// </summary>
        public virtual bool DeleteUspd(int id)
        {
            return true;
        }


        /// <summary>
        /// Обновить информацию об устройствах
        /// </summary>
        /// <param name="id">Код устройства</param>
        /// <param name="assessmentId">ОП</param>
        /// <param name="discription">Описание</param>
        public virtual bool UpdateUspd(int id, int assessmentId, string discription)
        {
            return true;
        }





        /// <summary>
        /// Добавить свойства УСПД
        /// </summary>
        public virtual int[] InsertUspdProperty(string[] names, string[] descriptions,
            string[] values, int[] valueTypeCodes, int uspdId)
        {
            return null;
        }

        /// <summary>
        /// Обновить информацию о свойствах УСПД
        /// </summary>
        public virtual bool UpdateUspdProperty(string[] names, string[] descriptions,
            string[] values, int[] valueTypeCodes, int[] uspdId)
        {
            return true;
        }



        /// <summary>
        /// Получить перечень конфигураций для УСПД
        /// </summary>
        public virtual DataTable GetUSPDConnect(int puspd_id, int pstarter_id)
        {
            return null;
        }

        /// <summary>
        /// Добавить подключение для УСПД
        /// </summary>
        public virtual int InsertUSPDConnect(string name, string comment, int type, int USPD_Id, int assessmentId, int pstarter_id)
        {
            return -1;
        }

        /// <summary>
        /// Обновить информацию о подключении  для УСПД
        /// </summary>
        public virtual bool UpdateUSPDConnect(int id, string name, string comment, int type, int USPD_Id, int assessmentId, int pstarter_id)
        {
            return true;
        }







        #endregion



        #region Методы для аварийных ситуаций
        /// <summary>
        /// Получить список шаблонов аварийных ситуаций
        /// </summary>
        public virtual DSPatternContingencies.PatternContingenciesDataTable GetPatternContingencies()
        {
            return null;
        }

        /// <summary>
        /// Добавить список шаблонов аварийных ситуаций
        /// </summary>
        /// <param name="names">Наименование</param>
        /// <param name="comments">Описание</param>
        /// <param name="actionValues">Допустимое значение</param>
        /// <param name="accidentComments">Описание аварийной ситуации</param>
        /// <param name="normComments">Описание нормальной ситуации</param>
        /// <param name="checkingIntervals">Интервал проверки успд</param>
        /// <returns>Коды новых записей</returns>
        public virtual int[] InsertPatternContingencies(string[] names, string[] comments,
int[] actionValues, string[] accidentComments, string[] normComments, int[] checkingIntervals)
        {
            return null;
        }

        /// <summary>
        /// Удалить список шаблонов аварийных событий
        /// </summary>
        /// <param name="ids">Коды шаблонов аварийных ситуаций</param>
        public virtual bool DeletePatternContingencies(int[] ids)
        {
            return true;
        }

        /// <summary>
        /// Обновить список шаблонов аварийных событий
        /// </summary>
        /// <param name="ids">Коды шаблонов событий</param>
        /// <param name="names">Наименование</param>
        /// <param name="comments">Описание</param>
        /// <param name="actionValues">Допустимое значение</param>
        /// <param name="accidentComments">Описание аварийной ситуации</param>
        /// <param name="normComments">Описание нормальной ситуации</param>
        /// <param name="checkingIntervals">Интервал проверки ситуации</param>
        public virtual bool UpdatePatternContingencies(int[] ids, string[] names, string[] comments, int[] actionValues,
            string[] accidentComments, string[] normComments, int[] checkingIntervals)
        {
            return true;
        }


        /// <summary>
        /// Получить список шаблонов УСПД аварийных ситуаций
        /// </summary>
        public virtual DSDevicePatternContingencies.DevicePatternContingenciesDataTable GetDevicePatternContingencies()
        {
            return null;
        }

        /// <summary>
        /// Добавить список шаблонов  УСПД аварийных ситуаций
        /// </summary>
        /// <param name="names">Наименование</param>
        /// <param name="comments">Описание</param>
        /// <param name="accidentComments">Описание аварийной ситуации</param>
        /// <param name="normComments">Описание нормальной ситуации</param>
        /// <returns>Коды новых записей</returns>
        public virtual int[] InsertDevicePatternContingencies(string[] names, string[] comments, string[] accidentComments,
            string[] normComments)
        {
            return null;
        }

        /// <summary>
        /// Удалить список шаблонов УСПД аварийных событий
        /// </summary>
        /// <param name="ids">Коды шаблонов аварийных ситуаций</param>
        public virtual bool DeleteDevicePatternContingencies(int[] ids)
        {
            return true;
        }

        /// <summary>
        /// Обновить список шаблонов УСПД аварийных событий
        /// </summary>
        /// <param name="ids">Коды шаблонов событий</param>
        /// <param name="names">Наименование</param>
        /// <param name="comments">Описание</param>
        /// <param name="accidentComments">Описание аварийной ситуации</param>
        /// <param name="normComments">Описание нормальной ситуации</param>
        public virtual bool UpdateDevicePatternContingencies(int[] ids, string[] names, string[] comments,
            string[] accidentComments, string[] normComments)
        {
            return true;
        }



        /// <summary>
        /// Получить список аварийных ситуаций
        /// </summary>
        public virtual DSContingencies.ContingenciesDataTable GetContingencies(int[] assessmentIds)
        {
            return null;
        }

        /// <summary>
        /// Добавить список аварийных ситуаций
        /// </summary>
        public virtual int[] InsertContingencies(int[] patternIds, int[] parameterIds, string[] comments, int[] isAutoStarts, int[] isLoggings)
        {
            return null;
        }

        /// <summary>
        /// Обновить список аварийных ситуаций
        /// </summary>
        public virtual bool UpdateContingencies(int[] ids, int[] patternIds, string[] comments, int[] isAutoStarts, int[] isLoggings)
        {
            return true;
        }

        /// <summary>
        /// Удалить список аварийных ситуаций
        /// </summary>
        public virtual bool DeleteContingencies(int[] ids)
        {
            return true;
        }


        #endregion



        #region Методы для работы с задачами УСПД


        /// <summary>
        /// Выбрать задачи сбора данных для УСПД
        /// </summary>
        public virtual DSTaskArhivUSPD.TaskArhUSPDDataTable GetTaskArhivUSPD(int uspd_id)
        {
            return null;
        }

        /// <summary>
        /// Получить список задач с x-ой глубиной
        /// </summary>
        /// <param name="ids">Коды параметров</param>
        public virtual DSTask.TasksDataTable GetPlaceArhivUSPDTasks(int[] ids)
        {
            return null;
        }


        /// <summary>
        /// Удалить задачи сбора для прибора
        /// </summary>
        /// <param name="prp_id">Код измерителя</param>
        public virtual bool DeleteTaskArhivUSPD(int prp_id)
        {
            return false;
        }


        /// <summary>
        /// Записать новые задачм сбора данных
        /// </summary>
        /// <param name="parameterIds">Код соответствия параметра ресурса для задачи</param>
        /// <param name="taskTypes">Тип задачи</param>
        /// <param name="taskParameters">Параметры задачи</param>
        /// <param name="taskActiveStates">Состояние задачи</param>
        /// <returns>Появившиеся записи</returns>
        public virtual int[] InsertTasksArhivUSPD(int[] parameterIds, int[] taskTypes, string[] taskParameters, string[] taskActiveStates, string[] owners)
        {
            return null;
        }



        /// <summary>
        /// Обновить информацию о задачах УСПД
        /// </summary>
        public virtual bool UpdateTasksArhivUSPD(int[] ids, string[] taskParameters, string[] taskActiveStates)
        {
            return false;
        }











        #endregion

        #region методы для пользователей

        /// <summary>
        /// Получить список пользователей и их свойств
        /// </summary>
        public virtual DSUser.User_cntDataTable GetUsers()
        {
            return null;
        }

        /// <summary>
        /// Добавить пользователя
        /// </summary>
        public virtual int InsertUser(string pLogin, string pPassword, string pSurName, string pPatronName, string pComment,
    int pprof_id, int pPrivelegies)
        {

            return -1;
        }

        /// <summary>
        /// Обновить свойства пользователя
        /// </summary>
        public virtual bool UpdateUser(string pLogin, string pPassword, string pSurName,
            string pPatronName, string pComment, int pprof_id, int pPrivileges, int pusr_id)
        {
            return true;
        }

        /// <summary>
        /// Удалить пользователя
        /// </summary>
        public virtual bool DeleteUser(int pusr_id)
        {
            return true;

        }


        /// <summary>
        /// Получить список групп пользователей
        /// </summary>
        public virtual int[] GetGroupsForUser(int usr_id)
        {
            return null;
        }

        /// <summary>
        /// Обновляет список групп пользователей
        /// </summary>
        public virtual bool UpdateGroupsForUser(int usr_id, int[] grp_ids)
        {
            return true;
        }

        /// <summary>
        /// Добавить информацию пользователей
        /// </summary>
        public virtual int[] InsertUserProperty(int[] propertyTypes, string[] values, int userId)
        {
            return null;
        }

        /// <summary>
        /// Получить список свойств пользователей
        /// </summary>
        public virtual DSUserProp.DSUserPropDataTable GetUserProperties(int pusr_id)
        {
            return null;
        }

        /// <summary>
        /// Получить список групп пользователей
        /// </summary>
        public virtual DSUserGroups.UserGroupsDataTable GetUserGroups()
        {
            return null;
        }


        /// <summary>
        /// Добавить группу пользователей
        /// </summary>
        public virtual int InsertUserGroup(string Name, string pComment)
        {
            return -1;
        }

        /// <summary>
        /// Обновить информацию о группе пользователей
        /// </summary>
        public virtual bool UpdateUserGroup(string Name, string pComment, int grp_id)
        {
            return true;
        }

        /// <summary>
        /// Удалить группу пользователей
        /// </summary>
        public virtual bool DeleteUserGroup(int grp_id)
        {
            return true;
        }

        /// <summary>
        /// Получить список кодов ресурсов для группы
        /// </summary>
        public virtual int[] GetParamResForUserGroup(int grp_id)
        {
            return null;
        }

        /// <summary>
        /// Обновить список кодов ресурсов для группы
        /// </summary>
        public virtual bool UpdateUserGroupParamRes(int grp_id, int[] res_ids)
        {
            return true;
        }


        /// <summary>
        /// Получить список оценочных пунктов для группы
        /// </summary>
        public virtual int[] GetPlacesForUserGroup(int grp_id)
        {
            return null;
        }

        /// <summary>
        /// Обновить список оценочных пунктов для группы
        /// </summary>
        public virtual bool UpdateUserGroupPlaces(int grp_id, int[] plc_ids)
        {
            return true;
        }

        /// <summary>
        /// Получить список кодов шаблонов отчетов для группы
        /// </summary>
        public virtual int[] GetPaternRepForUserGroup(int grp_id)
        {
            return null;
        }

        /// <summary>
        /// Обновить список кодов шаблонов отчетов для группы
        /// </summary>
        public virtual bool UpdateUserGroupPaternRep(int grp_id, int[] pat_ids)
        {
            return true;
        }


        /// <summary>
        /// Обновить информацию пользователя
        /// </summary>
        public virtual bool UpdateUserProperty(int[] propertyTypes, string[] values, int[] userId)
        {
            return true;
        }
        #endregion


        #region Методы для помех типов аварий

        /// <summary>
        /// Получить кода помех типов аварий
        /// </summary>
        /// <param name="dev_typ_id">код типа устройства</param>
        public virtual DSDeviceContingencyCode.DeviceContingencyCodeDataTable GetDeviceContingencyCodes(int dev_typ_id)
        {
            return null;
        }


        /// <summary>
        /// Вставить код помехи
        /// </summary>
        public virtual bool InsertDeviceContingencyCode(int dev_typ_id, int dev_event_code, int dev_ev_pat_id)
        {
            return true;
        }

        /// <summary>
        /// Обновить код помехи
        /// </summary>
        public virtual bool UpdateDeviceContingencyCode(int dev_typ_id, int dev_event_code, int dev_ev_pat_id)
        {
            return true;
        }

        /// <summary>
        /// Удалить код помехи
        /// </summary>
        public virtual bool DeleteDeviceContingencyCode(int dev_typ_id, int dev_event_code)
        {
            return true;
        }

        #endregion


        #region Методы для работы с зонными параметрами ресурсных параметров
        /// <summary>
        /// Получение зонных параметров
        /// </summary>
        public virtual int[] GetRangesForParam(int prp_id)
        {
            return null;
        }

        /// <summary>
        /// Удаление зонных параметров
        /// </summary>
        /// <param name="prp_ids">Коды ресурсных параметров</param>
        public virtual bool DeleteRangesForParam(int[] prp_ids)
        {
            return true;
        }

        /// <summary>
        /// Вставка зонных параметров
        /// </summary>
        public virtual bool InsertRangesForParam(int[] range_ids, int[] prp_ids)
        {
            return true;
        }


        /// <summary>
        /// Получение пределов
        /// </summary>
        public virtual DSAnalytics.AnalyticRangesDataTable GetAnalyticRanges()
        {
            return null;
        }
        /// <summary>
        /// Вставка пределов
        /// </summary>
        public virtual int[] InsertAnalyticRanges(string[] names, int[] types, double[] minValues, double[] maxValues, double[] contractValues)
        {
            return null;
        }
        /// <summary>
        /// Удаление пределов
        /// </summary>
        public virtual bool DeleteAnalyticRanges(int[] ids)
        {
            return true;
        }
        /// <summary>
        /// Обновление пределов
        /// </summary>
        public virtual bool UpdateAnalyticRanges(int[] ids, string[] names, int[] types, double[] minValues, double[] maxValues, double[] contractValues)
        {
            return true;
        }
        #endregion


        #region Методы для работы с автокоординатами
        public virtual bool InsertOrUpdateNumberForDate80020(DateTime date, int number)
        {
            return true;
        }
        public virtual DateTime GetLastExportedDate80020()
        {
            return DateTime.Now;
        }
        public virtual int GetNumberForDate80020(DateTime date)
        {
            return 0;
        }
        #endregion
        #region Методы для работы с кэшем МТ
        public virtual bool Insert_Iot_cache(uint transiv, uint reciv, DateTime[] date_reciv, byte[][] mes)
        {
            return false;
        }

        public virtual bool Insert_Iot_cache_message(uint transiv, uint reciv, DateTime[] date_reciv, byte[][] mes)
        {
            return false;
        }

        public virtual bool Clear_Iot_cache(uint[] transiv, uint[] reciv, DateTime[] date_reciv)
        {
            return false;
        }

        public virtual DataTable Get_IoT_reciver_cache(uint transiv)
        {
            return null;
        }
        #endregion
        #region Методы для работы с Размерами базы

        public virtual int GetDatabaseWeight()
        {
            return 0;
        }

        //Search Place по наименованию ОП
        public virtual DataTable SearchPlace(string PropertyName, string PropertyValue)
        {
            return null;
        }

        public virtual DataTable SearchForFirstSensor(int PropertyType, string PropertyValue)
        {
            return null;
        }

        public virtual DataTable SearchForDevice(int PropertyType, string PropertyValue)
        {
            return null;
        }

        #endregion



        #endregion

        #region Служебные методы сохранения измененных узлов
        /// <summary>
        /// рекурсивный обход дерева узлов для обновления узлов ссерверной BD 
        /// </summary>
        /// <param name="config"></param>
        private int RefreshUpdateList(NodeConfig config)
        {
            // Clearing, collecting and sorting happen under one lock on this instance.
            // RefreshInsertList takes the same lock, so the two cannot interleave, and the count
            // returned is that of the list just built.
            lock (this)
            {
                // The list is rebuilt from scratch on each call, so entries from an earlier pass
                // never carry over.
                UpdateList.Clear();
                CollectChangedNodes(config);
                // The final order comes from sortComparer, not from the walk order in which the
                // nodes were collected.
                UpdateList.Sort(sortComparer);
                return UpdateList.Count;
            }
        }
        private void CollectChangedNodes(NodeConfig config)
        {
            // New nodes are never queued as updates, even if they are also marked changed. A node
            // is added only when it already exists and has changed.
            if (config.IsChanged && !config.IsNew)
                UpdateList.Add(config);

            // The objects attached to a node are checked whether or not the node itself changed,
            // because they carry their own change flags.
            switch (config.NodeType)
            {
                //Можно изменить только много ассоциации
                case NodeConfig.TypeNodeConfig.Place:
                    // Relies on every config whose NodeType is Place being a Node. The as-cast is
                    // not checked, so any other type leaves node null.
                    Node node = config as Node;
                    // Group and pattern links are saved as one unit when their flag is set, not
                    // link by link.
                    if (node.PlaceUserPatterns.is_changed)
                        updateList.Add(new PlaceUserPatternsConfig(node));

                    // Each changed additional property becomes its own entry, wrapped in an
                    // AdditionPropertyConfig.
                    foreach (AdditionProperty item in node.AdditionalPropertys)
                    {
                        if (item.IsChanged)
                        {
                            AdditionPropertyConfig tp = new AdditionPropertyConfig(item);
                            updateList.Add(tp);
                        }
                    }

                    break;
                case NodeConfig.TypeNodeConfig.ParametrRes:

                    ResourceParameter rp = config as ResourceParameter;
                    // A resource parameter may have no first sensor. In that case neither the
                    // sensor nor its properties are checked.
                    if (rp.FirstSen != null)
                    {
                        if (rp.FirstSen.IsChanged)
                            updateList.Add(rp.FirstSen);

                        // Every value of enAdditionPropDev is looked up. PropertySensor must
                        // therefore hold a non-null entry for each value, or pr.IsChange throws.
                        foreach (PropertyDevBase.enAdditionPropDev enType in Enum.GetValues(typeof(PropertyDevBase.enAdditionPropDev)))
                        {
                            PropertyDevBase pr = rp.FirstSen.PropertySensor[enType];
                            if (pr.IsChange)
                            {
                                ProppertyFirstSensor pr2 = new ProppertyFirstSensor(pr, rp.FirstSen);
                                updateList.Add(pr2);
                            }
                        }
                    }

                    // Contingency is optional, so a null one is skipped.
                    if (rp.Contingency != null && rp.Contingency.IsChanged)
                        updateList.Add(rp.Contingency);

                    // Every TaskTypes value is read, so tsk must hold an item for each one. The
                    // same rule applies to the UspdFlashParametrTasks loop below.
                    foreach (TaskTypes item in Enum.GetValues(typeof(TaskTypes)))
                    {
                        TaskItem ti = rp.ParametrTasks.tsk[item];
                        if (ti.IsChanged)
                            updateList.Add(ti);
                    }

                    foreach (TaskTypes item in Enum.GetValues(typeof(TaskTypes)))
                    {
                        TaskItem ti = rp.UspdFlashParametrTasks.tsk[item];
                        if (ti.IsChanged)
                            updateList.Add(ti);
                    }

                    // A changed meter link is queued only when Deviceparametr is set. A changed
                    // link without one is not queued in this pass.
                    if (rp.PointNod.IsChanged && rp.PointNod.Deviceparametr != null)
                    {
                        updateList.Add(rp.PointNod);
                    }

                    break;
                case NodeConfig.TypeNodeConfig.Device:

                    // Same rule as for Place: a config with NodeType Device must be a DeviceNode,
                    // and PropertyDevice must hold a non-null entry for every enAdditionPropDev
                    // value.
                    DeviceNode dn = config as DeviceNode;
                    foreach (PropertyDevBase.enAdditionPropDev enType in Enum.GetValues(typeof(PropertyDevBase.enAdditionPropDev)))
                    {
                        PropertyDevBase pr = dn.PropertyDevice[enType];
                        if (pr.IsChange)
                        {
                            ProppertySecondDevice pr2 = new ProppertySecondDevice(pr, dn);
                            updateList.Add(pr2);
                        }
                    }

                    break;
            }


            // All children are visited whatever the state of their parent. This way a changed node
            // under an unchanged or new parent is still found. Before the sort, a parent's entries
            // come before those of its children.
            foreach (NodeConfig child in config.ChildNod)
                CollectChangedNodes(child);
        }

        private int RefreshInsertList(NodeConfig config)
        {
            // Same locking and rebuild pattern as RefreshUpdateList, with the same lock object, so
            // building the insert list and the update list is serialized.
            lock (this)
            {
                InsertList.Clear();
                InsertPrivate(config);
                InsertList.Sort(sortComparer);
                return InsertList.Count;
            }
        }
        #endregion
    }
}
