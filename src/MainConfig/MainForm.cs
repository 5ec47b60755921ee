/*
 * Runs the configurator's main window: a tree of the project's database nodes plus a web-server
 * node, a property grid, tabbed lists for the selected node and a status line. Tree nodes are
 * built recursively from NodeConfig objects, which keep a back-reference in GuiNode and raise add,
 * delete and property events that update the tree. Operations whose nodes raise no events go
 * through Reload, which mutes those events with the quiet flag and rebuilds the whole tree
 * afterwards. Every command runs through Run, which turns the result into a selection or status
 * text, turns exceptions into log entries, and treats OperationCanceledException from any dialog
 * as a cancel. The node menu is rebuilt on each opening from the node's runtime type.
 */
namespace MainConfig
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using BDConfigTepl;
    using BDConfigTepl.Assessment;
    using BDConfigTepl.AutoReports;
    using BDConfigTepl.Dictionary;
    using BDConfigTepl.Patern;
    using Logging;
    using RG;
    using Utils;

    /// <summary>
    /// Главное окно: дерево баз проекта и веб-сервера, свойства выбранного узла, строка результата.
    /// Команды узла собираются по его типу (контекстное меню и меню "Узел").
    /// </summary>
    internal class MainForm : Form
    {
        /// <summary>
        /// Project model. Its RootNodes supplies the first tree root and the base nodes inside it.
        /// </summary>
        private readonly BDConfigator config;
        /// <summary>
        /// Second tree root, created over the same RootNodes.
        /// </summary>
        private readonly WebServerNode webServer;
        /// <summary>
        /// AllowDrop enables the drag handlers below. HideSelection = false keeps the selected node
        /// highlighted while the grid or a dialog has focus.
        /// </summary>
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, AllowDrop = true };
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };
        private readonly TabControl lists = new TabControl { Dock = DockStyle.Fill };
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ContextMenuStrip nodeMenu = new ContextMenuStrip();
        /// <summary>
        /// XML text of the last Copy, parsed again on every Paste. While it is null, Paste is not
        /// offered.
        /// </summary>
        private string copiedXml;
        // Скопированный узел и тип узла, из которого он скопирован: по ним решается, куда его можно вставить.
        private NodeConfig copied;
        /// <summary>
        /// Stays null when the copied node had no parent; GetType() never equals null, so such a
        /// non-movable copy can never be pasted.
        /// </summary>
        private Type copiedFrom;
        /// <summary>
        /// Place stored by "Использовать как шаблон". It stays set for the form's lifetime and
        /// enables "Применить шаблон" on other places.
        /// </summary>
        private Node pattern;
        // Пока true, события узлов не трогают дерево: его строят заново после загрузки.
        private bool quiet;

        public MainForm(BDConfigator config, string projectFile)
        {
            this.config = config;
            ProjectFile = projectFile;
            webServer = new WebServerNode(config.RootNodes);
            Text = "BDConfigTepl";
            Size = new Size(1100, 750);

            var split = new SplitContainer { Dock = DockStyle.Fill };
            // Справа списки выбранного узла (GetListView) над сеткой свойств; без списков их панель скрыта.
            var right = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, Panel1Collapsed = true };
            // Splitter distances are applied on Load, once the containers have their final size.
            Load += (s, e) => { split.SplitterDistance = 480; right.SplitterDistance = 220; };
            split.Panel1.Controls.Add(tree);
            split.Panel2.Controls.Add(right);
            right.Panel1.Controls.Add(lists);
            right.Panel2.Controls.Add(grid);
            var strip = new StatusStrip();
            strip.Items.Add(status);
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("Файл");
            AddCommand(file.DropDownItems, "Открыть проект...", () =>
            {
                // Cancelling the dialog throws here, before Reload, so the tree is not rebuilt and
                // Run reports the command as cancelled.
                string f = AskFile(false, "Проект|*.prj");
                // LoadProject убирает базы из дерева, не закрывая их: прежние закрываются, только когда
                // новый проект загружен.
                return Reload(() =>
                {
                    // ToArray fixes the list now; a lazy query enumerated after LoadProject would
                    // see the new project's bases instead.
                    BDNode[] old = config.RootNodes.ChildNod.OfType<BDNode>().Where(b => b.Connected).ToArray();
                    bool loaded = config.LoadProject(f);
                    // If loading fails, the old bases stay connected and ProjectFile keeps its
                    // previous path; Reload still rebuilds the tree.
                    if (loaded)
                    {
                        ProjectFile = f;
                        foreach (BDNode b in old)
                            b.Clouse();
                    }
                    return loaded;
                });
            });
            AddCommand(file.DropDownItems, "Сохранить проект", () => config.SaveProject(ProjectFile, false));
            // ProjectFile takes the chosen path before saving; cancelling the dialog throws first
            // and leaves it unchanged.
            AddCommand(file.DropDownItems, "Сохранить проект как...", () => config.SaveProject(ProjectFile = AskFile(true, "Проект|*.prj"), false));
            // Not wrapped in Reload, so the new base appears only if RootNodes raises its add
            // event.
            AddCommand(file.DropDownItems, "Добавить базу", () => config.RootNodes.AddBase(new BDInfo()));
            file.DropDownItems.Add("Выход", null, (s, e) => Close());
            var node = new ToolStripMenuItem("Узел");
            // The separator gives the menu an item before its first opening; FillMenu replaces the
            // items each time.
            node.DropDownItems.Add("-");
            // Commands are collected at the moment the menu opens, so they reflect current state
            // such as the copied branch or the stored pattern.
            node.DropDownOpening += (s, e) => FillMenu(node.DropDownItems, tree.SelectedNode?.Tag as NodeConfig);
            menu.Items.AddRange(new ToolStripItem[] { file, node });
            Controls.Add(split);
            Controls.Add(menu);
            Controls.Add(strip);
            MainMenuStrip = menu;

            tree.AfterSelect += (s, e) =>
            {
                // Под Mono пересборка вкладок забирает фокус у дерева: дерево получает его обратно.
                bool focused = tree.Focused;
                ShowProperties(e.Node.Tag, e.Node.Text);
                ShowLists(e.Node.Tag as NodeConfig);
                // The list panel is shown only when the node has at least one list.
                right.Panel1Collapsed = lists.TabCount == 0;
                if (focused)
                    tree.Focus();
            };
            // Exceptions escaping UI handlers outside Run are logged and shown in the status line
            // in the same way as command errors.
            Application.ThreadException += (s, e) => Fail("Ошибка", e.Exception);
            tree.NodeMouseClick += (s, e) =>
            {
                if (e.Button != MouseButtons.Right) return;
                // Right-click selects the node first, so the grid and lists match the node the
                // context menu acts on.
                tree.SelectedNode = e.Node;
                FillMenu(nodeMenu.Items, e.Node.Tag as NodeConfig);
                nodeMenu.Show(tree, e.Location);
            };
            // The TreeNode itself is the drag data; DragOver and DragDrop read it back by type.
            tree.ItemDrag += (s, e) => DoDragDrop(e.Item, DragDropEffects.Move);
            // Move is offered only where DropTarget finds a valid target, the same test DragDrop
            // repeats.
            tree.DragOver += (s, e) => e.Effect = DropTarget(e) != null ? DragDropEffects.Move : DragDropEffects.None;
            tree.DragDrop += (s, e) =>
            {
                // The target is recomputed at drop time. The source is cast without checks because
                // DragDrop runs only after DragOver set Move, which required TreeNode data.
                NodeConfig target = DropTarget(e), source = (NodeConfig)((TreeNode)e.Data.GetData(typeof(TreeNode))).Tag;
                if (target != null)
                    Run("Перемещение", () =>
                    {
                        // The old parent must be read before MoveNode changes ParentNode;
                        // AfterMove receives both ends of the move.
                        NodeConfig from = source.ParentNode;
                        source.MoveNode(target);
                        ((NodeConfig.IMoveable)source).AfterMove(from, target);
                        // Returning the moved node makes Run select it and refresh its text.
                        return source;
                    });
            };
            Rebuild();
        }

        /// <summary>
        /// Файл проекта, который сохраняется при выходе.
        /// </summary>
        public string ProjectFile { get; private set; }

        /// <summary>
        /// Setting quiet before closing stops node events raised during shutdown from touching tree
        /// nodes that are being destroyed.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            quiet = true;
            base.OnFormClosed(e);
        }

        #region Дерево
        /// <summary>
        /// Uses DisplayName or, when it is null, the name of the node type.
        /// </summary>
        private static string NameOf(NodeConfig n)
        {
            try
            {
                return n.DisplayName ?? n.NodeType.ToString();
            }
            catch (Exception ex)
            {
                // Имя узла не читается (ошибка в узле): узел остаётся в дереве под именем типа.
                Logger.Error(ex, n.NodeType.ToString());
                return n.NodeType.ToString();
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from the models and restores the previous selection through
        /// GuiNode, which Build has just reassigned. If the previously selected node is not in the
        /// new tree, the grid is cleared.
        /// </summary>
        private void Rebuild()
        {
            // Captured before Clear, which drops the tree's selection.
            var selected = tree.SelectedNode?.Tag as NodeConfig;
            tree.BeginUpdate();
            tree.Nodes.Clear();
            tree.Nodes.Add(Build(config.RootNodes));
            tree.Nodes.Add(Build(webServer));
            // Expands the databases root and each base one level; deeper levels start collapsed.
            tree.Nodes[0].Expand();
            foreach (TreeNode bd in tree.Nodes[0].Nodes)
                bd.Expand();
            tree.EndUpdate();
            // The TreeView check rejects a GuiNode left over from a model that was not rebuilt.
            // After Clear, such a detached node has no tree.
            if (selected?.GuiNode is TreeNode tn && tn.TreeView == tree)
                tree.SelectedNode = tn;
            else
                grid.SelectedObject = null;
        }

        /// <summary>
        /// Removing each handler before adding it makes the wiring idempotent. However often the
        /// tree is rebuilt, one model event updates the tree once.
        /// </summary>
        private TreeNode Build(NodeConfig n)
        {
            n.AddChildHandler -= OnAddChild;
            n.AddChildHandler += OnAddChild;
            n.DeleteChildHandler -= OnDeleteChild;
            n.DeleteChildHandler += OnDeleteChild;
            n.ChangPropertyHandler -= OnChangeProperty;
            n.ChangPropertyHandler += OnChangeProperty;
            var tn = new TreeNode(NameOf(n)) { Tag = n };
            // GuiNode links a model to its TreeNode for the event handlers, Rebuild and Run; it is
            // overwritten on every build.
            n.GuiNode = tn;
            foreach (NodeConfig child in n.ChildNod)
                tn.Nodes.Add(Build(child));
            return tn;
        }

        private void OnAddChild(object sender, EventArgs e)
        {
            // Only a parent already in the tree receives the branch; the child is built with its
            // whole subtree and subscriptions.
            if (!quiet && ((NodeConfig)sender).GuiNode is TreeNode parent)
                parent.Nodes.Add(Build(((NodeConfig.NodeConfigArg)e).Node));
        }

        private void OnDeleteChild(object sender, EventArgs e)
        {
            // Removes the sender's own tree node, so the sender here is the node being deleted.
            if (!quiet && ((NodeConfig)sender).GuiNode is TreeNode tn)
                tn.Remove();
        }

        private void OnChangeProperty(object sender, EventArgs e)
        {
            var n = (NodeConfig)sender;
            var arg = e as NodeConfig.PropertyChangeArg;
            if (quiet)
                return;
            // A plain EventArgs (arg null) is treated as a possible name change; other property
            // changes leave the node text alone.
            if ((arg == null || arg.IsDisplayName) && n.GuiNode is TreeNode tn)
                tn.Text = NameOf(n);
            // Набор свойств в сетке изменился: сетка перечитывает их после текущей правки.
            if (arg != null && arg.IsChangeListProperty)
                BeginInvoke((Action)(() => { object o = grid.SelectedObject; grid.SelectedObject = null; grid.SelectedObject = o; }));
        }

        /// <summary>
        /// LoadProject, Connect, Sort и Clouse не сообщают о своих узлах: дерево строится заново.
        /// </summary>
        private object Reload(Func<object> load)
        {
            quiet = true;
            try
            {
                // The finally block clears quiet and rebuilds even when load throws, so a failed
                // Connect or LoadProject still leaves the tree matching the model. The exception
                // then reaches Run.
                return load();
            }
            finally
            {
                quiet = false;
                Rebuild();
            }
        }

        private void ShowProperties(object n, string name)
        {
            // Cleared first, so a node whose properties fail leaves the grid empty instead of
            // showing the previous node.
            grid.SelectedObject = null;
            try
            {
                // Ошибку конвертера узла показываем здесь, а не при отрисовке сетки.
                TypeDescriptor.GetConverter(n).GetProperties(n);
                grid.SelectedObject = n;
            }
            catch (Exception ex)
            {
                Fail("Свойства «" + name + "»", ex);
            }
        }

        /// <summary>
        /// Списки узла (GetListView): вкладка на список, в ней его узлы по имени. Выбранный узел
        /// списка показывается в сетке, его правки сохраняются с базой.
        /// </summary>
        private void ShowLists(NodeConfig n)
        {
            lists.TabPages.Clear();
            ViewListObject[] views = new ViewListObject[0];
            try
            {
                // A null node, a null result and a failing GetListView all yield no tabs.
                views = n?.GetListView() ?? views;
            }
            catch (Exception ex)
            {
                Fail("Списки «" + NameOf(n) + "»", ex);
            }
            foreach (ViewListObject view in views)
            {
                var box = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
                // Items are the model objects themselves, shown by their ToString.
                box.Items.AddRange(view.Nodes);
                // Selecting an item shows it in the shared grid; the tree selection stays where it
                // was.
                box.SelectedIndexChanged += (s, e) => { if (box.SelectedItem is NodeConfig item) ShowProperties(item, NameOf(item)); };
                var page = new TabPage(view.Name) { ToolTipText = view.Description };
                page.Controls.Add(box);
                lists.TabPages.Add(page);
            }
        }

        /// <summary>
        /// Allows a drop only for IMoveable sources, only onto a node other than the current
        /// parent, and only where CanMoveTo agrees. A point over empty space gives null.
        /// </summary>
        private NodeConfig DropTarget(DragEventArgs e)
        {
            var source = (e.Data.GetData(typeof(TreeNode)) as TreeNode)?.Tag as NodeConfig;
            // DragEventArgs carries screen coordinates, hence PointToClient.
            var target = tree.GetNodeAt(tree.PointToClient(new Point(e.X, e.Y)))?.Tag as NodeConfig;
            return source is NodeConfig.IMoveable m && target != null && target != source.ParentNode && m.CanMoveTo(target) ? target : null;
        }
        #endregion

        #region Команды
        private void Run(string name, Func<object> command)
        {
            try
            {
                object r = command();
                // A returned node that is in the tree is renamed, revealed and selected, which
                // refreshes the grid and lists through AfterSelect. Any other result only repaints
                // the current grid.
                if (r is NodeConfig n && n.GuiNode is TreeNode tn && tn.TreeView == tree)
                {
                    tn.Text = NameOf(n);
                    tn.EnsureVisible();
                    tree.SelectedNode = tn;
                }
                else
                    grid.Refresh();
                // A node is shown by name and anything else by its ToString; for example, an
                // unchanged base gives "Сохранить в базу: нет изменений".
                status.Text = name + ": " + (r is NodeConfig rn ? "«" + NameOf(rn) + "»" : r ?? "null");
            }
            catch (OperationCanceledException)
            {
                // Cancelling a dialog or confirmation is not an error and is not logged.
                status.Text = name + ": отменено";
            }
            catch (Exception ex)
            {
                Fail(name, ex);
            }
        }

        private void Fail(string name, Exception ex)
        {
            Logger.Error(ex, name);
            status.Text = name + ": " + ex.GetType().Name + ": " + ex.Message;
        }

        private void AddCommand(ToolStripItemCollection items, string name, Func<object> command)
        {
            // The command runs only on click, so its closure uses the node chosen when the menu
            // was filled.
            items.Add(name, null, (s, e) => Run(name, command));
        }

        private void FillMenu(ToolStripItemCollection items, NodeConfig n)
        {
            // The menu is cleared on every fill, so no items from the previous node remain; a null
            // node leaves it empty.
            items.Clear();
            if (n == null)
                return;
            Action<string, Func<object>> add = (name, command) => AddCommand(items, name, command);
            // bd may be null; then Copy and Paste are not offered below.
            BDNode bd = Navigator.FindBDNode(n);

            if (n is BDsNode bds)
                add("Добавить базу", () => bds.AddBase(new BDInfo()));
            if (n is BDNode b)
            {
                // A base with children is closed before connecting again.
                add("Подключить", () => Reload(() => { if (b.ChildCount > 0) b.Clouse(); return b.Connect(); }));
                add("Подключить к стартеру", () => Reload(() => { if (b.ChildCount > 0) b.Clouse(); return b.ConnectToStarter(); }));
                // HasChanges is checked first, so an unchanged base is not written and only the
                // message is returned.
                add("Сохранить в базу", () => b.bdconnect.HasChanges(b) ? b.Save() : (object)"нет изменений");
                // Returns Connected, so the status shows True or False as read after closing.
                add("Закрыть", () => Reload(() => { b.Clouse(); return b.Connected; }));
                add("Экспорт структуры XML...", () =>
                {
                    XmlDocument doc = ConnectBDConfig.GetFullStructXML(b);
                    // A missing structure is reported before the save dialog opens.
                    if (doc == null) return "нет структуры";
                    string f = AskFile(true, "XML|*.xml");
                    doc.Save(f);
                    return f;
                });
                // Only the first '=' splits the input, so a value may contain '='. For example,
                // "name_place=A=B" searches column name_place for "A=B".
                add("Найти объект...", () => Found(Prompt("Поиск объекта: столбец=значение", "name_place=").Split(new[] { '=' }, 2), a => b.bdconnect.SearchPlace(a[0], a[1])));
                // A non-numeric property type makes int.Parse throw FormatException, which Run
                // reports in the status line.
                add("Найти датчик...", () => Found(Prompt("Поиск датчика: тип свойства (-1 - номер)=значение", "-1=").Split(new[] { '=' }, 2), a => b.bdconnect.SearchForFirstSensor(int.Parse(a[0]), a[1])));
                add("Найти прибор...", () => Found(Prompt("Поиск прибора: тип свойства (-2 - шифр)=значение", "-2=").Split(new[] { '=' }, 2), a => b.bdconnect.SearchForDevice(int.Parse(a[0]), a[1])));
            }
            if (n is Node place)
            {
                add("Новый объект", place.NewPlace);
                add("RG: новый объект...", () => RgDialog(new RGConstructor(place, true), true));
                // A Nodes node gets only the two new-place commands; every other Node also gets
                // resource, connection, USPD, report and template commands.
                if (!(n is Nodes))
                {
                    add("Новый ресурс", place.NewResource);
                    add("Новая группа соединений", () => place.AddConnectionGroup());
                    add("Новый УСПД", place.AddUSPD);
                    add("Новый УСПД 2", place.AddUSPD2);
                    add("Добавить задание автоотчёта...", () =>
                    {
                        // Without report templates, no dialog opens and this message becomes the
                        // status.
                        if (place.PlaceUserPatterns.items.Count == 0) return "у объекта нет шаблонов отчётов";
                        var report = (Node.UserPatternItems.Item)Choose("Шаблон отчёта", place.PlaceUserPatterns.items.ToArray(), i => ((Node.UserPatternItems.Item)i).name);
                        // The five archive types are offered in this order and shown by their
                        // friendly names.
                        var archive = (TaskTypes)Choose("Тип архива", new object[] { TaskTypes.HalfHourly, TaskTypes.Hourly, TaskTypes.Daily, TaskTypes.Monthly, TaskTypes.Custom },
                            t => EnumHelper<TaskTypes>.FriendlyName((TaskTypes)t));
                        // The task starts active, with today's dates and an empty directory; only
                        // the e-mail address is asked for.
                        place.AddAutoReportTask(new AutoReportTask
                        {
                            report = report, type_arhiv = (int)archive, directory = string.Empty, emails = Prompt("E-mail для отчёта «" + report.name + "»", string.Empty),
                            date_start = DateTime.Now, aktiv_tsk = true, PlcId = place.id, first_date = DateTime.Today, last_date = DateTime.Today, do_date = DateTime.Today, Sending_period = string.Empty
                        });
                        return "заданий " + place.AutoReportTasks.Count;
                    });
                    // Offered only when the place already has tasks.
                    if (place.AutoReportTasks.Count > 0)
                        add("Удалить задание автоотчёта...", () =>
                        {
                            // Numbering is 1-based, so the entered number minus one indexes
                            // AutoReportTasks; the default entry is the last task.
                            int i = int.Parse(Prompt("Номер задания (1-" + place.AutoReportTasks.Count + ")", place.AutoReportTasks.Count.ToString()));
                            place.RemoveAutoReportTask(place.AutoReportTasks[i - 1]);
                            return "заданий " + place.AutoReportTasks.Count;
                        });
                    // Stores the place itself, not a copy, so edits made to it before "Применить
                    // шаблон" appear in every later application.
                    add("Использовать как шаблон", () => { pattern = place; return place; });
                    if (pattern != null)
                        add("Применить шаблон", () =>
                        {
                            // Каждое применение берёт свою копию образца.
                            var p = new PaternPlaces(pattern);
                            var w = new WorkerPaternPlace();
                            // On failure, the status shows LastErrorInfo instead of a node.
                            return w.IsertForPatern(place, p) ? p.NewNode : (object)w.LastErrorInfo;
                        });
                    add("RG: изменить объект...", () => RgDialog(new RGConstructor(place, false), false));
                    add("RG: удалить объект", () => RGConstructor.RemoveGasObject(place));
                }
            }
            if (n is Resource res)
                add("Новая группа параметров", res.NewResourceGroup);
            if (n is ResourceGroup group)
                add("Новый параметр", group.NewResourceParametr);
            if (n is ConnectsNode connects)
                add("Новое соединение", connects.NewConnection);
            if (n is ConnectNode connect)
            {
                add("Новая конфигурация", connect.NewCongiguration);
                // The PLC template is offered only for connections that have a USPD.
                if (connect.USPD != null)
                    add("Шаблон контроллера ПЛК", () => { connect.CreatePlCConfig_Util(); return connect; });
            }
            if (n is ConnectConfigNode configuration)
                add("Новый прибор", configuration.NewDevice);
            if (n is USPDNode uspd)
                add("Сохранить конфигурацию УСПД...", () => { string f = AskFile(true, "XML|*.xml"); uspd.GetStruct().Save(f); return f; });
            if (n is USPDNode2 uspd2)
            {
                add("Сохранить конфигурацию УСПД...", () => { string f = AskFile(true, "XML|*.xml"); uspd2.GetStruct().Save(f); return f; });
                // Both progress callbacks log their sender as text; a non-string sender is logged
                // with an empty message.
                add("Загрузить структуру в УСПД", () => uspd2.set_struct((s, e) => Logger.AddMessage(s as string), (s, e) => Logger.AddMessage(s as string)));
            }
            if (n is TypesPlaceNode typesPlace)
                add("Новый тип объекта", typesPlace.NewTypePlace);
            if (n is TypePlaceAdditionProperties additions)
                add("Новое дополнительное свойство", additions.NewPropertyTypePlace);
            if (n is TypesSensor sensors)
                add("Новый тип датчика", sensors.NewTypeSensor);
            if (n is PatternsContingency patterns)
                add("Новый шаблон нештатной ситуации", patterns.NewPatternContingency);
            if (n is DevicePatternsContingency devicePatterns)
                add("Новый шаблон нештатной ситуации прибора", devicePatterns.NewDevicePatternContingency);
            if (n is MetrologicalValuesNode metrological)
                add("Новый метрологический диапазон", () => { metrological.NewMetrologicalValueNode(); return metrological.ChildNod.Last(); });
            if (n is TypeDevice typeDevice)
                add("Новый код нештатной ситуации...", () =>
                {
                    // First throws InvalidOperationException if the type has no group named
                    // ContingencyCodesGroupName; Run reports it.
                    var codes = typeDevice.ChildNod.OfType<TypeDeviceParameterGroup>().First(g => g.DisplayName == TypeDevice.ContingencyCodesGroupName);
                    var code = new TypeDeviceContingencyCode(typeDevice.id, int.Parse(Prompt("Код нештатной ситуации", "0")), codes);
                    // The grid shows the pattern read-only, so it is chosen here by its place in the list; a code is saved with its pattern.
                    var patterns = typeDevice.ParentTypesDevice.ParentDictonary.DevicePatternsContingency.Patterns;
                    var chosen = (DevicePatternContingency)Choose("Шаблон нештатной ситуации прибора", patterns, x => NameOf((NodeConfig)x));
                    codes.AddChild(code);
                    code.PatternContingency = chosen;
                    return code;
                });
            if (n is TypesDevice typesDevice)
            {
                // Every command in this group uses a save dialog except model loading, which opens
                // an existing file.
                add("Файл структуры приборов...", () => { string f = AskFile(true, "Все|*.*"); typesDevice.CreateDeviceStruct(f); return f; });
                add("Файл списка приборов...", () => typesDevice.CreateDeviceList(AskFile(true, "Все|*.*")));
                add("Скрипт обновления масок...", () => { string f = AskFile(true, "SQL|*.sql"); typesDevice.CreateScriptUpdateMask(f); return f; });
                add("Сохранить модель в файл...", () => typesDevice.ModelSaveToFile(AskFile(true, "Все|*.*")));
                add("Загрузить модель из файла...", () => typesDevice.ModelLoadFromFile(AskFile(false, "Все|*.*")));
            }
            if (n is UsersNode users)
                add("Новый пользователь", () => { var u = new UserNode(bd.bdconnect); users.AddChild(u); return u; });
            if (n is UserGroupsNode userGroups)
                add("Новая группа пользователей", userGroups.NewUserGroupNode);
            if (n is UserGroupNode userGroup)
            {
                // Выбор уходит в свойство группы целиком, и Save записывает его.
                add("Объекты группы...", () => Count(userGroup.DependPlaces = Choose("Объекты группы «" + userGroup.Name + "»",
                    Navigator.FindNodeConfType(bd.Places, NodeConfig.TypeNodeConfig.Place).ToArray(), x => NameOf((NodeConfig)x), userGroup.DependPlaces)));
                add("Параметры группы...", () => Count(userGroup.DependResParam = Choose("Параметры группы «" + userGroup.Name + "»",
                    Navigator.FindNodeConfType(bd.Places, NodeConfig.TypeNodeConfig.ParametrRes).ToArray(), x => NameOf((NodeConfig)x), userGroup.DependResParam)));
                add("Шаблоны отчётов группы...", () =>
                {
                    // Templates from every object type are merged by key; a key returned for
                    // several types keeps the last name seen.
                    var reports = new Hashtable();
                    foreach (TypePlaceNode type in bd.Dictionaries.TypesPlace.TypePlaces)
                        foreach (DictionaryEntry r in userGroup.GetPaternRep(type.id))
                            reports[r.Key] = r.Value;
                    // Sorting casts each key to int, so every key must be a boxed int.
                    return Count(userGroup.PaternRep = Choose("Шаблоны отчётов группы «" + userGroup.Name + "»",
                        reports.Keys.Cast<object>().OrderBy(k => (int)k).ToArray(), k => (string)reports[k], userGroup.PaternRep));
                });
            }
            if (n is UserNode user)
                add("Группы пользователя...", () => Count(user.Groups = Choose("Группы пользователя «" + NameOf(user) + "»",
                    bd.GlobalSettings.GroupsNode.Groups, x => NameOf((NodeConfig)x), user.Groups)));
            if (n is WebServerNode web)
                add("Открыть файл настроек...", () => { web.FileName = AskFile(false, "XML|*.xml"); return web.FileName + ": база " + (web.BDName?.DisplayName ?? "не найдена"); });

            // Sorting is offered for two or more children, and the tree is rebuilt afterwards.
            if (n.ChildCount > 1)
                add("Сортировать", () => Reload(() => { n.Sort(); return n; }));
            // Copy and Paste stay inside a base: base nodes themselves and nodes without a base
            // are excluded.
            if (bd != null && !(n is BDNode))
            {
                add("Копировать", () =>
                {
                    // The branch is written under a "copy" root element. PrepareCopy is called
                    // before AppendObject here and again before LoadFromXML in Paste.
                    var doc = new XmlDocument();
                    doc.AppendChild(doc.CreateElement("copy"));
                    Copyist.PrepareCopy();
                    Copyist.AppendObject(doc.DocumentElement, n);
                    copiedXml = doc.OuterXml;
                    copied = n;
                    // Example: a non-movable node copied out of a ResourceGroup can later be
                    // pasted only into a ResourceGroup.
                    copiedFrom = n.ParentNode?.GetType();
                    return n;
                });
                // Перемещаемый узел вставляется туда, куда его можно перетащить, другой - в узел того же типа, что и его прежний.
                if (copiedXml != null && (copied is NodeConfig.IMoveable m ? m.CanMoveTo(n) : n.GetType() == copiedFrom))
                    add("Вставить", () => Paste(bd, n));
            }
            // Delete is offered only for nodes whose parent is not a fixed container (base,
            // dictionaries, global settings) and whose removal RemovalSaved accepts.
            if (n.ParentNode != null && !(n.ParentNode is BDNode || n.ParentNode is DictionariesNode || n.ParentNode is GlobalSettingsNode) && RemovalSaved(n))
                add("Удалить", () =>
                {
                    // Declining throws OperationCanceledException, so Run shows "отменено".
                    if (MessageBox.Show(this, "Удалить «" + NameOf(n) + "»?", Text, MessageBoxButtons.OKCancel) != DialogResult.OK)
                        throw new OperationCanceledException();
                    // A connected base is closed before it leaves its parent.
                    if (n is BDNode nb && nb.Connected)
                        nb.Clouse();
                    n.ParentNode.RemovNоdeBase(n);
                    return n;
                });
        }

        /// <summary>
        /// Типы узлов, удаление которых Save записывает в базу (ветви switch после count = DeleteList.Count в ConnectBDConfig.Save.cs).
        /// </summary>
        private static readonly NodeConfig.TypeNodeConfig[] SavedRemovals =
        {
            NodeConfig.TypeNodeConfig.PlaceType, NodeConfig.TypeNodeConfig.FirstDev, NodeConfig.TypeNodeConfig.ContingencyNode, NodeConfig.TypeNodeConfig.Place,
            NodeConfig.TypeNodeConfig.PropertyTypePlace, NodeConfig.TypeNodeConfig.ParametrRes, NodeConfig.TypeNodeConfig.Connect, NodeConfig.TypeNodeConfig.ConnectConfig,
            NodeConfig.TypeNodeConfig.Device, NodeConfig.TypeNodeConfig.SensorType, NodeConfig.TypeNodeConfig.USPD, NodeConfig.TypeNodeConfig.PatternContingency,
            NodeConfig.TypeNodeConfig.BaseAnalytics, NodeConfig.TypeNodeConfig.DevicePatternContingency, NodeConfig.TypeNodeConfig.UserIASKUE,
            NodeConfig.TypeNodeConfig.UserGroupIASKUE, NodeConfig.TypeNodeConfig.Point, NodeConfig.TypeNodeConfig.DeviceContingencyCode
        };

        /// <summary>
        /// Удаление узла доходит до базы: Save удаляет его тип, или RemovNоdeBase передаёт удаление его
        /// параметрам (ресурс, группа параметров). База уходит из проекта, который сохраняется при выходе.
        /// </summary>
        private static bool RemovalSaved(NodeConfig n)
        {
            // BDNode, Resource and ResourceGroup pass by class whatever their NodeType; every
            // other node needs its NodeType in SavedRemovals.
            return n is BDNode || n is Resource || n is ResourceGroup || SavedRemovals.Contains(n.NodeType);
        }

        /// <summary>
        /// Вставляет скопированную ветку в target как новые узлы (id -1, вставляются при сохранении).
        /// </summary>
        private object Paste(BDNode bd, NodeConfig target)
        {
            var doc = new XmlDocument();
            // A fresh document is parsed from the stored text each time, so one copy can be pasted
            // repeatedly.
            doc.LoadXml(copiedXml);
            Copyist.PrepareCopy();
            // FirstChild is the copied branch under the "copy" root; target goes to LoadFromXML as
            // well as to AddChild below.
            var pasted = Copyist.LoadFromXML(doc.DocumentElement.FirstChild, bd.Dictionaries, bd.bdconnect, target) as NodeConfig;
            // A null result returns before AfterPaste, and Run shows "null".
            if (pasted == null)
                return null;
            // Параметр ресурса LoadFromXML уже добавил в группу сам.
            if (pasted.ParentNode != target)
                target.AddChild(pasted);
            // AfterPaste runs only once the branch is attached to target.
            Copyist.AfterPaste();
            return pasted;
        }

        private static string Found(string[] query, Func<string[], DataTable> search)
        {
            // Input without '=' searches with an empty value; for example, "abc" becomes column
            // "abc" with value "".
            DataTable table = search(query.Length == 2 ? query : new[] { query[0], string.Empty });
            if (table == null)
                return "ошибка запроса";
            // At most ten rows are listed, with fields joined by ", " and rows by "; ", for
            // example "найдено 2: 1, A; 2, B".
            return "найдено " + table.Rows.Count + (table.Rows.Count > 0 ? ": " : string.Empty)
                + string.Join("; ", table.Rows.Cast<DataRow>().Take(10).Select(r => string.Join(", ", r.ItemArray)));
        }

        private static string Count(Hashtable chosen)
        {
            return "выбрано " + chosen.Count;
        }

        private object RgDialog(RGConstructor rg, bool insert)
        {
            // The RG constructor is edited in a property grid; cancel aborts before DoInsert or
            // DoUpdate runs.
            if (!Ask("Конструктор RG", new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = rg }, 500))
                throw new OperationCanceledException();
            return insert ? rg.DoInsert() : rg.DoUpdate();
        }
        #endregion

        #region Диалоги
        private bool Ask(string title, Control body, int height)
        {
            // Disposing the dialog after ShowDialog also disposes body and the buttons placed on
            // it.
            using (var f = new Form { Text = title, Size = new Size(480, height), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                // Cancel is added first, so with right-to-left flow it sits at the right edge and
                // OK to its left.
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                f.Controls.Add(body);
                f.Controls.Add(buttons);
                // AcceptButton and CancelButton map Enter and Esc to the two results.
                f.AcceptButton = ok;
                f.CancelButton = cancel;
                return f.ShowDialog(this) == DialogResult.OK;
            }
        }

        private string Prompt(string title, string value)
        {
            var box = new TextBox { Dock = DockStyle.Bottom, Text = value };
            var body = new Label { Dock = DockStyle.Fill, Text = title };
            // The text box is docked inside the label, so the prompt and the input travel to Ask
            // as one control.
            body.Controls.Add(box);
            // Cancel throws, so callers never receive an answer from a cancelled dialog.
            if (!Ask(title, body, 130))
                throw new OperationCanceledException();
            return box.Text;
        }

        /// <summary>
        /// Одна строка из пронумерованного списка; с chosen - отмечаемый список, отмеченное
        /// возвращается таблицей (ключ = значение), как её пишет Save.
        /// </summary>
        private object Choose(string title, IList items, Func<object, string> name)
        {
            var list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            Fill(list, items, name);
            // The first item is preselected, so OK alone picks it.
            if (items.Count > 0)
                list.SelectedIndex = 0;
            // An empty list, or a cleared selection, counts as cancel.
            if (!Ask(title, list, 400) || list.SelectedIndex < 0)
                throw new OperationCanceledException();
            // Indexes items directly because Fill added entries in the same order.
            return items[list.SelectedIndex];
        }

        private Hashtable Choose(string title, IList items, Func<object, string> name, Hashtable chosen)
        {
            var list = new CheckedListBox { Dock = DockStyle.Fill, IntegralHeight = false, CheckOnClick = true };
            Fill(list, items, name);
            for (int i = 0; i < items.Count; i++)
                list.SetItemChecked(i, chosen.ContainsKey(items[i]));
            if (!Ask(title, list, 400))
                throw new OperationCanceledException();
            var result = new Hashtable();
            foreach (int i in list.CheckedIndices)
                result[items[i]] = items[i];
            return result;
        }

        private static void Fill(ListBox list, IList items, Func<object, string> name)
        {
            for (int i = 0; i < items.Count; i++)
                list.Items.Add((i + 1) + ". " + name(items[i]));
        }

        private string AskFile(bool save, string filter)
        {
            // A save dialog when writing a file, an open dialog when reading one.
            using (FileDialog d = save ? new SaveFileDialog() : (FileDialog)new OpenFileDialog())
            {
                // An all-files filter is always appended; for example, "XML|*.xml" becomes
                // "XML|*.xml|Все файлы|*.*".
                d.Filter = filter + "|Все файлы|*.*";
                if (d.ShowDialog(this) != DialogResult.OK)
                    throw new OperationCanceledException();
                return d.FileName;
            }
        }
        #endregion
    }
}
