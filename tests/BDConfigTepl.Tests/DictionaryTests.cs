/*
 * Integration tests for dictionary and global-settings nodes: place types with their properties,
 * sensor types, contingency patterns, device patterns with contingency codes, analytic ranges,
 * resource types, users and groups, and starter, log and archive settings. Each test creates or
 * changes entries through the BDNode tree, saves, reconnects with db.Connect() to check the stored
 * values, then usually edits again and saves to check the update path. Entries are found again by
 * display name, login or seed id, and Single requires each of these to occur exactly once in the
 * database. One test writes device type files to a temporary directory and loads the saved model
 * file back into a new tree. CodesGroup finds the contingency-codes group of device type 2.
 */
using System.ComponentModel;
using System.Linq;
using BDConfigTepl;
using ConvertorsEdit;
using BDConfigTepl.Dictionary;
using Storgs;
using Xunit;

namespace BDConfigTepl.Tests
{
    [Collection("database")]
    public class DictionaryTests
    {
        /// <summary>
        /// Injected by xunit; every db.Connect() call used here reads the stored state again.
        /// </summary>
        private readonly DatabaseFixture db;

        public DictionaryTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void PlaceTypeAndItsPropertyTypeAreInsertedAndUpdated()
        {
            BDNode bd = db.Connect();
            TypePlaceNode type = bd.Dictionaries.TypesPlace.NewTypePlace();
            type.DisplayName = "Котельная";
            type.Comment = "Тип из теста";
            TypePlaceAdditionProperty property = type.AdditionProperties.NewPropertyTypePlace();
            property.DisplayName = "Мощность";
            property.Comment = "кВт";
            property.TypeValue = TypeValueBD.Real;
            // The default value is stored as text, and the reload expects exactly "1,5".
            property.DefaultValue = "1,5";
            property.CanWrite = true;
            Assert.Equal(StorageResponce.OK, bd.Save());

            // The new type is found by its display name.
            type = db.Connect().Dictionaries.TypesPlace.TypePlaces.Single(t => t.DisplayName == "Котельная");
            property = type.AdditionProperties.PropertysNod.Single();
            Assert.Equal(new object[] { "Тип из теста", "Мощность", "кВт", TypeValueBD.Real, "1,5", true },
                new object[] { type.Comment, property.DisplayName, property.Comment, property.TypeValue, property.DefaultValue, property.CanWrite });
            var grid = System.ComponentModel.TypeDescriptor.GetConverter(type).GetProperties(type);
            // The descriptor found by 73 sets the comment, as the reload's check for "Изменённый
            // тип" shows.
            ConvertorsEdit.NodeConverterBase.Findproperty(grid, 73).SetValue(type, "Изменённый тип");
            property.DefaultValue = "2";
            // The save goes from the reloaded type up through its parents to the root node.
            Assert.Equal(StorageResponce.OK, type.ParentTypesPlace.ParentDictonary.ParentBDNode.Save());

            type = db.Connect().Dictionaries.TypesPlace.TypePlaces.Single(t => t.DisplayName == "Котельная");
            Assert.Equal("Изменённый тип", type.Comment);
            Assert.Equal("2", type.AdditionProperties.PropertysNod.Single().DefaultValue);
        }

        [Fact]
        public void SensorTypeIsInsertedAndUpdated()
        {
            BDNode bd = db.Connect();
            TypeSensor type = bd.Dictionaries.TypesSensor.NewTypeSensor();
            type.DisplayName = "Pt100";
            type.Comment = "Платиновый";
            // Only FirstValue is set, so the reload shows SecondValue 1 and ThirdValue 0 as the
            // values an unset sensor type is stored with.
            type.FirstValue = 0.5f;
            Assert.Equal(StorageResponce.OK, bd.Save());

            // The update runs on a reconnected tree, so it goes through the path for existing
            // rows, not the insert path.
            bd = db.Connect();
            type = bd.Dictionaries.TypesSensor.ChildNod.OfType<TypeSensor>().Single(t => t.DisplayName == "Pt100");
            Assert.Equal(new object[] { "Платиновый", 0.5f, 1f, 0f }, new object[] { type.Comment, type.FirstValue, type.SecondValue, type.ThirdValue });
            type.ThirdValue = 2.5f;
            Assert.Equal(StorageResponce.OK, bd.Save());

            type = db.Connect().Dictionaries.TypesSensor.ChildNod.OfType<TypeSensor>().Single(t => t.DisplayName == "Pt100");
            Assert.Equal(2.5f, type.ThirdValue);
        }

