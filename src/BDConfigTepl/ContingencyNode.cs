using System.ComponentModel;
using System.Data;
using System.Linq;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Нештатная ситуация параметра ресурса: шаблон, автозапуск и журналирование.
    /// </summary>
    [TypeConverter(typeof(ContingencyConverter))]
    public class ContingencyNode : NodeConfig
    {
        private PatternContingency pattern;
        private bool autostart = true;
        private bool logging = true;

        /// <summary>
        /// Новая нештатная ситуация (id -1) по шаблону
        /// </summary>
        public ContingencyNode(PatternContingency pattern, ResourceParameter parent)
            : base(TypeNodeConfig.ContingencyNode)
        {
            id = -1;
            this.pattern = pattern;
            ParentParametr = parent;
        }

        /// <summary>
        /// Нештатная ситуация параметра из БД: берётся из таблицы нештатных ситуаций его объекта
        /// (Node.AssessmentContingencies, прочитанной GetContingencies). Без записи Pattern = null.
        /// </summary>
        public ContingencyNode(ResourceParameter parent)
            : this(null, parent)
        {
            Node place = parent.ParentResourceGroup.ParentResource.ParentNod;
            if (place == null || place.AssessmentContingencies == null)
                return;
            foreach (DataRow row in place.AssessmentContingencies.Rows)
            {
                // Columns by position (id, pattern, parameter, comment, autostart, logging): the
                // adapter's column mapping renames them only when the table name matches it.
                if ((int)row[2] != parent.id)
                    continue;
                int patternId = (int)row[1];
                pattern = place.Dictionaries.PatternsContingency.PatternContingency.FirstOrDefault(p => p.id == patternId);
                autostart = (bool)row[4];
                logging = (bool)row[5];
                id = (int)row[0];
                break;
            }
        }

        public ResourceParameter ParentParametr { get; }

        [AtrebuteTaget((int)PropertyNames.NameProperty.PatternContingencyName)]
        public PatternContingency Pattern
        {
            get { return pattern; }
            set { pattern = value; IsChanged = true; }
        }

        public bool Autostart
        {
            get { return autostart; }
            set { autostart = value; IsChanged = true; }
        }

        public bool Logging
        {
            get { return logging; }
            set { logging = value; IsChanged = true; }
        }
    }
}
