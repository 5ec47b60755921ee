/*
 * Holds one automatic report job as public fields: report item, archive type, output folder, mail
 * list, schedule dates and place, with stateWrite choosing the save action.
 */
using System;

namespace BDConfigTepl.AutoReports
{
		public class AutoReportTask
		{
		public int id = -1;
		public Assessment.Node.UserPatternItems.Item report;
		public int type_arhiv;
		public string directory;
		public string emails;
		public DateTime date_start;
		public bool aktiv_tsk;
		public int PlcId;
		public DateTime first_date;
		public DateTime last_date;
		public DateTime do_date;
		public string Sending_period;

		/// <summary>
		/// Задание без id базы (-1) ещё не записано.
		/// </summary>
		public DataStateSave stateWrite => id == -1 ? DataStateSave.InsertTask : DataStateSave.NoChange;
	}
	}
