using System.ComponentModel;

namespace BDConfigTepl
{
    /// <summary>
    /// Тип теста магнит.
    /// </summary>
    public enum TypeSabotag
    {
        /// <summary>
        /// Descriptions are shown to the user through EnumHelper.FriendlyName.
        /// </summary>
        [Description("Отключено")]
        NoTest = 0,
        [Description("Включено")]
        TestMagnet = 1
    }
}
