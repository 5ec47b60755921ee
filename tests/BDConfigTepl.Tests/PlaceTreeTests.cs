/*
 * Checks that a place tree survives a save and a reload. Each test builds nodes on one BDNode,
 * calls Save, then reads the result back through new db.Connect connections rather than the
 * objects it built, and compares ids, names, dictionary links and tasks. A second edit and Save on
 * the reloaded copy drives updates and deletes of rows that already exist. SetTasks and
 * AssertTasks work on a parameter's two task sets, and Reloaded finds the single parameter under a
 * place on another connection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using Xunit;

namespace BDConfigTepl.Tests
{
    /// <summary>
    /// Being in the "database" collection keeps these tests from running in parallel with the other
    /// classes in that collection.
    /// </summary>
    [Collection("database")]
    public class PlaceTreeTests
    {
        private readonly DatabaseFixture db;

        public PlaceTreeTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void AssessmentTreeIsStoredWithNewIdsAndReadBack()
        {
            BDNode bd = db.Connect();
            DictionariesNode dict = bd.Dictionaries;
            // The dictionaries the seed has none of.
            TypePlaceNode placeType = dict.TypesPlace.NewTypePlace();
            placeType.AdditionProperties.NewPropertyTypePlace();
            TypeSensor sensorType = dict.TypesSensor.NewTypeSensor();
            PatternContingency pattern = dict.PatternsContingency.NewPatternContingency();
            AnalyticsParametersNode ranges = dict.AnalyticsParameters;
            ranges.MetrologicalValues.NewMetrologicalValueNode();
            ranges.UserValues.AddChild(new UserValueNode("Пользовательский", 1, 9));
            ranges.ContractValues.AddChild(new ContractValueNode("Договорной", 2, 8));
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());

            // The place gets a name, a child and an additional property value, so one Save writes
            // several kinds of row.
            Node place = bd.Places.NewPlace();
            place.TypePlace = placeType;
            place.NamePlace = "Котельная";
            Node child = place.NewPlace();
            child.TypePlace = placeType;
            // After TypePlace is set, the additional property created on the type shows up among
            // the place's grid properties under its DisplayName, and setting it there gives the
            // place its value.
            PropertyDescriptorCollection grid = TypeDescriptor.GetConverter(place).GetProperties(place);
            grid[placeType.AdditionProperties.ChildNod[0].DisplayName].SetValue(place, "Север");
            // GetPaternRep returns a Hashtable from report id to name. Each entry becomes a
            // pattern item, and is_changed is set with the new list so it counts as changed for
            // Save.
            Hashtable reports = bd.bdconnect.GetPaternRep(placeType.id);
            place.PlaceUserPatterns.items = reports.Keys.Cast<int>().Select(k => new Node.UserPatternItems.Item { id = k, name = (string)reports[k] }).ToList();
            place.PlaceUserPatterns.is_changed = true;
            ResourceParameter parameter = place.NewResource().NewResourceGroup().NewResourceParametr();
            parameter.Comment = "Подача";
            // The last type of the group is taken here and the first at the update below, so the
            // update changes the type whenever the group holds more than one.
            parameter.Type = (TypeResourceParameter)parameter.Type.ParentTypeResourceGroup.ChildNod.Last();
            parameter.ContingencyPattern = pattern;
            parameter.TypeFirstSen = sensorType;
            parameter.FirstSen.OnKoff = true;
            parameter.UserValue = (UserValueNode)ranges.UserValues.ChildNod.Last();
            parameter.ContractValue = (ContractValueNode)ranges.ContractValues.ChildNod.Last();
            parameter.MetrologicalValue = (MetrologicalValueNode)ranges.MetrologicalValues.ChildNod.Last();
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            // Save must give positive ids to the new nodes, including FirstSen and Contingency,
            // which are reached only through the parameter.
            Assert.All(new NodeConfig[] { place, child, parameter, parameter.FirstSen, parameter.Contingency }, n => Assert.True(n.id > 0));

            // A new connection proves the values come from the database and not from the objects
            // in memory.
            Node place2 = db.Connect().Places.ChildNodes.Single(p => p.id == place.id);
            Assert.Equal("Котельная", place2.NamePlace);
            Assert.Equal(child.id, place2.ChildNodes.Single().id);
            Assert.Equal(place.AdditionalPropertys.Single().id, place2.AdditionalPropertys.Single().id);
            Assert.Equal("Север", place2.AdditionalPropertys.Single().ValueString);
            // Both id lists are sorted, so the order in which patterns are stored or read does not
            // matter.
            Assert.Equal(reports.Keys.Cast<int>().OrderBy(k => k), place2.PlaceUserPatterns.items.Select(i => i.id).OrderBy(k => k));
            ResourceParameter parameter2 = place2.Resource.Single().GroupParametrs.Single().Parameters.Single();
            // Comparing two object arrays checks every linked id and the comment in a single
            // assertion, and any mismatch shows its position.
            Assert.Equal(new object[] { parameter.id, "Подача", parameter.Type.id, pattern.id, parameter.Contingency.id, parameter.UserValue.id, parameter.ContractValue.id, parameter.MetrologicalValue.id },
                new object[] { parameter2.id, parameter2.Comment, parameter2.Type.id, parameter2.ContingencyPattern.id, parameter2.Contingency.id, parameter2.UserValue.id, parameter2.ContractValue.id, parameter2.MetrologicalValue.id });

            // bd3 is kept because its tree is edited and saved again below.
            BDNode bd3 = db.Connect();
            parameter2 = Reloaded(bd3, parameter);
            Assert.Equal(new object[] { sensorType.id, parameter.FirstSen.id, true }, new object[] { parameter2.TypeFirstSen.id, parameter2.FirstSen.id, parameter2.FirstSen.OnKoff });

            // The stored parameter edited again goes through the update and delete phases.
            parameter2.Comment = "Обратка";
            // The pattern and user value are set to null to clear those links. ContractValue is
            // left alone, so the check after the reload expects it unchanged.
            parameter2.Type = (TypeResourceParameter)parameter2.Type.ParentTypeResourceGroup.ChildNod.First();
            parameter2.ContingencyPattern = null;
            parameter2.FirstSen.OnKoff = false;
            parameter2.UserValue = null;
            Assert.Equal(Storgs.StorageResponce.OK, bd3.Save());
            ResourceParameter parameter3 = Reloaded(db.Connect(), parameter);
            Assert.Equal(new object[] { "Обратка", parameter2.Type.id, null, false, null, parameter.ContractValue.id },
                new object[] { parameter3.Comment, parameter3.Type.id, parameter3.ContingencyPattern, parameter3.FirstSen.OnKoff, parameter3.UserValue, parameter3.ContractValue.id });
        }

        [Fact]
        public void PollingAndUspdArchiveTasksOfAParameterReadBack()
        {
            BDNode bd = db.Connect();
            // The chain creates a place, a resource, a group and a parameter, and the first Save
            // gives them ids before any task is set.
            ResourceParameter parameter = bd.Places.NewPlace().NewResource().NewResourceGroup().NewResourceParametr();
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            var start = new DateTime(2024, 3, 5, 6, 7, 8);
            // SetTasks toggles the named tasks, so both task sets start from their default state.
            // The UspdFlash set also toggles SetDateTime, with a different period.
            SetTasks(parameter.ParametrTasks, start, 600, "Periodical", "Daily");
            SetTasks(parameter.UspdFlashParametrTasks, start, 900, "Periodical", "Hourly", "SetDateTime");
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            BDNode bd2 = db.Connect();
            ResourceParameter parameter2 = Reloaded(bd2, parameter);
            AssertTasks(parameter, parameter2);

            // Stored tasks changed again go through the update.
            SetTasks(parameter2.ParametrTasks, start.AddDays(1), 300, "Daily");
            // Toggling Daily and Hourly a second time switches them back, so the second save
            // changes the active flags as well as the dates and periods.
            SetTasks(parameter2.UspdFlashParametrTasks, start.AddDays(2), 1200, "Hourly");
            Assert.Equal(Storgs.StorageResponce.OK, bd2.Save());
            AssertTasks(parameter2, Reloaded(db.Connect(), parameter));
        }

        /// <summary>
        /// Switches the named tasks over in the grid, then sets the start date and the period there.
        /// </summary>
        private static void SetTasks(TaskParametr tasks, DateTime start, int period, params string[] names)
        {
            PropertyDescriptorCollection grid = TypeDescriptor.GetConverter(tasks).GetProperties(tasks);
            foreach (string name in names)
                grid[name].SetValue(tasks, !(bool)grid[name].GetValue(tasks));
            grid["StartData"].SetValue(tasks, start);
            grid["PeriodicalTask"].SetValue(tasks, period);
        }

        /// <summary>
        /// The place is found through the parent ids of the original parameter, and the chain of
        /// Single calls relies on each test creating exactly one resource, group and parameter.
        /// </summary>
        private static ResourceParameter Reloaded(BDNode bd, ResourceParameter parameter)
        {
            Node place = bd.Places.ChildNodes.Single(p => p.id == parameter.ParentResourceGroup.ParentResource.ParentNod.id);
            return place.Resource.Single().GroupParametrs.Single().Parameters.Single();
        }

        private static void AssertTasks(ResourceParameter saved, ResourceParameter read)
        {
            // Only tasks with a nonzero id are compared, since those are the ones that were
            // stored.
            foreach (TaskParametr tasks in new[] { saved.ParametrTasks, saved.UspdFlashParametrTasks })
                foreach (TaskItem task in tasks.Tasks.Values.Where(t => t.id != 0))
                {
                    // USPDtasks decides which set of the reloaded parameter to search, and the
                    // task is matched by TaskTyp.
                    TaskItem task2 = (tasks.USPDtasks ? read.UspdFlashParametrTasks : read.ParametrTasks).Tasks[task.TaskTyp];
                    Assert.True(task.id > 0);
                    Assert.Equal(task.id, task2.id);
                    Assert.Equal(task.Activ, task2.Activ);
                    // Periodical tasks are checked by their period, and all other types by their
                    // start date.
                    if (task.TaskTyp != TaskTypes.Periodical)
                        Assert.Equal(task.DateStart, task2.DateStart);
                    else
                        Assert.Equal(task.Period, task2.Period);
                }
        }

        [Fact]
        public void AutoReportTaskOfAPlaceIsAddedAndRemoved()
        {
            BDNode bd = db.Connect();
            Node place = bd.Places.NewPlace();
            // The new place's default TypePlace decides which report patterns are offered.
            Hashtable reports = bd.bdconnect.GetPaternRep(place.TypePlace.id);
            place.PlaceUserPatterns.items = reports.Keys.Cast<int>().Select(k => new Node.UserPatternItems.Item { id = k, name = (string)reports[k] }).ToList();
            place.PlaceUserPatterns.is_changed = true;
            // Every field is set to a value that differs from its default, so the field-by-field
            // comparison below catches a column that is not stored or not read.
            var task = new AutoReports.AutoReportTask
            {
                report = place.PlaceUserPatterns.items.Last(), type_arhiv = 3, directory = "Отчёты", emails = "a@example.org",
                date_start = new DateTime(2024, 1, 2, 3, 4, 5), first_date = new DateTime(2024, 1, 1), last_date = new DateTime(2024, 1, 31),
                do_date = new DateTime(2024, 2, 1, 8, 0, 0), Sending_period = "1"
            };
            place.AddAutoReportTask(task);
            // A second task, on the other pattern and of another archive type.
            var other = new AutoReports.AutoReportTask { report = place.PlaceUserPatterns.items.First(), type_arhiv = 4, directory = "", emails = "",
                date_start = task.date_start, first_date = task.first_date, last_date = task.last_date, do_date = task.do_date, Sending_period = "" };
            place.AddAutoReportTask(other);
            // A place with a child is written on its own, and its tasks with it.
            place.NewPlace();
            Assert.Equal(Storgs.StorageResponce.OK, bd.Save());
            // Save must give the task an id for the reload to find it.
            Assert.True(task.id > 0);

            BDNode bd2 = db.Connect();
            Node place2 = bd2.Places.ChildNodes.Single(p => p.id == place.id);
            AutoReports.AutoReportTask task2 = place2.AutoReportTasks.Single(t => t.id == task.id);
            // The second task is checked for its own pattern and archive type, so the two rows
            // cannot be mixed up.
            Assert.Equal(new[] { other.report.id, 4 }, place2.AutoReportTasks.Where(t => t.id == other.id).Select(t => new[] { t.report.id, t.type_arhiv }).Single());
            Assert.Equal(new object[] { task.id, task.report.id, 3, "Отчёты", "a@example.org", task.date_start, task.first_date, task.last_date, task.do_date, "1" },
                new object[] { task2.id, task2.report.id, task2.type_arhiv, task2.directory, task2.emails, task2.date_start, task2.first_date, task2.last_date, task2.do_date, task2.Sending_period });
            // Removing the task and saving must delete only its row, and the final check expects
            // just the other task to remain.
            place2.RemoveAutoReportTask(task2);
            Assert.Equal(Storgs.StorageResponce.OK, bd2.Save());
            Assert.Equal(other.id, db.Connect().Places.ChildNodes.Single(p => p.id == place.id).AutoReportTasks.Single().id);
        }
    }
}