        [Fact]
        public void ContingencyPatternIsInsertedAndUpdated()
        {
            BDNode bd = db.Connect();
            PatternContingency pattern = bd.Dictionaries.PatternsContingency.NewPatternContingency();
            pattern.DisplayName = "Перегрев";
            pattern.Comment = "Температура выше нормы";
            PropertyDescriptor action = NodeConverterBase.Findproperty(TypeDescriptor.GetConverter(pattern).GetProperties(pattern), PropertyNames.NameProperty.ActionValue);
            // The action is set by converting display text through the descriptor's converter;
            // after reload, ActionValue is false.
            action.SetValue(pattern, action.Converter.ConvertFrom("Не выполняется"));
            pattern.CheckingInterval = 60;
            Assert.Equal(StorageResponce.OK, bd.Save());

            bd = db.Connect();
            pattern = bd.Dictionaries.PatternsContingency.PatternContingency.Single(p => p.DisplayName == "Перегрев");
            // AccidentComment and NormComment were never set, so the expected strings are the ones
            // a new pattern is saved with.
            Assert.Equal(new object[] { "Температура выше нормы", false, "ХудОшибка", "ХорошоЕсть", 60 },
                new object[] { pattern.Comment, pattern.ActionValue, pattern.AccidentComment, pattern.NormComment, pattern.CheckingInterval });
            pattern.NormComment = "Норма";
            Assert.Equal(StorageResponce.OK, bd.Save());

            pattern = db.Connect().Dictionaries.PatternsContingency.PatternContingency.Single(p => p.DisplayName == "Перегрев");
            Assert.Equal("Норма", pattern.NormComment);
        }

        [Fact]
        public void DevicePatternAndDeviceTypeContingencyCodeAreInsertedAndUpdated()
        {
            BDNode bd = db.Connect();
            DevicePatternContingency pattern = bd.Dictionaries.DevicePatternsContingency.NewDevicePatternContingency();
            pattern.DisplayName = "Обрыв датчика";
            pattern.Comment = "Код прибора";
            pattern.AccidentComment = "Обрыв";
            Assert.Equal(StorageResponce.OK, bd.Save());

            bd = db.Connect();
            pattern = bd.Dictionaries.DevicePatternsContingency.Patterns.Single(p => p.DisplayName == "Обрыв датчика");
            // NormComment was never set here and comes back as the same unset value the other
            // pattern shows.
            Assert.Equal(new[] { "Код прибора", "Обрыв", "ХорошоЕсть" }, new[] { pattern.Comment, pattern.AccidentComment, pattern.NormComment });
            TypeDeviceParameterGroup codes = CodesGroup(bd);
            // Code 17 is built for device type 2's codes group and added as its child before it is
            // linked to the pattern.
            var code = new TypeDeviceContingencyCode(codes.ParentDeviceType.id, 17, codes);
            codes.AddChild(code);
            code.PatternContingency = pattern;
            // The pattern's change and the new code are written by the same Save.
            pattern.NormComment = "Датчик на месте";
            Assert.Equal(StorageResponce.OK, bd.Save());

            bd = db.Connect();
            code = CodesGroup(bd).ChildNod.OfType<TypeDeviceContingencyCode>().Single();
            Assert.Equal(17, code.DeviceContingencyCode);
            Assert.Equal("Датчик на месте", code.PatternContingency.NormComment);
            var other = bd.Dictionaries.DevicePatternsContingency.NewDevicePatternContingency();
            other.DisplayName = "Разряд батареи";
            // The second pattern is saved before the code points to it, and the code is repointed
            // in a separate save.
            Assert.Equal(StorageResponce.OK, bd.Save());
            code.PatternContingency = other;
            Assert.Equal(StorageResponce.OK, bd.Save());

            code = CodesGroup(db.Connect()).ChildNod.OfType<TypeDeviceContingencyCode>().Single();
            // The code's display name combines its number with the name of its linked pattern, for
            // example "17 (Разряд батареи)".
            Assert.Equal("17 (Разряд батареи)", code.DisplayName);
        }

