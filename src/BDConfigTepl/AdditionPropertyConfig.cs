using BDConfigTepl.Assessment;

namespace BDConfigTepl
{
    /// <summary>
    /// Обёртка дополнительного свойства объекта для списков добавления и обновления БД.
    /// Признак изменения - признак самого свойства.
    /// </summary>
    public class AdditionPropertyConfig : NodeConfig
    {
        private readonly AdditionProperty property;

        public AdditionPropertyConfig(AdditionProperty property)
            : base(TypeNodeConfig.AssessmentAdditionProperty)
        {
            this.property = property;
        }

        public AdditionProperty GetAdditionProperty()
        {
            return property;
        }

        public override bool IsChanged
        {
            get { return property.IsChanged; }
            set { property.IsChanged = value; }
        }
    }
}
