/*
 * Lists the kinds of task, numbered from 1 with no zero member. Each kind carries a Russian
 * Description text, which EnumHelper.FriendlyName returns in place of the member name.
 */
using System.ComponentModel;

namespace BDConfigTepl
{
    /// <summary>
    /// Виды заданий.
    /// </summary>
    public enum TaskTypes
    {
        /// <summary>
        /// Numbering starts at 1, so default(TaskTypes), which is 0, matches no named member.
        /// </summary>
        [Description("Периодический опрос")] Periodical = 1,
        [Description("Часовое пополнение")] Hourly = 2,
        [Description("Суточное пополнение")] Daily = 3,
        [Description("Месячное пополнение")] Monthly = 4,
        [Description("Получасовое пополнение")] HalfHourly = 5,
        [Description("Настраиваемое пополнение")] Custom=6,
        [Description("Журнал")] Journal =7,
        [Description("Немедленный опрос")] Immediate = 8,
        [Description("Установка даты и времени")] SetDateTime = 9,
        [Description("Сдвиг даты")] SetDateOffset = 10,
        [Description("Сдвиг времени")] SetTimeOffset = 11,
        [Description("Сдвиг даты и времени")] SetDatetimeOffset = 12
    }
}