        [Fact]
        public void AnalyticRangesAreInsertedAndUpdated()
        {
            BDNode bd = db.Connect();
            AnalyticsParametersNode analytics = bd.Dictionaries.AnalyticsParameters;
            analytics.MetrologicalValues.NewMetrologicalValueNode();
            // The new metrological node is taken as the last child of its list.
            var metrological = (MetrologicalValueNode)analytics.MetrologicalValues.ChildNod.Last();
            metrological.DisplayName = "Метрологический";
            metrological.MaximumValue = 150;
            // The constructor takes a name, a minimum and a maximum, as the reload of -5 and 5
            // shows.
            analytics.UserValues.AddChild(new UserValueNode("Пользовательский", -5, 5));
            analytics.ContractValues.AddChild(new ContractValueNode("Договорный", 10, 20));
            Assert.Equal(StorageResponce.OK, bd.Save());

            bd = db.Connect();
            analytics = bd.Dictionaries.AnalyticsParameters;
            metrological = analytics.MetrologicalValues.ChildNod.OfType<MetrologicalValueNode>().Single(m => m.DisplayName == "Метрологический");
            // Only the maximum was set, and the minimum comes back as 0.
            Assert.Equal(new[] { 0d, 150d }, new[] { metrological.MinimumValue, metrological.MaximumValue });
            UserValueNode user = analytics.UserValues.ChildNod.OfType<UserValueNode>().Single(u => u.DisplayName == "Пользовательский");
            Assert.Equal(new[] { -5d, 5d }, new[] { user.MinimumValue, user.MaximumValue });
            Assert.Equal(20d, analytics.ContractValues.ChildNod.OfType<ContractValueNode>().Single(c => c.DisplayName == "Договорный").MaximumValue);
            metrological.MinimumValue = -10;
            Assert.Equal(StorageResponce.OK, bd.Save());

            analytics = db.Connect().Dictionaries.AnalyticsParameters;
            Assert.Equal(-10d, analytics.MetrologicalValues.ChildNod.OfType<MetrologicalValueNode>().Single(m => m.DisplayName == "Метрологический").MinimumValue);
        }

        [Fact]
        public void ResourceTypeGroupAndParameterChangesAreStored()
        {
            BDNode bd = db.Connect();
            // Seed resource type 3 has exactly one group, and that group has exactly one
            // parameter.
            TypeResource resource = bd.Dictionaries.TypesResource.TypeResource.Single(r => r.id == 3);
            // The name is kept to show that the first save leaves DisplayName as it was.
            string name = resource.DisplayName;
            // The icon is saved as a 24 by 24 bitmap, and its width is checked after reload.
            resource.Icon = new System.Drawing.Bitmap(24, 24);
            resource.Comment = "Счётчики";
            TypeResourceGroup group = resource.TypeResourceGroups.Single();
            group.DisplayName = "Учёт энергии";
            TypeResourceParameter parameter = group.TypeResourceParameter.Single();
            parameter.DisplayName = "A+";
            Assert.Equal(StorageResponce.OK, bd.Save());

            resource = db.Connect().Dictionaries.TypesResource.TypeResource.Single(r => r.id == 3);
            group = resource.TypeResourceGroups.Single();
            Assert.Equal(new[] { name, "Учёт энергии", "A+" }, new[] { resource.DisplayName, group.DisplayName, group.TypeResourceParameter.Single().DisplayName });
            Assert.Equal(24, resource.Icon.Width);
            // A rename writes the comment it read back.
            resource.DisplayName = "Электричество";
            Assert.Equal(StorageResponce.OK, resource.ParentTypesResource.ParentDictonary.ParentBDNode.Save());
            resource = db.Connect().Dictionaries.TypesResource.TypeResource.Single(r => r.id == 3);
            Assert.Equal(new[] { "Электричество", "Счётчики" }, new[] { resource.DisplayName, resource.Comment });
        }

