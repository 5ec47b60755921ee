namespace BDConfigTepl
{
    /// <summary>
    /// Способ вычисления часового/суточного и т.п. значения параметра.
    /// </summary>
    public enum TypeAnalyticParameter
    {
        /// <summary>
        /// The numbers are fixed and must not be reordered.
        /// </summary>
        ContractValue = 0,
        UserValues = 1,
        MetrologicalValues = 2
    }
}
