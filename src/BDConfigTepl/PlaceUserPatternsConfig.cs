using BDConfigTepl.Assessment;

namespace BDConfigTepl
{
    /// <summary>
    /// Обёртка объекта учёта для списка обновления: сохраняет его пользовательские шаблоны отчётов.
    /// </summary>
    public class PlaceUserPatternsConfig : NodeConfig
    {
        public PlaceUserPatternsConfig(Node node)
            : base(TypeNodeConfig.PlaceUserPatterns)
        {
            this.node = node;
        }

        public Node node { get; }
    }
}