        [Fact]
        public void DeviceTypeFilesAreWrittenAndTheModelFileLoadsBack()
        {
            TypesDevice types = db.Connect().Dictionaries.TypesDevice;
            TypeDeviceParameterGroup codes = CodesGroup(types.ParentDictonary.ParentBDNode);
            // Code 99 is added to device type 2 in memory only; it is never saved.
            codes.AddChild(new TypeDeviceContingencyCode(codes.ParentDeviceType.id, 99, codes));
            // A directory with a GUID in its name keeps the files apart from other runs.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jdict" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            string file = System.IO.Path.Combine(dir, "struct.xml");
            types.CreateDeviceStruct(file);
            Assert.Contains("name=\"Импульсный вход 2\"", System.IO.File.ReadAllText(file));
            Assert.True(types.CreateDeviceList(file = System.IO.Path.Combine(dir, "list.xml")));
            Assert.Contains("<Device id=\"12\" />", System.IO.File.ReadAllText(file));
            types.CreateScriptUpdateMask(file = System.IO.Path.Combine(dir, "mask.sql"));
            // The expected SQL line uses the SupportDataInfo value of parameter 8 on device type
            // 12 at that moment.
            Assert.Contains($"INSERT INTO public.dev_properties VALUES ( {types.GetDeviceByID(12).AllParameters.Single(p => p.id == 8).SupportDataInfo}, 8);", System.IO.File.ReadAllText(file));

            // These values are changed in memory only, so they can come back from the model file
            // alone.
            types.GetDeviceByID(1).AllParameters.Single(p => p.id == 3).SupportDataInfo = 33;
            types.GetDeviceByID(12).AllParameters.Single(p => p.id == 8).SupportDataInfo = 88;
            types.GetDeviceByID(2).AddParameter(100, "Без группы", "", "X", 0).SupportDataInfo = 7;
            // Loaded back, device 2 has this parameter neither directly nor in its group 3: it is skipped.
            types.GetDeviceByID(2).AddParameter(3, "Не в группе", "", "Y", 0).SupportDataInfo = 5;
            // After saving the model, the tree is reconnected, and that tree does not hold these
            // changes.
            Assert.True(types.ModelSaveToFile(file = System.IO.Path.Combine(dir, "model.bin")));
            types = db.Connect().Dictionaries.TypesDevice;
            // Parameter 100 is added to device 2 again, so the model file has a parameter to put
            // its value 7 on.
            TypeDeviceParameter direct = types.GetDeviceByID(2).AddParameter(100, "Без группы", "", "X", 0);
            Assert.True(types.ModelLoadFromFile(file));
            Assert.Equal(7, direct.SupportDataInfo);
            Assert.Equal(33, types.GetDeviceByID(1).AllParameters.Single(p => p.id == 3).SupportDataInfo);
            Assert.Equal(88, types.GetDeviceByID(12).AllParameters.Single(p => p.id == 8).SupportDataInfo);
            // The temporary directory is removed after the checks.
            System.IO.Directory.Delete(dir, true);
        }

