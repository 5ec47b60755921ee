namespace ConvertorsEdit
{
    /// <summary>
    /// Конвертер узла базы данных: показывает помеченные свойства узла.
    /// </summary>
    public class BDNodeConvertor : NodeConverterBase
    {
    }

    /// <summary>
    /// Конвертер узла списка баз данных.
    /// </summary>
    public class BDsConvertor : NodeConverterBase
    {
    }
}