        [Fact]
        public void UserAndUserGroupWithPlacesParametersAndReportPatternsAreStored()
        {
            BDNode bd = db.Connect();
            bd.Dictionaries.TypesPlace.NewTypePlace();
            Assessment.Node place = bd.Places.NewPlace();
            place.NamePlace = "Котельная группы";
            Assessment.ResourceParameter parameter = place.NewResource(bd.Dictionaries.TypesResource.TypeResource.Single(r => r.id == 1))
                .NewResourceGroup().NewResourceParametr();
            UserGroupNode group = bd.GlobalSettings.GroupsNode.NewUserGroupNode();
            group.Name = "Операторы";
            // Each Hashtable maps an object to itself, and the reload checks only the keys.
            group.DependPlaces = new System.Collections.Hashtable { { place, place } };
            group.DependResParam = new System.Collections.Hashtable { { parameter, parameter } };
            group.PaternRep = new System.Collections.Hashtable { { 2, 2 } };
            // The user is built on the root's bdconnect and added under the users node before its
            // fields are set.
            var user = new UserNode(bd.bdconnect);
            bd.GlobalSettings.USERSNode.AddChild(user);
            user.Login = "ivanov";
            user.Famali = "Иванов";
            user.EditRight = true;
            user.EndVisibleDate = new System.DateTime(2031, 1, 31);
            user.Groups = new System.Collections.Hashtable { { group, group } };
            Assert.Equal(StorageResponce.OK, bd.Save());

            bd = db.Connect();
            group = bd.GlobalSettings.GroupsNode.Groups.Single(g => g.Name == "Операторы");
            Assert.Equal("Котельная группы", ((Assessment.Node)group.DependPlaces.Keys.Cast<object>().Single()).NamePlace);
            Assert.Equal(parameter.id, ((NodeConfig)group.DependResParam.Keys.Cast<object>().Single()).id);
            Assert.Equal(new object[] { 2 }, group.PaternRep.Keys.Cast<object>().ToArray());
            user = bd.GlobalSettings.USERSNode.ChildNod.OfType<UserNode>().Single(u => u.Login == "ivanov");
            Assert.Equal(new object[] { "Иванов", true, new System.DateTime(2031, 1, 31), group.id },
                new object[] { user.Famali, user.EditRight, user.EndVisibleDate, ((UserGroupNode)user.Groups.Keys.Cast<object>().Single()).id });
            user.Comment = "Сменный";
            user.StartVisibleDate = new System.DateTime(2030, 2, 1);
            // An empty Hashtable removes the user from every group, and the reload counts 0.
            user.Groups = new System.Collections.Hashtable();
            group.Comment = "Смена А";
            // Report pattern 2 is replaced by pattern 1.
            group.PaternRep = new System.Collections.Hashtable { { 1, 1 } };
            Assert.Equal(StorageResponce.OK, bd.Save());

            bd = db.Connect();
            user = bd.GlobalSettings.USERSNode.ChildNod.OfType<UserNode>().Single(u => u.Login == "ivanov");
            Assert.Equal(new object[] { "Сменный", new System.DateTime(2030, 2, 1), 0 }, new object[] { user.Comment, user.StartVisibleDate, user.Groups.Count });
            group = bd.GlobalSettings.GroupsNode.Groups.Single(g => g.Name == "Операторы");
            Assert.Equal(new object[] { "Смена А", 1 }, new object[] { group.Comment, group.PaternRep.Keys.Cast<object>().Single() });
        }

        [Fact]
        public void StarterLogAndArchiveSettingsAreStoredAsDatabaseProperties()
        {
            BDNode bd = db.Connect();
            bd.Starter.remotingHost = "127.0.0.1";
            bd.Starter.remotingPort = 9191;
            bd.Starter.remotingAutoStart = true;
            // The API port is read back as ushort, so the expected value is cast to match.
            bd.Starter.APIPort = 9001;
            bd.Starter.APIUSE = true;
            bd.GlobalSettings.LogSettings.HourlyLog = true;
            bd.GlobalSettings.LogSettings.DepthLog = 12;
            ArhivSettingsNode arhiv = bd.GlobalSettings.ChildNod.OfType<ArhivSettingsNode>().Single();
            arhiv.DailyDepth = 200;
            arhiv.CustomDepth = 7;
            Assert.Equal(StorageResponce.OK, bd.Save());

            bd = db.Connect();
            StarterNode starter = bd.Starter;
            Assert.Equal(new object[] { "127.0.0.1", 9191, true, (ushort)9001, true },
                new object[] { starter.remotingHost, starter.remotingPort, starter.remotingAutoStart, starter.APIPort, starter.APIUSE });
            LogSettingsNode log = bd.GlobalSettings.LogSettings;
            // DailyLog was not set, and IsChanged is false on a freshly loaded node.
            Assert.Equal(new object[] { true, false, 12u, false }, new object[] { log.HourlyLog, log.DailyLog, log.DepthLog, log.IsChanged });
            arhiv = bd.GlobalSettings.ChildNod.OfType<ArhivSettingsNode>().Single();
            // HourlyDepth and MonthlyDepth were not set by this test, and they are expected at the
            // values the database gives them.
            Assert.Equal(new object[] { 200u, 7u, 45u, 1100u, false },
                new object[] { arhiv.DailyDepth, arhiv.CustomDepth, arhiv.HourlyDepth, arhiv.MonthlyDepth, arhiv.IsChanged });
        }

        /// <summary>
        /// Returns device type 2's group whose display name equals ContingencyCodesGroupName;
        /// Single throws if there is no such group.
        /// </summary>
        private static TypeDeviceParameterGroup CodesGroup(BDNode bd)
        {
            return bd.Dictionaries.TypesDevice.ChildNod.OfType<TypeDevice>().Single(t => t.id == 2)
                .GroupsParametr.Single(g => g.DisplayName == TypeDevice.ContingencyCodesGroupName);
        }
    }
}
